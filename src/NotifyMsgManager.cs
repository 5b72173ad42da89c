/*
 * Receives notify messages pushed by the server and acts on their data ID. PvP and GvE friend
 * invites are parsed from JSON into separate lists that keep one invite per sender. Sync messages
 * are handed to DataStore, and unknown types are logged as errors. The net handler is registered
 * in Awake and removed in OnDestroy. After an invite is stored, a HUD popup appears only while the
 * UI scene is active and the player isn't already in a PvP process, a GvE room or the GvE wait
 * page. Instance resolves through GameRoot and is null without it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;
using Ixvovik.Protocol;

/**
 * 处理服务器推送的信息(服务器主动下发的协议)
 */
public class NotifyMsgManager : MonoBehaviour
{
	private List<PvpInviteFriendNotifyData> _inviteFriendNotifyList = new List<PvpInviteFriendNotifyData>();

	private List<GvEInviteFriendNotifyData> _gveInviteFriendNotifyList = new List<GvEInviteFriendNotifyData>();

	public List<PvpInviteFriendNotifyData> InviteFriendNotifyList
	{
		get { return _inviteFriendNotifyList; }
	}

	public List<GvEInviteFriendNotifyData> GvEInviteFriendNotifyList
	{
		get { return _gveInviteFriendNotifyList; }
	}

	/// <summary>
	/// This is null whenever GameRoot.Instance is null, so callers that run early must check it.
	/// </summary>
	public static NotifyMsgManager Instance
	{
		get
		{
			if (GameRoot.Instance != null)
				return GameRoot.Instance.notifyMsgManager;
			else
				return null;
		}
	}

	public void Init()
	{

    }

	void Awake()
	{
		EventDispatcher.RegNetEvent((int)ManagerNetID.notifyMsgManager, OnNetCall);
	}

	void OnDestroy()
	{
		EventDispatcher.UnRegNetEvent((int)ManagerNetID.notifyMsgManager, OnNetCall);
	}
	
	private bool OnNetCall(NTCommonData ntd)
	{
		var msg = ntd._data as MessageNtf;
        switch (ntd._dataID)
        {
            case (int)NotifyMsgType.PvpInviteFriend:
                var data = PvpInviteFriendNotifyData.CreateWithJson(msg.data);

                //把从该好友以前发送的邀请删除掉(每个好友只保留1个邀请)
                int i = 0;
                // i only advances when nothing was removed, so matches next to each other aren't
                // skipped. For example, with senders [7, 7, 3] and a new invite from 7, both 7s go
                // and [3] remains.
                while (i < _inviteFriendNotifyList.Count)
                {
                    PvpInviteFriendNotifyData item = _inviteFriendNotifyList[i];
                    if (item.from_id == data.from_id)
                    {
                        _inviteFriendNotifyList.RemoveAt(i);
                    }
                    else
                        ++i;
                }

                // The newest invite from a sender ends up last in the list.
                _inviteFriendNotifyList.Add(data);

                if (PageManager.Instance.IsInUIScene)
                {
                    // No popup is raised while a PvP process is running; the invite still stays in
                    // the list.
                    if (RoomManager.Instance.PPState == RoomManager.PvpProcessState.None)
                    {
                        HudManager.Instance.PopPvpInviteNotify();
                    }
                }
                break;

            case (int)NotifyMsgType.SyncData:
                DataStore.Instance.handleDataSyncWithJsonString(msg.data);
                break;

			case (int)NotifyMsgType.GvEInviteFriend:
				OnReceiveGvEInviteFriendNotify(msg);
				break;

            default:
                { Debug.LogError("NotifyMsgManager type=" + ntd._dataID + " err"); }
                break;
        }

		// Returns true for every type, including unknown ones.
		return true;
	}

	public void RemoveInviteFriendNotify(PvpInviteFriendNotifyData item)
	{
		// Removal here is by object reference, not by sender.
		_inviteFriendNotifyList.Remove(item);
	}

	public void RemoveGvEInviteFriendNotify(int fromId)
	{
		RemoveGvEInviteFriendNotifyWithFromId(fromId);
	}

	private void OnReceiveGvEInviteFriendNotify(MessageNtf msg)
	{
        // A null message, for example when _data wasn't a MessageNtf, is ignored before parsing.
        if (msg == null)
        {
            return;
        }
        var data = GvEInviteFriendNotifyData.CreateWithJson(msg.data);

        //每个好友只保留1个邀请
        RemoveGvEInviteFriendNotify(data.from_id);
        _gveInviteFriendNotifyList.Add(data);
        //打开邀请通知按钮
        if (PageManager.Instance.IsInUIScene
            && !GVERoomManager.Instance.IsInRoom()
            && !(GvEMatchWaitPopPage.IsInWaitPage))
        {
            HudManager.Instance.PopGvEInviteNotify();
        }
	}

	private void RemoveGvEInviteFriendNotifyWithFromId(int fromId)
	{
		var count = _gveInviteFriendNotifyList.Count;
		// Only the first match is removed. The break also stops the loop from running on the stale
		// count after RemoveAt.
		for (int i = 0; i < count; ++i)
		{
			var notifyData = _gveInviteFriendNotifyList[i];
			if (notifyData.from_id == fromId)
			{
				_gveInviteFriendNotifyList.RemoveAt(i);
				break;
			}
		}
	}
}

public class PvpInviteFriendNotifyData
{
	public int type;
	public int room;
	public int from_id;
	public int gid;

	public PvpInviteFriendNotifyData()
	{
	}

	public static PvpInviteFriendNotifyData CreateWithJson(string json)
	{
		// LitJson fills the public fields type, room, from_id and gid from JSON keys with the same
		// names.
		PvpInviteFriendNotifyData data = LitJson.JsonMapper.ToObject<PvpInviteFriendNotifyData>(json);
		return data;
	}
}
