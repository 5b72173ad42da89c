/*
 * Pop-up that lists friends either to invite into a PvP room or to show the invites received. Init
 * reads the mode from options[0] and an optional room id from options[1]. Invite mode asks for the
 * online friend ids and adds a PvpInviteFriendItemWidget row for each friend FriendManager knows.
 * Notify mode first fetches profiles for any sender FriendManager does not know, then rebuilds the
 * list with PvpInviteFriendItem1Widget rows. Rows are children of _contentRt, whose height is
 * recomputed after each add. Events registered in Awake let other code refresh the notify list or
 * close the page, and OnDestroy removes them.
 */
using Ixvovik;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class PvpInviteFriendPopPage : PopPageBase
{
    public enum PvpInviteFriendPopPageMode
    {
        Invite,
        Notify
    }

    public RectTransform _contentRt;

    public PvpInviteFriendPopPageMode _mode;

    private int _roomId;
    public void Awake()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_PIFPP_Refresh, OnRefresh);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_PIFPP_Close, OnCloseEvent);
    }

    private void OnDestroy()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_PIFPP_Refresh, OnRefresh);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_PIFPP_Close, OnCloseEvent);
    }

    private object[] OnRefresh(bool hasCallback, object[] options)
    {
        // The refresh event rebuilds the list only in Notify mode; an Invite list is left as it
        // is.
        if(_mode == PvpInviteFriendPopPageMode.Notify)
        {
            CheckAllNotify();
        }
        return null;
    }

    private object[] OnCloseEvent(bool hasCallback, object[] options)
    {
        OnClickClose();
        return null;
    }

    public override void Init(params object[] options)
    {
        base.Init(options);

        // options[0] must hold the mode; without options[1] the room id keeps its current value, 0
        // on a new page.
        _mode = (PvpInviteFriendPopPageMode)options[0];
        if(options.Length > 1)
        {
            _roomId = (int)options[1];
        }     
        if(_mode == PvpInviteFriendPopPageMode.Invite)
        {
            SendOnLine();
        }
        else
        {
            CheckAllNotify();
        }
    }

    public void OnClickTapBar(int idx, Button target)
    {


    }

    public void OnClickClose()
    {
        base.Close();
    }

    private void Add(FriendInfo info)
    {
        var node = Instantiate(Resources.Load("Prefabs/UI/Widgets/" + "PvpInviteFriendItemWidget"))as GameObject;
        var nodeRt = node.GetComponent<RectTransform>();
        nodeRt.SetParent(_contentRt, false);
        var view = node.GetComponent<PvpInviteFriendItemWidget>();
        view.Init(info, _roomId);
        // The content height is recomputed after every row so that the scroll area fits all rows.
        var height = UiUtil.GetGridHeight(_contentRt);
        _contentRt.sizeDelta = new Vector2(_contentRt.sizeDelta.x, height);
    }

    private void AddNotify(FriendInfo info, PvpInviteFriendNotifyData data)
    {
        var node = Instantiate(Resources.Load("Prefabs/UI/Widgets/" + "PvpInviteFriendItem1Widget")) as GameObject;
        var nodeRt = node.GetComponent<RectTransform>();
        nodeRt.SetParent(_contentRt, false);
        var view = node.GetComponent<PvpInviteFriendItem1Widget>();
        view.Init(info, data);
        var height = UiUtil.GetGridHeight(_contentRt);
        _contentRt.sizeDelta = new Vector2(_contentRt.sizeDelta.x, height);
    }

    private void AddAllNotify()
    {
        DestoryAllChild(_contentRt);
        var notifyList = NotifyMsgManager.Instance.InviteFriendNotifyList;
        for(int i=0; i< notifyList.Count; i++)
        {
            var notifyData = notifyList[i];
            var friendInfo = FriendManager.Instance.GetFriendInfo(notifyData.from_id);
            // Notifications whose sender is still unknown to FriendManager get no row.
            if(friendInfo != null)
            {
                AddNotify(friendInfo, notifyData);
            }
        }
    }

    private void CheckAllNotify()
    {
        var notifyList = NotifyMsgManager.Instance.InviteFriendNotifyList;
        // The dictionary keeps each unknown sender id once, however many notifications that sender
        // has.
        var cache = new Dictionary<int, string>();
        for (int i = 0; i < notifyList.Count; i++)
        {
            var notifyData = notifyList[i];
            var friendInfo = FriendManager.Instance.GetFriendInfo(notifyData.from_id);
            if(friendInfo == null)
            {
                if(!cache.ContainsKey(notifyData.from_id))
                {
                    cache.Add(notifyData.from_id, notifyData.from_id.ToString());
                }
            }
        }
        if(cache.Count == 0)
        {
            AddAllNotify();
        }
        else
        {
            var str = string.Empty;
            var index = 0;
            // Builds a comma list from the unknown ids: senders 12, 12 and 40 give the cache {12,
            // 40}, which becomes "12,40".
            foreach(var item in cache)
            {
                if(index != 0)
                {
                    str += ",";
                    str += item.Value;
                }
                else
                {
                    str += item.Value;
                }
                index++;
            }
            // The callback rebuilds the list whatever ec holds; any sender still unknown is
            // skipped by AddAllNotify.
            FriendManager.Instance.SendGetList(str, (ec) =>
            {
                AddAllNotify();
            }
            );
        }
    }

    private void SendOnLine()
    {
        HttpManager.Instance.SendPopError(UIURLDefs.FriendOnline, "get", null,
           (data) =>
           {
               Debug.Log("get friend online: " + data);
               if (data != null)
               {
                   OnOnLineSucc(data);
               }
           },
           null,
           null);
    }

    private void OnOnLineSucc(JsonData data)
    {
        DestoryAllChild(_contentRt);
        if (data != null)
        {
            // The reply is read as a JSON array of ints, used as friend ids; ids that
            // FriendManager does not know are skipped.
            var arr = JsonMapper.ToObject<int[]>(data.ToJson());
            foreach (var item in arr)
            {
                var info = FriendManager.Instance.GetFriendInfo(item);
                if (info != null)
                {
                    Add(info);
                }
            }
        }
    }

    private void DestoryAllChild(Transform tf)
    {
        // Destroy takes effect only at the end of the frame, so childCount stays the same while
        // this loop runs.
        for (int i = 0; i < tf.childCount; i++)
        {
            Destroy(tf.GetChild(i).gameObject);
        }
        // Detaching removes the old rows from tf at once, so new rows are added and measured
        // without them.
        tf.DetachChildren();
    }
}
