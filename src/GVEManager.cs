/*
 * Holds the client's co-op stage session: host flag, session and stage ids, the 1-based level
 * index, end-of-stage flags and a simple state value. Init hands one GVEActionSender to both the
 * bot and player managers and subscribes OnMessage to net channel 4; Clear resets the fields,
 * clears both managers and unsubscribes. OnMessage routes server messages to the broadcast,
 * end-of-match report and match event handlers. When a player quits and this client takes over,
 * the current state decides what it redoes. Level progress runs through LoadFirstCoopScene and
 * LoadNextCoopScene, and score reporting runs only on the host.
 */
using UnityEngine;
using System;
using Ixvovik;
using Ixvovik.Protocol;

public class GVEManager : MonoBehaviour

{
    /** 单例模式 **/
    private static GVEManager instance;

    /** 房主ID **/
    private bool isRoomHost = false;
   
    /** 房间ID, 战场会话ID **/
    private int roomId = 0;
    private int sessionId = 0;

    private GVEActionSender actionSender;

    /** 关卡ID **/
    private int stageId = 0;
    /** 关卡信息 **/
    private CoopStageInfo curStageInfo;
    /** 当前地图索引 -- 断线索引**/
    private int curLevelIndex = 2;
    
    /** 关卡结束状态 **/
    private bool isStageOver = false;
    private bool isStageWin = false;

    /** 消息函数映射 **/
    delegate void OnMessageFunc(NTCommonData data);
    
    /** 状态机 **/
    private GVEState state = GVEState.None;

    public int SessionId
    {
        get { return sessionId; }
    }

    public bool IsRoomHost
    {
        get { return isRoomHost;  }
    }

	public int CurLevelIndex
	{
		get { return curLevelIndex; }
	}

    public int CurLevelId
    {
        // curLevelIndex is 1-based; for example, index 1 reads StageLevels[0].
        get { return curStageInfo.StageLevels[curLevelIndex - 1].id;  }
    }

    public CoopStageInfo CurStage
    {
        get { return curStageInfo; }
    }

    public GveStageLevel CurStageLevel
    {
        get { return curStageInfo.StageLevels[curLevelIndex - 1]; }
    }

    public int CurStageId
    {
        get { return stageId; }
    }

    public GVEState State
    {
        get { return state; }
    }

    /** 单例函数 **/
    public static GVEManager Instance
    {
        get
        {
          // The instance comes from GameRoot, not from the static field.
          return GameRoot.Instance.gveManager;
        }        
    }

    public void DebugAsRoomHost()
    {
        isRoomHost = true;
    }


    /** 提供游戏模块释放资源 **/
    public void Clear()
    {          
        // Uses -1 to mark no session, level or stage.
        sessionId = -1;
        isRoomHost = false;     
        curLevelIndex = -1;
        stageId = -1;
        curStageInfo = null;
        state = GVEState.None;

        actionSender = null;
        GVEPlayerManager.Instance.Clear();
        GVEBotManager.Instance.Clear();
        
        DetachEvent();
    }

    /** 提供给游戏模块初始化 **/
    public void Init(int sessionId, bool isHost, GVEPlayer[] players, int stageID)
    {
        this.sessionId = sessionId;
		this.isRoomHost = isHost;
        this.actionSender = new GVEActionSender();

        // 关卡 *
        curLevelIndex = 0;
        isStageOver = false;
        isStageWin = false;
        stageId = stageID;
        curStageInfo = CoopManager.Instance.GetStageInfo(stageId);

        GVEBotManager.Instance.Init(actionSender);
        GVEPlayerManager.Instance.Init(players, actionSender);

        AttachEvent();        
    }

    public void NotifyLoadingOver(Action callback)
    {
        // The state is set before the callback, so code run from the callback already sees
        // InBattle, which GVELevelManager.Awake requires.
        ChangeState(GVEState.InBattle);
        callback.Invoke();
    }

