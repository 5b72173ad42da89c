/*
 * Client-side model of a PvP room: its id, mode, owner slot, state and members, each member
 * pairing a MatchRoomMember with a ready state. Create builds the room and opens PvpRoomPage with
 * its id. Join replaces the member list, Leave removes one member and updates the owner slot, and
 * ChangeState sets one member's state. Each of these three raises a UI event handled by
 * PvpRoomPage or PvpInviteFriendPopPage. After Join and after Leave, the member in the owner slot
 * is marked ready.
 */
using System.Collections.Generic;
using Ixvovik.Protocol;
using UnityEngine;

public class Room
{
    private int _roomId;
    private RoomMode _roomMode;
    private int _ownerIdx;
    private RoomState _roomState;
    private List<RoomMember> _roomMembers;

    public RoomMode RoomMode
    {
        get { return _roomMode; }
    }

    public int RoomOwnerIdx
    {
        get { return _ownerIdx; }
    }

    public RoomState RoomState
    {
        get { return _roomState; }
    }

    public void Init()
    {
        // Reset clears every field, and Create then sets the id, mode, owner and state.
        Reset();
    }

    /// <summary>
    /// Room Operation
    /// </summary>
    /// <returns></returns>
    public static Room Create(int roomId, RoomMode mode, int type, int ownerIdx)
    {
        var room = new Room();
        room.Init();
        room._roomId = roomId;
        room._roomMode = mode;
        room._ownerIdx = ownerIdx;
        room._roomState = global::RoomState.RoomState_Waiting;
        GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.PVP;
        // The room id becomes options[0] of PvpRoomPage.Init.
        PageManager.Instance.GoPageEx("PvpRoomPage", roomId);
        Debug.Log(string.Format("create room id={0} ownerIdx={1}", roomId, ownerIdx));

        return room;
    }

    public void Join(List<MatchRoomMember> members)
    {
        // Join replaces the members rather than adding to them; each member starts at state 0
        // before the owner is set to 1.
        _roomMembers = null;
        _roomMembers = new List<RoomMember>();
        for(int i = 0; i < members.Count; i ++)
        {
            var roomMember = new RoomMember();
            roomMember.member = members[i];
            roomMember.state = 0;
            _roomMembers.Add(roomMember);
        }
        Debug.Log(string.Format("join room id={0} ownerIdx={1}", _roomId, _ownerIdx));
        ChangeRoomOwnerState();
        // Closes any open invite pop-up first, then lets the room page redraw.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_PIFPP_Close);
        EventDispatcher.SendEvent(UIEventKeyDef.UI_PRP_JoinRoom);
    }

    public void Leave(int memId, int ownerId)
    {
        // ownerId is stored as the owner slot and compared against memId values.
        _ownerIdx = ownerId;
        // The list is null until Join runs. Only the first member with a matching memId is
        // removed; if none matches, nothing is removed and the event is still raised.
        for(int i = 0; i < _roomMembers.Count; i ++)
        {
            var member = _roomMembers[i].member;
            if (member.memId == memId)
            {
                _roomMembers.Remove(_roomMembers[i]);
                break;
            }
        }
        ChangeRoomOwnerState();

        Debug.Log("Leave room " + _roomId.ToString());
        EventDispatcher.SendEvent(UIEventKeyDef.UI_PRP_LeaveRoom);
    }

    private void ChangeRoomOwnerState()
    {
        // With no member in the owner slot, nothing is marked ready.
        var ownerMember = GetMemberWithMemID(_ownerIdx);
        if (ownerMember != null)
        {
            ownerMember.state = 1;
        }
    }

    public void ChangeState(int memId, int state)
    {
        var member = GetMemberWithMemID(memId);
        if(member != null)
        {
            member.state = state;
        }
        else
        {
            Debug.Log(string.Format("room changeState memId={0} error", memId));
        }
        // The event is raised even when memId matches no member.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_PRP_ChangeState);
    }

    public RoomMember GetMemberWithMemID(int memId)
    {
        // A linear search in which the first match wins; null is returned when no member has this
        // memId.
        for(int i = 0; i < _roomMembers.Count; i++)
        {
            if(memId == _roomMembers[i].member.memId)
            {
                return _roomMembers[i];
            }
        }

        
        return null;
    }

    public RoomMember GetMemberWithPlayerID(int playerId)
    {
        for (int i = 0; i < _roomMembers.Count; i++)
        {
            if (playerId == _roomMembers[i].member.playerId)
            {
                return _roomMembers[i];
            }
        }


        return null;
    }

    private void Reset()
    {
        _roomId = 0;
        _roomMode = global::RoomMode.RoomMode_1v1;
        _roomState = global::RoomState.RoomState_None;
        _roomMembers = null;
    }
}

public class RoomMember
{
    public MatchRoomMember member;
    /// <summary>
    /// Ready flag: Join sets 0 and the owner slot gets 1; PvpPlayerInfoWidget.ChangeState shows
    /// ready for any nonzero value.
    /// </summary>
    public int state;
}
