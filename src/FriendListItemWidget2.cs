/*
 * Shows one pending friend request as a row and lets the player accept or ignore it. Init stores
 * the request and fills icon, name and VIP badge. Either button posts the request id with an op
 * code. On success the request leaves the manager's list and a status-change event is broadcast so
 * the open page rebuilds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;
using LitJson;

//不存在游戏中的朋友
public class FriendListItemWidget2:MonoBehaviour
{
    [Header("----- Info -----")]
    public PlayerIconWidget _iconWidget;
    public Text _nameTxt;
    public Text _lvTxt;
    public Image _vipBg;
    public Label _lbVip;

    FriendRequestSrvData _info;

    public void Init(FriendRequestSrvData info)
    {
        _info = info; Refresh();
    }

    public void OnClickInfo() { }

    public void OnClickNeglect()
    {
        SendRequest(0);
    }

    public void OnClickAgree()
    {
        SendRequest(1);
    }
    
    void Refresh()
    {
        RefreshInfo();
    }

    void RefreshInfo()
    {
        if (_info != null)
        {
            _iconWidget.Refresh(_info.icon,-1);
            _nameTxt.text = _info.name;
            _vipBg.gameObject.SetActive(false);
            FriendInfo vip = FriendManager.Instance.GetFriendInfo(_info.id);
            // The badge shows only when a friend record exists for the same id with VIP level
            // above zero; it is hidden just before, so it stays off otherwise.
            if (vip != null && vip.InfoData.vip > 0)
            {
                _vipBg.gameObject.SetActive(true);
                _lbVip.Text = string.Format(Localization.Instance.GetText("charge008"), vip.InfoData.vip);
            }
        }
    }

    /// <summary>
    /// op is 0 for neglect and 1 for agree; OnRequestSucc runs only after the server replies.
    /// </summary>
    void SendRequest(int op)
    {
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("id",_info.id.ToString());
        paramDict.Add("op",op.ToString());
        HttpManager.Instance.SendPopError(UIURLDefs.FriendRequestHandle, "post", paramDict, delegate(JsonData data)
        {
            Debug.Log("Request list friend: " + data.ToJson());
            OnRequestSucc(data);
        });
    }

    void OnRequestSucc(JsonData data)
    {
        FriendManager.Instance.RemoveRequestList(_info.id);
        // The payload 5 is the status type FriendPage listens for, so the page rebuilds its
        // requests list or its red dot.
        EventDispatcher.SendEvent( DataEventDef.Data_PlayerModuleStatus_Change ,new object[]{5});
    }
}
