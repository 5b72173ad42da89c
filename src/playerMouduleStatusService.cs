/*
 * Validates a request to set a player's module status record, loads that record by player id,
 * overwrites its type and first integer while zeroing the other five integer slots, and passes
 * either an error code or a sync payload to DataManager.Instance.handleData along with the succ
 * callback. GetPlayerModuleStatusSync builds that payload as a one-entry update list naming the
 * status table.
 */
using System;
using System.Collections.Generic;
using Ixvovik;

public class PlayerMouduleStatusService
{
    private static PlayerMouduleStatusService _instance = null;
    /// <summary>
    /// Created on first access and reused by every later call.
    /// </summary>
    public static PlayerMouduleStatusService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerMouduleStatusService();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 定制属性状态
    /// </summary>
    public void CustomPlayerModuleStatus(Dictionary<string, string> requestParam, Action<LitJson.JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
    {
        LitJson.JsonData sendData = new LitJson.JsonData();
        string playerid;
        requestParam.TryGetValue("playerID", out playerid);
        string type;
        requestParam.TryGetValue("type", out type);
        string int1;
        requestParam.TryGetValue("int1", out int1);
        // All three of playerID, type and int1 must be present and non-empty; otherwise error code
        // 10000 is reported and no lookup happens. fail and sysFail are not called on any path in
        // this method.
        if (string.IsNullOrEmpty(playerid) || string.IsNullOrEmpty(type) || string.IsNullOrEmpty(int1))
        {
            sendData["ec"] = 10000;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }

        T_PlayerMouduleStatus p = DAO<T_PlayerMouduleStatus>.GetInfoWithCondition(Constant.tbl_player_module_status, new object[] { "player_id", playerid });
        // Error code 2 is reported when the player has no status row.
        if (p == null)
        {
            sendData["ec"] = 2;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }

        // type and int1 must be integer text because int.Parse converts them; for example type "2"
        // and int1 "7" leave Type 2, Int1 7 and Int2 through Int6 all 0.
        p.Type = int.Parse(type);
        p.Int1 = int.Parse(int1);
        p.Int2 = 0;
        p.Int3 = 0;
        p.Int4 = 0;
        p.Int5 = 0;
        p.Int6 = 0;

        sendData["ec"] = 0;
        LitJson.JsonData data = new LitJson.JsonData();
        LitJson.JsonData syncMap = new LitJson.JsonData();
        syncMap = GetPlayerModuleStatusSync(p);
        sendData["sync"] = syncMap;
        DataManager.Instance.handleData(sendData, true, false, succ);
    }

    public LitJson.JsonData GetPlayerModuleStatusSync(T_PlayerMouduleStatus pms)
    {
        // The result has the shape {update: [{tbl, data}]}, where data is the record's ToString
        // text assigned as a string value.
        LitJson.JsonData sync = new LitJson.JsonData();
        LitJson.JsonData up_weapon_list = new LitJson.JsonData();
        LitJson.JsonData up_weapon = new LitJson.JsonData();
        up_weapon["tbl"] = Constant.tbl_player_module_status;
        up_weapon["data"] = pms.ToString();
        up_weapon_list.Add(up_weapon);
        sync["update"] = up_weapon_list;
        return sync;
    }
}
