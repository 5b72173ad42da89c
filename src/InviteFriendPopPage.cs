/*
 * Popup listing online friends who can be invited to the current GvE room. Init reads the use type
 * and room id, wires the table's count and cell callbacks, then requests the online friend ids.
 * Each id that is a known friend and not already in the room is added to the list, and the table
 * reloads. Invited ids are remembered here through each cell's inviteDoneCallback, so any cell
 * showing a row draws the right invited state.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Ixvovik;
using UnityEngine;

public class InviteFriendPopPage : PopPageBase
{
    public enum UseType
    {
        None,
        GvE,
    }
    
    private UseType _useType = UseType.GvE;
    private int _roomId;

    private List<FriendInfo> _friendOnLineList = new List<FriendInfo>();

    private List<int> _invitedFriendIds = new List<int>();


    public UITableView tableView;



    public override void Init(params object[] options)
    {
        base.Init(options);
        // Expects the use type and the room id, as the room page's invite button passes them.
        _useType = (UseType)(int)options[0];
        _roomId = (int)options[1];
        InitTableView();
        RefreshData();
    }

    public void OnClickCloseBtn()
    {
        Close();
    }

    void InitTableView()
    {
        tableView.CellTotalOfTable = () =>
        {
            return _friendOnLineList.Count;
        };
        tableView.CellRefreshWithIndex = (cell, index) =>
        {
            GvEInviteFriendCell cell1 = cell as GvEInviteFriendCell;
            // Reassigned on each refresh, so whichever cell shows a row reports its invites back
            // to this page.
            cell1.inviteDoneCallback = OnInviteDone;

            FriendInfo frInfo = _friendOnLineList[index];
            // Invited state is looked up by friend id, not kept by the cell, so it follows the
            // friend rather than the row.
            bool invited = IsFriendInvited(frInfo.InfoData.id);
            cell1.Refresh(frInfo, invited, _roomId);
        };
    }

    void ReqGetFriendsOnLine()
    {
        HttpManager.Instance.SendPopError(UIURLDefs.FriendOnline, "get", null, (data) =>
        {
            if (data != null)
            {
                // The response is a JSON array of friend ids; ids that FriendManager does not know
                // are dropped.
                int[] friendOnlineIds = JsonMapper.ToObject<int[]>(data.ToJson());
                foreach (int fid in friendOnlineIds)
                {
                    FriendInfo fInfo = FriendManager.Instance.GetFriendInfo(fid);
                    if (fInfo != null)
                    {
                        bool viable = true;
                        // While the local player is in a room, friends already in a slot are
                        // excluded; for example, online [5, 8, 9] with 8 in the room lists 5 and
                        // 9.
                        if (GVERoomManager.Instance != null && GVERoomManager.Instance.IsInRoom())
                        {
                            GVEPlayer[] players = GVERoomManager.Instance.Players;
                            for (int i = 0; i < players.Length; i++)
                            {
                                if (players[i] != null && players[i].PlayerId == fid)
                                {
                                    viable = false;
                                    break;
                                }
                            }
                        }

                        if (viable)
                        {
                            _friendOnLineList.Add(fInfo);
                        }
                    }
                }
                RefreshUI();
            }
        });
    }

    void OnInviteDone(FriendInfo info)
    {
        if (info == null)
            return;
        // The Contains check keeps one entry per friend even if the same friend's invite succeeds
        // more than once.
        if (!_invitedFriendIds.Contains(info.InfoData.id))
        {
            _invitedFriendIds.Add(info.InfoData.id);
        }
    }

    bool IsFriendInvited(int friendId)
    {
        return _invitedFriendIds.Contains(friendId);
    }

    void RefreshData()
    {
        ReqGetFriendsOnLine();
    }

    void RefreshUI()
    {
        tableView.Reload();
    }
}
