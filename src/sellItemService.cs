/*
 * Handles selling a player's item for gold. sellItem validates the request, confirms that the
 * player and the prop definition exist, and asks checkHasEoughNumOrWeaponLocked whether the sale
 * is allowed. On success it removes the sold quantity or record according to the prop's type and
 * credits price times count in gold. It then builds a sync object of update and delete entries,
 * each naming a table and carrying a record's string form. Every outcome, success or error code,
 * is handed to DataManager.Instance.handleData with succ, and each early exit returns right after
 * that call.
 */
using System;
using System.Collections.Generic;
using Ixvovik;


public class SellItemService
{
    private static SellItemService _instance = null;
    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public static SellItemService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SellItemService();
            }
            return _instance;
        }
    }

    public void sellItem(Dictionary<string, string> requestParam, Action<LitJson.JsonData> succ)
    {
        string idStr = string.Empty;
        string playeridStr = string.Empty;
        string numStr = string.Empty;
        string dbid_s = string.Empty;
        requestParam.TryGetValue("id", out idStr);
        requestParam.TryGetValue("pid", out playeridStr);
        requestParam.TryGetValue("cnt", out numStr);
        // dbid is read but not part of the empty check below; it is only parsed for weapon (type
        // 1) and skill (type 12) props, where it must hold integer text.
        requestParam.TryGetValue("dbid", out dbid_s);
        LitJson.JsonData sendData = new LitJson.JsonData();
        if (string.IsNullOrEmpty(idStr) || string.IsNullOrEmpty(playeridStr) || string.IsNullOrEmpty(numStr))
        {
            sendData["ec"] = 10000;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }
        int playerid = int.Parse(playeridStr);       
        int id = int.Parse(idStr);
        int num = int.Parse(numStr);        
        // A zero or negative count is rejected with the same 10000 code as missing fields.
        if (num <= 0)
        {
            sendData["ec"] = 10000;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }
        T_Player pInfo = DAO<T_Player>.GetInfoWithCondition("player", new object[] { "id", playerid });
        if (pInfo == null)//玩家不存在
        {
            sendData["ec"] = 2;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }
        Ixvovik.Props prop = DAO<Ixvovik.Props>.GetInfoWithCondition("Props", new object[] { "id", id });
        // 701 means the prop id has no definition row in the Props table.
        if (prop == null)
        {
            sendData["ec"] = 701;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }
        // The check returns 2 to allow the sale, 0 for a missing or insufficient item (reported as
        // 702), 1 for a locked item and 3 for an equipped one (both reported as 409). Any prop
        // type other than 1, 3, 4, 5, 8 and 12 yields 0, so only those types reach the switch
        // below.
        int checkNum = checkHasEoughNumOrWeaponLocked(playerid, num, prop,dbid_s);
        if (checkNum == 0)
        {
            sendData["ec"] = 702;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }
        else if (checkNum == 1 || checkNum == 3)
        {
            sendData["ec"] = 409;
            DataManager.Instance.handleData(sendData, true, false, succ);
            return;
        }

        sendData["ec"] = 0;
        LitJson.JsonData data = new LitJson.JsonData();
        LitJson.JsonData upDatedata = new LitJson.JsonData();
        LitJson.JsonData deleteData = new LitJson.JsonData();
        switch (prop.type)
        {
            case 3:
                // The returned record's Count picks the list: Count 2 goes to update, Count 0 goes
                // to delete. A null return adds nothing to either list.
                T_PlayerConsumable pConsuambleNew = ServiceUtil.Instance.minusConsume(playerid, num, id);
                if (pConsuambleNew != null)
                {
                    LitJson.JsonData up_consume = new LitJson.JsonData();
                    up_consume["tbl"] = Constant.tbl_player_consumable;
                    up_consume["data"] = pConsuambleNew.ToString();
                    if (pConsuambleNew.Count > 0)
                    {
                        upDatedata.Add(up_consume);
                    }
                    else
                    {
                        deleteData.Add(up_consume);
                    }
                }
                break;
            case 4:
            case 5:
            case 8:
                // Types 4, 5 and 8 share one removal path that differs only in table: 4 maps to
                // fragment, 5 to material and 8 to decoration. The result is read as a
                // T_PlayerMaterial in all three cases.
                string tbl = prop.type == 4 ? Constant.tbl_player_fragment : prop.type == 5 ? Constant.tbl_player_material : Constant.tbl_player_decoration;
                T_PlayerMaterial pMaterialNew = ServiceUtil.Instance.minusMaterial(playerid, num, id, tbl);
                if (pMaterialNew != null)
                {
                    LitJson.JsonData up = new LitJson.JsonData();
                    up["tbl"] = tbl;
                    up["data"] = pMaterialNew.ToString();
                    if (pMaterialNew.Count > 0)
                    {
                        upDatedata.Add(up);
                    }
                    else
                    {
                        deleteData.Add(up);
                    }                    
                }
                break;          
            case 1:
                // Weapons are sold as a whole record by database id. The check already found this
                // row for this player with num 1, unlocked and unequipped, so here it is only
                // added to the delete list, not decremented.
                int dbId = int.Parse(dbid_s);
                T_PlayerWeapon pw = DAO<T_PlayerWeapon>.GetInfoWithCondition(Constant.tbl_player_weapon, new object[] { "id", dbId });
                LitJson.JsonData up_weapon = new LitJson.JsonData();
                up_weapon["tbl"] = Constant.tbl_player_weapon;
                up_weapon["data"] = pw.ToString();
                deleteData.Add(up_weapon);
                break;
            case 12:
                // Skills follow the weapon rule: the check confirmed the row, and it is added to
                // the delete list by its database id.
                int skillDbId = int.Parse(dbid_s);
                T_PlayerSkill ps = DAO<T_PlayerSkill>.GetInfoWithCondition(Constant.tbl_player_skill, new object[] { "id", skillDbId });
                LitJson.JsonData up_skill = new LitJson.JsonData();
                up_skill["tbl"] = Constant.tbl_player_skill;
                up_skill["data"] = ps.ToString();
                deleteData.Add(up_skill);
                break;
            default:
                break;
        }
        // Gold credited is unit price times count; for example, price 40 and count 3 add 120. The
        // money row is looked up by player id, and its entry goes to the update list for every
        // sale.
        int subGold = prop.price * num;
        T_PlayerMoney pm = DAO<T_PlayerMoney>.GetInfoWithCondition(Constant.tbl_player_money, new object[] { "player_id", playerid });
        pm.addGold(subGold);
        LitJson.JsonData up_money = new LitJson.JsonData();
        up_money["tbl"] = Constant.tbl_player_money;
        up_money["data"] = pm.ToString();
        upDatedata.Add(up_money);

        data["update"] = upDatedata;
        // The delete key is attached only when the serialized delete list has text, while update
        // always carries at least the money entry.
        string delStr = deleteData.ToJson();
        if (delStr.Length > 0)
        {
            data["delete"] = deleteData;
        }

        // The resulting shape is {ec: 0, sync: {update: [...], delete: [...]}}.
        sendData["sync"] = data;
        DataManager.Instance.handleData(sendData, true, false, succ);
    }

    /// <summary>
    /// 检查道具是否足够
    /// </summary>
    /// <param name="playerid"></param>
    /// <param name="num"></param>
    /// <param name="prop"></param>
    /// <returns></returns>
    private int checkHasEoughNumOrWeaponLocked(int playerid, int num, Ixvovik.Props prop, string dbId)
    {
        // Each branch loads the player's row for the prop's type and returns 2, 0, 1 or 3. Counted
        // types (3 consumable, 4 fragment, 5 material) pass when the stored Count is at least num;
        // for example, Count 4 allows num 4 but not 5.
        int id = prop.id;
        int type = prop.type;
        if (type == 3)
        {
            T_PlayerConsumable pConsumable = DAO<T_PlayerConsumable>.GetInfoWithCondition(Constant.tbl_player_consumable, new object[] { "player_id", playerid, "prop_id", id });
            if (pConsumable != null)
            {
                if (pConsumable.Count >= num)
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }
        else if (type == 4)
        {
            T_PlayerFragment pFragment = DAO<T_PlayerFragment>.GetInfoWithCondition(Constant.tbl_player_fragment, new object[] { "player_id", playerid, "prop_id", id });
            if (pFragment != null)
            {
                if (pFragment.Count >= num)
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }
        else if (type == 5)
        {
            T_PlayerMaterial pMaterialOld = DAO<T_PlayerMaterial>.GetInfoWithCondition(Constant.tbl_player_material, new object[] { "player_id", playerid, "prop_id", id });
            if (pMaterialOld != null)
            {
                if (pMaterialOld.Count >= num)
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }
        else if (type == 1)
        {
            // Weapon and skill rows are matched on both database id and player id, so another
            // player's record is treated as missing and returns 0.
            int dbId_int = int.Parse(dbId);
            T_PlayerWeapon pWeaponOld = DAO<T_PlayerWeapon>.GetInfoWithCondition(Constant.tbl_player_weapon, new object[] { "id", dbId_int, "player_id", playerid });
            if (pWeaponOld != null)
            {
                // Branch order decides the code. A sale of exactly one unlocked, unequipped item
                // passes; otherwise locked == 1 wins over equipped. An unlocked, unequipped
                // request with num other than 1 falls through to 0. For example, locked 1 with
                // equiped 1 gives 1.
                if (num == 1 && pWeaponOld.locked == 0 && pWeaponOld.equiped == 0)
                {
                    return 2;
                }
                else if (pWeaponOld.locked == 1)
                {
                    return 1;
                }
                else if (pWeaponOld.equiped != 0)
                {
                    return 3;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }else if (type == 12)
        {
            // Same rules as the weapon branch, applied to the skill table.
            int dbId_int = int.Parse(dbId);
            T_PlayerSkill pWeaponOld = DAO<T_PlayerSkill>.GetInfoWithCondition(Constant.tbl_player_skill, new object[] { "id", dbId_int, "player_id", playerid });
            if (pWeaponOld != null)
            {
                if (num == 1 && pWeaponOld.locked == 0 && pWeaponOld.equiped == 0)
                {
                    return 2;
                }
                else if (pWeaponOld.locked == 1)
                {
                    return 1;
                }
                else if (pWeaponOld.equiped != 0)
                {
                    return 3;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }else if (type == 8)//装饰部件
        {
            T_PlayerDecoration pDecoration = DAO<T_PlayerDecoration>.GetInfoWithCondition(Constant.tbl_player_decoration, new object[] { "player_id", playerid, "prop_id", id });
            if (pDecoration != null)
            {
                // Decorations only need an existing row and num equal to 1; the stored Count is
                // not compared here.
                if (num == 1)
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }
        // Prop types not handled above fall through to 0, which sellItem reports as 702.
        return 0;
    }

}
