/*
 * Runs the client side of a PvP match through static state that other classes read. Awake builds
 * the hidden battle UI and subscribes to this manager's network channel. Start either begins the
 * game from a stored match-found message or asks the room for one. StartGame resets scores, fills
 * _pvpCharDic with each participant's side and slot, fetches player icons over HTTP, starts the
 * level and reports init complete. OnNetCall then handles the match start, in-match events, deaths
 * that update scores and the kill feed, and the result that fills the end lists.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;
using Ixvovik.Protocol;
using BehaviorDesigner.Runtime;
using LitJson;
//pvp 战斗管理清单
public class PvpManager : MonoBehaviour
{
    /// <summary>
    /// room mode
    /// </summary>
    public static RoomMode roomMode = RoomMode.RoomMode_1v1;
    /// <summary>
    ///  是否是pvp模式
    /// </summary>
    public static bool IsPvPMode = false;
    /// <summary>
    /// Set by the result message and cleared by the match-start message and OnPvpBattleEnd; PvpMech
    /// and PvpPickup stop their work while it is true.
    /// </summary>
    public static bool IsPvPEnd = false;

    /// <summary>
    /// 是否为房主
    /// </summary>
    public static bool IsHost = false;

    /// <summary>
    /// 是否离线模式
    /// </summary>
    public static bool IsOfflineMode = false;

    /// <summary>
    /// Local player's net ID for the current match, copied from the match-found message in
    /// StartGame; -1 until then.
    /// </summary>
    public static int SelfNetID = -1;
    /// <summary>
    /// Keyed by net ID and rebuilt by StartGame; OnSBDead, the reborn event and GetPlayerDataByNID
    /// index it directly, so an unknown ID throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<int, PvpCharInfo> _pvpCharDic = new Dictionary<int, PvpCharInfo>();
    public static string[] AllPVPLevel = { "青铜", "白银", "黄金" };
    public static string[] AllRankLevel = { "下士", "中士", "上士", "少尉"};
    /// <summary>
    /// Appended to by OnMatachResult and cleared by StartGame.
    /// </summary>
    public static List<int> _matchscores = new List<int>(); //0: host  1: client
    public static List<MatchPlayer> _matchPlayers = new List<MatchPlayer>();
    private Ixvovik.AudioManager _audioManager;
    private Transform[] _roadPoints;

    /// <summary>
    /// Net IDs of players who quit, kept across quit events so a newly promoted host can send quit
    /// notices for all of them; cleared by OnPvpBattleEnd.
    /// </summary>
    private static List<int> _offlineList = new List<int>();

    void Awake()
    {
        UnityEngine.Object pvpui = ResManager.GetInstance().Load("Prefabs/Pve/BattleUI_PVE");
        GameObject pvpuiobj = Instantiate(pvpui) as GameObject;
        pvpuiobj.name = "BattleUI";

        pvpuiobj.GetComponent<PVEUIManager>().Hide();
        // Match messages on this channel are routed by OnNetCall.
        EventDispatcher.RegNetEvent((int)ManagerNetID.pvpManager, OnNetCall);

        // Only enter and leave stay subscribed for the component's lifetime; the other handlers
        // are added and removed per match by these two callbacks.
        EventDispatcher.RegEvent("OnEnterPvpGame", OnEnterPvpGame);
        EventDispatcher.RegEvent("OnLeavePvpGame", OnLeavePvpGame);
    }

    /// <summary>
    /// Handles a closed TCP connection: while the match is running it alerts and returns to the PK
    /// select page; once the match has ended it does nothing.
    /// </summary>
    private object[] ServerDown(bool needCallBack, object[] options)
    {
        if (!IsPvPEnd)
        {
            HudManager.Instance.PopSimpleAlertView("ServerDown TimeOut", false);
            PageManager.Instance.GoScene(PageDef.UIScene, new object[] { PageDef.PKSelectPage });
            // Removed so TcpConnectFail cannot also send the player back after this.
            EventDispatcher.UnRegEvent("TcpConnectFail", TcpConnectFail);
        }
        return null;
    }

    object[] OnEnterPvpGame  (bool needCallBack, object[] options)
    {
        // Each handler is removed before being added, so running this again does not stack a
        // second copy of any handler.
        EventDispatcher.UnRegEvent("PvpDebugStart", OnDebugStart);
        EventDispatcher.UnRegEvent("TcpConnectClose", ServerDown);
        EventDispatcher.UnRegEvent("GetPlayerIcon", GetPlayerIcon);
        EventDispatcher.UnRegEvent("GetPlayerStars", GetPlayerStars);

        EventDispatcher.RegEvent("PvpDebugStart", OnDebugStart);
        EventDispatcher.RegEvent("TcpConnectClose", ServerDown);
        EventDispatcher.RegEvent("GetPlayerIcon", GetPlayerIcon);
        EventDispatcher.RegEvent("GetPlayerStars", GetPlayerStars);
        return null;
    }
    object[] OnLeavePvpGame(bool needCallBack, object[] options)
    {
        // Also drops TcpConnectFail, which StartGame registers rather than OnEnterPvpGame.
        EventDispatcher.UnRegEvent("PvpDebugStart", OnDebugStart);
        EventDispatcher.UnRegEvent("TcpConnectFail", TcpConnectFail);
        EventDispatcher.UnRegEvent("TcpConnectClose", ServerDown);
        EventDispatcher.UnRegEvent("GetPlayerIcon", GetPlayerIcon);
        EventDispatcher.UnRegEvent("GetPlayerStars", GetPlayerStars);

        return null;
    }

    /// <summary>
    /// Removes every subscription this component can hold, whether or not the leave event already
    /// ran.
    /// </summary>
    void OnDestroy()
    {
        EventDispatcher.UnRegEvent("OnEnterPvpGame", OnEnterPvpGame);
        EventDispatcher.UnRegEvent("OnLeavePvpGame", OnLeavePvpGame);
        EventDispatcher.UnRegNetEvent((int)ManagerNetID.pvpManager, OnNetCall);
        EventDispatcher.UnRegEvent("PvpDebugStart", OnDebugStart);
        EventDispatcher.UnRegEvent("TcpConnectFail", TcpConnectFail);
        EventDispatcher.UnRegEvent("TcpConnectClose", ServerDown);

        EventDispatcher.UnRegEvent("GetPlayerIcon", GetPlayerIcon);
        EventDispatcher.UnRegEvent("GetPlayerStars", GetPlayerStars);
    }

    /// <summary>
    /// Net ID of the previous scoring killer; 0 means no kill yet this game, and StartGame resets
    /// it.
    /// </summary>
    public static int LastKiller = 0;
    /// <summary>
    /// Seconds left to show the killer: set to 3 when the other side scores and counted down in
    /// Update.
    /// </summary>
    public static float TimeToShowKiller = 0;
    /// <summary>
    /// Only deaths where the killer is not -1 and both killer and victim IDs exceed 1000 are
    /// scored; anything else is ignored.
    /// </summary>
    static void OnSBDead(int killer, int dead, int weaponId, BodyType bodytype)
    {
        if (killer != -1 && dead > 1000 && killer > 1000)
        {
            // A kill by anyone on the local side raises SelfScore, and the local player's own
            // kills are also passed to PVEGameManager; a kill by the other side raises TargetScore
            // and sends AimToSB with the killer's controller.
            if(_selfSide == _pvpCharDic[killer].side)
            {
                SelfScore++;
                //自己
                if (killer == SelfNetID)
                {
                    PVEGameManager.Instance.OnKilled(killer, dead, bodytype, weaponId);
                }
            }
            else
            {
                TargetScore++;
                TimeToShowKiller = 3;
                EventDispatcher.SendEvent("AimToSB", HObjectManager.GetObjByNetID(killer) as ActionController);
            }

            // The kill feed gets true only when the local player scores and the previous kill was
            // someone else's: with local ID 1001 and LastKiller 1002, a kill by 1001 gives true; a
            // second kill by 1001 gives false, as does the game's first kill while LastKiller is
            // 0.
            if (LastKiller != killer && SelfNetID == killer && LastKiller != 0)
            {
                PVEUIManager.Instance.OnSBDead(killer, dead, weaponId, true);
            }
            else
            {
                PVEUIManager.Instance.OnSBDead(killer, dead, weaponId, false);
            }
            LastKiller = killer;
        }
    }
    void Update()
    {
        if (TimeToShowKiller > 0)
        {
            TimeToShowKiller -= Time.deltaTime;
        }

        // TcpConnectFail raises _errorCount; at 5 or more the player is sent back to the select
        // page and the handler is removed. The count is reset so this fires once.
        if(_errorCount >=5 )
        {
            HudManager.Instance.PopSimpleAlertView("Connect Error", true); ;
            PageManager.Instance.GoScene(PageDef.UIScene, new object[] { PageDef.PKSelectPage });
            EventDispatcher.UnRegEvent("TcpConnectFail", TcpConnectFail);
            _errorCount = 0;
        }
    }


    /// <summary>
    /// ---------------------- pvp section ------------------
    /// </summary>
    public bool _isPvPMode;
    public static MatchEnemy GetPlayerDataByNID(int netID)
    {
        return _pvpCharDic[netID]._data;
    }
    /// <summary>
    /// Reads the ArmyRankLevel row whose id column equals rankLevel.
    /// </summary>
    public static ArmyRankLevel GetRankInfo(int rankLevel)
    {
        return DAO<ArmyRankLevel>.GetInfoWithCondition("ArmyRankLevel",
                              new object[] { "id", rankLevel});
    }
    /// <summary>
    /// Reads the PvpRankLevel row whose id column equals pvpLevel.
    /// </summary>
    public static PvpRankLevel GetPvpLevelInfo(int pvpLevel)
    {
        return DAO<PvpRankLevel>.GetInfoWithCondition("PvpRankLevel",
                              new object[] { "id", pvpLevel });
    }

    /// <summary>
    /// Counts failures reported without a flag; the third one ends the match.
    /// </summary>
    private int _reconnectCount = 0;
    private int _errorCount = 0;
    /// <summary>
    /// With two or more options it adds 1 to _errorCount, or 6 when options[1] is true, so one
    /// flagged failure reaches Update's limit of 5 at once. Otherwise it counts reconnect attempts
    /// and, on the third, alerts and returns to the select page.
    /// </summary>
    public object[] TcpConnectFail(bool needCallBack, object[] options)
    {
        if (options != null && options.Length > 1)
        {
            _errorCount++;
            // options[1] must be a bool; any other type throws InvalidCastException.
            if ((bool)options[1])
            {
                _errorCount += 5;
            }
        }
        else
        {
            _reconnectCount++;
            if (_reconnectCount > 2)
            {
                HudManager.Instance.PopSimpleAlertView("Connect TimeOut", false);
                PageManager.Instance.GoScene(PageDef.UIScene, new object[] { PageDef.PKSelectPage });
                EventDispatcher.UnRegEvent("TcpConnectFail", TcpConnectFail);
            }
        }
        
        return null;
    }

    /// <summary>
    /// Passed to PvpFirstUI on match start; it raises the start events, starts the pickup items
    /// manager and shows the battle controls.
    /// </summary>
    void OnReadyCall()
    {
        EventDispatcher.SendEvent("PvpStart");
        EventDispatcher.SendEvent("OnMoveToDestination");
        PvpItemsManager.Instance.Run();
        PVEUIManager.Instance.OnPVPStart();
        PVEUIManager.Instance.ShowBattleControl();

        PvpFirstUI.IsWaitingForReady = true;
    }

    /// <summary>
    /// Switches on the message's _dataID; unknown IDs are ignored, and every message is reported
    /// handled by returning true.
    /// </summary>
    bool OnNetCall(NTCommonData ntd)
    {
        DataMapping mapping = (DataMapping)ntd._dataID;
        switch (mapping)
        {
            case DataMapping.CMatchStartNtf:
                // Cleared before the ready UI opens so per-frame match code runs again.
                IsPvPEnd = false;
                if (PvpFirstUI.Instance != null)
                {
                    PvpFirstUI.Instance.ReadForOpen(OnReadyCall);
                }
                break;
            case DataMapping.CMatchEventNtf:
                OnNetEvent((ntd._data as MatchEventNtf));
                break;

            case DataMapping.CMatchDieNtf:
                // The victim is the message's common.netId, and hitpart is cast to BodyType.
                OnSBDead((ntd._data as MatchDieNtf).killer,
                    (ntd._data as MatchDieNtf).common.netId,
                    (ntd._data as MatchDieNtf).weaponId, (BodyType)(ntd._data as MatchDieNtf).hitpart);
                break;
            case DataMapping.CMatchResultNtf:
                IsPvPEnd = true;
                // Removed so a connection failure after the result no longer triggers the failure
                // handling.
                EventDispatcher.UnRegEvent("TcpConnectFail", TcpConnectFail);
                OnMatachResult(ntd._data as MatchResultNtf);
                break;
        }
        return true;
    }

    // 处理结局信息
    void OnMatachResult(MatchResultNtf mrn)
    {
        // A null message, an empty score list, a null players list or any null player entry sends
        // the player back to the select page without finishing; an empty players list only shows
        // an alert and goes on.
        if (mrn == null)
        {
            PageManager.Instance.GoScene(PageDef.UIScene, new object[] { PageDef.PKSelectPage });
            return;
        }
        // Stored before the score check, so it is kept even when that check returns early.
        _matchResult = mrn.result;
        if (mrn.score == null || mrn.score.Count == 0)
        {
            PageManager.Instance.GoScene(PageDef.UIScene, new object[] { PageDef.PKSelectPage });
            return;
        }

        for (int i = 0; i < mrn.score.Count; i++)
        {
            _matchscores.Add(mrn.score[i]);
        }
        _winSide = mrn.winSide;

        // Compares the winning side with the local side set in StartGame to report a loss or a win
        // to TalkingData.
        if (_winSide != _selfSide)
        {
            TalkingDataUtils.pvp_error(TalkingDataUtils.pvp_error_list.lost);
        } else
        {
            TalkingDataUtils.pvp_win();
        }

        if (mrn.players != null)
        {
            if (mrn.players.Count == 0)
            {
                HudManager.Instance.PopSimpleAlertView("mrn.players.Count == null", false);
            }
            for (int i = 0; i < mrn.players.Count; i++)
            {
                if (mrn.players[i] == null)
                {
                    HudManager.Instance.PopSimpleAlertView("mrn.players == null", false);
                    PageManager.Instance.GoScene(PageDef.UIScene, new object[] { PageDef.PKSelectPage });
                    return;
                }
            }
        }
        else
        {
            HudManager.Instance.PopSimpleAlertView("mrn.players == null", false);
            PageManager.Instance.GoScene(PageDef.UIScene, new object[] { PageDef.PKSelectPage });
            return;
        }

        // Copies the players into _matchPlayers, which StartGame clears.
        for (int i = 0; i < mrn.players.Count; i++)
        {
            if (mrn.players[i] != null)
            {
                _matchPlayers.Add(mrn.players[i]);
            }
        }

        // Events are stored as given, with no null check, before the UI is told the match has
        // ended.
        _resultList = mrn.events;
        Debug.Log("_resultList");

        PVEUIManager.Instance.OnPVPEnd();
    }

    // 处理pvp战斗中产生的事件
    void OnNetEvent(MatchEventNtf men)
    {
        // param1 and param2 mean something different for each event ID.
        switch ((EventMapping)men.eventId)
        {
            #region event
            case EventMapping.CEventMatchQuit:

                // On a quit, param1 names the new host; this client becomes host only when that ID
                // is its own.
                IsHost = false;
                if(SelfNetID == (int)men.param1)
                {
                    IsHost = true;
                }
                _offlineList.Add((int)men.common.netId);
                // A client that is now host sends PlayerQuit for each bot (botId above 0) and for
                // every player recorded as quit; every client then sends it for the quitter.
                if (IsHost)
                {
                    for(int i=0;i<_matchRandomNtfData.enemies.Count;i++)
                    {
                        if(_matchRandomNtfData.enemies[i].botId>0)
                        {
                            EventDispatcher.SendEvent("PlayerQuit", _matchRandomNtfData.enemies[i].netId);
                        }
                    }
                    for(int i=0;i< _offlineList.Count; i++)
                    {
                        if(_offlineList[i]>0)
                        {
                            EventDispatcher.SendEvent("PlayerQuit", _offlineList[i]);
                        }
                    }
                }
                EventDispatcher.UnRegEvent("TcpConnectFail", TcpConnectFail);
                EventDispatcher.SendEvent("PlayerQuit", men.common.netId);
                break;

            case EventMapping.CEventReborn:
                // Looks up the reborn player's side so listeners get netId, param1 and side
                // together.
                int side = _pvpCharDic[men.common.netId].side;
                    EventDispatcher.SendEvent("PlayerReborn", men.common.netId, men.param1,side);
                break;
            case EventMapping.CEventGameover:
                //	玩家击杀， param1: 击杀得分，param2: 战死者
                int deathId = (int)men.param2;
                // param2 is the dead player's ID; the local player or -1 counts as a failure, and
                // any other ID counts as a win.
                if (deathId == SelfNetID || deathId == -1)
                { //死亡或没打到
                    EventDispatcher.SendEvent("MatchFail", men.param1);
                    EventDispatcher.SendEvent("PvpGameOver", false);
                }
                else
                {
                    EventDispatcher.SendEvent("MatchWin", (int)men.param1);
                    EventDispatcher.SendEvent("PvpGameOver",true);
                }
                break;
                #endregion
        }
    }

    /// <summary>
    /// 获取敌人信息
    /// </summary>
    /// <returns></returns>
    public static MatchEnemy GetEnemy()
    {
        // Returns the first participant that is not the local player, or null when there is no
        // match data or no such entry.
        if (_matchRandomNtfData != null && _matchRandomNtfData.enemies != null)
        {
            for (int i = 0; i < _matchRandomNtfData.enemies.Count; i++)
            {
                if (_matchRandomNtfData.enemies[i].netId != SelfNetID)
                {
                    return _matchRandomNtfData.enemies[i];
                }
            }
        }
        return null;
    }

    
    /// <summary>
    /// 获取自己和队友信息
    /// </summary>
    /// <returns></returns>
    public static MatchEnemy[] GetPlayers()
    {
        // Slot 0 is SelfData and teammates on the same side fill from slot 1; the array has 1 slot
        // in 1v1 and 2 otherwise, and unused slots stay null.
        if (_matchRandomNtfData != null && _matchRandomNtfData.enemies != null)
        {
            MatchEnemy[] data = null;
            if (roomMode == RoomMode.RoomMode_1v1)
            {
                data = new MatchEnemy[1];
            }
            else
            {
                data = new MatchEnemy[2];
            }
            data[0] = SelfData;
            int index = 1;
            for (int i = 0; i < _matchRandomNtfData.enemies.Count; i++)
            {
                // Compared by reference, which relies on SelfData being the same object as the
                // local entry in the list, as StartGame sets it.
                if (_matchRandomNtfData.enemies[i] != SelfData && _matchRandomNtfData.enemies[i].side == SelfData.side)
                {
                    data[index] = _matchRandomNtfData.enemies[i];
                    index++;
                }
            }
            return data;
        }
        return null;
    }

    /// <summary>
    /// Calls OnPlayerEvent on the AI agent of each participant on the opposite side, looked up
    /// through HObjectManager by net ID.
    /// </summary>
    public static void SendPlayerEventToEnemys(AIPlayerBase own,PlayerEvent pe)
    {
        if (_matchRandomNtfData != null && _matchRandomNtfData.enemies != null)
        {
            for (int i = 0; i < _matchRandomNtfData.enemies.Count; i++)
            {
                if (_matchRandomNtfData.enemies[i].side != _selfSide)
                {
                    ((ActionController)HObjectManager.GetObjByNetID(_matchRandomNtfData.enemies[i].netId))
                        ._aiAgent.OnPlayerEvent(own,pe);
                }
            }
        }
    }
    /// <summary>
    /// 获取敌人信息
    /// </summary>
    /// <returns></returns>
    public static MatchEnemy[] GetEnemys()
    {
        // Collects participants whose side differs from _selfSide, in list order; 1 slot in 1v1
        // and 2 otherwise.
        if (_matchRandomNtfData != null && _matchRandomNtfData.enemies != null)
        {
            MatchEnemy[] data = null;
            if (roomMode == RoomMode.RoomMode_1v1)
            {
                data = new MatchEnemy[1];
            }
            else
            {
                data = new MatchEnemy[2];
            }
            int index = 0;
            for (int i = 0; i < _matchRandomNtfData.enemies.Count; i++)
            {
                if (_matchRandomNtfData.enemies[i].side != _selfSide)
                {
                    data[index] = _matchRandomNtfData.enemies[i];
                    index++;
                }
            }
            return data;
        }
        return null;
    }
    ///当前匹配成功的数据
    public static MatchRandomNtf _matchRandomNtfData = null;

    public static int _matchResult;
    public static int SelfPos;
    public static int SelfPid;
    public static int SelfScore = 0;
    public static int TargetScore = 0;
    public static int _winSide;
    public static int _selfSide;
    public static List<MatchResultEvent> _resultList = null;
    private TaskQueneManager _taskManager;  //异步任务管理器
    /// <summary>
    /// The local player's entry from _matchRandomNtfData.enemies, set by StartGame.
    /// </summary>
    public static MatchEnemy SelfData;

    /// <summary>
    /// Needs _matchRandomNtfData to be set; it reads the local net ID, spawn position and host ID
    /// from that message.
    /// </summary>
    public void StartGame()
    {
        Debug.Log("------------------------StartGame");
        //初始化所有值
        _matchResult = -1;
        _matchscores.Clear();
        _winSide = -1;
        _matchPlayers.Clear();
        _pvpCharDic.Clear();
        SelfScore = 0;
        TargetScore = 0;
        LastKiller = 0;

        IsPvPMode = true;
        GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.PVP;
        SelfNetID = _matchRandomNtfData.common.netId;
        SelfPos = _matchRandomNtfData.randomPos;
        IsHost = false;
        if (SelfNetID == _matchRandomNtfData.hostNetId)
        {
            IsHost = true;
        }
        int side0 = 0;
        int side1 = 0;
        string pids = string.Empty;
        // Each participant's pid is appended to a comma list, so pids 7, 9 and 12 give "7,9,12",
        // and its side and per-side slot are recorded.
        for (int i=0; i< _matchRandomNtfData.enemies.Count; i++)
        {
            if(pids == string.Empty)
            {
                pids += _matchRandomNtfData.enemies[i].pid.ToString();
            }
            else
            {
                pids += "," + _matchRandomNtfData.enemies[i].pid.ToString();
            }


            // Add throws ArgumentException on a duplicate net ID, so the dictionary must be
            // cleared before this loop.
            _pvpCharDic.Add(_matchRandomNtfData.enemies[i].netId, new PvpCharInfo());
            _pvpCharDic[_matchRandomNtfData.enemies[i].netId].botID = _matchRandomNtfData.enemies[i].botId;
            _pvpCharDic[_matchRandomNtfData.enemies[i].netId].side = _matchRandomNtfData.enemies[i].side;
            // Slots count separately per side in arrival order: sides 0, 1, 0 get slots 0, 0, 1.
            if (_pvpCharDic[_matchRandomNtfData.enemies[i].netId].side == 0)
            {
                _pvpCharDic[_matchRandomNtfData.enemies[i].netId].sidePos = side0;
                side0++;
            }
            else
            {
                _pvpCharDic[_matchRandomNtfData.enemies[i].netId].sidePos = side1;
                side1++;
            }
            _pvpCharDic[_matchRandomNtfData.enemies[i].netId]._data = _matchRandomNtfData.enemies[i];
            if (_matchRandomNtfData.enemies[i].netId == SelfNetID)
            {
                SelfData = _matchRandomNtfData.enemies[i];
                _selfSide = _matchRandomNtfData.enemies[i].side;
                SelfPid = _matchRandomNtfData.enemies[i].pid;
            }
        }

        // The icon fetch starts before the 1v1 check, so it runs even when the game is aborted
        // below.
        SyncPlayerIcons(pids);

        if (roomMode == RoomMode.RoomMode_1v1)
        {
            // In 1v1, two participants on one side abort before the level starts or init is
            // reported.
            if (side0 == 2 || side1 == 2)
            {
                HudManager.Instance.PopSimpleAlertView("two one at one side!", false);
                PageManager.Instance.GoScene(PageDef.UIScene, new object[] { PageDef.PKSelectPage });
                return;
            }
        }

        LevelManager.Instance.StartLevel(0);

        // Removing before adding keeps a single TcpConnectFail handler across repeated starts.
        EventDispatcher.UnRegEvent("TcpConnectFail", TcpConnectFail);
        EventDispatcher.RegEvent("TcpConnectFail", TcpConnectFail);

        // Sent last, after the level has started; it reads the local player's net ID from
        // ActorManager at send time.
        SendInitCompleteReq();
    }

    /// <summary>
    /// Matches each fetched icon record to a participant by pid and starts its image load with that
    /// participant's character and net IDs; the first pid match is used.
    /// </summary>
    void OnUpdateIconOver()
    {
        for (int i = 0; i < _matchPlayerIcons.Length; i++)
        {
            for (int b = 0; b < _matchRandomNtfData.enemies.Count; b++)
            {
                if (_matchPlayerIcons[i].id == _matchRandomNtfData.enemies[b].pid)
                {
                    _matchPlayerIcons[i].CreateLoadTask(_matchPlayerIcons[i].icon, _matchRandomNtfData.enemies[b].charID, _matchRandomNtfData.enemies[b].netId, _matchRandomNtfData.enemies[b].pid);
                    break;
                }
            }
        }
    }

    private MatchPlayerIcons[] _matchPlayerIcons;

    /// <summary>
    /// options[0] must be an int[] of net IDs; the result lines up with it, and an ID with no
    /// record leaves null in its slot. Returns null until the icon list has arrived.
    /// </summary>
    public object[] GetPlayerIcon(bool needCallBack, object[] options)
    {
        if(_matchPlayerIcons == null)
        {
            return null;
        }
        int[] netids = (int[])options[0];
        object[] icons = new object[netids.Length];
        for(int j=0;j<netids.Length;j++)
        {
            for (int i = 0; i < _matchPlayerIcons.Length; i++)
            {
                // No break, so when two records share a net ID the later one wins.
                if (_matchPlayerIcons[i].netid == netids[j])
                {
                    icons[j] = _matchPlayerIcons[i].icon;
                }
            }
        }
        return icons;
    }

    /// <summary>
    /// Same lookup as GetPlayerIcon, but each slot holds the record's starlvl, boxed.
    /// </summary>
    public object[] GetPlayerStars(bool needCallBack, object[] options)
    {
        if (_matchPlayerIcons == null)
        {
            return null;
        }
        int[] netids = (int[])options[0];
        object[] stars = new object[netids.Length];
        for (int j = 0; j < netids.Length; j++)
        {
            for (int i = 0; i < _matchPlayerIcons.Length; i++)
            {
                if (_matchPlayerIcons[i].netid == netids[j])
                {
                    stars[j] = _matchPlayerIcons[i].starlvl;
                }
            }
        }
        return stars;
    }

    /// <summary>
    /// Any earlier task queue is emptied and dropped before a new one is made, so only this fetch
    /// remains queued.
    /// </summary>
    public void SyncPlayerIcons(string idss)
    {
        if (_taskManager != null)
        {
            _taskManager.RemoveAllTask();
            _taskManager = null;
        }

        _taskManager = TaskQueneManager.Create(null);

        _taskManager.AddTask(SendGetList(idss));
        _taskManager.ExecuteAll();
    }

    #region 
    /// <summary>
    /// Requests the player list for the comma-separated ids, asking only for the icon and primary
    /// columns; on success the JSON becomes _matchPlayerIcons and the image loads begin.
    /// </summary>
    private TaskHttp SendGetList(string idss)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("ids", idss);
        headers.Add("cols", "icon,primary");
        TaskHttp th = TaskHttp.Create(UIURLDefs.PlayerList, "get", headers, delegate(LitJson.JsonData data)
        {
            _matchPlayerIcons = MatchPlayerIcons.CreateWithSrvJsonData(data);
            OnUpdateIconOver();
        }, null, null);

        return th;
    }
    
    #endregion
    
    /// <summary>
    /// If the match-found message is already stored, the game starts now; otherwise a random match
    /// request is sent for roomMode.
    /// </summary>
    void Start()
    {
        if (_matchRandomNtfData != null)
        {
            StartGame();
        }
        else
        {
            RoomManager.Instance.SendRandomReq(roomMode);
            Debug.Log(string.Format("pvp Debug SendRandomReq roomMode={0}", roomMode));
        }
    }

    void SendInitCompleteReq()
    {
        MatchInitCompleteReq req = new MatchInitCompleteReq();
        req.common = new NTCommon();
        req.common.netId = ActorManager.Instance.LocalPlayer.NetID;
        NTCommonData ntd = new NTCommonData();
        ntd._dataID = (int)DataMapping.CMatchInitCompleteReq;
        ntd._data = req;
        NetworkManager.Instance.SendCurrentConnectDataToPvp(ntd);
    }

    /// <summary>
    /// Tells the PvP server the local player is quitting, stamped with the local player's current
    /// net ID.
    /// </summary>
    public static void SendQuitReq()
    {
        MatchSomeoneQuitReq req = new MatchSomeoneQuitReq();
        req.common = new NTCommon();
        req.common.netId = ActorManager.Instance.LocalPlayer.NetID;
        NTCommonData ntd = new NTCommonData();
        ntd._dataID = (int)DataMapping.CMatchSomeoneQuitReq;
        ntd._data = req;
        NetworkManager.Instance.SendCurrentConnectDataToPvp(ntd);
    }

    public static void Back()
    {
        PageManager.Instance.GoScene(PageDef.UIScene, new object[] { PageDef.PKSelectPage });
    }

    /// <summary>
    /// Starts the game directly when PvpDebugStart is raised, bypassing the check in Start.
    /// </summary>
    private object[] OnDebugStart(bool needCallBack, object[] options)//测试方便临时用
    {
        StartGame();
        Debug.Log(string.Format("pvp Debug Start"));
        return null;
    }

    /// <summary>
    /// Resets the match flags and the quit list; scores and participant data remain until the next
    /// StartGame.
    /// </summary>
    public static void OnPvpBattleEnd()
    {
        _offlineList.Clear();
        IsPvPEnd = false;
        IsPvPMode = false;
    }

    /// <summary>
    /// Per-participant record: side, slot within that side, bot ID and the participant's match
    /// entry.
    /// </summary>
    public class PvpCharInfo
    {
        public int side;
        public int sidePos;
        public int botID;
        public MatchEnemy _data;
    }

    /// <summary>
    /// Built by LitJson from the player list response, which fills fields whose names match the
    /// JSON keys.
    /// </summary>
    public class MatchPlayerIcons
    {
        public int id;
        public int charid;
        public string icon;
        public int netid;
        public Sprite realIcon;

        public JsonData primary;

        /// <summary>
        /// Starts at most one download: Refresh acts only while _id is empty, and DoDestroy cancels
        /// a started task by its ID.
        /// </summary>
        public class IconWidget
        {
            string _id = string.Empty;
            int _taskId;

            public void DoDestroy()
            {
                if (_taskId > 0)
                {
                    ImageCacheManager.Instance.RemoveDownloadTask(_taskId);
                }
            }

            public void Refresh(string url, System.Action<GetImageErrCode, Sprite> callback)
            {
                if (_id == string.Empty)
                {
                    _id = url;
                    _taskId = ImageCacheManager.Instance.GetPlayerIcon(url, callback);
                }
            }
        }


        /// <summary>
        /// Each record's star level is read from its primary JSON; a record without primary throws
        /// on the ToJson call.
        /// </summary>
        public static PvpManager.MatchPlayerIcons[] CreateWithSrvJsonData(LitJson.JsonData data)
        {
            PvpManager.MatchPlayerIcons[] characters = LitJson.JsonMapper.ToObject<PvpManager.MatchPlayerIcons[]>(data.ToJson());
            if (characters != null && characters.Length > 0)
            {
                for (int i = 0; i < characters.Length; i++)
                {
                    DetailWeaponInfoData d = LitJson.JsonMapper.ToObject<DetailWeaponInfoData>(characters[i].primary.ToJson());
                    characters[i].starlvl = d.star;
                }
            }

            return characters;
        }

        private IconWidget _iconWidget;
        public int starlvl;

        /// <summary>
        /// Falls back to the local small avatar for id when the download fails or yields no sprite.
        /// </summary>
        void OnGetIconFinish(GetImageErrCode ec, Sprite sp)
        {
            if (ec == GetImageErrCode.success && sp != null)
            {
                realIcon = sp;
            }
            else
            {
                realIcon = ResUtil.GetAvatarSmallById(id);
            }
        }

        /// <summary>
        /// Uses the local avatar for charid with no download when url is null or empty, or when the
        /// record's pid is the local player's but nid is another player's.
        /// </summary>
        public void CreateLoadTask(string url, int cid, int nid, int pid)
        {
            netid = nid;
            charid = cid;
            //自己，不需要
            if (url == null || url == string.Empty || (nid != SelfNetID && pid == PvpManager.SelfPid))
            {
                realIcon = ResUtil.GetAvatarSmallById(charid);
                return;
            }

            // A widget and its download are created only on the first call with a url; later calls
            // cancel the existing widget's task.
            if (_iconWidget != null)
            {
                _iconWidget.DoDestroy();
            }

            if (_iconWidget == null)
            {
                _iconWidget = new IconWidget();
                _iconWidget.Refresh(url, OnGetIconFinish);
            }
        }
    }
}
