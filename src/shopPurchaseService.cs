/*
 * Buys one or more shop entries with gold and diamonds and grants their contents. shopPurchase
 * splits the "id" parameter into entry-to-count pairs, loads the PurchaseItem rows, enforces
 * per-player limits and totals the cost by price type. It expands each entry into [item id, count,
 * rev id] triples, either directly or, for loot boxes, as randomly sized drops. Only after both
 * balances pass does it deduct money, add items, write limit records and build the sync data;
 * earlier failures return an "ec" code, and the only change made before that point is clearing an
 * expired limit record.
 */
using System;
using System.Collections.Generic;
using Ixvovik;

public class ShopPurchaseService
{
    private static ShopPurchaseService _instance=null;
    public static ShopPurchaseService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ShopPurchaseService();
            }
            return _instance;
        }
    }
    public void shopPurchase(Dictionary<string, string> requestParam, Action<LitJson.JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
    {
        LitJson.JsonData sendData = new LitJson.JsonData();

        string id;
        requestParam.TryGetValue("id", out id);
        string playerid;
        requestParam.TryGetValue("pid", out playerid);

        if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(playerid))
        {
            sendData["ec"] = 10000;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }
        // SplitByEquals turns the id text into a map from entry id to count, with both sides still
        // strings.
        Dictionary<string, string> buyMap = ToolUtil.SplitByEquals(id);

        int pid = System.Convert.ToInt32(playerid);
        T_Player pInfo = DAO<T_Player>.GetInfoWithCondition("player", new object[] { "id", pid });
        if (pInfo == null)//玩家不存在
        {
            sendData["ec"] = 2;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }
        // The money row is queried with the raw playerid string, while the other lookups use the
        // parsed pid.
        T_PlayerMoney pme = DAO<T_PlayerMoney>.GetInfoWithCondition("player_money", new object[] { "player_id", playerid });
        List<string> itemIds = new List<string>();
        // Keys that do not parse as integers are left out of the query, and the ones kept are
        // written back from their parsed value.
        foreach (string key in buyMap.Keys)
        {
            int itemId;
            if (int.TryParse(key, out itemId))
            {
                itemIds.Add(itemId.ToString());
            }
        }
        string condition = "select * from PurchaseItem where id in(" + string.Join(",", itemIds.ToArray()) + ")";
        // Requested ids with no PurchaseItem row do not appear in itemInfos, so they cost and
        // grant nothing.
        List<PurchaseItem> itemInfos = DAO<PurchaseItem>.GetInfosWithSql(condition);
        int goldNeed = 0;
        int diamondNeed = 0;
        List<int[]> buylist = new List<int[]>();
        foreach (PurchaseItem pinfo in itemInfos)
        {
            // A zero or negative count for any entry rejects the whole purchase before anything is
            // charged.
            int num = int.Parse(buyMap[pinfo.id.ToString()]);
            if (num <= 0)
            {
                sendData["ec"] = 10000;
                DataManager.Instance.handleData(sendData, true, false, succ);
                return;
            }
            // limit 0 means no limit. With a start/end window, a stored record only counts when
            // its buyTime falls in [start, end); an older record is deleted so the count starts
            // fresh. Without a window, the stored total always counts.
            if (pinfo.limit != 0)
            {
                T_PlayerPuchaseLimitRecord ppl = DAO<T_PlayerPuchaseLimitRecord>.GetInfoWithCondition("player_puchase_limit_record", new object[] { "player_id", playerid, "prop_id", pinfo.id });
                if (pinfo.start != 0 && pinfo.end != 0)
                {
                    if (ppl != null)
                    {
                        if (ppl.buyTime >= pinfo.start && ppl.buyTime < pinfo.end)
                        {
                            // Example: limit 5, 3 already bought and 3 requested gives 6 > 5, so
                            // ec 703.
                            if (pinfo.limit < ppl.totalNum + num)
                            {
                                sendData["ec"] = 703;
                                DataManager.Instance.handleData(sendData, true, false, succ);
                                return;
                            }
                        }
                        else//过期了
                        {
                            DataStoreSinge.Instance.excuteSql("delete from player_puchase_limit_record where player_id=" + pid + " and prop_id=" + pinfo.id);
                        }
                    }
                }
                else if (ppl != null)
                {
                    if (pinfo.limit < ppl.totalNum + num)
                    {
                        sendData["ec"] = 703;
                        DataManager.Instance.handleData(sendData, true, false, succ);
                        return;
                    }
                }
            }            

            // A discount of 0 or less means full price; otherwise the total is scaled and
            // truncated, e.g. price 30, num 3, discount 0.5 gives 90*0.5 = 45.
            float discount = pinfo.discount; //折扣小于1 ，大于0 
            int price = pinfo.price * num;
            if (discount > 0)
            {
                price = (int)(price * discount);
            }
            // price_type 1 adds to the gold total and 2 to the diamond total; any other value adds
            // to neither.
            if (pinfo.price_type == 1)
            {
                goldNeed += price;
            }
            else if (pinfo.price_type == 2)
            {
                diamondNeed += price;
            }
            int st = pinfo.store_type;
            int tp = pinfo.shop_type;
            // Loot boxes: each contained item id is repeated by count, the loot rows for that id
            // list are fetched, and each drop gets a count from ToolUtil.getRateInRange between
            // its min and max.
            if (st == Constant.storeType && tp == Constant.awardTye)//宝箱开奖 特殊逻辑
            {
                List<int> idList = getItemListFromLootItem(pinfo, pinfo.id, num);//把珠宝箱id拆分成物品列表，礼品盒类型
                List<LootItem> lootitemlist = ServiceUtil.Instance.getpkgLootitem(idList);
                for (int i = 0; i < lootitemlist.Count; i++)
                {
                    LootItem lootitem = lootitemlist[i];
                    int newCount = ToolUtil.getRateInRange(lootitem.min, lootitem.max);
                    int[] item = new int[3] { lootitem.item_id, newCount, lootitem.item_rev_id };
                    buylist.Add(item);
                }
            }
            else
            {
                setItemVal(buylist, pinfo, num);
            }         
        }
        // Both balances are checked against the totals of every entry before the money row is
        // changed, so a shortfall in either leaves it untouched.
        if (pme.Gold < goldNeed)
        {
            sendData["ec"] = 104;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }
        if (pme.Diamond < diamondNeed)
        {
            sendData["ec"] = 105;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }
        // Deduction happens before addItem runs, so any gold or diamonds granted by the items are
        // applied to the reduced balances.
        pme.Gold = (pme.Gold - goldNeed);
        pme.Diamond = (pme.Diamond - diamondNeed);
        sendData["ec"] = 0;
        LitJson.JsonData sync = new LitJson.JsonData();
        LitJson.JsonData upDateData = new LitJson.JsonData();
        Dictionary<string, T_PlayerConsumable> pConsumableMap = new Dictionary<string, T_PlayerConsumable>();
        Dictionary<string, T_PlayerMaterial> pMaterialMap = new Dictionary<string, T_PlayerMaterial>();
        Dictionary<string, T_PlayerFragment> pFragmentMap = new Dictionary<string, T_PlayerFragment>();
        Dictionary<string, T_PlayerWeapon> pWeaponMap = new Dictionary<string, T_PlayerWeapon>();
        Dictionary<string, bool> updateFlagMap = new Dictionary<string, bool>();
        Dictionary<string, T_PlayerSkill> pSkillMap = new Dictionary<string, T_PlayerSkill>();
        Dictionary<string, T_PlayerDecoration> pDecorationMap = new Dictionary<string, T_PlayerDecoration>();
        Dictionary<string, T_PlayerLansq> pLansqMap = new Dictionary<string, T_PlayerLansq>();
        Dictionary<string, T_PlayerLansqForce> pLansqForceMap = new Dictionary<string, T_PlayerLansqForce>();
        LitJson.JsonData shopPutData = new LitJson.JsonData();
        foreach (int[] itemArr in buylist)
        {
            ServiceUtil.Instance.addItem(pInfo, pme, pConsumableMap, pMaterialMap, pFragmentMap, pWeaponMap, itemArr, pid, updateFlagMap, pSkillMap, pDecorationMap, pLansqMap, pLansqForceMap);
        }
        // Gold and diamond flags are set true whether or not addItem already set them, since both
        // balances have just changed.
        if (!updateFlagMap.ContainsKey(Constant.addGold))
        {
            updateFlagMap.Add(Constant.addGold, true);
        }
        else
        {
            updateFlagMap[Constant.addGold] = true;
        }
        if (!updateFlagMap.ContainsKey(Constant.addDiamond))
        {
            updateFlagMap.Add(Constant.addDiamond, true);
        }
        else
        {
            updateFlagMap[Constant.addDiamond] = true;
        }
        sync = ServiceUtil.Instance.getItemInfoSyncMap(pInfo, pme, pConsumableMap, pMaterialMap, pFragmentMap, pWeaponMap, pSkillMap, pDecorationMap, pLansqMap, pLansqForceMap, updateFlagMap);

        List<T_PlayerAchivement> changeAchives = new List<T_PlayerAchivement>();
        ServiceUtil.Instance.updateItemRelatedAchive(pWeaponMap, pSkillMap, pDecorationMap, pLansqMap, pid, changeAchives);
        // Limit records are written only after payment and grants. A new record starts at num with
        // the current time; an existing one has num added to its total and buy_time reset to now.
        foreach (PurchaseItem pinfo in itemInfos)
        {
            int num = int.Parse(buyMap[pinfo.id.ToString()]);
            if (pinfo.limit != 0)//更新限购
            {
                T_PlayerPuchaseLimitRecord ppl = DAO<T_PlayerPuchaseLimitRecord>.GetInfoWithCondition("player_puchase_limit_record", new object[] { "player_id", playerid, "prop_id", pinfo.id });
                string sql = string.Empty;
                if (ppl == null)
                {
                    sql = "insert into player_puchase_limit_record(player_id,prop_id,total_num,buy_time) values(" + pid + "," + pinfo.id + "," + num + "," + ToolUtil.getTimeNow() + ")";
                }
                else
                {
                    sql = "update player_puchase_limit_record set total_num=total_num+" + num + ", buy_time=" + ToolUtil.getTimeNow() + " where player_id=" + pid + " and prop_id=" + pinfo.id;
                }
                DataStoreSinge.Instance.excuteSql(sql);
            }
        }
        // The "data" reply lists exactly what was granted: one {id, count, rev} object per triple,
        // with loot counts as rolled.
        foreach (int[] itemArr in buylist)
        {
            LitJson.JsonData item = new LitJson.JsonData();
            item["id"] = itemArr[0];
            item["count"] = itemArr[1];
            item["rev"] = itemArr[2];
            shopPutData.Add(item);
        }
        sendData["data"] = shopPutData;
        foreach (T_PlayerAchivement pa in changeAchives)
        {
            ServiceUtil.Instance.addPlayerAchiveToSync(pa, sync);
        }
        sendData["sync"] = sync;
        DataManager.Instance.handleData(sendData, true, false, succ);
    }

    /// <summary>
    /// Appends one triple for each slot with a positive id and scales its count by num, e.g.
    /// item2_num 5 and num 2 give 10.
    /// </summary>
    private void setItemVal(List<int[]> itemList, PurchaseItem pinfo, int num)
    {
        if (pinfo.item1_id > 0)
        {
            int[] newItem = new int[3] { pinfo.item1_id, pinfo.item1_num * num, pinfo.item1_rev_id };
            itemList.Add(newItem);
        }
        if (pinfo.item2_id > 0)
        {
            int[] newItem = new int[3] { pinfo.item2_id, pinfo.item2_num * num, pinfo.item2_rev_id };
            itemList.Add(newItem);
        }
        if (pinfo.item3_id > 0)
        {
            int[] newItem =  new int[3] { pinfo.item3_id, pinfo.item3_num * num, pinfo.item3_rev_id };
            itemList.Add(newItem);
        }
        if (pinfo.item4_id > 0)
        {
            int[] newItem = new int[3] { pinfo.item4_id, pinfo.item4_num * num, pinfo.item4_rev_id };
            itemList.Add(newItem);
        }
        if (pinfo.item5_id > 0)
        {
            int[] newItem = new int[3] { pinfo.item5_id, pinfo.item5_num * num, pinfo.item5_rev_id };
            itemList.Add(newItem);
        }
        if (pinfo.item6_id > 0)
        {
            int[] newItem = new int[3] { pinfo.item6_id, pinfo.item6_num * num, pinfo.item6_rev_id };
            itemList.Add(newItem);
        }
    }
    private T_PlayerAchivement unlockAchivement(Achivement unlockAchive, T_PlayerAchivement lastAchive)
    {
        // Returns the player's row for unlockAchive, creating it in memory when absent; Status is
        // always set to 1, and nothing is saved here.
        T_PlayerAchivement p_achive = DAO<T_PlayerAchivement>.GetInfoWithCondition("player_achivement", new object[] { "player_id", lastAchive.Player_id, "achive_id", unlockAchive.id });
        if (p_achive == null)
        {
            p_achive = new T_PlayerAchivement();
            p_achive.Player_id=(lastAchive.Player_id);
            p_achive.Achive_id=(unlockAchive.id);
            //set default value;      
            int achieveType = unlockAchive.type;
            // For these types a new row inherits the highest Param1 the player has on any
            // achievement of the same type. Example: existing rows with Param1 4 and 9 give 9.
            if (achieveType == Constant.achieve_bless || achieveType == Constant.achieve_weapon_collect_num ||
                achieveType == Constant.achieve_headshot || achieveType == Constant.achieve_kill_enemy || achieveType == Constant.achieve_collect_decoration
               || achieveType == Constant.achieve_challenge_score || achieveType == Constant.achieve_actor_level || achieveType == Constant.achieve_lans_level || achieveType == Constant.achieve_weapon_level
                || achieveType == Constant.achieve_to_challenge_level)//需要参考其他的优先级取最大值
            {
                List<Achivement> am_list = DAO<Achivement>.GetInfosWithCondition("Achivement", new object[] { "type", achieveType });
                int maxParam1 = 0;
                foreach (Achivement a in am_list)
                {
                    int achiveid = a.id;
                    T_PlayerAchivement pa = DAO<T_PlayerAchivement>.GetInfoWithCondition("player_achivement", new object[] { "player_id", lastAchive.Player_id, "achive_id", achiveid });
                    if (pa != null && pa.Param1 > maxParam1)
                    {
                        maxParam1 = pa.Param1;
                    }
                }
                p_achive.Param1=(maxParam1);
            }
            else if (achieveType == Constant.achieve_to_pve_level)
            {
                // This type starts its progress in Param1 at 0.
                p_achive.Param1=(0);//block  进度
            }
            p_achive.Param2=(0);//used  每次购买的更新
            p_achive.Param3=(0);//unlock     购买时更新
        }
        p_achive.Status=(1);//未解锁时表示未领取
        return p_achive;//to update
    }

    public List<int> getItemListFromLootItem(PurchaseItem pie, int id, int num)
    {
        // Returns an empty list when pie is null.
        List<int> itemIdList = new List<int>();
        if (pie != null)
        {
            // Each slot with positive id and count adds its id item_num*num times; e.g. id 7 with
            // item1_num 2 and num 3 adds 7 six times.
            if (pie.item1_id > 0 && pie.item1_num > 0)
            {
                for (int i = 0; i < pie.item1_num * num; i++)
                {
                    itemIdList.Add(pie.item1_id);
                }

            }
            if (pie.item2_id > 0 && pie.item2_num > 0)
            {
                for (int i = 0; i < pie.item2_num * num; i++)
                {
                    itemIdList.Add(pie.item2_id);
                }
            }
            if (pie.item3_id > 0 && pie.item3_num > 0)
            {
                for (int i = 0; i < pie.item3_num * num; i++)
                {
                    itemIdList.Add(pie.item3_id);
                }
            }
            if (pie.item4_id > 0 && pie.item4_num > 0)
            {
                for (int i = 0; i < pie.item4_num * num; i++)
                {
                    itemIdList.Add(pie.item4_id);
                }
            }
            if (pie.item5_id > 0 && pie.item5_num > 0)
            {
                for (int i = 0; i < pie.item5_num * num; i++)
                {
                    itemIdList.Add(pie.item5_id);
                }
            }
            if (pie.item6_id > 0 && pie.item6_num > 0)
            {
                for (int i = 0; i < pie.item6_num * num; i++)
                {
                    itemIdList.Add(pie.item6_id);
                }
            }
        }
        return itemIdList;

    }
}
