/*
 * Applies rewards, material costs and achievement progress to a player's items, which callers pass
 * in as dictionaries, and then builds a JSON sync message from those dictionaries. addItem and
 * checkMaterialWhenEquipUpgrade first look for a row in the dictionary, then in the database
 * through DAO. They change counts in place and add any fetched or newly built row to the
 * dictionary. getItemInfoSyncMap then files each row under "update" or "delete", and the
 * addXToSync helpers append more rows to that same message. Every new weapon, skill or lansq id
 * comes from getNewId, which reads and advances the id_generator table. Achievement changes are
 * collected in a list owned by the caller.
 */
using System;
using System.Text;
using Ixvovik;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Holds no per-instance data; the only shared state is the static upgrade-count cache, so every
/// instance, including the one from Instance, sees the same counts.
/// </summary>
public class ServiceUtil
{
    private static ServiceUtil _instance;
    public ServiceUtil()
	{        
	}

    /// <summary>
    /// Maps "userType_type" (for example "2_5") to the number of EquipmentUpgrade rows for that
    /// pair. It is filled on first lookup and nothing removes entries, so counts last for the life
    /// of the process.
    /// </summary>
    private static Dictionary<string,int> equipSizeOfThisType = new Dictionary<string,int>();
    /// <summary>
    /// Builds the instance on first read. The constructor is public, so callers can also create
    /// other instances, and those share the same static cache.
    /// </summary>
    public static ServiceUtil Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ServiceUtil();
            }
            return _instance;
        }
    }

    private static  Object _lock = new Object();

    /// <summary>
    /// Builds the id by joining digits: user_type, a 0, type, then lv padded to three digits. For
    /// example, user_type 1, type 2, lv 5 gives "102005"; lv 12 gives "102012". A lv of 100 or more
    /// adds a fourth digit, so lv 100 gives "1020100".
    /// </summary>
    public int getEquipmentIDByParameter(int user_type, int type, int lv)
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (lv < 10)
        {
            stringBuilder.Append(user_type).Append("0").Append(type).Append("00").Append(lv);
        }
        else
        {
            stringBuilder.Append(user_type).Append("0").Append(type).Append("0").Append(lv);
        }
        return Convert.ToInt32(stringBuilder.ToString());
    }
    /// <summary>
    /// All-or-nothing check and deduction for up to five material slots (w, g, b, p, o). Each slot
    /// with a positive need is checked against the count in haveMat or in the database. Counts are
    /// subtracted only if every checked slot has enough, so a shortfall leaves every count
    /// unchanged and returns false.
    /// </summary>
    public bool checkMaterialWhenEquipUpgrade(int playerId, EquipmentUpgrade wwue, Dictionary<int, T_PlayerMaterial> haveMat,Dictionary<int,int> cosumeDic)
    {
        T_PlayerMaterial pme_w = null;
        T_PlayerMaterial pme_g = null;
        T_PlayerMaterial pme_b = null;
        T_PlayerMaterial pme_p = null;
        T_PlayerMaterial pme_o = null;
        bool mat_enough = true;
        bool isWhiteMatNeed = false;
        bool isGreenMatNeed = false;
        bool isBlueMatNeed = false;
        bool isPurpleMatNeed = false;
        bool isOrangeMatNeed = false;
        // A need of zero or less skips the slot completely, so its mat id is never looked up and
        // its flag stays false.
        if (wwue.need_w > 0)
        {
            // The copy in haveMat wins over the database row, so counts already reduced by an
            // earlier call with the same dictionary are the ones checked.
            if (haveMat.ContainsKey(wwue.mat_id_w))
            {
                haveMat.TryGetValue(wwue.mat_id_w, out pme_w);
            }
            else
            {
                pme_w = DAO<T_PlayerMaterial>.GetInfoWithCondition("player_material", new object[] { "player_id", playerId, "prop_id", wwue.mat_id_w });
            }
            // A missing row counts as having none. For example, need 5 against a count of 3 marks
            // the whole check as failed, but the remaining slots are still looked up.
            if (pme_w == null || wwue.need_w > pme_w.Count)
            {
                mat_enough = false;
            }
            else
            {
                isWhiteMatNeed = true;
            }
        }
        if (wwue.need_g > 0)
        {
            if (haveMat.ContainsKey(wwue.mat_id_g))
            {
                haveMat.TryGetValue(wwue.mat_id_g, out pme_g);
            }
            else
            {
                pme_g = DAO<T_PlayerMaterial>.GetInfoWithCondition("player_material", new object[] { "player_id", playerId, "prop_id", wwue.mat_id_g });
            }
            if (pme_g == null || wwue.need_g > pme_g.Count)
            {
                mat_enough = false;
            }
            else
            {
                isGreenMatNeed = true;
            }
        }
        if (wwue.need_b > 0)
        {
            if (haveMat.ContainsKey(wwue.mat_id_b))
            {
                haveMat.TryGetValue(wwue.mat_id_b, out pme_b);
            }
            else
            {
                pme_b = DAO<T_PlayerMaterial>.GetInfoWithCondition("player_material", new object[] { "player_id", playerId, "prop_id", wwue.mat_id_b });
            }
            if (pme_b == null || wwue.need_b > pme_b.Count)
            {
                mat_enough = false;
            }
            else
            {
                isBlueMatNeed = true;
            }
        }
        if (wwue.need_p > 0)
        {
            if (haveMat.ContainsKey(wwue.mat_id_p))
            {
                haveMat.TryGetValue(wwue.mat_id_p, out pme_p);
            }
            else
            {
                pme_p = DAO<T_PlayerMaterial>.GetInfoWithCondition("player_material", new object[] { "player_id", playerId, "prop_id", wwue.mat_id_p });
            }
            if (pme_p == null || wwue.need_p > pme_p.Count)
            {
                mat_enough = false;
            }
            else
            {
                isPurpleMatNeed = true;
            }
        }
        if (wwue.need_o > 0)
        {
            if (haveMat.ContainsKey(wwue.mat_id_o))
            {
                haveMat.TryGetValue(wwue.mat_id_o, out pme_o);
            }
            else
            {
                pme_o = DAO<T_PlayerMaterial>.GetInfoWithCondition("player_material", new object[] { "player_id", playerId, "prop_id", wwue.mat_id_o });
            }
            if (pme_o == null || wwue.need_o > pme_o.Count)
            {
                mat_enough = false;
            }
            else
            {
                isOrangeMatNeed = true;
            }
        }
        // Returning here before any subtraction is what keeps the check all-or-nothing.
        if (!mat_enough)
        {
            return false;
        }
        else
        {
            // The subtraction changes the row object itself. Adding a row fetched from the
            // database to haveMat lets a later call with the same dictionary start from the
            // reduced count. A count that falls to 0 stays in the dictionary.
            if (isWhiteMatNeed)
            {
                int tempCount = pme_w.Count - wwue.need_w;
                pme_w.Count = tempCount;
                if (!haveMat.ContainsKey(wwue.mat_id_w))
                {
                    haveMat.Add(wwue.mat_id_w,pme_w);
                }
            }
            if (isGreenMatNeed)
            {
                int tempCount = pme_g.Count - wwue.need_g;
                pme_g.Count = tempCount;
                if (!haveMat.ContainsKey(wwue.mat_id_g))
                {
                    haveMat.Add(wwue.mat_id_g,pme_g);
                }
            }
            if (isBlueMatNeed)
            {
                int tempCount = pme_b.Count - wwue.need_b;
                pme_b.Count = tempCount;
                if (!haveMat.ContainsKey(wwue.mat_id_b))
                {
                    haveMat.Add(wwue.mat_id_b, pme_b);
                }
            }
            if (isPurpleMatNeed)
            {
                int tempCount = pme_p.Count - wwue.need_p;
                pme_p.Count = tempCount;
                if (!haveMat.ContainsKey(wwue.mat_id_p))
                {
                    haveMat.Add(wwue.mat_id_p, pme_p);
                }
            }
            if (isOrangeMatNeed)
            {
                int tempCount = pme_o.Count - wwue.need_o;
                pme_o.Count = tempCount;
                if (!haveMat.ContainsKey(wwue.mat_id_o))
                {
                    haveMat.Add(wwue.mat_id_o, pme_o);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Returns the number of EquipmentUpgrade rows for userType and type, reading the database only
    /// on the first request for each pair.
    /// </summary>
    public int getMaxLvOfType(int userType, int type)
    {
        String mapKey = new StringBuilder().Append(userType).Append("_").Append(type).ToString();
        if (equipSizeOfThisType.ContainsKey(mapKey))
        {
            int temp_num = 0;
            equipSizeOfThisType.TryGetValue(mapKey, out temp_num);

            return temp_num;
        }
        else
        {
            // A pair with no rows is cached as 0 as well, so it is not queried again.
            List<EquipmentUpgrade> eqList = DAO<EquipmentUpgrade>.GetInfosWithCondition("EquipmentUpgrade", new object[] { "user_type", userType, "type", type});
            equipSizeOfThisType.Add(mapKey,eqList.Count);

            return eqList.Count;
        }
    }

    //---------------- Achivement --------

    private T_PlayerAchivement checkAchivementIfInList(List<T_PlayerAchivement> updateAchiveList, T_PlayerAchivement pae)
    {
        // Linear search by Achive_id that returns the first matching cached row. A null or empty
        // list gives null, and the caller then keeps the database row.
        if (updateAchiveList != null && updateAchiveList.Count > 0)
        {
            foreach (var item in updateAchiveList)
            {
                if (item.Achive_id == pae.Achive_id)
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// For every Achivement of the given type, loads the player's row and prefers the copy already
    /// in updateAchiveList, so several calls in one request build on each other. Rows in proceed or
    /// unlock status then move by one of three rules. Cumulative types add step. Level and score
    /// types keep the higher of step and the stored value. The pve type adds step only when id
    /// matches param2. Progress is capped at param1, and only proceed becomes finish. Every changed
    /// row is appended to updateAchiveList, whether or not it was already there.
    /// </summary>
    public void updateAchivement(int type, int step, int id, int playerId, List<T_PlayerAchivement> updateAchiveList)
    {
        //先从achivement表中获取所有相关成就信息
        List<Achivement> achiveList = DAO<Achivement>.GetInfosWithCondition("Achivement", new object[] { "type", type });

        //再根据所有achivementId去得到已有的
        foreach (Achivement achiveTempFromSheet in achiveList)
        {
            // No row means the player has no record of this achievement, and none is created here.
            T_PlayerAchivement paeTemp = DAO<T_PlayerAchivement>.GetInfoWithCondition("player_achivement", new object[] { "player_id", playerId, "achive_id", achiveTempFromSheet.id });
            //如果不为空，那么进行比较替换。
            if (paeTemp != null)
            {
                // The cached object replaces the freshly read one, so the changes below land on
                // the instance the caller already holds.
                T_PlayerAchivement paeTempInCache = checkAchivementIfInList(updateAchiveList, paeTemp);
                if (paeTempInCache != null)
                {
                    paeTemp = paeTempInCache;
                }
                // Cumulative rule: step is added to stored progress. For example, stored 7, step
                // 5, target 10 gives 12, which is capped to 10 and turns proceed into finish. An
                // unlock row is capped the same way but keeps its status.
                if (type == Constant.achieve_bless || type == Constant.achieve_weapon_collect_num || type == Constant.achieve_headshot || type == Constant.achieve_kill_enemy || type == Constant.achieve_collect_decoration || type == Constant.achieve_view_ads)
                {
                    if (paeTemp.Status == Constant.achieve_proceed || paeTemp.Status == Constant.achieve_unlock)
                    {
                        int tempNum = paeTemp.Param1 + step;
                        if (tempNum >= achiveTempFromSheet.param1)
                        {
                            paeTemp.Param1 = achiveTempFromSheet.param1;
                            if (paeTemp.Status == Constant.achieve_proceed)
                            {
                                paeTemp.Status = Constant.achieve_finish;
                            }                            
                        }
                        else
                        {
                            paeTemp.Param1 = tempNum;                            
                        }
                        updateAchiveList.Add(paeTemp);
                    }
                }
                else if (type == Constant.achieve_challenge_score || type == Constant.achieve_actor_level || type == Constant.achieve_lans_level || type == Constant.achieve_weapon_level || type == Constant.achieve_to_challenge_level)
                {
                    if (paeTemp.Status == Constant.achieve_proceed || paeTemp.Status == Constant.achieve_unlock)
                    {
                        // High-water rule: step is an absolute value and is used only when it
                        // beats the stored value. For example, stored 4, step 6, target 5 sets 5
                        // and finishes; step 3 changes nothing and the row is not appended.
                        if (step > paeTemp.Param1)
                        {
                            if (step >= achiveTempFromSheet.param1)
                            {
                                paeTemp.Param1 = achiveTempFromSheet.param1;
                                if (paeTemp.Status == Constant.achieve_proceed)
                                {
                                    paeTemp.Status = Constant.achieve_finish;
                                }
                            }
                            else
                            {
                                paeTemp.Param1 = step;
                            }
                            updateAchiveList.Add(paeTemp);
                        }
                    }
                }
                else if (type == Constant.achieve_to_pve_level)//id 关卡
                {
                    if (paeTemp.Status == Constant.achieve_proceed || paeTemp.Status == Constant.achieve_unlock)
                    {
                        // Only the achievement whose param2 equals id (the level) counts; other
                        // rows of this type are left alone even when their status allows progress.
                        if (id == achiveTempFromSheet.param2)
                        {
                            int tempNum = paeTemp.Param1 + step;
                            if (tempNum >= achiveTempFromSheet.param1)
                            {
                                paeTemp.Param1 = achiveTempFromSheet.param1;
                                if (paeTemp.Status == Constant.achieve_proceed)
                                {
                                    paeTemp.Status = Constant.achieve_finish;
                                }
                            }
                            else if(tempNum < achiveTempFromSheet.param1)
                            {
                                paeTemp.Param1 = tempNum;
                            }
                            updateAchiveList.Add(paeTemp);
                        }
                    }
                }

            }            
        }
    }


    /// <summary>
    /// Derives four numbers from the dictionaries and passes each positive one to updateAchivement.
    /// Weapon count is weapons plus skills, and max level is taken across both. Decoration count is
    /// the number of entries, not the sum of their counts. The fourth is the highest lansq Level.
    /// Counts go to cumulative types, so 3 weapons and 1 skill add 4 to stored progress. Levels go
    /// to high-water types.
    /// </summary>
    public void updateItemRelatedAchive(Dictionary<string, T_PlayerWeapon> weaponDic, Dictionary<string, T_PlayerSkill> weaponSkillDic, Dictionary<string, T_PlayerDecoration> decoDic, Dictionary<string, T_PlayerLansq> lansDic, int playerId, List<T_PlayerAchivement> updateAchiveList)
    {
        //武器的数目 = (武器weapon的数目 + 武器skill的数目)
        int weaponNum = (weaponDic.Count + weaponSkillDic.Count);

        //武器的最高等级
        int weaponMaxlv = 0;
        if (weaponDic.Count > 0)
        {
            foreach (var item in weaponDic)
            {
                if (item.Value.level > weaponMaxlv)
                {
                    weaponMaxlv = item.Value.level;
                }
            }
        }
        if (weaponSkillDic.Count > 0)
        {
            foreach (var item in weaponSkillDic)
            {
                if (item.Value.level > weaponMaxlv)
                {
                    weaponMaxlv = item.Value.level;
                }
            }
        }
        //装饰的数目 = decoDic总数
        int demoNum = decoDic.Count;

        // nia等级
        int naiMaxLv = 0;
        if (lansDic.Count > 0)
        {
            foreach (var item in lansDic)
            {
                if (item.Value.Level > naiMaxLv)
                {
                    naiMaxLv = item.Value.Level;
                }
            }
        }

        //武器数目变化，则刷新
        if (weaponNum > 0)
        {
            // A zero figure skips the call entirely, so no achievement rows are read for that
            // type.
            updateAchivement(Constant.achieve_weapon_collect_num, weaponNum, 0, playerId, updateAchiveList);
        }

        //求得武器的最高等级，若变化则刷新
        if (weaponMaxlv > 0)
        {
            updateAchivement(Constant.achieve_weapon_level, weaponMaxlv, 0, playerId, updateAchiveList);
        }

        //装饰的数目变化，则刷新
        if (demoNum > 0)
        {
            updateAchivement(Constant.achieve_collect_decoration, demoNum, 0, playerId, updateAchiveList);
        }

        //求出nia等级成就的最高等级，若变化则刷新nia等级
        if (naiMaxLv > 0)
        {
            updateAchivement(Constant.achieve_lans_level, naiMaxLv, 0, playerId, updateAchiveList);
        }
    }

    /// <summary>
    /// awards_1 holds prop id, amount and PropsRev id, in that order. The prop's type picks the
    /// branch. Types 3, 4, 5 and 8 stack onto one row per prop. Types 1, 12 and 2 create amount
    /// separate rows, each with a new id. Type 0 adds currency and sets a flag in result, which
    /// getItemInfoSyncMap later reads to decide whether to sync player and money rows.
    /// </summary>
    public void addItem(T_Player pe, T_PlayerMoney pm, Dictionary<String, T_PlayerConsumable> consumeDic, Dictionary<String, T_PlayerMaterial> materialDic, Dictionary<String, T_PlayerFragment> fragmentDic, Dictionary<String, T_PlayerWeapon> weaponDic, int[] awards_1, int playerId, Dictionary<String, bool> result, Dictionary<string,T_PlayerSkill> weaponSkillDic, Dictionary<string,T_PlayerDecoration> decorationDic, Dictionary<string, T_PlayerLansq> lansDic, Dictionary<string, T_PlayerLansqForce> lansForceDic)
    {
        // A prop id of 0 is treated as an empty award and returns before any database access.
        if (awards_1[0] == 0)
        {
            return;
        }
        int propId = awards_1[0];
        int propNum = awards_1[1];

        // propRev is only used by the weapon, skill and lansq branches, to pick the PropsRev
        // template that sets star, level and widget levels.
        int propRev = awards_1[2];

        Props prop = DAO<Props>.GetInfoWithCondition("Props", new object[] { "id", propId });
        int  type = prop.type;
        if (type == 3)
        {
            T_PlayerConsumable C_pc = null;
            string propKey = Convert.ToString(propId);

            // Same lookup order as the material check: dictionary first, then database, then a new
            // row. For example, a cached count of 2 plus propNum 3 gives 5.
            if (consumeDic.ContainsKey(propKey))
            {
                bool hasKey = consumeDic.TryGetValue(propKey, out C_pc);
            }
            else
            {
                C_pc = DAO<T_PlayerConsumable>.GetInfoWithCondition("player_consumable", new object[] { "player_id", playerId, "prop_id", propId });
            }

            if (C_pc != null)
            {
                C_pc.Count = C_pc.Count + propNum;
            }
            else
            {
                C_pc = new T_PlayerConsumable();
                C_pc.Player_id = playerId;
                C_pc.Prop_id = propId;
                C_pc.Count = propNum;
            }
            // A row that came from the dictionary was changed in place, so only fetched or new
            // rows need adding.
            if (!consumeDic.ContainsKey(propKey))
            {
                consumeDic.Add(propKey, C_pc);
            }

        }
        else if (type == 4)
        {
            T_PlayerFragment pe_fmt = null;
            string propKey = Convert.ToString(propId);

            if (fragmentDic.ContainsKey(propKey))
            {
                bool hasKey = fragmentDic.TryGetValue(propKey, out pe_fmt);
            }
            else
            {
                pe_fmt = DAO<T_PlayerFragment>.GetInfoWithCondition("player_fragment", new object[] { "player_id", playerId, "prop_id", propId });
            }

            if (pe_fmt != null)
            {
                pe_fmt.Count = pe_fmt.Count + propNum;
            }
            else
            {
                pe_fmt = new T_PlayerFragment();
                pe_fmt.Player_id = playerId;
                pe_fmt.Prop_id = propId;
                pe_fmt.Count = propNum;
            }
            if (!fragmentDic.ContainsKey(propKey))
            {
                fragmentDic.Add(propKey, pe_fmt);
            }

        }
        else if (type == 5)
        {
            T_PlayerMaterial pe_mat = null;
            string propKey = Convert.ToString(propId);
            if (materialDic.ContainsKey(propKey))
            {
                bool hasKey = materialDic.TryGetValue(propKey, out pe_mat);
            }
            else
            {
                pe_mat = DAO<T_PlayerMaterial>.GetInfoWithCondition("player_material", new object[] { "player_id", playerId, "prop_id", propId });
            }

            if (pe_mat != null)
            {
                pe_mat.Count = pe_mat.Count + propNum;
            }
            else
            {
                pe_mat = new T_PlayerMaterial();
                pe_mat.Player_id = playerId;
                pe_mat.Prop_id = propId;
                pe_mat.Count = propNum;
            }
            if (!materialDic.ContainsKey(propKey))
            {
                materialDic.Add(propKey, pe_mat);
            }

        }
        else if (type == 1)//武器
        {
            // A missing PropsRev template ends the call with nothing granted.
            PropsRev weaponProp = DAO<PropsRev>.GetInfoWithCondition("PropsRev", new object[] { "id", propRev });
            if (weaponProp == null)
            {
                return;
            }
            // Each unit becomes its own weapon. An amount of 3 yields three rows and three
            // getNewId calls, and each call writes to id_generator.
            for (int i = 0; i < awards_1[1]; i++)//出现了N倍的爆装备奖励
            {
                T_PlayerWeapon pw = generateWeaponByWeaponIdAndPropsrev(playerId, awards_1[0], weaponProp);                
                weaponDic.Add(Convert.ToString(pw.id), pw);
            }
        }
        else if (type == 12)//武器技能
        {
            PropsRev weaponProp = DAO<PropsRev>.GetInfoWithCondition("PropsRev", new object[] { "id", propRev });
            if (weaponProp == null)
            {
                return;
            }
            for (int i = 0; i < awards_1[1]; i++)//出现了N倍的爆装备奖励
            {
                T_PlayerSkill pw = generateSkillBySkillIdAndPropsrev(playerId, awards_1[0], weaponProp);               
                weaponSkillDic.Add(Convert.ToString(pw.id), pw);
            }
        }
        else if (type == 0)
        {
            // Only prop ids 1000, 1001 and 1011 are handled; any other type-0 prop is ignored.
            // Dictionary.Add throws if result already holds the flag, so result must not already
            // have the key for the currency being added.
            if (awards_1[0] == 1000)
            {
                pm.Gold = pm.Gold + awards_1[1];
                result.Add(Constant.addGold, true);
            }
            else if (awards_1[0] == 1001)
            {
                pm.Diamond = pm.Diamond + awards_1[1];
                result.Add(Constant.addDiamond, true);
            }
            else if (awards_1[0] == 1011)
            {
                pe.Ep = pe.Ep + awards_1[1];
                result.Add(Constant.addEp, true);
            }
        }
        else if (type == 8)
        {
            T_PlayerDecoration pe_dec = null;
            string propKey = Convert.ToString(propId);
            if (decorationDic.ContainsKey(propKey))
            {
                bool hasKey = decorationDic.TryGetValue(propKey, out pe_dec);
            }
            else
            {
                pe_dec = DAO<T_PlayerDecoration>.GetInfoWithCondition("player_decoration", new object[] { "player_id", playerId, "prop_id", propId });
            }

            if (pe_dec != null)
            {
                pe_dec.Count = pe_dec.Count + propNum;
            }
            else
            {
                pe_dec = new T_PlayerDecoration();
                pe_dec.Player_id = playerId;
                pe_dec.Prop_id = propId;
                pe_dec.Count = propNum;
            }
            if (!decorationDic.ContainsKey(propKey))
            {
                decorationDic.Add(propKey, pe_dec);
            }

        }
        else if (type == 2)//nai
        {
            // Each unit creates a lansq, its force row, a weapon and a skill, all built from the
            // same PropsRev. That is three getNewId calls per unit, since the force row reuses the
            // lansq id.
            PropsRev laneProps = DAO<PropsRev>.GetInfoWithCondition("PropsRev", new object[] { "id", propRev });
            if (laneProps == null)
            {
                return;
            }
            for (int i = 0; i < awards_1[1]; i++)//出现了N倍的爆装备奖励
            {
                T_PlayerLansq pl = generateLansqInfo(playerId, awards_1[0], laneProps);
                T_PlayerLansqForce plf = generateLansqForceInfo(playerId, pl.Id, laneProps);
                // He comes armed: the first weapon a mercenary of his weapon_type can take (Props
                // sub_type) and the first sub-weapon, equipped by his id and named in his force row.
                T_PlayerWeapon pw = generateWeaponByWeaponIdAndPropsrev(playerId, DAO<Props>.GetInfoWithCondition("Props", new object[] { "type", 1, "sub_type", DAO<LansquenetInfo>.GetById(awards_1[0]).weapon_type }).id, laneProps);
                T_PlayerSkill ps = generateSkillBySkillIdAndPropsrev(playerId, DAO<Props>.GetInfoWithCondition("Props", new object[] { "type", 12 }).id, laneProps);
                pw.equiped = pl.Id;
                ps.equiped = pl.Id;
                plf.PrimaryWeapon = pw.id;
                plf.SecondaryWeapon = ps.id;
                weaponDic.Add(Convert.ToString(pw.id), pw);
                weaponSkillDic.Add(Convert.ToString(ps.id), ps);
                
                // The lansq and its force row share this key, which pairs them across lansDic and
                // lansForceDic.
                string key = Convert.ToString(pl.Id);

                lansDic.Add(key, pl);
                lansForceDic.Add(key, plf);
            }
        }
    }

    /// <summary>
    /// Builds an unsaved weapon row from a PropsRev template. star, level and appraise are copied,
    /// widget_level goes to all six part levels, and every progress, time, lock, equip and expiry
    /// field starts at 0. The row exists only in memory until the caller syncs it.
    /// </summary>
    public T_PlayerWeapon generateWeaponByWeaponIdAndPropsrev(int playerId, int weaponId, PropsRev propRev)
    {
        T_PlayerWeapon weapon = new T_PlayerWeapon();
        // Getting the id writes to id_generator right away, even if the caller later discards the
        // weapon.
        int newId = getNewId();
        weapon.id = newId;
        weapon.playerId = playerId;
        weapon.weaponId = weaponId;
        weapon.star = propRev.star;
        weapon.level = propRev.level;
        weapon.exp = 0;
        weapon.starExp = 0;
        weapon.appraise = propRev.appraise;
        weapon.lvCrit = propRev.widget_level;
        weapon.lvRof = propRev.widget_level;
        weapon.lvAmmo = propRev.widget_level;
        weapon.lvPrecise = propRev.widget_level;
        weapon.lvPenetrate = propRev.widget_level;
        weapon.lvRecoil = propRev.widget_level;
        weapon.revId = propRev.id;
        weapon.createTime = 0;
        weapon.locked = 0;
        weapon.equiped = 0;
        weapon.expire = 0;
        return weapon;
    }

    /// <summary>
    /// Mirrors generateWeaponByWeaponIdAndPropsrev field by field for a skill row, also taking a
    /// fresh id from getNewId and leaving it unequipped.
    /// </summary>
    public T_PlayerSkill generateSkillBySkillIdAndPropsrev(int playerId, int skillId, PropsRev propRev)
    {
        T_PlayerSkill skill = new T_PlayerSkill();
        int newId = getNewId();
        skill.id = newId;
        skill.playerId = playerId;
        skill.skillId = skillId;
        skill.star = propRev.star;
        skill.level = propRev.level;
        skill.exp = 0;
        skill.starExp = 0;
        skill.appraise = propRev.appraise;
        skill.lvCrit = propRev.widget_level;
        skill.lvRof = propRev.widget_level;
        skill.lvAmmo = propRev.widget_level;
        skill.lvPrecise = propRev.widget_level;
        skill.lvPenetrate = propRev.widget_level;
        skill.lvRecoil = propRev.widget_level;
        skill.revId = propRev.id;
        skill.createTime = 0;
        skill.locked = 0;
        skill.equiped = 0;
        skill.expire = 0;

        return skill;
    }


    /// <summary>
    /// Builds an unsaved lansq row with a fresh id and star, level and RevId from the template; Exp
    /// and Locked start at 0.
    /// </summary>
    public T_PlayerLansq generateLansqInfo(int playerId, int lansId, PropsRev propRev)
    {
        T_PlayerLansq lansq = new T_PlayerLansq();
        int newId = getNewId();
        lansq.Id = newId;
        lansq.PlayerId = playerId;
        lansq.LansqId = lansId;
        lansq.Star = propRev.star;
        lansq.Level = propRev.level;
        lansq.Exp = 0;
        lansq.Locked = 0;
        lansq.RevId = propRev.id;

        return lansq;
    }

    /// <summary>
    /// The force row gets no id of its own; it is keyed by the lansq id passed in. Both weapon
    /// slots start at 0 until the caller fills them, and all five gear levels take widget_level.
    /// </summary>
    public T_PlayerLansqForce generateLansqForceInfo(int playerId, int id, PropsRev propRev)
    {
        T_PlayerLansqForce plf = new T_PlayerLansqForce();
        plf.PlayerLansqId = id;
        plf.PlayerId = playerId;
        plf.PrimaryWeapon = 0;
        plf.SecondaryWeapon = 0;
        plf.LvHelmet = propRev.widget_level;
        plf.LvVest = propRev.widget_level;
        plf.LvUniform = propRev.widget_level;
        plf.LvBoot = propRev.widget_level;
        plf.LvGlove = propRev.widget_level; 

        return plf;
    }

    /// <summary>
    /// Reads the counter from the first id_generator row, adds one and writes it back. For example,
    /// stored 500 becomes 501, and 501 is returned. An empty table makes idgens[0] throw.
    /// </summary>
    public int getNewId()
    {
        int prevId = 0;
        List<T_IDGenerator> idgens = DAO<T_IDGenerator>.GetInfosWithSql("select * from id_generator");
        prevId = idgens[0].Id;
        prevId++;

        // The update has no WHERE clause, so every row in id_generator gets the new value.
        string sql = "update id_generator set id =" + prevId;
        DataStoreSinge.Instance.excuteSql(sql);

        return prevId;
    } 

    /// <summary>
    /// Produces {"update": [...], "delete": [...]}, where each entry is {"tbl": table name, "data":
    /// row.ToString()}. The player and money rows are included only when their flags in resultDic
    /// are true. Consumable, material, fragment and decoration rows go to "update" when their count
    /// is above 0 and to "delete" otherwise. Weapon, skill, lansq and force rows always go to
    /// "update".
    /// </summary>
    public JsonData getItemInfoSyncMap(T_Player pe, T_PlayerMoney pme, Dictionary<String, T_PlayerConsumable> consumeDic, Dictionary<String, T_PlayerMaterial> materialDic, Dictionary<String, T_PlayerFragment> framentDic, Dictionary<String, T_PlayerWeapon> weaponDic, Dictionary<string,T_PlayerSkill> weaponSkillDic, Dictionary<string,T_PlayerDecoration> decorationDic, Dictionary<string, T_PlayerLansq> lansDic, Dictionary<string, T_PlayerLansqForce> lansForceDic, Dictionary<string,bool> resultDic)
    {
        JsonData result = new JsonData();

        JsonData updateArray = new JsonData();
        JsonData deleteArray = new JsonData();

        bool epAdd = false;
        // TryGetValue leaves epAdd false when the flag is absent, so a missing flag is treated the
        // same as false.
        resultDic.TryGetValue(Constant.addEp,out epAdd);
        if (resultDic.ContainsKey(Constant.addEp) && epAdd)
        {
            JsonData dataEpData = new JsonData();
            dataEpData["tbl"] = Constant.tbl_player;
            dataEpData["data"] = pe.ToString();
            updateArray.Add(dataEpData);
        }
        bool goldAdd = false;
        bool diamondAdd = false;
        resultDic.TryGetValue(Constant.addGold, out goldAdd);
        resultDic.TryGetValue(Constant.addDiamond, out diamondAdd);
        // A single money entry covers both gold and diamond, since both live on the same row.
        if ((resultDic.ContainsKey(Constant.addGold) && goldAdd) || (resultDic.ContainsKey(Constant.addDiamond) && diamondAdd))
        {
            JsonData dataEpData = new JsonData();
            dataEpData["tbl"] = Constant.tbl_player_money;
            dataEpData["data"] = pme.ToString();
            updateArray.Add(dataEpData);
        }
        if (consumeDic.Count > 0)
        {
            foreach (var item in consumeDic)
            {
                T_PlayerConsumable nPc = item.Value;
                JsonData data = new JsonData();
                data["tbl"] = Constant.tbl_player_consumable;
                data["data"] = nPc.ToString();
                // A count of 0 or below, for example a consumable used up by a deduction, moves
                // the row to the delete list.
                if (nPc.Count > 0)
                {
                    updateArray.Add(data);
                }
                else
                {
                    deleteArray.Add(data);
                }
            }
        }
        if (materialDic.Count > 0)
        {
            foreach (var item in materialDic)
            {
                T_PlayerMaterial npm = item.Value;
                JsonData data = new JsonData();
                data["tbl"] = Constant.tbl_player_material;
                data["data"] = npm.ToString();
                if (npm.Count > 0)
                {
                    updateArray.Add(data);
                }
                else
                {
                    deleteArray.Add(data);
                }
            }
        }
        if (framentDic.Count > 0)
        {
            foreach (var item in framentDic)
            {
                T_PlayerFragment npc = item.Value;
                JsonData data = new JsonData();
                data["tbl"] = Constant.tbl_player_fragment;
                data["data"] = npc.ToString();
                if (npc.Count > 0)
                {
                    updateArray.Add(data);
                }
                else
                {
                    deleteArray.Add(data);
                }
            }
        }
        // Weapon rows have no count, so they are always listed as updates.
        if (weaponDic.Count > 0)
        {
            foreach (var item in weaponDic)
            {
                T_PlayerWeapon wpm = item.Value;
                JsonData data = new JsonData();
                data["tbl"] = Constant.tbl_player_weapon;
                data["data"] = wpm.ToString();
                updateArray.Add(data);
            }
        }

        if (weaponSkillDic.Count > 0)
        {
            foreach (var item in weaponSkillDic)
            {
                T_PlayerSkill ps = item.Value;
                JsonData data = new JsonData();
                data["tbl"] = Constant.tbl_player_skill;
                data["data"] = ps.ToString();
                updateArray.Add(data);
            }
        }
        if (decorationDic.Count > 0)
        {
            foreach (var item in decorationDic)
            {
                T_PlayerDecoration pdm = item.Value;
                JsonData data = new JsonData();
                data["tbl"] = Constant.tbl_player_decoration;
                data["data"] = pdm.ToString();
                if (pdm.Count > 0)
                {
                    updateArray.Add(data);
                }
                else
                {
                    deleteArray.Add(data);
                }
            }
        }

        if (lansDic.Count > 0)
        {
            foreach (var item in lansDic)
            {
                T_PlayerLansq lm = item.Value;
                JsonData data = new JsonData();
                data["tbl"] = Constant.tbl_player_lansq;
                data["data"] = lm.ToString();
                updateArray.Add(data);
            }
        }
        if (lansForceDic.Count > 0)
        {
            foreach (var item in lansForceDic)
            {
                T_PlayerLansqForce plfm = item.Value;
                JsonData data = new JsonData();
                data["tbl"] = Constant.tbl_player_lansq_force;
                data["data"] = plfm.ToString();
                updateArray.Add(data);
            }
        }

        // "update" is always set, even when empty; addPlayerAchiveToSync,
        // addChallengeModletoSyncMap and addMinusConsumeToSync read sync["update"] and depend on
        // it.
        result["update"] = updateArray;
        // A LitJson JsonData becomes an array only once something is added, so this check leaves
        // "delete" out when nothing was removed.
        if (deleteArray.IsArray && deleteArray.Count > 0)
        {
            result["delete"] = deleteArray;
        }

        return result;
    }

    /// <summary>
    /// Appends one achievement row to an existing sync message; sync must already have "update", as
    /// getItemInfoSyncMap produces.
    /// </summary>
    public void addPlayerAchiveToSync(T_PlayerAchivement pae, JsonData sync)
    {
        JsonData data = new JsonData();
        data["tbl"] = Constant.tbl_player_achivement;
        data["data"] = pae.ToString();
        JsonData update = sync["update"];
        update.Add(data);
    }

    /// <summary>
    /// Same as addPlayerAchiveToSync, but for a challenge row.
    /// </summary>
    public void addChallengeModletoSyncMap(T_PlayerChallenge pce, JsonData sync) 
    {
        JsonData data = new JsonData();
        data["tbl"] = Constant.tbl_player_challenge;
        data["data"] = pce.ToString();
        JsonData update = sync["update"];
        update.Add(data);
    }

    /// <summary>
    /// Joins the loot for each package in list order; a package id listed twice is rolled twice.
    /// </summary>
    public List<LootItem> getpkgLootitem(List<int> pkgList)
    {
        List<LootItem> lootitems = new List<LootItem>();
        foreach (int pkgid in pkgList)
        {
            lootitems.AddRange(getRateLootitem(pkgid));
        }
        return lootitems;
    }

    /// <summary>
    /// Items with mode 1 are always given. Items with mode 0 compete, and exactly one is picked by
    /// the index ToolUtil.hitRate returns for their chance values. Items with any other mode are
    /// ignored. For example, A and B in mode 0 plus C in mode 1 yields C and one of A or B.
    /// </summary>
    public List<LootItem> getRateLootitem(int pkgid)
    {
        List<LootItem> result = new List<LootItem>();
        List<LootItem> lootItemList = DAO<LootItem>.GetInfosWithSql("select * from LootItem where pkg_id=" + pkgid);
        List<String> chanceList = new List<String>();
        foreach (LootItem lootItem in lootItemList)
        {
            if (lootItem.mode == 0)
            {
                chanceList.Add(lootItem.chance.ToString());
            }
            else if (lootItem.mode == 1)
            {
                result.Add(lootItem);
            }
        }
        String[] chanceArray = chanceList.ToArray();
        if (chanceList.Count > 0)
        {
            int index = ToolUtil.hitRate(chanceArray);
            // FindAll keeps the original order, as the chance list did, so the index refers to the
            // same item that supplied that chance.
            result.Add(lootItemList.FindAll(item => item.mode == 0)[index]);
        }
        return result;
    }

    /// <summary>
    /// Subtracts each cost from the matching row in place, with no floor and no save. A missing key
    /// or non-numeric cost throws. Calling checkNumEnough first with the same maps ensures every
    /// key exists and no count drops below 0.
    /// </summary>
    public void minusConsumabe(Dictionary<string,string> param, Dictionary<string,T_PlayerConsumable> cosumeMap)
    {
        foreach (string key in param.Keys)
        {
            int cost = int.Parse(param[key]);
            T_PlayerConsumable temp = cosumeMap[key];
            temp.Count = (temp.Count - cost);
        }
    }

    /// <summary>
    /// Returns false at the first prop id that is missing from the map, asks for a negative amount
    /// or needs more than the row holds. An empty request returns true.
    /// </summary>
    public bool checkNumEnough(Dictionary<string,string> parm, Dictionary<string,T_PlayerConsumable> cosumeMap)
    {
        foreach (string propIdStr in parm.Keys)
        {
            string numStr = parm[propIdStr];
            int numNeed = int.Parse(numStr);
            if (cosumeMap.ContainsKey(propIdStr))
            {
                // Equal counts pass, so needing 4 of 4 is allowed and leaves 0.
                if (numNeed < 0 || cosumeMap[propIdStr].Count < numNeed)
                {
                    return false;
                }            
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    

    /// <summary>
    /// Reads the stored row, not a cached one, and reduces its count in memory only. For example,
    /// count 3 minus 5 becomes 0. No row gives null. The caller is expected to sync the result, for
    /// example with addMinusConsumeToSync.
    /// </summary>
    public T_PlayerConsumable minusConsume(int playerid, int num, int id)
    {
        T_PlayerConsumable temp = DAO<T_PlayerConsumable>.GetInfoWithCondition(Constant.tbl_player_consumable, new object[] { "player_id", playerid, "prop_id", id });
        if (temp != null)
        {
            int tempHas = temp.Count - num;
            if (tempHas < 0)
            {
                tempHas = 0;
            }
            temp.Count = tempHas;
            return temp;
        }
        else
        {
            return null;
        }

    }

    /// <summary>
    /// This follows the same rules as minusConsume: it reads the stored row, floors at zero,
    /// changes memory only, and returns null when there is no row. tbl is player_material or
    /// player_fragment, whose rows have the same columns.
    /// </summary>
    public T_PlayerMaterial minusMaterial(int playerid, int num, int id, string tbl)
    {
        T_PlayerMaterial temp = DAO<T_PlayerMaterial>.GetInfoWithCondition(tbl, new object[] { "player_id", playerid, "prop_id", id });
        if (temp != null)
        {
            int tempHas = temp.Count - num;
            if (tempHas < 0)
            {
                tempHas = 0;
            }
            temp.Count = tempHas;
            return temp;
        }
        else
        {
            return null;
        }        
    }

    /// <summary>
    /// Checks only consumables (type 3), fragments (4) and materials (5) against rows read fresh
    /// from the database, so in-memory changes not yet saved are not seen. Any other type returns
    /// false. A count equal to num is enough.
    /// </summary>
    public bool checkHasEoughPropNum(int playerid, int num, Props prop)
    {
        int id = prop.id;
        int type = prop.type;
        if (type == 3)
        {
            T_PlayerConsumable pc = DAO<T_PlayerConsumable>.GetInfoWithCondition(Constant.tbl_player_consumable, new object[] { "player_id", playerid, "prop_id", id });
            if (pc != null)
            {
                if (pc.Count >= num)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else if (type == 4)
        {
            T_PlayerFragment pc = DAO<T_PlayerFragment>.GetInfoWithCondition(Constant.tbl_player_fragment, new object[] { "player_id", playerid, "prop_id", id });
            if (pc != null)
            {
                if (pc.Count >= num)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else if (type == 5)
        {
            T_PlayerMaterial pc = DAO<T_PlayerMaterial>.GetInfoWithCondition(Constant.tbl_player_material, new object[] { "player_id", playerid, "prop_id", id });
            if (pc != null)
            {
                if (pc.Count >= num)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Counts every star entry equal to 1 across all of the player's stage-level rows. For example,
    /// rows holding {"a":1,"b":0} and {"c":1} give 2. Rows with empty Stars are skipped.
    /// </summary>
    public int computeStars(int playerid)
    {
        List<T_PlayerStageLevel> pslList = DAO<T_PlayerStageLevel>.GetInfosWithCondition(Constant.tbl_stage_level, new object[] { "player_id", playerid });
        int starCount = 0;
        foreach (T_PlayerStageLevel psl in pslList)
        {
            string starStr = psl.Stars;
            if (!String.IsNullOrEmpty(starStr))
            {
                JsonData starJd = JsonMapper.ToObject(starStr);
                ICollection<string> keys = starJd.Keys;
                foreach (string starKey in keys)
                {
                    // Only the value 1 counts; any other number, such as 0, adds nothing.
                    int starInt = (int)starJd[starKey];
                    if (starInt == 1)
                    {
                        starCount = starCount + 1;
                    }
                }
            }
        }
        return starCount;
    }
    /// <summary>
    /// Returns pro.id repeated num times; for example, id 7 with num 3 gives [7, 7, 7]. A null
    /// prop, a non-positive id or a non-positive num gives an empty list.
    /// </summary>
    public List<int> getItemListFromPropsItem(Props pro, int id, int num)
    {
        List<int> idList = new List<int>();
        if (pro != null && pro.id > 0 && num > 0)
        {
            for (int i = 0; i < num; i ++ )
            {
                idList.Add(pro.id);
            }
        }
        return idList;
    }

    /// <summary>
    /// Files a consumable row under "update" while its count is above 0, and under "delete"
    /// otherwise. This matches minusConsume, which stops at 0, so a used-up row is deleted.
    /// </summary>
    public void addMinusConsumeToSync(T_PlayerConsumable pae, JsonData sync)
    {
        JsonData data = new JsonData();
        data["tbl"] = Constant.tbl_player_consumable;
        data["data"] = pae.ToString();
        if (pae.Count > 0)
        {
            JsonData update = sync["update"];
            update.Add(data);
        }
        else
        {
            JsonData delete = new JsonData();
            // "delete" is created only when needed, matching getItemInfoSyncMap, which leaves the
            // key out when it has nothing to delete.
            if (sync.Keys.Contains("delete"))
            {
                delete = sync["delete"];
                delete.Add(data);
            }
            else
            {
                delete.Add(data);
                sync["delete"] = delete;
            }            
        }    
    }

    /// <summary>
    /// True only when every StageLevel in the series has a player row with at least three star
    /// entries equal to 1. A missing row counts as 0 stars and makes the result false. A series
    /// with no levels returns true because the loop never runs.
    /// </summary>
    public bool checkHasFinishAllThreeStarPassLevelAchive(int playerId, int seriesId) {
        bool finish = true;
        List<StageLevel> sl = DAO<StageLevel>.GetInfosWithCondition("StageLevel", new object[] { "series_id", seriesId });
        foreach (StageLevel stageLevelEntiy in sl)
        {
            int stageLevelId = stageLevelEntiy.id;
            int finishNum = 0;
            T_PlayerStageLevel tempStageLevel = DAO<T_PlayerStageLevel>.GetInfoWithCondition("player_stage_level", new object[] { "player_id", playerId, "stage_level_id", stageLevelId });
            if (tempStageLevel != null)
            {
                string starStr = tempStageLevel.Stars;
                if (!String.IsNullOrEmpty(starStr))
                {
                    // Stars is read as a map of name to number; only entries equal to 1 are
                    // counted toward the three needed.
                    Dictionary<string, int> starStrNum = JsonMapper.ToObject<Dictionary<string, int>>(starStr);

                    foreach(KeyValuePair<string,int> item in starStrNum) 
                    {
                        int xinshu = item.Value;
                        if (xinshu == 1)
                        {
                            finishNum++;
                        }
                    }
                }
            }

            // A failing level only sets the flag, so the remaining levels are still queried before
            // the result is returned.
            if (finishNum < 3)
            {
                finish = false;
            }
        }
        return finish;
    }
}
