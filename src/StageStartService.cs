/*
 * Handles the start of a stage. After checking id and pid and that the player exists, it replies
 * success with a sync payload holding the player's progress row for that stage and, when present,
 * the player's level-module status row. getPlayerStageLevel supplies the progress row and builds
 * an unsaved default when none exists, so the client always receives one.
 */
using System;
using System.Collections.Generic;

using Ixvovik;

using LitJson;

/**
 * @brief 通知关卡开始
 */
public class StageStartService
{

    public StageStartService()
	{
    }

    private static StageStartService _instance = null;

    public static StageStartService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StageStartService();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Missing or empty id or pid gives ERR_PARAM, and an unknown player gives ERR_NO_PLAYER. Both
    /// are sent through succ, like the success reply.
    /// </summary>
    public void stageStart(Dictionary<string, string> requestParam, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
    {
        JsonData message = new JsonData();

        string stage_level_id_str, pid;

        requestParam.TryGetValue("id", out stage_level_id_str);
        requestParam.TryGetValue("pid", out pid);

        if (string.IsNullOrEmpty(stage_level_id_str) == true || string.IsNullOrEmpty(pid) == true)
        {
            message["ec"] = (int)ServiceErrorCode.ERR_PARAM;
            DataManager.Instance.handleData(message, true, false, succ);
            return;
        }

        int playerId = Convert.ToInt32(pid);
        T_Player player = DAO<T_Player>.GetInfoWithCondition("player", "id", playerId);
        if (player == null)
        {
            message["ec"] = (int)ServiceErrorCode.ERR_NO_PLAYER;
            DataManager.Instance.handleData(message, true, false, succ);
            return;
        }

        int stageLevelId = Convert.ToInt32(stage_level_id_str);

        T_PlayerStageLevel psl = getPlayerStageLevel(playerId, stageLevelId);

        T_PlayerMouduleStatus pms = DAO<T_PlayerMouduleStatus>.GetInfoWithCondition("player_module_status", "player_id", playerId, "type", Constant.levelMoudle);

        message["ec"] = (int)ServiceErrorCode.ERR_SUCC;
        message["em"] = string.Empty;


        JsonData syncUpdate = new JsonData();

        JsonData pslJson = new JsonData();
        pslJson["tbl"] = Constant.tbl_stage_level;
        pslJson["data"] = psl.ToString();
        syncUpdate.Add(pslJson);

        if (pms != null)
        {
            JsonData pmst = new JsonData();
            pmst["tbl"] = Constant.tbl_player_module_status;
            pmst["data"] = pms.ToString();
            
            syncUpdate.Add(pmst);
        }

        JsonData sync = new JsonData();
        sync["update"] = syncUpdate;
        message["sync"] = sync;

        DataManager.Instance.handleData(message, true, false, succ);
    }

    /// <summary>
    /// The default row is only built in memory here, with status UNLOCK, empty Stars, zero counters
    /// and Day set to today's day of year. Its empty Stars is what makes stageEnd store the first
    /// star map unconditionally.
    /// </summary>
    public T_PlayerStageLevel getPlayerStageLevel(int playerId, int levelId)
    {
        T_PlayerStageLevel psl = DAO<T_PlayerStageLevel>.GetInfoWithCondition(Constant.tbl_stage_level, "player_id", playerId, "stage_level_id", levelId);
        if (psl == null)
        {
            psl = new T_PlayerStageLevel();
            psl.Player_id = playerId;
            psl.Stage_level_id = levelId;
            psl.Status = (int)StageStatus.UNLOCK;
            psl.Stars = String.Empty;
            psl.Times = 0;
            psl.Score = 0;
            psl.Day = TimeUtil.GetDayOfYear();
            psl.Reset = 0;
            psl.Sc = 0;
        }

        return psl;
    }
}