    public void LoadFirstCoopScene()
    {
        curLevelIndex = 1;
        PageManager.Instance.GoScene(CurStageLevel.scene);
    }

    public void LoadNextCoopScene()
    {
        int nextLevelIndex = curLevelIndex + 1;                
        // Reports a win first, which only the host sends. With a threshold of 2, leaving level 1
        // gives 2, so the stage is won and no further scene loads.
        ReportStageLevelScore(true);

        if (nextLevelIndex >= 2)
        {
            StageWin();
            return;
        }

        curLevelIndex = nextLevelIndex;
        PageManager.Instance.GoScene(CurStageLevel.scene);
    }    
    
    public void UpdateStageLoading(float value)
    {
        // Ignored before Init and after Clear, when no sender exists.
        if (actionSender == null)
            return;

        actionSender.SendLoadingProgress(value);
    }

    public void StageWin()
    {
        isStageOver = true;
        isStageWin = true;
        EventDispatcher.SendEvent("refreshTask", new SystemTaskEvent(TaskMode.Daily, 204));
        PVEUIManager.Instance.gveBattle.ShowTipInDuration("coop019", 3.0f);
    }

    public void StageLooseOnHost()
    {
        // Reports the level as a loss; the call does nothing on a non-host.
        ReportStageLevelScore(false);
        GVEPlayerManager.Instance.StopScore();
        isStageOver = true;
        isStageWin = false;
        PVEUIManager.Instance.gveBattle.ShowTipInDuration("coop022", 3.0f);
    }

	public void StageLooseOnClient()
	{
		isStageOver = true;
		isStageWin = false;
        PVEUIManager.Instance.gveBattle.ShowTipInDuration("coop022", 3.0f);
	}

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks the delayed result screen.
    /// </summary>
    public void ShowResultAfterDelay()
    {
        PVEUIManager.Instance.ShowGveResult(isStageWin);
    }

    public void NotifyServerBeQuited()
    {
        actionSender.SendSomeOneQuitReq();
    }

    /** 状态机转换 **/
    public void ChangeState(GVEState s)
    {
        state = s;
    }

    /** 非广播消息监听 **/
    void AttachEvent()
    {
        // Detaching before registering keeps repeated Init calls from adding OnMessage twice,
        // provided UnRegNetEvent removes a matching handler.
        DetachEvent();
        EventDispatcher.RegNetEvent(4, OnMessage);
    }

    void DetachEvent()
    {
        EventDispatcher.UnRegNetEvent(4, OnMessage);
    }

    /** 某人离开游戏 **/
    private bool SomeOneExitInBattle(int unitId, int hostId)
    {
        // A true result means this client inherits the host role. Its bots then switch over, and
        // host-only paths such as score reporting start running here.
        bool goOn = GVEPlayerManager.Instance.SomeOneLeaveInGame(unitId, hostId);
        if (goOn)
        {
            GVEBotManager.Instance.OnHostSwitchToMe();
            isRoomHost = true;
        }

        return goOn;
    }

    private void InheritOnCheckAllDead()
    {
        GVEBotManager.Instance.SendUnitAllDead();
    }    

    private void InheritOnEnemyAllDead()
    {
        Instance.LoadNextCoopScene();
    }

    private void ReportStageLevelScore(bool isWin)
    {
        if (!isRoomHost)
            return;
    
        GVEPlayerManager.Instance.StopScore();
        actionSender.SendStageScore(isWin);
    }

    /** 接收服务器消息 **/
    bool OnMessage(NTCommonData data)
    {
        // Always returns true, whether or not the message type is handled.
        switch((DataMapping)data._dataID)
        {
            case DataMapping.CMatchBroadcastNtf:
                 OnBroadcast(data._data);
                 break;
            case DataMapping.CMatchGveReportNtf:
                 OnMatchGveReportNtf(data._data);
                 break;
            case DataMapping.CMatchEventNtf:
                 OnMatchEvent(data._data);
                 break;
            default:
                 Log.W("[GVEManager] can't deal with the msg with type {0}", (DataMapping)data._dataID);
                 break;
        }
        return true;
    }

