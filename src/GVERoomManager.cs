/*
 * Keeps the client-side state of one co-op room with up to four seats, sends room requests to the
 * server through NetworkManager, and updates a seat array from server notifications routed through
 * OnRoomMessage. CreateRoom, JoinRoom and InitWithoutRoom each call Clear first and then
 * AttachEvent, so the message handlers are registered for that session only. The pending state set
 * by CreateRoom or JoinRoom is settled by the first join notification, which fires the matching
 * success callback. The UI listens through onRoomEvent. A start notification fills the seats with
 * players and robots and hands them to GVEManager.
 */
using Ixvovik;
using System.Collections.Generic;
using System;
using Ixvovik.Protocol;
using LitJson;
using UnityEngine;

public class GVERoomManager : MonoBehaviour
{
    /// <summary>
    /// Sizes the players array; seat indices (memId, ownerId) from the server are used directly as
    /// array indices, so they must lie in 0..3.
    /// </summary>
    public static readonly int Max_Player_Count = 4;                // 房间人数最大值

    /// <summary>
    /// Returns null once OnDestroy has set isQuiting, so code running during shutdown gets null
    /// instead of going through GameRoot; otherwise it returns the manager held by GameRoot.
    /// </summary>
    public static GVERoomManager Instance
    {
        get
        {
            if (isQuiting)
            {
                return null;
            }
            return GameRoot.Instance.gveRoomManager;
        }
    }

    private static GVERoomManager instance;
    /// <summary>
    /// Static and set only in OnDestroy; nothing in this class sets it back to false.
    /// </summary>
    private static bool isQuiting = false;                          // 应用是否关闭

    #region// Members
    /// <summary>
    /// Extra data travels in options; for example, MemKicked passes the kicked seat index as
    /// options[0].
    /// </summary>
    public delegate void RoomEventCallback(GVERoomEvent evt, params object[] options);           // 房间事件处理回调

    /// <summary>
    /// -1 means no room; IsInRoom tests this value. Only the first OnJoinRoom after Clear sets it,
    /// so requests that carry roomId need that notification to have arrived.
    /// </summary>
    private int roomId = -1;                                        // 房间 ID
    private int playerId;                                           // 玩家 ID
    /// <summary>
    /// Seat index of the host, compared against seat indices in AddPlayer and OnLeaveRoom; Clear
    /// sets it to -1.
    /// </summary>
    private int ownerIndex;                                         // 房间主人位置索引
    /// <summary>
    /// Sent as the mode in create and random-match requests; OnJoinRoom overwrites it with the
    /// room's roomMode. Clear does not reset it.
    /// </summary>
    private int stageId = -1;                                       // 关卡 ID
    /// <summary>
    /// Indexed by seat, with null meaning an empty seat. Clear replaces the whole array, so an
    /// array obtained earlier from Players stops reflecting the room.
    /// </summary>
    private GVEPlayer[] players = new GVEPlayer[Max_Player_Count];  // 玩家信息
    private GVERoomState state;                                     // 房间事件处理状态
    /// <summary>
    /// Keyed by account playerId. Clear does not empty it, so entries carry over between rooms, and
    /// ReqMemberInfoByIds skips any id already present.
    /// </summary>
    private Dictionary<int, GvEMemberInfo> memberInfos = new Dictionary<int, GvEMemberInfo>();  // 房间中玩家详细信息缓存

    public System.Action onJoinRoomSucc;                            // 加入房间成功回调
    public System.Action onCreateRoomSucc;                          // 创建房间成功回调
    public RoomEventCallback onRoomEvent;                           // 房间事件处理发送器

    public int RoomId                   { get { return roomId; } }
    public GVEPlayer[] Players          { get { return players; } }
    /// <summary>
    /// True only when the host seat is occupied and holds the local player.
    /// </summary>
    public bool IsRoomHost              { get { return players[ownerIndex] != null && players[ownerIndex].IsLocal; } }
    public int StageId                  { get { return stageId; } }
    #endregion


