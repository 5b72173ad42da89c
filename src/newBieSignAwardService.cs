/*
 * Grants the seven-day newcomer sign-in reward. It checks the player exists and the account is at
 * most seven days old, then advances a sign-in counter kept in the player's module-status row of
 * type 1. It grants the items of the reward row whose id equals that counter. Items go through
 * ServiceUtil.addItem into shared per-table maps, which getItemInfoSyncMap then turns into sync
 * data, so the maps must be filled before the sync map is built and the module row is appended
 * after it. Every outcome goes back through DataManager.Instance.handleData with an "ec" code.
 */
using Ixvovik;
using System;
using System.Collections.Generic;

public class NewBieSignAwardService
{
    /// <summary>
    /// Created on first use of Instance and reused for every later call.
    /// </summary>
    private static NewBieSignAwardService _instance = null;
    public static NewBieSignAwardService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NewBieSignAwardService();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Reads only "pid" from requestParam. Success and error responses both go to succ through
    /// handleData; fail and sysFail are never invoked in this method.
    /// </summary>
    public void newBieSignAward(Dictionary<string, string> requestParam, Action<LitJson.JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
    {
        LitJson.JsonData sendData = new LitJson.JsonData();
        string pid;
        // TryGetValue leaves pid null when the key is absent, and the check below treats that the
        // same as an empty value.
        requestParam.TryGetValue("pid", out pid);
        if (string.IsNullOrEmpty(pid))
        {
            sendData["ec"] = 10000;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }
        // Convert.ToInt32 throws on text that is not a number; only a missing or empty value is
        // caught above.
        int playerid = Convert.ToInt32(pid);

        T_Player pInfo = DAO<T_Player>.GetInfoWithCondition("player", new object[] { "id", playerid });
        if (pInfo == null)//玩家不存在
        {
            sendData["ec"] = 2;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }

        // Day-of-year from ToolUtil, later packed together with the claim count as day*100+count.
        int todayNumOfYear = ToolUtil.getTodayNumOfYear();
        int creatTime = pInfo.create_time;
        // create_time is treated as Unix seconds: it is added to the 1970 UTC epoch, converted to
        // local time and cut to the date, so the age checks compare calendar days rather than
        // 24-hour spans.
        DateTime createDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(creatTime).ToLocalTime().Date;
        // An account created on day D still passes on day D+7 (difference 7) and is refused from
        // day D+8 on.
        if ((DateTime.Now.Date - createDate).TotalDays > 7)
        {
            sendData["ec"] = 10000;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }

        // index is the sign-in number being claimed now; it starts at 1 for a first claim and is
        // also used as the reward row id.
        int index = 1;
        Constant.moduleDbStatus dbStatus = Constant.moduleDbStatus.update;
        // This feature's state is the player's row with type 1, and only Int3 is changed here.
        T_PlayerMouduleStatus pmouduleStatus = DAO<T_PlayerMouduleStatus>.GetInfoWithCondition(Constant.tbl_player_module_status, new object[] { "player_id", playerid, "type", 1 });
        if (pmouduleStatus == null)
        {
            dbStatus = Constant.moduleDbStatus.insert;
            pmouduleStatus = new T_PlayerMouduleStatus();
            pmouduleStatus.Player_id = playerid;
            pmouduleStatus.Type = 1;
            pmouduleStatus.Int1 = 0;
            pmouduleStatus.Int2 = 0;
            // Example: a first claim on day 45 of the year stores 45*100+1 = 4501.
            int dayAndCounter = todayNumOfYear * 100 + index;
            pmouduleStatus.Int3 = dayAndCounter;//额外参数 p3 = （年中第n天*100+签到次数）  
            pmouduleStatus.Int4 = 0;
            pmouduleStatus.Int5 = 0;
            pmouduleStatus.Int6 = 0;
        }
        else
        {
            // The low two digits of Int3 are the last claimed count, e.g. 4503 gives 3, so this
            // claim becomes 4.
            index = pmouduleStatus.Int3 % 100;
            index++;
            // cha counts calendar days since creation including the creation day, e.g. an account
            // created yesterday gives 2, so claims can never run ahead of the days the account has
            // existed.
            int cha = (int)(DateTime.Now.Date - createDate).TotalDays + 1;
            if (index > cha)
            {
                sendData["ec"] = 10000;
                DataManager.Instance.handleData(sendData, true, false, succ);
                return;
            }
            // Keeps the claim number within 1..7, the range of reward rows, also covering an Int3
            // whose low digits fall outside it.
            if (index < 1 || index > 7)//签到超过7次
            {
                sendData["ec"] = 10000;
                DataManager.Instance.handleData(sendData, true, false, succ);
                return;
            }//p3 = （年中第n天*100+签到次数）   
            int dayAndCounter2 = todayNumOfYear * 100 + index;
            pmouduleStatus.Int3 = dayAndCounter2;
        }

        // The reward row is looked up by the claim number; a missing row returns ec 5 before any
        // item is granted.
        NewbieSignAward nse = DAO<NewbieSignAward>.GetInfoWithCondition("NewbieSignAward", new object[] { "id", index });
        if (nse == null)
        {
            sendData["ec"] = 5;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }
        // The returned list always holds six triples, including slots whose id is 0.
        List<int[]> itemlist = parseSign7WardItemList(nse);
        T_PlayerMoney pme = DAO<T_PlayerMoney>.GetInfoWithCondition(Constant.tbl_player_money, new object[] { "player_id", playerid });

        // The same map instances are passed to every addItem call and then to getItemInfoSyncMap,
        // which builds the sync data from what they hold after all items are applied.
        Dictionary<string, T_PlayerConsumable> pConsumableMap = new Dictionary<string, T_PlayerConsumable>();
        Dictionary<string, T_PlayerMaterial> pMaterialMap = new Dictionary<string, T_PlayerMaterial>();
        Dictionary<string, T_PlayerFragment> pFragmentMap = new Dictionary<string, T_PlayerFragment>();
        Dictionary<string, T_PlayerWeapon> pWeaponMap = new Dictionary<string, T_PlayerWeapon>();
        Dictionary<string, bool> updateFlagMap = new Dictionary<string, bool>();
        Dictionary<string, T_PlayerSkill> pSkillMap = new Dictionary<string, T_PlayerSkill>();
        Dictionary<string, T_PlayerDecoration> pDecorationMap = new Dictionary<string, T_PlayerDecoration>();
        Dictionary<string, T_PlayerLansq> pLansqMap = new Dictionary<string, T_PlayerLansq>();
        Dictionary<string, T_PlayerLansqForce> pLansqForceMap = new Dictionary<string, T_PlayerLansqForce>();
        foreach (int[] itemArr in itemlist)
        {
            ServiceUtil.Instance.addItem(pInfo, pme, pConsumableMap, pMaterialMap, pFragmentMap, pWeaponMap, itemArr, playerid, updateFlagMap, pSkillMap, pDecorationMap, pLansqMap, pLansqForceMap);
        }

        LitJson.JsonData syncMap = ServiceUtil.Instance.getItemInfoSyncMap(pInfo, pme, pConsumableMap, pMaterialMap, pFragmentMap, pWeaponMap, pSkillMap, pDecorationMap, pLansqMap, pLansqForceMap, updateFlagMap);

        // Appends the module-status row with its new Int3 to sync["update"], relying on
        // getItemInfoSyncMap having already placed an "update" entry there.
        this.addPlayerMoudleToSyncMap(pmouduleStatus, syncMap);

        sendData["ec"] = 0;
        sendData["em"] = string.Empty;
        List<T_PlayerAchivement> changeAchives = new List<T_PlayerAchivement>();
        // Achievements are re-evaluated from the weapon, skill, decoration and Lansq maps filled
        // above, and each changed one is added to the same sync map.
        ServiceUtil.Instance.updateItemRelatedAchive(pWeaponMap, pSkillMap, pDecorationMap, pLansqMap, playerid, changeAchives);
        foreach (T_PlayerAchivement pa in changeAchives)
        {
            ServiceUtil.Instance.addPlayerAchiveToSync(pa, syncMap);
        }
        sendData["sync"] = syncMap;
        DataManager.Instance.handleData(sendData, true, false, succ);
    }

    /// <summary>
    /// Adds one entry (table name plus the row's ToString text) to the existing sync["update"]
    /// list; it reads that key and does not create it.
    /// </summary>
    public void addPlayerMoudleToSyncMap(T_PlayerMouduleStatus p_moudle, LitJson.JsonData sync)
    {
        LitJson.JsonData thisUpdate = sync["update"];
        LitJson.JsonData thisItemUpdate = new LitJson.JsonData();
        thisItemUpdate["tbl"] = Constant.tbl_player_module_status;
        thisItemUpdate["data"] = p_moudle.ToString();
        thisUpdate.Add(thisItemUpdate);
    }

    /// <summary>
    /// Always returns six [id, count, rev id] triples in slot order, one per item column of the
    /// reward row, and never skips empty slots.
    /// </summary>
    public List<int[]> parseSign7WardItemList(NewbieSignAward nse)
    {
        List<int[]> itemlist = new List<int[]>();
        int[] item1 = new int[3] { nse.item1_id, nse.item1_num, nse.item1_rev_id };
        int[] item2 = new int[3] { nse.item2_id, nse.item2_num, nse.item2_rev_id };
        int[] item3 = new int[3] { nse.item3_id, nse.item3_num, nse.item3_rev_id };
        int[] item4 = new int[3] { nse.item4_id, nse.item4_num, nse.item4_rev_id };
        int[] item5 = new int[3] { nse.item5_id, nse.item5_num, nse.item5_rev_id };
        int[] item6 = new int[3] { nse.item6_id, nse.item6_num, nse.item6_rev_id };
        itemlist.Add(item1);
        itemlist.Add(item2);
        itemlist.Add(item3);
        itemlist.Add(item4);
        itemlist.Add(item5);
        itemlist.Add(item6);
        return itemlist;
    }
}
