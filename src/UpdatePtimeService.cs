/*
 * Refreshes a player's Create_time to the current UTC seconds and replies with a sync payload
 * containing the updated player row.
 */
using System;
using System.Collections.Generic;

using Ixvovik;

using LitJson;

/**
 * @brief 更新体力同步时间
 */
public class UpdatePtimeService
{

    public UpdatePtimeService()
	{
    }

    private static UpdatePtimeService _instance = null;

    public static UpdatePtimeService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UpdatePtimeService();
            }

            return _instance;
        }
    }

    /// <summary>
    /// An unknown player ends with ERR_NO_PLAYER through succ. Otherwise the reply carries ERR_SUCC
    /// and the sync built by getPlayerInfoSyncMap, without an em field.
    /// </summary>
    public void upTime(Dictionary<string, string> requestParam, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
    {
        JsonData message = new JsonData();

        T_Player player = DAO<T_Player>.GetInfoWithCondition("player", "id", 39);
        if (player == null)
        {
            message["ec"] = (int)ServiceErrorCode.ERR_NO_PLAYER;
            DataManager.Instance.handleData(message, true, false, succ);
            return;
        }

        player.Create_time = ToolUtil.getNowUtcSeconds();

        message["ec"] = (int)ServiceErrorCode.ERR_SUCC;

        JsonData sync = new JsonData();
        sync = getPlayerInfoSyncMap(player);
        message["sync"] = sync;

        DataManager.Instance.handleData(message, true, false, succ);
    }

    /// <summary>
    /// Returns a payload whose update list holds a single entry: the player table name with the
    /// player's ToString() text.
    /// </summary>
    public JsonData getPlayerInfoSyncMap(T_Player player)
    {
        JsonData sync = new JsonData();
        JsonData syncUpdate = new JsonData();

        JsonData playerJson = new JsonData();
        playerJson["tbl"] = Constant.tbl_player;
        playerJson["data"] = player.ToString();

        syncUpdate.Add(playerJson);

        sync["update"] = syncUpdate;

        return sync;
    }

    private bool isDiscountProduct(string id)
    {
        if (id == "com.omgoutset_5" || id == "com.omgoutset_6" || id == "com.omgoutset_7")
        {
            return true;
        }

        return false;
    }
}