    void OnDestroy()
    {
        isQuiting = true;
    }


    #region// 创建房间 加入房间
    /// <summary>
    /// Clear runs before the fields are set because it nulls the callbacks and resets state; the
    /// reverse order would wipe cb. Handlers are attached before the request is sent, so the reply
    /// notification has a listener.
    /// </summary>
    public void CreateRoom(int _stageId,System.Action cb)
    {
        Clear();            // 房间系统清理

        stageId = _stageId;
        onCreateRoomSucc = cb;
        playerId = UserRoleManager.Instance.userRoleInfo.srvData.id;
        state = GVERoomState.CreatePending;
        AttachEvent();

        // 创建房间
        SendCreateRoom();
    }

    /// <summary>
    /// The room id is not stored here; roomId is learned from the join notification that answers
    /// this request.
    /// </summary>
    public void JoinRoom(int rid,System.Action cb)
    {
        Clear();            // 房间系统清理

        onJoinRoomSucc = cb;
        playerId = UserRoleManager.Instance.userRoleInfo.srvData.id;
        state = GVERoomState.JoinPending;
        AttachEvent();

        // 加入房间
        SendJoinRoom(rid, playerId);
    }
    #endregion


    #region// 对外接口
    // 无房间初始化
    public void InitWithoutRoom(int _stageId)
    {
        // Leaves state at None, so no create or join success callback can fire, but room messages
        // are still handled.
        Clear();

        stageId = _stageId;
        playerId = UserRoleManager.Instance.userRoleInfo.srvData.id;
        AttachEvent();
    }

    /// <summary>
    /// Replaces any previous listener rather than adding one; it has to be set after CreateRoom or
    /// JoinRoom, because their Clear call nulls it.
    /// </summary>
    public void SetRoomEventCallback(RoomEventCallback cb)
    {
        onRoomEvent = cb;
    }

    // 离开房间
    public void LeaveRoom(bool isKicked=false)
    {
        // The leave request must go out before Clear, since Clear resets playerId and roomId to -1
        // and SendLeaveRoom reads both. The kicked path skips the request and only drops local
        // state.
        if (!isKicked)
        {
            SendLeaveRoom();
        }
        Clear();
        NetworkManager.Instance.RemoveTempConnect();
    }

    // 开始战斗
    public void OnStartGame()
    {
        // Dropping the listener first means later room notifications no longer reach the room UI
        // once loading begins.
        onRoomEvent = null;
        GVEManager.Instance.LoadFirstCoopScene();
        GVEManager.Instance.ChangeState(GVEState.Loading);
    }

    // 开始匹配
    public void StartRoom(bool isMatch=false)
    {
        // isMatch is forwarded as the request's match flag.
        SendStartRoom(isMatch);
    }

    // 改变房间成员状态
    public void ChangeState(int roomId, int memId, GVEPlayer.PlayerRoomState state)
    {
        SendRoomChangeState(roomId, memId, state);
    }

    // 踢出指定玩家
    public void KickPlayer(int roomId, int targetMemId)
    {
        SendRoomKickPlayer(roomId, targetMemId);
    }

    // 自动匹配队友
    public void AutoMatchTeamMate()
    {
        SendAutoMatchTeamMate();
    }
        