	private void OnDataUpdate(int updateType, string updateJson)
	{
		// Only update type 3 is applied. Its JSON goes to DataStore.
		if (updateType != 3)
		{
			return;
		}

        DataStore.Instance.handleDataSyncWithJsonString(updateJson);
	}

    private void OnMatchEvent(object msg)
    {
       Ixvovik.Protocol.MatchEventNtf eventNtf = msg as Ixvovik.Protocol.MatchEventNtf;
       switch((EventMapping)eventNtf.eventId)
        {
            case EventMapping.CEventMatchQuit:
                    // For a quit, param1 is the leaving unit and param2 is the id passed on as the
                    // new host.
                    OnLeaveGame(eventNtf.param1, eventNtf.param2);
                    break;
            case EventMapping.CEventDateUpdate:
                    OnDataUpdate(eventNtf.param1, eventNtf.param3);
                    break;
            default:
                    Log.W("[GVEManager] can't deal with the event msg with event id {0}", (EventMapping)eventNtf.eventId);
                    break;
        }
    }

    /** 有人离开房间 **/
    private void OnLeaveGame(int unitId, int ownerId)
    {
        // Only a client that became host continues. It then repeats the step the old host may not
        // have finished for the current state.
        bool doRoomHost = SomeOneExitInBattle(unitId, ownerId);
        if (!doRoomHost)       
            return;

        switch (state)
        {
            case GVEState.Loading:
            case GVEState.InBattle:
                 break;
            case GVEState.CheckAllDead:
                InheritOnCheckAllDead();
                 break;
            case GVEState.EnemyAllDead:
                InheritOnEnemyAllDead();  
                 break;
            case GVEState.None:
                 Log.W("[GVEManager] [OnLeaveRoom] why you can reach here? f*ck!");
                 break;          
        }
    }

    // 比赛已经结束
    private void OnMatchGveReportNtf(object data)
    {
        MatchGveReportNtf gveReport = data as MatchGveReportNtf;
        GVEPlayer[] allMembers = GVEPlayerManager.Instance.Members;

        // Each loot's mid indexes Members directly. Loots for empty slots are dropped.
        for(int i = 0; i < gveReport.loots.Count; ++i)
        {
            MatchGveMemberLoots loot = gveReport.loots[i];
            if (allMembers[loot.mid] == null)
                continue;

            allMembers[loot.mid].AddLevelAwards(0, 0, loot.items);

        }

        // 房主请求游戏结束，UI 播放结算界面
        if (isRoomHost)
        {
            actionSender.SendGVECompleteReq();
            Invoke("ShowResultAfterDelay", 3.0f);
        }
        else   // 非房主玩家，发现战斗结束
        {
            // A client treats a report it didn't request as a loss, unless it has already won the stage.
            if (!isStageWin)
                StageLooseOnClient();
            Invoke("ShowResultAfterDelay", 3.0f);
        }
    }

    /** 接收广播消息 **/
    void OnBroadcast(object data)
    {
        BroadcastData broadcastData = data as BroadcastData;

        // Routing by dtype: 900 goes to players, other values below 2000 go to bots, and 2000 or
        // above goes to players. For example, 1500 reaches the bot manager and 2500 reaches the
        // player manager.
        if (broadcastData.dtype == 900)
        {
            // 玩家状态广播
            GVEPlayerManager.Instance.OnPlayerBroadcast(broadcastData);
            return ;
        }
        else if(broadcastData.dtype < 2000)
        {
            GVEBotManager.Instance.OnBotBroadcast(broadcastData);
        }
        else
        {
            GVEPlayerManager.Instance.OnPlayerBroadcast(broadcastData);
        }

        // 转发到不同的模块下面
        // player 900,       Bot 1000 -- 2000        
    }

    
}
