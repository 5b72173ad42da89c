/*
 * Handles a request to open gift-type props: it validates the player and requested props, rolls
 * loot for eligible gift packs, grants that loot, deducts the used props, and replies with the
 * rolled items plus a sync payload. All outcomes, including error codes, go into a JsonData result
 * that is handed to DataManager.handleData together with the succ callback. The player record and
 * player_money row are loaded once and passed to ServiceUtil.addItem and getItemInfoSyncMap. A set
 * of per-type caches is filled by addItem and then read to build the sync data and update
 * achievements. A private helper expands PurchaseItem slots into the same item-triple format used
 * for loot.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Ixvovik;

public class UseItemService {

    public UseItemService () {

    }

    private static UseItemService _instance = null;
    /// <summary>
    /// Lazily created on first access and then reused for every later call.
    /// </summary>
    public static UseItemService Instance {
        get {
            if (_instance == null){
                _instance = new UseItemService ();
            }
            return  _instance;
        }
    }

    /// <summary>
    /// Expects "id" as a prop-to-count string and "pid" as the player id. The result carries "ec"
    /// (0 on success), and on success also "data" and "sync".
    /// </summary>
    public void useItem(Dictionary<string, string> requestParam, Action<LitJson.JsonData> succ, Action<int> fail = null, Action<int> sysFail = null){
        LitJson.JsonData result = new LitJson.JsonData ();
        string strId;
        requestParam.TryGetValue ("id", out strId);
        string pid;
        requestParam.TryGetValue ("pid", out pid);
        // A missing or empty pid or id is rejected with ec 10000 before any lookup.
        if(string.IsNullOrEmpty(pid) || string.IsNullOrEmpty(strId)){
            result["ec"] = 10000;
            DataManager.Instance.handleData (result, true, false, succ);
            return;
        }
        // Later lookups index this map by prop id, so its keys are prop ids and its values are
        // count strings.
        Dictionary<string, string> buyMap = ToolUtil.SplitByEquals (strId) as Dictionary<string, string>;
        int playerId = System.Convert.ToInt32 (pid);
        T_Player player = DAO<T_Player>.GetInfoWithCondition ("player", new object[]{ "id", playerId });
        // An unknown player id ends the request with ec 2.
        if (player == null) {
            result["ec"] = 2;
            DataManager.Instance.handleData (result, true, false, succ);
            return;
        }
        // 需要获取的物资
        T_PlayerMoney playerMoney = DAO<T_PlayerMoney>.GetInfoWithCondition ("player_money", new object[]{ "player_id", pid });

        // check prop id
        List<string> keys = new List<string> ();
        // Only keys that parse as integers reach the SQL IN list, so keys "12" and "abc" yield
        // "in(12)".
        foreach (string key in buyMap.Keys) {
            int propId;
            if (int.TryParse (key, out propId)) {
                keys.Add (propId.ToString ());
            }
        }
        string propsSql = "select * from Props where id in(" + string.Join (",", keys.ToArray ()) + ")";
        List<Props> propstList = DAO<Props>.GetInfosWithSql (propsSql);

        // 计算消费得到的其他物资
        List<int[]> keyValList = new List<int[]>();
        // If no props are found, both loops are skipped and the reply is ec 0 with empty data.
        if (propstList != null && propstList.Count > 0) {
            foreach( Props tmpPinfo in propstList ){
                if( tmpPinfo == null ){
                    result["ec"] = 701;
                    DataManager.Instance.handleData (result, true, false, succ);
                    return;
                }
                // Requested count for this prop, used for the stock check, the loot size and the
                // later deduction.
                int c = int.Parse( buyMap[tmpPinfo.id.ToString()]);
                // Not holding c of this prop ends the request with ec 702, before anything is
                // granted or deducted.
                bool hasEnough = ServiceUtil.Instance.checkHasEoughPropNum(playerId, c, tmpPinfo);
                if(!hasEnough){
                    result["ec"] = 702;
                    DataManager.Instance.handleData (result, true, false, succ);
                    return;
                }
                int type = tmpPinfo.type;
                int subType = tmpPinfo.sub_type;
                // 有礼包就处理礼包 礼包里面只处理掉落物 不要放消耗品进去了
                if( type == 3 ){
                    // Only subtypes 22 and 23 produce loot here. Other type-3 props still pass the
                    // stock check and are still deducted in the later loop.
                    if(subType == 22 || subType == 23){// 特殊礼包也放这里掉落
                        if( subType == 23 ){// 固定星数
                            int computeStars = ServiceUtil.Instance.computeStars(playerId);
                            // Subtype 23 needs the player's computed stars to reach the prop's
                            // condition. For example, 8 stars against a condition of 10 returns ec
                            // 705.
                            if( computeStars < tmpPinfo.condition ){// 星数不够
                                result["ec"] = 705;
                                DataManager.Instance.handleData (result, true, false, succ);
                                return;
                            }
                        }
                        List<int> itemIdList = ServiceUtil.Instance.getItemListFromPropsItem(tmpPinfo, tmpPinfo.id, c);
                        List<LootItem> LootItemList = ServiceUtil.Instance.getpkgLootitem( itemIdList );
                        for(int i=0;i<LootItemList.Count;i++){
                            LootItem tmpLootItem = LootItemList[i];
                            // Each loot entry rolls one amount between min and max and is stored
                            // as {item_id, amount, item_rev_id}. The loop below and addItem read
                            // the triple in that order.
                            int v = ToolUtil.getRateInRange( tmpLootItem.min, tmpLootItem.max );
                            keyValList.Add(new int[]{tmpLootItem.item_id, v, tmpLootItem.item_rev_id});
                        }
                    }
                }
            }
        }
        // Reached only after every prop passed its checks. Each early return above happens before
        // any addItem or minusConsume call in this method.
        result["ec"] = 0;
        JsonData userinfoSyncData = new JsonData();
        JsonData syncdata = new JsonData();
        // These caches are shared across addItem, getItemInfoSyncMap and updateItemRelatedAchive.
        // addItem must run first so the sync and achievement steps see the granted items.
        Dictionary<string, T_PlayerConsumable> OldconsumableMapCache = new Dictionary<string, T_PlayerConsumable>();
        Dictionary<string, T_PlayerMaterial> OldmaterialMapCache = new Dictionary<string, T_PlayerMaterial>();
        Dictionary<string, T_PlayerFragment> OldfragmentMapCache = new Dictionary<string, T_PlayerFragment>();
        Dictionary<string, T_PlayerWeapon> OldweaponMapCache = new Dictionary<string, T_PlayerWeapon>();
        Dictionary<string, bool> oldRoleMapCache = new Dictionary<string, bool>();
        Dictionary<string, T_PlayerSkill> OldSkillMapCache = new Dictionary<string, T_PlayerSkill>();
        Dictionary<string, T_PlayerDecoration> OldDecorationMapCache = new Dictionary<string, T_PlayerDecoration>();
        Dictionary<string, T_PlayerLansq> OldLansqMapCache = new Dictionary<string, T_PlayerLansq>();
        Dictionary<string, T_PlayerLansqForce> OldLansqForceMapCache = new Dictionary<string, T_PlayerLansqForce>();
        foreach (int[] tmpVar in keyValList) {
            ServiceUtil.Instance.addItem (player, playerMoney,
                OldconsumableMapCache, OldmaterialMapCache, OldfragmentMapCache, OldweaponMapCache, tmpVar, playerId, oldRoleMapCache, OldSkillMapCache,
                OldDecorationMapCache, OldLansqMapCache, OldLansqForceMapCache);
        }
        syncdata = ServiceUtil.Instance.getItemInfoSyncMap(player, playerMoney,
            OldconsumableMapCache, OldmaterialMapCache, OldfragmentMapCache, OldweaponMapCache, OldSkillMapCache, OldDecorationMapCache, OldLansqMapCache, OldLansqForceMapCache, oldRoleMapCache);

        // Achievements updated from the weapon, skill, decoration and lansq caches are appended to
        // the same sync payload.
        List<T_PlayerAchivement> achiveList = new List<T_PlayerAchivement>();
        ServiceUtil.Instance.updateItemRelatedAchive( OldweaponMapCache, OldSkillMapCache, OldDecorationMapCache, OldLansqMapCache, playerId, achiveList );
        foreach(T_PlayerAchivement AchiveInfo in achiveList){
            ServiceUtil.Instance.addPlayerAchiveToSync(AchiveInfo, syncdata);
        }
       
        // Deduction runs after granting. Only type-3 props are deducted, by the requested count,
        // and every other type is skipped.
        if( propstList != null && propstList.Count > 0 ){
            foreach( Props tmpPinfo in propstList ){
                int num = int.Parse( buyMap[tmpPinfo.id.ToString()]);
                int type = tmpPinfo.type;
                T_PlayerConsumable minusResult;
                if( type == 3 ){// 【第3大类礼包】
                    minusResult = ServiceUtil.Instance.minusConsume( playerId, num, tmpPinfo.id );
                    if( minusResult != null ){
                        ServiceUtil.Instance.addMinusConsumeToSync(minusResult, syncdata);
                    }
                    continue;
                }
                continue;
            }
        }

        // Echoes each rolled triple as {id, count, rev} so the client can show what the packs
        // dropped.
        JsonData resultMap = new JsonData();
        foreach (int[] itemVar in keyValList) {
            JsonData piece = new JsonData ();
            piece ["id"] = itemVar [0];
            piece ["count"] = itemVar [1];
            piece["rev"] = itemVar[2];
            resultMap.Add (piece);
        }
        result ["data"] = resultMap;
        result ["sync"] = syncdata;
        DataManager.Instance.handleData (result, true, false, succ);
    }

    /// <summary>
    /// Appends one triple per item slot 1 to 6 whose id is above 0, with the slot count multiplied
    /// by num. For example, item2_num 5 and num 3 gives {item2_id, 15, item2_rev_id}.
    /// </summary>
    private void setItemVal(List<int[]> itemList, PurchaseItem pinfo, int num){
        if (pinfo.item1_id > 0) {
            itemList.Add (new int[]{ pinfo.item1_id, pinfo.item1_num * num, pinfo.item1_rev_id});
        }
        if (pinfo.item2_id > 0) {
            itemList.Add (new int[]{ pinfo.item2_id, pinfo.item2_num * num, pinfo.item2_rev_id});
        }
        if (pinfo.item3_id > 0) {
            itemList.Add (new int[]{ pinfo.item3_id, pinfo.item3_num  * num, pinfo.item3_rev_id});
        }
        if (pinfo.item4_id > 0) {
            itemList.Add (new int[]{ pinfo.item4_id, pinfo.item4_num  * num, pinfo.item4_rev_id});
        }
        if (pinfo.item5_id > 0) {
            itemList.Add (new int[]{ pinfo.item5_id, pinfo.item5_num * num, pinfo.item5_rev_id});
        }
        if (pinfo.item6_id > 0) {
            itemList.Add (new int[]{ pinfo.item6_id, pinfo.item6_num * num, pinfo.item6_rev_id});
        }
    }
}