    // 检验房间是否可以开始战斗
    public bool IsRoomCanStart()
    {
        // Empty seats and the host's own ready state are ignored, so a room holding only the host
        // can start. Example: seats [host, Prepared, NotPrepareYet, null] give false at seat 2.
        bool start = true;
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] != null && !players[i].IsRoomHost && players[i].State == GVEPlayer.PlayerRoomState.NotPrepareYet)
            {
                start = false;
                break;
            }
        }
        return start;
    }

    // 获取是否与房间连接
    public bool IsInRoom()
    {
        return roomId == -1 ? false : true;
    }

    // 根据玩家 Id 获取房间状态玩家数据(玩家存在在房间中可以被查询到)
    public GVEPlayer GetGvEPlayerByPlayerId(int playerId)
    {
        // Linear scan by account id, not seat index; returns the first match or null.
        GVEPlayer player = null;
        for(int i = 0; i < players.Length; i++)
        {
            if (players[i] != null && players[i].PlayerId== playerId)
            {
                player = players[i];
                break;
            }
        }
        return player;
    }

    // 获取当前玩家信息
    public GVEPlayer GetLocalPlayer()
    {
        GVEPlayer localPlayer = null;
        for(int i = 0; i < players.Length; i++)
        {
            if (players[i] != null && players[i].IsLocal)
            {
                localPlayer = players[i];
                break;
            }
        }
        return localPlayer;
    }

    // 获取当前客户端玩家的成员索引
    public int GetLocalPlayerMemId()
    {
        // Returns the local player's seat index, or -1 when no seat holds the local player.
        // SendRoomKickPlayer uses this as the sender id.
        int memId = -1;
        GVEPlayer localPlayer = GetLocalPlayer();
        if (localPlayer != null)
        {
            memId = localPlayer.Id;
        }
        return memId;
    }

    /// <summary> 获取房间中成员列表详细信息(不一定查询的到全部成员) </summary>
    public Dictionary<int, GvEMemberInfo> GetExistMemInfos()
    {
        // Returns the live cache itself, so changes made by callers change what later lookups see.
        return memberInfos;
    }

    /// <summary> 获取进入该房间的人数 </summary>
    public int MemberCount()
    {
        // Counts every occupied seat, robots included.
        int mCount = 0;
        for(int i = 0; i < players.Length; i++)
        {
            if (players[i] == null)
            {
                continue;
            }
            mCount++;
        }
        return mCount;
    }
    #endregion


    #region// 消息回调
    // 玩家离开
    void OnLeaveRoom(object data)
    {
        // ownerIndex is updated before the removal because the leaver may have been the host. Host
        // flags are then recomputed for every remaining seat; for example, if the host in seat 0
        // leaves with ownerId 2, seat 2 becomes host and the others are false.
        MatchLeaveRoomNtf leaveRoomNtf = data as MatchLeaveRoomNtf;
        ownerIndex = leaveRoomNtf.ownerId;

        RemovePlayer(leaveRoomNtf.memId);

        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] != null)
            {
                players[i].IsRoomHost = i == ownerIndex ? true : false;
            }
        }

        // 通知房间事件(由玩家/房主离开)
        this.NotifyRoomEvent(GVERoomEvent.MemLeave);
    }

    // 房主房间创建成功(走到这个回调中说明自己创建房间成功且房主就是自己)
    void OnHostRoomCreateSucc()
    {
        // 通知房间事件
        this.NotifyRoomEvent(GVERoomEvent.RoomCreated);
        
        //进入准备房间
        if (onCreateRoomSucc != null)
        {
            // Reached only from NotifyWhenRoomStatePending. The RoomCreated event is raised first,
            // so a listener set before creation sees it ahead of this callback.
            onCreateRoomSucc();
        }
    }

    // 加入游戏房间成功(走到这个回调中说明自己加入房间成功且房主是其它人)
    void OnHostRoomJoinSucc()
    {
        // 进入准备房间
        if (onJoinRoomSucc != null)
        {
            // Unlike the create path, no room event precedes this callback.
            onJoinRoomSucc();
        }
    }

    // 房间内战斗开始
    void OnRoomStart(object data)
    {
        // Each listed member overwrites its seat. Seats not in the list keep their previous
        // occupant. Robots go through AddRobot and are never host; humans are added as Prepared.
        MatchGveStartNtf matchStart = data as MatchGveStartNtf;
        ownerIndex = matchStart.ownerId;
        List<MatchGveMember> members = matchStart.members;
        GVEPlayer gvePlayer = null;

        for (int i = 0; i < members.Count; i++)
        {
            if (members[i].isRobot)
            {
                gvePlayer = AddRobot(members[i].memId, members[i].playerId);
            }
            else
            {
                gvePlayer = AddPlayer(members[i].memId, members[i].playerId, GVEPlayer.PlayerRoomState.Prepared);
            }

            // Member details come from the start payload, not from the memberInfos cache.
            gvePlayer.MemInfo = GetMemberInfoByMatchInfo(members[i]);
        }
        // Reads the owner's seat after the loop, so the payload must list the owner; the second
        // argument tells GVEManager whether this client is the host.
        GVEManager.Instance.Init(matchStart.sessId, players[matchStart.ownerId].IsLocal, players,stageId);

        // 通知房间事件
        this.NotifyRoomEvent(GVERoomEvent.GameStart);
    }

    // 其他玩家进入游戏房间
    void OnJoinRoom(object data)
    {
        // Room-wide fields are taken only from the first notification after Clear (roomId still
        // -1); later ones, such as others joining, only add seats. MemJoin is raised before the
        // pending state is settled, so listeners see the new seats before any success callback
        // runs.
        MatchJoinRoomNtf joinRoomHost = data as MatchJoinRoomNtf;

        if (roomId == -1)
        {
            roomId = joinRoomHost.roomId;
            ownerIndex = joinRoomHost.ownerId;
            stageId = joinRoomHost.roomMode;
        }

        List<MatchRoomMember> members = joinRoomHost.members;
        for (int i = 0; i < members.Count; i++)
        {
            // Re-adding a listed member replaces the existing seat object; the server's int state
            // is cast to the enum as is.
            AddPlayer(members[i].memId, members[i].playerId, (GVEPlayer.PlayerRoomState)members[i].state);
        }

        // 通知房间事件(有新玩家进入)
        this.NotifyRoomEvent(GVERoomEvent.MemJoin);

        // 通知房间状态
        this.NotifyWhenRoomStatePending();
    }

    // 玩家切换准备完成状态
    void OnRoomStateChange(object data)
    {
        MatchRoomChangeStateNtf stateChange = data as MatchRoomChangeStateNtf;
        // The seat is looked up directly by memId. An empty seat is left untouched, but
        // MemStateChanged is still raised.
        GVEPlayer player = players[stateChange.memId];
        if (player != null)
        {
            player.State = (GVEPlayer.PlayerRoomState)stateChange.state;
        }

        // 通知房间事件
        this.NotifyRoomEvent(GVERoomEvent.MemStateChanged);
    }

    // 被踢出房间
    void OnRoomKickPlayer(object data)
    {
        MatchRoomKickNtf kickHost = data as MatchRoomKickNtf;
        Log.D("[GVERoomManager] OnRoomKickPlayer id={0}",kickHost.target);

        // The kicked seat may be the local player's. The event carries the target seat index, so a
        // listener can compare it with GetLocalPlayerMemId.
        RemovePlayer(kickHost.target);

        // 通知房间事件
        this.NotifyRoomEvent(GVERoomEvent.MemKicked,kickHost.target);
    }

    // 匹配开始
    void OnRoomStartMatch(object data)
    {
        MatchRoomStartNtf start = data as MatchRoomStartNtf;
        // Only the message type matters here. The popup gets the current stage id and the
        // room_match wait type.
        PageManager.Instance.PopPage("GvEMatchWaitPopPage", new object[] { 
            Instance.StageId, GvEMatchWaitPopPage.WaitType.room_match});
    }

    // TCP 协议中 Srv 事件通知
    void OnRoomSrvEvent(object data)
    {
        MatchEventNtf eventNtf = data as MatchEventNtf;
        Log.D("[GVERoomManager] Got MatchEventNtf type = {0}", (EventMapping)eventNtf.eventId);

        // Three server events show a localized alert, and the room state is left unchanged; any
        // other id is only logged.
        switch ((EventMapping)eventNtf.eventId)
        {
            case EventMapping.CEventRoomFull:                   // 房间已满
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float103"));
                break;

            case EventMapping.CEventRoomJoinFailed:             // 加入房间失败
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float106"));
                break;

            case EventMapping.CEventRoomNotFound:              // 房间不存在
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float104"));
                break;

            default:
                Log.W("[GVERoomManager] Got A Not Deal Srv Event = {0}", (EventMapping)eventNtf.eventId);
                break;
        }
    }

    /// <summary>
    /// Shows an alert and returns to the co-op page. It does not call Clear, so room state and
    /// handlers stay as they were.
    /// </summary>
    object[] OnTcpConnectClose(bool needCallBack, object[] options)
    {
        Log.W("[GVERoomManager] Tcp Conection Close");
        HudManager.Instance.PopSimpleAlertView("you disconnect");
        PageManager.Instance.GoPage("CoopPage");

        return null;
    }
    #endregion


    #region// 函数
    // 创建/加入房间等待状态完成通知
    private void NotifyWhenRoomStatePending()
    {
        // Each state is advanced before its callback runs, so a second join notification cannot
        // fire the callback again. At most one branch runs, since CreatePending becomes
        // CreateSucc, not JoinPending.
        if (state == GVERoomState.CreatePending)
        {
            state = GVERoomState.CreateSucc;
            OnHostRoomCreateSucc();
        }

        if (state == GVERoomState.JoinPending)
        {
            state = GVERoomState.JoinSucc;
            OnHostRoomJoinSucc();
        }
    }

    // 发送房间事件回调
    private void NotifyRoomEvent(GVERoomEvent evt, params object[] options)
    {
        if (onRoomEvent != null)
        {
            onRoomEvent(evt, options);
        }
    } 
    #endregion

    #region// 发送消息
    // 创建房间(只处理与房间服务器的通信)
    void SendCreateRoom(RoomMode mode=RoomMode.GVE_Commom)
    {
        // stageId goes out as the request mode, and the room type is always GVE_Commom.
        int id = UserRoleManager.Instance.userRoleInfo.srvData.id;
        MatchCreateRoomReq createRoomReq = new MatchCreateRoomReq();
        createRoomReq.id = id;
        createRoomReq.token = NetworkManager.Instance.Token;
        createRoomReq.mode = stageId;
        createRoomReq.type = (int)RoomMode.GVE_Commom;

        NetworkSendMsgData sendData = new NetworkSendMsgData();
        sendData._type = (int)DataMapping.CMatchCreateRoomReq;
        sendData._data = createRoomReq;

        // 发送请求
        NetworkManager.Instance.SendCurrentConnectDataToRoom(sendData);
    }
        
    // 房主开始游戏
    void SendStartRoom(bool isMatch=false)
    {
        // Uses the account id and the roomId learned from the join notification.
        MatchRoomStartReq req = new MatchRoomStartReq();
        req.id = playerId;
        req.roomId = roomId;
        req.token = NetworkManager.Instance.Token;
        req.match = isMatch ? true : false;
        NetworkSendMsgData msg = new NetworkSendMsgData();
        msg._type = (int)DataMapping.CMatchRoomStartReq;
        msg._data = req;
        NetworkManager.Instance.SendCurrentConnectDataToRoom(msg);
    }

    // 离开房间
    void SendLeaveRoom()
    {
        MatchLeaveRoomReq req = new MatchLeaveRoomReq();
        req.id = playerId;
        req.token = NetworkManager.Instance.Token;
        req.roomId = roomId;

        NetworkSendMsgData msg = new NetworkSendMsgData();
        msg._type = (int)DataMapping.CMatchLeaveRoomReq;
        msg._data = req;

        NetworkManager.Instance.SendCurrentConnectDataToRoom(msg);
    }

    // 发送加入房间请求
    void SendJoinRoom(int roomId, int playerId)
    {
        // The parameters shadow the roomId and playerId fields, so this sends the requested room,
        // not the current one.
        MatchJoinRoomReq req = new MatchJoinRoomReq();
        req.id = playerId;
        req.token = NetworkManager.Instance.Token;
        req.roomId = roomId;
        NetworkSendMsgData msg = new NetworkSendMsgData();
        msg._type = (int)DataMapping.CMatchJoinRoomReq;
        msg._data = req;
        NetworkManager.Instance.SendCurrentConnectDataToRoom(msg);
    }

    // 改变玩家状态
    void SendRoomChangeState(int roomId, int memId, GVEPlayer.PlayerRoomState state)
    {
        MatchRoomChangeStateReq stateReq = new MatchRoomChangeStateReq();
        stateReq.id = playerId;
        stateReq.token = NetworkManager.Instance.Token;
        stateReq.roomId = roomId;
        stateReq.state = (int)state;

        NetworkSendMsgData msg = new NetworkSendMsgData();
        msg._type = (int)DataMapping.CMatchRoomChangeStateReq;
        msg._data = stateReq;
        NetworkManager.Instance.SendCurrentConnectDataToRoom(msg);
    }

    // 踢出指定玩家
    void SendRoomKickPlayer(int roomId, int targetMemId)
    {
        MatchRoomKickReq kickReq = new MatchRoomKickReq();
        // Unlike the other requests, the sender is identified by seat index, not account id, and
        // no token is attached.
        kickReq.id = GetLocalPlayerMemId();
        kickReq.roomId = roomId;
        kickReq.target = targetMemId;

        NetworkSendMsgData msg = new NetworkSendMsgData();
        msg._type = (int)DataMapping.CMatchRoomKickReq;
        msg._data = kickReq;

        NetworkManager.Instance.SendCurrentConnectDataToRoom(msg);
        Log.D("[GVERoomManager] SendRoomKickPlayer id={0}", targetMemId);
    }

    // 自动匹配队友
    void SendAutoMatchTeamMate()
    {
        // Sent over the GVE connection as NTCommonData, not through the room send path used by the
        // other requests.
        MatchGveRandomReq randomReq = new MatchGveRandomReq();
        randomReq.id = UserRoleManager.Instance.userRoleInfo.srvData.id;
        randomReq.token = NetworkManager.Instance.Token;
        randomReq.mode = stageId;

        NTCommonData ntData = new NTCommonData();
        ntData._dataID = (int)DataMapping.CMatchGveRandomReq;
        ntData._data = randomReq;

        NetworkManager.Instance.SendCurrentConnectionDataToGVE(ntData);
        Log.D("[GVERoomManager] SendAutoMatchTeamMate playerId={0}",randomReq.id);
    }
    #endregion

    #region// 消息处理
    // 加入网络事件
    void AttachEvent()
    {
        // Detaching first keeps each handler registered once when a new session calls this again.
        this.DetachEvent();
        EventDispatcher.RegNetEvent((int)ManagerNetID.roomManger, OnRoomMessage);
        EventDispatcher.RegEvent(EventKeys.TcpConnectClose.ToString(), OnTcpConnectClose);
    }

    // 去除网络事件
    void DetachEvent()
    {
        EventDispatcher.UnRegNetEvent((int)ManagerNetID.roomManger, OnRoomMessage);
        EventDispatcher.UnRegEvent(EventKeys.TcpConnectClose.ToString(), OnTcpConnectClose);
    }

    // 接受消息回调
    bool OnRoomMessage(NTCommonData ntd)
    {
        // Casts the message id to DataMapping and calls one handler; unknown ids are logged. It
        // returns true in every case.
        switch ((DataMapping)(int)ntd._dataID)
        {
            case DataMapping.CMatchJoinRoomNtf:             // 玩家加入房间
                OnJoinRoom(ntd._data);
                break;

            case DataMapping.CMatchLeaveRoomNtf:            // 玩家离开房间
                OnLeaveRoom(ntd._data);
                break;

            case DataMapping.CMatchGveStartNtf:             // 房间开始
                OnRoomStart(ntd._data);
                break;

            case DataMapping.CMatchRoomChangeStateNtf:      // 房间成员状态改变
                OnRoomStateChange(ntd._data);
                break;

            case DataMapping.CMatchRoomKickNtf:             // 房间踢出玩家
                OnRoomKickPlayer(ntd._data);
                break;

            case DataMapping.CMatchEventNtf:                // TCP 协议中 Srv 事件通知
                OnRoomSrvEvent(ntd._data);
                break;
            
            case DataMapping.CMatchRoomStartNtf:            // 开始匹配
                OnRoomStartMatch(ntd._data);
                break;

            default:
                Ixvovik.Log.W("[GVERoomManager] can't deal the msg with the type {0}", (DataMapping)ntd._dataID);
                break;
        } 
        return true;
    }
    #endregion

    #region// 房间玩家管理
    // 添加玩家
    GVEPlayer AddPlayer(int memberIndex, int playerId, GVEPlayer.PlayerRoomState state)
    {
        // The local flag compares the account id with the signed-in user's id, and the host flag
        // compares seats; any previous occupant of the seat is replaced.
        GVEPlayer player = new GVEPlayer(memberIndex, playerId, playerId == UserRoleManager.Instance.userRoleInfo.srvData.id, state);
        players[memberIndex] = player;
        players[memberIndex].IsRoomHost = memberIndex == ownerIndex;
        return player;
    }

    // 添加机器人
    GVEPlayer AddRobot(int memberIndex, int playerId)
    {
        // Robots are built with the two-argument constructor and are never marked host.
        GVEPlayer player = new GVEPlayer(memberIndex, playerId);
        players[memberIndex] = player;
        players[memberIndex].IsRoomHost = false;
        return player;
    }

    // 检查玩家是否存在(存在则移除)
    void CheckPlayerExist(GVEPlayer player)
    {
        // Clears every seat whose occupant Equals the given player, so duplicates are all removed.
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] == null)
            {
                continue;
            }
            if (players[i].Equals(player))
            {
                players[i] = null;
            }
        }
    }

    // 移除玩家
    void RemovePlayer(int memberIndex)
    {
        // An index outside 0..3 throws IndexOutOfRangeException; an empty seat is left as it is.
        if (players[memberIndex] != null)
        {
            players[memberIndex] = null;
        }
    }
    #endregion

    #region// 清理
    /// <summary>
    /// Drops listeners, room identity, seats and pending state, and detaches handlers, but keeps
    /// stageId and the memberInfos cache. GVEManager is cleared here too.
    /// </summary>
    public void Clear()
    {
        onRoomEvent = null;
        roomId = -1;
        ownerIndex = -1;
        playerId = -1;
        players = new GVEPlayer[Max_Player_Count];
        onCreateRoomSucc = null;
        onJoinRoomSucc = null;
        state = GVERoomState.None;
        GVEManager.Instance.Clear();
        DetachEvent();
    }
    #endregion

    #region// 玩家数据
    /// <summary> 根据存储在房间中的 playerId 获取玩家详细数据的请求 </summary>
    /// <param name="playerIds">房间中记录的玩家 Id 数组</param>
    public void ReqMemberInfoByIds(List<int> playerIds, System.Action sucCallback = null, System.Action<int> errCallback = null)
    {
        // Each id is resolved in order: already cached, the signed-in user, the friend list, and
        // otherwise queued for one HTTP request. Example: [self, friend, 17, 42] fills two entries
        // locally and requests "17,42".
        int selfId= UserRoleManager.Instance.userRoleInfo.srvData.id;
        int id = -1;
        List<int> playerNeedReqIds = new List<int>();
        for (int i = 0; i < playerIds.Count; i++)
        {
            id = playerIds[i];
            if (memberInfos.ContainsKey(id))
            {
                continue;
            }
            if (id == selfId)
            {
                memberInfos.Add(selfId,GetMemberInfoByLocalPlayer());
                continue;
            }
            FriendInfo fData = FriendManager.Instance.GetFriendInfo(id);
            if (fData!=null)
            {
                memberInfos.Add(id, GetMemberInfoByFriendInfoData(fData.InfoData));
                continue;
            }
            playerNeedReqIds.Add(id);
        }
        // When everything was resolved locally, the success callback runs synchronously and no
        // request is made.
        if (playerNeedReqIds.Count==0)
        {
            if(sucCallback!=null)
            {
                sucCallback();
            }
            return;
        }

        string playerIdsStr = null;
        // Joins the ids with commas and no trailing comma, e.g. [17, 42] becomes "17,42".
        for (int i = 0; i < playerNeedReqIds.Count; i++)
        {
            if (i == 0)
            {
                playerIdsStr = playerNeedReqIds[i].ToString();
            }
            else
            {
                playerIdsStr += "," + playerNeedReqIds[i].ToString();
            }
        }

        // 构造请求相关的 Key-Value 参数
        Dictionary<string, string> paramMaps = new Dictionary<string, string>();

        // 添加必要的 Key-Value 字典
        paramMaps.Add("ids", playerIdsStr);
        // cols is sent with an empty value.
        paramMaps.Add("cols", string.Empty);

        // 发送玩家列表请求(Get)
        HttpManager.Instance.SendPopError(UIURLDefs.PlayerList, "get", paramMaps,
           (JsonData data) =>{
               // The success callback runs only when the response and its parsed array are
               // non-null; otherwise neither callback runs.
               if (data != null)
               {
                   // 数据解析
                   FriendInfoData[] friendInfoDatas = FriendInfoData.CreateWithSrvJsonData(data);
                   
                   // 遍历
                   if (friendInfoDatas != null)
                   {
                       for (int i = 0; i < friendInfoDatas.Length; i++)
                       {
                            GvEMemberInfo inf= GetMemberInfoByFriendInfoData(friendInfoDatas[i]);
                            if (inf != null)
                            {
                                // Uses Add, which throws if the key is already present; queued ids
                                // were absent from the cache when the request was built.
                                memberInfos.Add(inf.playerId, inf);
                            } 
                       }
                        
                       if(sucCallback!=null)
                       {
                            sucCallback();
                       }
                   }
               }
           }, 
           // client error
           (int ec) =>{
               if(errCallback!=null)
               {
                    errCallback(ec);
               }
           }, 
           // system error
           (int sysEc)=>{
               if (errCallback != null)
               {
                   errCallback(sysEc);
               }
           });

        return;
    }

    /// <summary>
    /// Returns null for null input, and callers skip null results. It reads the weapon ids from the
    /// primary and secondary objects.
    /// </summary>
    GvEMemberInfo GetMemberInfoByFriendInfoData(FriendInfoData data)
    {
        if (data==null)
        {
            return null;
        }
        return new GvEMemberInfo()
        {
            icon = data.icon,
            name = data.name,
            playerId = data.id,
            vipLv = data.vip,
            primaryWeaponId = data.primary.weapon_id,
            secondWeaponId = data.secondary.weapon_id
        };
    }

    /// <summary>
    /// Built from the signed-in user's own profile; the weapon ids are read directly from srvData.
    /// </summary>
    GvEMemberInfo GetMemberInfoByLocalPlayer()
    {
        UserRoleInfo info = UserRoleManager.Instance.userRoleInfo;
        return new GvEMemberInfo()
        {
            icon = info.srvData.icon,
            name = info.srvData.name,
            playerId = info.srvData.id,
            vipLv = info.srvData.vip,
            primaryWeaponId = info.srvData.primary,
            secondWeaponId = info.srvData.secondary
        };
    }

    /// <summary>
    /// The only builder that fills the combat stats (fireForce, fightPower, primaryStar, hp, armor,
    /// speed); the other two leave them at their defaults.
    /// </summary>
    GvEMemberInfo GetMemberInfoByMatchInfo(MatchGveMember member)
    {
        return new GvEMemberInfo()
        {
            icon = member.icon,
            name = member.name,
            fireForce=member.fireForce,
            fightPower = member.fightPower,
            playerId = member.playerId,
            vipLv = member.vip,
            primaryWeaponId = member.primaryWeaponId,
            secondWeaponId = member.secondaryWeaponId,
            primaryStar = member.primaryStar,
            hp = member.hp,
            armor = member.armor,
            moveSpeed = member.speed
        };
    }
    #endregion
}
