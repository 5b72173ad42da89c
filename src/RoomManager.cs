/*
 * Tracks PvP rooms and the matchmaking flow over the network. The Send methods build match
 * requests and send them over the room connection, or over the PvP connection for random matching.
 * The create, join and random requests call AttachEvent so that notifications reach OnNetCall,
 * which dispatches by message id to the join, leave, state, event and random-result handlers.
 * Rooms live in _roomDic keyed by server room id, and _ppState gates the flow: a room start, a
 * first join or a random request sets WaitRandom, a cancel sets ClientTimeout, and leaving resets
 * it to None. Only a random result that arrives in WaitRandom moves the flow to RandomFinish and
 * loads a PvP stage.
 */
using System.Collections.Generic;
using Ixvovik;
using Ixvovik.Protocol;
using UnityEngine;

public class RoomManager : MonoBehaviour
{
    /// <summary>
    /// Set true by a random request or a first room join and cleared when the random result
    /// arrives; the cancel and disconnect handlers only act on the UI while it is set.
    /// </summary>
    private bool _isInRoomNotPvp;
    //匹配流程
    private PvpProcessState _ppState = PvpProcessState.None;
    public static bool _isRoomOwner = false;
    private bool _isRandom;
    public enum PvpProcessState
    {
        None = 0,
        WaitRandom = 1, //发送房间开始，等待随机数据
        ClientTimeout= 2, //对方提前退出
        RandomFinish= 3,//收到随机数据，客户端全局唯一状态，只发送一次
    }

    public RoomMode CurrentRoomMode { get; set; }
    public PvpProcessState PPState
    {
        get { return _ppState; }
        set { _ppState = value; }
    }

    /// <summary>
    /// Null whenever GameRoot.Instance is null; otherwise returns the manager held by GameRoot.
    /// </summary>
    public static RoomManager Instance
    {
        get
        {
            if (GameRoot.Instance != null)
                return GameRoot.Instance.roomManager;
            return null;
        }
    }

    //所有的房间数据
    private Dictionary<int, Room> _roomDic = new Dictionary<int, Room>();
    /// <summary>
    /// Holds one group of scene names per room mode, with the 1v1 names first and the 2v2 names
    /// second. OnRandomNtf picks a group by mode value minus one and a scene within it by
    /// stageSeed.
    /// </summary>
    private string[][] _stages = new string[][]
    {
        new string[]{"pvp004_1v1", "pvp006_1v1"},
        new string[]{"pvp003_2v2", "pvp005_2v2"}
    };
    /// <summary>
    /// The id of the room named by the latest join notification, -1 until one arrives.
    /// </summary>
    private int _roomid = -1;

