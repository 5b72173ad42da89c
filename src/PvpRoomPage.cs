/*
 * Room screen for a PvP match between the local player and friends. Init stores the room id from
 * options[0] and hides both player slots. Entering the page and the join and leave events rebuild
 * the slots from RoomManager's Room, while state events update the ready markers and the ready
 * text shown to members who are not the owner. _player1 shows member slot 0, and _player2 shows
 * slot 5 in 1v1 or slot 1 in 2v2. The owner sends the start request; other members react to
 * UI_PRP_StartPvpGame. The back button, the back key and the tab menu back each send a leave
 * request for the local player.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class PvpRoomPage : PageBase {

    public PvpPlayerInfoWidget _player1;
	public PvpPlayerInfoWidget _player2;
	public Button _prepBtn;
    public Button _startBtn;
    public Button _start1Btn;
    public Label _start1Txt;

    /// <summary>
    /// Static, so every instance shares it; Refresh sets it from IsRoomOwner.
    /// </summary>
    public static bool _isRoomOwner = false;

    private int _roomId;


    public override void Init(params object[] options)
    {
		// options[0] must be the int room id, which Room.Create passes through GoPageEx.
		_roomId = (int)options[0];
		
		Init();
	}

	public void OnClickPrepare()
	{
	}

    public void OnClickBack()
    {
        RoomManager.Instance.SendLeaveRoom(_roomId, UserRoleManager.Instance.userRoleInfo.srvData.id);
        PageManager.Instance.Back();
    }

    public void OnClickStart()
    {
        RoomManager.Instance.SendRoomStart(_roomId, UserRoleManager.Instance.userRoleInfo.srvData.id);
        HudManager.Instance.PopWaitViewPVP();
        // Tracking is sent only for 1v1 and 2v2; any other mode sends none.
        if (RoomManager.Instance.CurrentRoomMode == RoomMode.RoomMode_1v1)
        {
            TalkingDataUtils.pk_1v1_invite();
        }
        else if (RoomManager.Instance.CurrentRoomMode == RoomMode.RoomMode_2v2)
        {
            TalkingDataUtils.pk_2v2_invite();
        }
    }

    public void OnClickStart1()
    {
        var room = RoomManager.Instance.GetRoom(_roomId);
        if (room != null)
        {
            var selfUserId = UserRoleManager.Instance.userRoleInfo.srvData.id;
            var selfUserMember = room.GetMemberWithPlayerID(selfUserId);
            if (selfUserMember != null)
            {
                // Toggles readiness: state 0 becomes 1 and any other value becomes 0. This only
                // sends the request; the marker changes later in the UI_PRP_ChangeState handler.
                var tmpState = 0;
                if (selfUserMember.state == 0)
                {
                    tmpState = 1;
                }
                else
                {
                    tmpState = 0;
                }
                RoomManager.Instance.SendChangeState(_roomId, selfUserId, tmpState);
            }
        }
    }

    #region
    void Awake()
    {
        OnAwake();
        EventDispatcher.RegEvent(UIEventKeyDef.UI_PRP_JoinRoom, OnJoinRoom);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_PRP_LeaveRoom, OnLeaveRoom);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_PRP_ChangeState, OnChangeState);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_PRP_StartPvpGame, OnStartPvpGame);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_Click_Back_Key, OnClickBackKey);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_TMW_ClickBack, OnClickTapMenuBack);
        // Sets the global game mode to PVP as soon as the page exists, as Room.Create also does.
        GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.PVP;
    }

    void OnDestroy()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_PRP_JoinRoom, OnJoinRoom);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_PRP_LeaveRoom, OnLeaveRoom);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_PRP_ChangeState, OnChangeState);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_PRP_StartPvpGame, OnStartPvpGame);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_Click_Back_Key, OnClickBackKey);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_TMW_ClickBack, OnClickTapMenuBack);
        // Resets RoomManager's PvP process state when the page is destroyed.
        RoomManager.Instance.PPState = RoomManager.PvpProcessState.None;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        Refresh();

    }

    protected override void OnExit()
    {
        base.OnExit();
    }
    #endregion
    private object[] OnClickTapMenuBack(bool hasCallback, object[] options)
    {
        // The event reaches every listener, so the leave request is sent only while this page is
        // active and current; unlike OnClickBack it does not navigate.
        if (gameObject.activeSelf && PageManager.Instance.GetCurPageName() == "PvpRoomPage")
        {
            RoomManager.Instance.SendLeaveRoom(_roomId, UserRoleManager.Instance.userRoleInfo.srvData.id);
        }
        return null;
    }

    private object[] OnClickBackKey(bool hasCallback, object[] options)
    {
        OnClickBack();
        return new object[1];
    }

    private object[] OnJoinRoom(bool hasCallback, object[] options)
    {
        Refresh();
        RefreshChangeState();
        return null;
    }
    private object[] OnLeaveRoom(bool hasCallback, object[] options)
    {
        Refresh();
        RefreshChangeState();
        return null;
    }

    private object[] OnChangeState(bool hasCallback, object[] options)
    {
        RefreshChangeState();
        return null;
    }

    private object[] OnStartPvpGame(bool hasCallback, object[] options)
    {
        // The owner already tracked the start and showed the wait view in OnClickStart, so here
        // only the other members do.
        if(!IsRoomOwner())
        {
            if (RoomManager.Instance.CurrentRoomMode == RoomMode.RoomMode_1v1)
            {
                TalkingDataUtils.pk_1v1_invite();
            }
            else if (RoomManager.Instance.CurrentRoomMode == RoomMode.RoomMode_2v2)
            {
                TalkingDataUtils.pk_2v2_invite();
            }
            HudManager.Instance.PopWaitViewPVP();
        }
        return null;
    }

    private void Refresh()
    {
        var room = RoomManager.Instance.GetRoom(_roomId);
        if (room != null)
        {
            // Slot ids differ by mode: in 1v1 the opponent is member 5, in 2v2 the second shown
            // player is member 1.
            RefreshPlayer(_player1, room.GetMemberWithMemID(0));
            if (room.RoomMode == RoomMode.RoomMode_1v1)
            {
                RefreshPlayer(_player2, room.GetMemberWithMemID(5));
            }else if(room.RoomMode == RoomMode.RoomMode_2v2)
            {
                RefreshPlayer(_player2, room.GetMemberWithMemID(1));
            }
            
            // Neither branch shows _start1Btn, so the ready toggle button stays hidden for the
            // owner and the others alike.
            if(IsRoomOwner())
            {
                _startBtn.gameObject.SetActive(true);
                _start1Btn.gameObject.SetActive(false);
                _isRoomOwner = true;
            }
            else
            {
                _startBtn.gameObject.SetActive(false);
                _start1Btn.gameObject.SetActive(false);
                _isRoomOwner = false;
            }
        }
    }

    private bool IsRoomOwner()
    {
        var room = RoomManager.Instance.GetRoom(_roomId);
        if (room != null)
        {
            var owner = room.GetMemberWithMemID(room.RoomOwnerIdx);
            // An empty owner slot makes no one the owner.
            if(owner != null && owner.member.playerId == UserRoleManager.Instance.userRoleInfo.srvData.id)
            {
                return true;
            }
        }
        return false;
    }

    private void RefreshChangeState()
    {
        var room = RoomManager.Instance.GetRoom(_roomId);
        if (room != null)
        {
            var vsPlayer = room.GetMemberWithMemID(0);
            if (vsPlayer != null)
            {
                _player1.ChangeState(vsPlayer.state);
            }
            if (room.RoomMode == RoomMode.RoomMode_1v1)
            {
                var vsPlayer1 = room.GetMemberWithMemID(5);
                if (vsPlayer1 != null)
                {
                    _player2.ChangeState(vsPlayer1.state);
                }
            }
            else if (room.RoomMode == RoomMode.RoomMode_2v2)
            {
                var vsPlayer1 = room.GetMemberWithMemID(1);
                if(vsPlayer1 != null)
                {
                    _player2.ChangeState(vsPlayer1.state);
                }
            }
            //change state
            var member = room.GetMemberWithPlayerID(UserRoleManager.Instance.userRoleInfo.srvData.id);
            // Only a member who is not in the owner slot gets the ready text: state 1 sets key
            // button119 and any other state sets button118.
            if (member != null && member.member.memId != room.RoomOwnerIdx)
            {
                if (member.state == 1)
                {
                    _start1Txt.Key = "button119";
                }
                else
                {
                    _start1Txt.Key = "button118";
                }
            }
        }
    }

    private void Init()
	{
        _player1.Init(_roomId);
        _player2.Init(_roomId);
        // Passing false hides the invite buttons as well; the Refresh in OnEnter then fills the
        // slots or shows the invite button.
        _player1.HidePlayer(false);
        _player2.HidePlayer(false);
    }

    private void RefreshPlayer(PvpPlayerInfoWidget player, RoomMember member)
    {
        if(member !=null)
        {
            if (member.member.playerId == UserRoleManager.Instance.userRoleInfo.srvData.id)
            {
                RefreshSelf(player, member.member.playerId);
            }
            else
            {
                RefreshOther(player, member.member.playerId);
            }
        }
        else
        {
            // An empty slot shows the invite button through HidePlayer's default argument.
            player.HidePlayer();
        }
    }

    private void RefreshOther(PvpPlayerInfoWidget player, int friendId)
    {
        var friendInfo = FriendManager.Instance.GetFriendInfo(friendId);
        // A player FriendManager does not know leaves the slot unchanged and is only logged.
        if(friendInfo == null)
        {
            Debug.Log(string.Format("PvpRoomPage << JoinRoom {0} err",friendId));
            return;
        }
        int weaponID = -1;
        var star = -1;
        // Without a primary weapon, -1 tells the widget to keep its weapon icon and color.
        if(friendInfo.InfoData.primary != null)
        {
            weaponID = friendInfo.InfoData.primary.weapon_id;
            star = friendInfo.InfoData.primary.star;
        }
        // fp goes to the weapon fire text and ff to the power text, in the order of
        // PvpPlayerInfoWidget.Refresh's parameters.
        player.Refresh(friendInfo.InfoData.name, friendInfo.InfoData.icon, 
            friendInfo.InfoData.vip,
            friendInfo.InfoData.fp, friendInfo.InfoData.ff, weaponID, star);
        player.ShowPlayer();
    }

    private void RefreshSelf(PvpPlayerInfoWidget player, int playerId)
    {
        var userInfo = UserRoleManager.Instance.userRoleInfo;
        int fp = 0;
        int weaponID = -1;
        int star = -1;
        // Without a primary weapon the fire value shows 0 and the weapon icon and color stay as
        // they are.
        var weapon = userInfo.GetPrimaryWeapon();
        if (weapon != null)
        {
            fp = weapon.power.Value;
            weaponID = weapon.weaponInfo.id;
            star = weapon.props.star;
        }
        player.Refresh(userInfo.srvData.name, userInfo.srvData.icon, userInfo.srvData.vip,
            fp, (int)userInfo.roleAttr.battlePower, weaponID, star);
        player.ShowPlayer();
    }

}
