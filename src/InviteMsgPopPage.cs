/*
 * A popup that lists GvE invite notifications from NotifyMsgManager in a UITableView. Init reads
 * the use type, wires the table callbacks, then RefreshData fetches any missing sender info before
 * reloading. Ignoring an invite only removes it. Agreeing removes it, checks that the stage can be
 * entered, then joins the room. If the invite's gid isn't the main connection, it connects first.
 * On success it switches to TeamPVE mode and the GVERoomPage.
 */
using System;
using System.Collections.Generic;

public class InviteMsgPopPage : PopPageBase
{
	public enum UseType
	{
		None,
		GvE
	}

	public UITableView tableView;

	private UseType _useType = UseType.GvE;

	private List<GvEInviteFriendNotifyData> _gveMsgList = new List<GvEInviteFriendNotifyData>();

	public override void Init(params object[] options)
	{
		base.Init(options);
		// options[0] must be a boxed int before it is cast to the enum.
		_useType = (UseType)(int)options[0];

		InitTableView();

		RefreshData();
	}

	public void OnClickCloseBtn()
	{
		Close();
	}

	private void InitTableView()
	{
		tableView.CellTotalOfTable = () =>
		{
			// The row count is read live from _gveMsgList on each reload.
			return _gveMsgList.Count;
		};

		tableView.CellRefreshWithIndex = (cell, index) =>
		{
			// Each refresh rebinds both callbacks and passes the invite together with the sender's
			// friend info, which is null if that sender hasn't been loaded.
			GvEInviteMsgCell gveRankCell = cell as GvEInviteMsgCell;
			gveRankCell.ingoreCallback = IngoreGvEMsg;
			gveRankCell.agreeCallback = AgreeGvEMsg;
			gveRankCell.Refresh(_gveMsgList[index], FriendManager.Instance.GetFriendInfo(_gveMsgList[index].from_id));
		};
	}

	private void IngoreGvEMsg(GvEInviteFriendNotifyData data)
	{
		NotifyMsgManager.Instance.RemoveGvEInviteFriendNotify(data.from_id);
		tableView.Reload();
	}

	//检测体力是否够,需多于6点体力
	private bool CheckEpIsEnouph()
	{
		// The comparison is strict: 6 ep returns false and 7 returns true.
		return 6 < UserRoleManager.Instance.userRoleInfo.srvData.ep;
	}

	//检测该关卡是否已经解锁
	private bool CheckStageIsUnLock(int stageId)
	{
		// Each failing case pops its own localized alert and returns false; any lock state not
		// listed here passes.
		CoopStageInfo stage = CoopManager.Instance.GetStageInfo(stageId);
		if (stage == null)
		{
			HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("float110"));
			return false;
		}

		CoopStageLockState state = CoopManager.Instance.StageLockState(stage.StageID);
		if (state == CoopStageLockState.lvlock)
		{
			HudManager.Instance.PopSimpleAlertView(string.Format(Ixvovik.Localization.Instance.GetText("float109"), stage.ConfigData.unlock_lv));
			return false;
		}
		else if (state == CoopStageLockState.countIsNotEnough)
		{
			HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("warn086"));
			return false;
		}
		else if (state == CoopStageLockState.prelock)
		{
			HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("warn087"));
			return false;
		}
		else if (state == CoopStageLockState.epNotEnough)
		{
			HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("float111"));
			return false;
		}

		return true;
	}

	private void AgreeGvEMsg(GvEInviteFriendNotifyData data)
	{
		// The notification is removed and the table reloaded before the stage check, so a refused
		// invite still disappears from the list.
		NotifyMsgManager.Instance.RemoveGvEInviteFriendNotify(data.from_id);
		tableView.Reload();

		if (!CheckStageIsUnLock(data.stage))
			return;

		if (Ixvovik.NetworkManager.Instance.IsMainConnect(data.gid.ToString()))
		{
			GVERoomManager.Instance.JoinRoom(data.room, () =>
			{
				GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.TeamPVE;
				PageManager.Instance.GoPage("GVERoomPage", GVERoomManager.Instance.RoomId);
				Close();
			});
		}
		else
		{
			// The wait view stays up until the connect callback runs; only an error code of 0 goes
			// on to join the room.
			HudManager.Instance.PopWaitView(null);
			Ixvovik.NetworkManager.Instance.Connect(data.gid, ec =>
			{
				HudManager.Instance.HideWaitView();
				if (ec == 0)
				{
					GVERoomManager.Instance.JoinRoom(data.room, () =>
					{
						GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.TeamPVE;
						PageManager.Instance.GoPage("GVERoomPage", GVERoomManager.Instance.RoomId);
						Close();
					});
				}
				else
				{
					HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("float096"));
				}
			});
		}
	}

	private void RefreshData()
	{
		_gveMsgList = NotifyMsgManager.Instance.GvEInviteFriendNotifyList;

		//因为好友列表的数据和GvE列表的数据都是从服务器拉下来的, 时序上会存在好友数据没有, 但GvE的数据已经添加进来了, 于是再拉取一次对应的数据
		List<int> leakIds = new List<int>();
		// leakIds collects each sender with no friend info, adding each id only once.
		for (int i = 0; i < _gveMsgList.Count; i++)
		{
			var gveMsgInfo = _gveMsgList[i];
			var friendInfo = FriendManager.Instance.GetFriendInfo(gveMsgInfo.from_id);
			if (friendInfo == null
			    && !leakIds.Contains(gveMsgInfo.from_id))
			{
				leakIds.Add(gveMsgInfo.from_id);
			}
		}

		if (leakIds.Count == 0)
		{
			RefreshUI();
		}
		else
		{
			// The ids are joined with commas, e.g. 12 and 34 give "12,34".
			string strIds = string.Empty;
			for (int i = 0; i < leakIds.Count; i++)
			{
				if (i == 0)
				{
					strIds += leakIds[i].ToString();
				}
				else
				{
					strIds += ("," + leakIds[i].ToString());
				}
			}

			FriendManager.Instance.SendGetList(strIds, ec =>
			{
				// The table reloads whatever the result code.
				RefreshUI();
			});
		}
	}

	private void RefreshUI()
	{
		tableView.Reload();
	}
}