    void Awake()
    {

    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Registers the net channel 2 handler and the disconnect and cancel events. DetachEvent undoes
    /// this on leaving, on this player's own departure and when a random result arrives.
    /// </summary>
    public void AttachEvent()
    {
        EventDispatcher.RegNetEvent(2, OnNetCall);
        EventDispatcher.RegEvent("TcpConnectClose", OnTcpConnectClose);
        //匹配取消事件
        EventDispatcher.RegEvent("AutomatchCancel", AutomatchCancel);
    }

    public void DetachEvent()
    {
        EventDispatcher.UnRegNetEvent(2, OnNetCall);
        EventDispatcher.UnRegEvent("TcpConnectClose", OnTcpConnectClose);
        //匹配取消事件
        EventDispatcher.UnRegEvent("AutomatchCancel", AutomatchCancel);
    }

    /// <summary>
    /// True only when the owner member of the room in _roomid has this player's server id; false
    /// when that room is unknown.
    /// </summary>
    private bool IsRoomOwner()
    {
        var room = Instance.GetRoom(_roomid);
        if (room != null)
        {
            var owner = room.GetMemberWithMemID(room.RoomOwnerIdx);
            if (owner.member.playerId == UserRoleManager.Instance.userRoleInfo.srvData.id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Exact, case-sensitive match against every name in every mode group.
    /// </summary>
    public bool IsPVPLevel(string lname)
    {
        for (var i = 0; i < _stages.Length; i++)
        {
            for (var j = 0; j < _stages[i].Length; j++)
            {
                if (_stages[i][j] == lname)
                    return true;
            }
        }
        return false;
    }

    private object[] AutomatchCancel(bool needCallBack, object[] options)
    {
        // ClientTimeout is set even when the UI part is skipped, so a later random result or match
        // event is turned away by OnRandomNtf and OnNetEvent.
        _ppState = PvpProcessState.ClientTimeout;
        if (PageManager.Instance.IsInUIScene && _isInRoomNotPvp)
        {
            HudManager.Instance.HideWaitViewPVP();
            UIAudioManager.Instance.PlayBgMusic(UIAudioDefs.Bg_Game, 0.5f, true);
            EventDispatcher.SendEvent(UIEventKeyDef.UI_Click_Back_Key);
        }
        return null;
    }

    private object[] OnTcpConnectClose(bool needCallBack, object[] options)
    {
        // Only acts while in the UI scene and waiting in a room or match; otherwise the close is
        // ignored here.
        if (PageManager.Instance.IsInUIScene && _isInRoomNotPvp)
        {
            HudManager.Instance.HideWaitView();
            HudManager.Instance.HideWaitViewPVP();
            UIAudioManager.Instance.StopBgMusic();
            UIAudioManager.Instance.PlayBgMusic(UIAudioDefs.Bg_Game, 0.5f, true);
            HudManager.Instance.PopSimpleAlertView("you disconnect!", false);
            EventDispatcher.SendEvent(UIEventKeyDef.UI_Click_Back_Key);
        }

        return null;
    }

    private bool OnNetCall(NTCommonData ntd)
    {
        // Returns true for every id, unknown ones included, which are only logged.
        Debug.Log("---------------------------" + ((DataMapping)ntd._dataID).ToString());
        switch ((DataMapping)ntd._dataID)
        {
            case DataMapping.CMatchJoinRoomNtf:
                {
                    HudManager.Instance.HideWaitView();
                    var ntf = ntd._data as MatchJoinRoomNtf;
                    OnJoinRoom(ntf);
                }
                break;
            case DataMapping.CMatchLeaveRoomNtf:
                {
                    var ntf = ntd._data as MatchLeaveRoomNtf;
                    OnLeaveRoom(ntf);
                }
                break;
            case DataMapping.CMatchRoomChangeStateNtf:
                {
                    var ntf = ntd._data as MatchRoomChangeStateNtf;
                    OnRoomChangeState(ntf);
                }
                break;
            case DataMapping.CMatchEventNtf:
                {
                    OnNetEvent(ntd._data as MatchEventNtf);
                }
                break;
            case DataMapping.CMatchRandomNtf:
                OnRandomNtf(ntd._data as MatchRandomNtf);
                break;
            case DataMapping.CMatchRoomStartNtf:
                {
                    HudManager.Instance.PopWaitViewPVP();
                    // The invite metric for the current mode is recorded only when
                    // PvpRoomPage._isRoomOwner is false.
                    if (!PvpRoomPage._isRoomOwner)
                    {
                        if (CurrentRoomMode == RoomMode.RoomMode_1v1)
                        {
                            TalkingDataUtils.pk_1v1_invite();
                        }
                        else if (CurrentRoomMode == RoomMode.RoomMode_2v2)
                        {
                            TalkingDataUtils.pk_2v2_invite();
                        }
                    }
                    break;
                }
            default:
                {
                    Debug.LogError(string.Format("RoomManager type={0} err", ntd._dataID));
                }
                break;
        }
        return true;
    }

    private void OnNetEvent(MatchEventNtf men)
    {
        HudManager.Instance.HideWaitView();

        // After a cancel every match event is dropped, though the wait view was already hidden
        // above.
        if (_ppState == PvpProcessState.ClientTimeout)
        {
            return;
        }

        switch ((EventMapping)men.eventId)
        {
            case EventMapping.CEventRoomFull:
                { HudManager.Instance.PopSimpleAlertView("Room Full", false); }
                break;
            case EventMapping.CEventRoomJoinFailed:
                {
                    HudManager.Instance.PopSimpleAlertView("Join Failed", false);
                }
                break;
            case EventMapping.CEventRoomNotFound:
                {
                    HudManager.Instance.PopSimpleAlertView("Room not Found", false);
                }
                break;
            case EventMapping.CEventTimeout:
                {
                    Debug.Log("CEventTimeout");
                    TalkingDataUtils.pvp_error(TalkingDataUtils.pvp_error_list.auto_faild);
                    HudManager.Instance.HideWaitViewPVP();
                    UIAudioManager.Instance.PlayBgMusic(UIAudioDefs.Bg_Game, 0.5f, true);
                    var des = Localization.Instance.GetText("float029");
                    HudManager.Instance.PopSimpleAlertView(des, false);
                    // Outside the UI scene, the timeout loads that scene with GameMainPage; inside
                    // it, a back event is sent instead.
                    if (!PageManager.Instance.IsInUIScene)
                    {
                        PageManager.Instance.GoScene("UIScene", new object[] { "GameMainPage" });
                    }
                    else
                    {
                        EventDispatcher.SendEvent(UIEventKeyDef.UI_Click_Back_Key);
                    }
                }
                break;
            default:
                Debug.LogError(string.Format("Room Magager OnNetEvent {0} err", men.eventId));
                break;
        }
    }

    public void Init()
    {
    }

    public Room GetRoom(int roomId)
    {
        // Unknown ids give null, not an exception.
        if (_roomDic.ContainsKey(roomId))
            return _roomDic[roomId];
        return null;
    }

    public void RemoveRoom(int roomId)
    {
        // Removing an absent id does nothing except log.
        if (_roomDic.ContainsKey(roomId))
            _roomDic.Remove(roomId);
        Debug.Log(string.Format("removeRoom {0}", roomId));
    }

    public void SendCreateRoomInvite(RoomMode mode, int playerId)
    {
        AttachEvent();
        var req = new MatchCreateRoomReq();
        req.id        = playerId;
        req.token     = NetworkManager.Instance.Token;
        req.mode      = (int)mode;
        req.type      = 17;
        var ntd       = new NetworkSendMsgData();
        ntd._type     = (int)DataMapping.CMatchCreateRoomReq;
        ntd._data     = req;
        NetworkManager.Instance.SendCurrentConnectDataToRoom(ntd);
    }

    public void SendJoinRoom(int roomId, int playerId)
    {
        AttachEvent();
        var req      = new MatchJoinRoomReq();
        req.id       = playerId;
        req.token    = NetworkManager.Instance.Token;
        req.roomId   = roomId;
        var ntd      = new NetworkSendMsgData();
        ntd._type    = (int)DataMapping.CMatchJoinRoomReq;
        ntd._data    = req;
        NetworkManager.Instance.SendCurrentConnectDataToRoom(ntd);
    }

    public void SendLeaveRoom(int roomId, int playerId)
    {
        var req      = new MatchLeaveRoomReq();
        req.id       = playerId;
        req.token    = NetworkManager.Instance.Token;
        req.roomId   = roomId;
        var ntd      = new NetworkSendMsgData();
        ntd._type    = (int)DataMapping.CMatchLeaveRoomReq;
        ntd._data    = req;
        NetworkManager.Instance.SendCurrentConnectDataToRoom(ntd);
        // Local state is reset right after sending, without waiting for a reply: the flow returns
        // to None, the room is dropped, listeners are detached and the temporary connection is
        // removed.
        _ppState     = PvpProcessState.None;
        RemoveRoom(roomId);
        DetachEvent();
        NetworkManager.Instance.RemoveTempConnect();
    }

    public void SendChangeState(int roomId, int playerId, int state)
    {
        var req      = new MatchRoomChangeStateReq();
        req.id       = playerId;
        req.token    = NetworkManager.Instance.Token;
        req.roomId   = roomId;
        req.state    = state;
        var ntd      = new NetworkSendMsgData();
        ntd._type    = (int)DataMapping.CMatchRoomChangeStateReq;
        ntd._data    = req;
        NetworkManager.Instance.SendCurrentConnectDataToRoom(ntd);
    }

    public void SendRoomStart(int roomId, int playerId)
    {
        // Sets WaitRandom without calling AttachEvent, so the start relies on listeners registered
        // by an earlier create or join.
        _isRandom = false;
        _ppState = PvpProcessState.WaitRandom;
        var req = new MatchRoomStartReq();
        req.id = playerId;
        req.roomId = roomId;
        req.token = NetworkManager.Instance.Token;
        var ntd = new NetworkSendMsgData();
        ntd._type = (int)DataMapping.CMatchRoomStartReq;
        ntd._data = req;
        NetworkManager.Instance.SendCurrentConnectDataToRoom(ntd);
    }

    public void SendRandomReq(RoomMode mode)
    {
        AttachEvent();
        _isRandom = true;
        _ppState = PvpProcessState.WaitRandom;
        CurrentRoomMode = mode;
        _isInRoomNotPvp = true;
        PvpManager.roomMode = CurrentRoomMode;
        var req      = new MatchRandomReq();
        req.common   = new NTCommon();
        // With no role info, the id falls back to a fixed value that differs in the Windows
        // editor; otherwise the player's server id is sent.
        req.userID   = UserRoleManager.Instance.userRoleInfo == null ? (Application.platform == RuntimePlatform.WindowsEditor? 2:10) : UserRoleManager.Instance.userRoleInfo.srvData.id;
        req.mode     = (int)mode;
        var ntd      = new NTCommonData();
        ntd._dataID  = (int)DataMapping.CMatchRandomReq;
        ntd._data    = req;
        // Unlike the room requests, this goes out as NTCommonData over the PvP connection.
        NetworkManager.Instance.SendCurrentConnectDataToPvp(ntd);
    }

    private void OnJoinRoom(MatchJoinRoomNtf ntf)
    {
        Room room = null;
        // Only the first notification for a room id creates the room and starts the flow in
        // WaitRandom; later ones for that id only add members to the stored room.
        if (!_roomDic.ContainsKey(ntf.roomId))
        {
            room = Room.Create(ntf.roomId, (RoomMode)ntf.roomMode, ntf.roomType,
                ntf.ownerId);
            _roomDic.Add(ntf.roomId, room);
            CurrentRoomMode = room.RoomMode;
            PvpManager.roomMode = CurrentRoomMode;
            _isInRoomNotPvp     = true;
            _ppState            = PvpProcessState.WaitRandom;
        }
        else
        {
            room = _roomDic[ntf.roomId];
        }
        _roomid = ntf.roomId;
        room.Join(ntf.members);
    }

    private void OnLeaveRoom(MatchLeaveRoomNtf ntf)
    {
        if (_roomDic.ContainsKey(ntf.roomId))
        {
            var leaver = _roomDic[ntf.roomId].GetMemberWithMemID(ntf.memId);
            // A leaver not found in the room counts as someone else, so listeners stay attached.
            var isSelf = leaver != null && leaver.member.playerId == UserRoleManager.Instance.userRoleInfo.srvData.id;
            _roomDic[ntf.roomId].Leave(ntf.memId, ntf.ownerId);
            // The alert shows for every leave in a known room, this player's own included; notices
            // for unknown rooms are ignored.
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float030"), false);
            // Only this player leaving ends listening for this room, so further room notifications
            // are not received.
            if (isSelf)
                DetachEvent();
        }
    }

    private void OnRoomChangeState(MatchRoomChangeStateNtf ntf)
    {
        // State changes for rooms not in the dictionary are ignored.
        if (_roomDic.ContainsKey(ntf.roomId))
        {
            _roomDic[ntf.roomId].ChangeState(ntf.memId, ntf.state);
        }
    }

    private void OnRandomNtf(MatchRandomNtf ntf)
    {
        // A result outside WaitRandom, such as one after a cancel or a repeat after RandomFinish,
        // is treated as stale: the wait views close, the game music restarts and the UI goes back.
        if (_ppState != PvpProcessState.WaitRandom)
        {
            Debug.Log(_ppState);
            HudManager.Instance.HideWaitView();
            HudManager.Instance.HideWaitViewPVP();
            UIAudioManager.Instance.StopBgMusic();
            UIAudioManager.Instance.PlayBgMusic(UIAudioDefs.Bg_Game, 0.5f, true);
            EventDispatcher.SendEvent(UIEventKeyDef.UI_Click_Back_Key);
            Debug.Log("network delay bug");
            return;
        }

        // Listeners are removed before the scene load, so later room notifications no longer reach
        // this manager.
        DetachEvent();

        _ppState = PvpProcessState.RandomFinish;
        _isInRoomNotPvp = false;

        // Mode value 1 maps to group 0 and value 2 to group 1; any other value is logged and falls
        // back to group 0.
        var idx = (int)CurrentRoomMode - 1;
        var length = _stages.Length;
        if (idx < 0 || idx >= length)
        {
            Debug.Log(string.Format("OnRandomNtf modeIdx={0} error", idx));
            idx = 0;
        }

        var stages = _stages[idx];
        // The seed picks within the group: with two names, seed 7 gives 7 % 2 = 1, the second
        // name.
        var stage = stages[ntf.stageSeed % stages.Length];
        UIAudioManager.Instance.StopBgMusic();
        // Static level data is cleared and the notification is stored on PvpManager before the
        // scene switch.
        LevelManager.ClearStaticData();
        PvpManager._matchRandomNtfData = ntf;
        PageManager.Instance.GoScene(stage);
    }
}
