/*
 * Settles the end of a stage for one player and replies through DataManager.handleData, with every
 * outcome, errors included, sent to the succ callback carrying an ec code. stageEnd validates the
 * request and checks that any props the client reports using are held in sufficient number. On a
 * win it grants experience, gold, score and star progress, then rolls the stage's item drops
 * through stageEndAward and modifyDropItemNum. Those helpers share five per-type dictionaries
 * keyed by prop or item id, so repeated drops and the later consumable deduction land on the same
 * entity objects. getStageEndSyncData then turns those dictionaries into the update/delete sync
 * payload.
 */
using System;
using System.Collections.Generic;

using Ixvovik;

using LitJson;

public class StageEndService
{

    public StageEndService()
	{
    }

    private static StageEndService _instance = null;

    /// <summary>
    /// One generator is reused for every drop roll and random pick, so successive calls draw from a
    /// single sequence instead of building a new Random for each roll.
    /// </summary>
    private static Random sharedRandom = new Random();

    /// <summary>
    /// Created on first access and returned on every later call; the class keeps no per-request
    /// state, only the shared generator.
    /// </summary>
    public static StageEndService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StageEndService();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Inputs arrive as strings. Only id, win, result and pid are required. The optional numeric
    /// ones go through Convert.ToInt32, which yields 0 for a null string, so an absent hs, kills,
    /// killgem or score counts as zero.
    /// </summary>
    public void stageEnd(Dictionary<string, string> requestParam, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
    {
        JsonData message = new JsonData();

        string stage_level_id_str, is_win, result, score_str, hs, pid;
        string kills;
        string killgem;
        string frag, props;

        requestParam.TryGetValue("id", out stage_level_id_str);
        requestParam.TryGetValue("win", out is_win);
        requestParam.TryGetValue("result", out result);
        requestParam.TryGetValue("score", out score_str);
        requestParam.TryGetValue("hs", out hs);
        requestParam.TryGetValue("pid", out pid);
        requestParam.TryGetValue("kills", out kills);
        requestParam.TryGetValue("killgem", out killgem);
        requestParam.TryGetValue("fid", out frag);
        requestParam.TryGetValue("props", out props);

        // If any of the four required keys is missing or empty, the request ends with ERR_PARAM,
        // and that error still goes out via succ.
        if (string.IsNullOrEmpty(stage_level_id_str) == true || string.IsNullOrEmpty(is_win) == true
            || string.IsNullOrEmpty(result) == true || string.IsNullOrEmpty(pid) == true)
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

        // The money row is loaded here but changes only on a win, through addGold and the currency
        // branch of modifyDropItemNum.
        T_PlayerMoney pme = DAO<T_PlayerMoney>.GetInfoWithCondition("player_money", "player_id", playerId);

        // Per-request caches of changed player items, keyed by prop id or by generated
        // weapon/skill id. The award helpers fill them, and they are read later for the consumable
        // deduction and for the sync payload.
        Dictionary<string, T_PlayerConsumable> consumeDic = new Dictionary<string, T_PlayerConsumable>();
        Dictionary<string, T_PlayerMaterial> materialDic = new Dictionary<string, T_PlayerMaterial>();
        Dictionary<string, T_PlayerFragment> fragmentDic = new Dictionary<string, T_PlayerFragment>();
        Dictionary<string, T_PlayerWeapon> weaponDic = new Dictionary<string, T_PlayerWeapon>();
        Dictionary<string, T_PlayerSkill> skillDic = new Dictionary<string, T_PlayerSkill>();

        int stageLevelId = Convert.ToInt32(stage_level_id_str);
        // result holds one key=value pair per stage result entry, and each value is split into
        // ints. Index 2 of that list is the star flag (1 = earned), as read by the win loop and by
        // getStarJsonData, so every list needs at least three elements.
        Dictionary<string, string> stars = ToolUtil.SplitByEquals(result);

        Dictionary<string, List<int>> finalDic = new Dictionary<string, List<int>>();
        foreach (string key in stars.Keys)
        {
            string v;
            stars.TryGetValue(key, out v);
            List<int> ls = ToolUtil.splitByOr(v);
            finalDic.Add(key, ls);
        }

        // The stage config supplies gold_base, gold_hs, gold_max, series_id and the six award_sN
        // drop strings used below.
        StageLevel sl = DAO<StageLevel>.GetInfoWithCondition("stagelevel", "id", stageLevelId);

        Dictionary<string, string> nuseDic = new Dictionary<string, string>();
        List<string> nuselist = new List<string>();
        // props lists consumables the client reports using, as propId=count|..., and only the part
        // before the first '|' is taken as the count. Example: 12=3|x records prop 12 with count
        // 3, while 12=0|x is skipped.
        if (!ToolUtil.isEmpty(props))
        {
            Dictionary<string, string> pdic = ToolUtil.SplitByEquals(props);
            foreach (string pid1 in pdic.Keys)
            {
                string num = pdic[pid1];
                string[] num1 = num.Split('|');
                if (int.Parse(num1[0]) > 0)
                {
                    int propId;
                    // A positive count with a non-numeric id is rejected with ERR_PARAM, which
                    // keeps every id later joined into the IN clause numeric.
                    if (!int.TryParse(pid1, out propId))
                    {
                        message["ec"] = (int)ServiceErrorCode.ERR_PARAM;
                        DataManager.Instance.handleData(message, true, false, succ);
                        return;
                    }

                    nuseDic.Add(pid1, num1[0]);
                    nuselist.Add(pid1);
                }
            }

            if (nuseDic.Count > 0)
            {
                Dictionary<string, T_PlayerConsumable> propDic = new Dictionary<string, T_PlayerConsumable>();
                // One query fetches the player's rows for all used prop ids. propDic re-keys them
                // by prop id string so checkNumEnough can match them against nuseDic.
                List<T_PlayerConsumable> props1 = DAO<T_PlayerConsumable>.GetInfosWithSql("select * from player_consumable where player_id=" + playerId + " and prop_id in (" + string.Join(",", nuselist.ToArray()) + ")");
                foreach (T_PlayerConsumable p in props1)
                {
                    propDic.Add(p.Prop_id.ToString(), p);
                }

                // If any used prop is short, the request ends with ec 702 before anything is
                // granted or deducted.
                if (!ServiceUtil.Instance.checkNumEnough(nuseDic, propDic))
                {
                    message["ec"] = (int)702;
                    DataManager.Instance.handleData(message, true, false, succ);
                    return;
                }
            }
        }

        // The consumable check above runs for both outcomes, but the deduction happens only in the
        // win branch. A win value other than 0 or 1 sends the message without an ec.
        int result_win = Convert.ToInt32(is_win);
        if (result_win == 1)
        {
            // 通关
            JsonData awardsData = new JsonData();
            List<T_PlayerAchivement> achives = new List<T_PlayerAchivement>();
            int starNum = 0;
            int score = 0;
            int gold = 0;
            // Each earned star applies its LevelResult row: its experience goes to the player
            // immediately, while its gold and score go into running totals.
            foreach (string key in finalDic.Keys)
            {
                List<int> ls;
                finalDic.TryGetValue(key, out ls);
                if (ls[2] == 1)
                {
                    starNum++;
                    // 查找stage_result
                    LevelResult stageResult = DAO<LevelResult>.GetInfoWithCondition("LevelResult", "id", key);
                    if (stageResult.exp > 0)
                    {
                        int oldLevel = player.level;
                        // addExp may push achievement records into achives. A negative return
                        // aborts with ERR_LEVEL_MAX, and a positive one means the level rose. When
                        // several stars raise the level, each later event replaces the earlier one
                        // in message["event"], so from/to describe only the last rise.
                        int level_up = player.addExp(stageResult.exp, achives);
                        if (level_up < 0)
                        {
                            message["ec"] = (int)ServiceErrorCode.ERR_LEVEL_MAX;
                            DataManager.Instance.handleData(message, true, false, succ);
                            return;
                        }
                        else if (level_up > 0)
                        {
                            JsonData levelJson = new JsonData();
                            levelJson["from"] = oldLevel;
                            levelJson["to"] = player.level;

                            JsonData levelupJson = new JsonData();
                            levelupJson["player.levelup"] = levelJson;

                            message["event"] = levelupJson;
                        }

                        // One entry with id 1003 and the star's exp amount is added for each star
                        // that grants exp, so the awards list can hold several such entries.
                        JsonData awardsExp = new JsonData();
                        awardsExp["id"] = 1003;
                        awardsExp["count"] = stageResult.exp;
                        awardsData.Add(awardsExp);
                    }

                    if (stageResult.gold > 0)
                    {
                        gold += stageResult.gold;
                    }

                    if (stageResult.score > 0)
                    {
                        score += stageResult.score;
                    }
                }
            }

            // 过关默认奖励
            int defaultGold = sl.gold_base;
            // Base clear gold grows by gold_hs for each hs and is capped at gold_max. Example:
            // gold_base 100, gold_hs 20 and hs 3 give 160; with gold_max 150 the award is 150.
            int times = Convert.ToInt32(hs);
            int defaultGoldAward = defaultGold + sl.gold_hs * times;
            if (defaultGoldAward > sl.gold_max)
            {
                defaultGoldAward = sl.gold_max;
            }

            gold += defaultGoldAward;

            // Star gold and clear gold are credited in one addGold call and reported as a single
            // id-1000 entry. That is the same id the type-0 branch of modifyDropItemNum credits to
            // Gold.
            if (gold > 0)
            {
                pme.addGold(gold);

                JsonData awardsGoldJson = new JsonData();
                awardsGoldJson["id"] = 1000;
                awardsGoldJson["count"] = gold;
                awardsData.Add(awardsGoldJson);
            }

            // The progress row is marked passed whatever the star count; only the star map and
            // score below depend on this run's results.
            T_PlayerStageLevel psl = DAO<T_PlayerStageLevel>.GetInfoWithCondition(Constant.tbl_stage_level, "player_id", playerId, "stage_level_id", stageLevelId);

            string oldStars = psl.Stars;
            psl.Status = (int)StageStatus.PASS;

            // Empty Stars means no earlier pass, so the new star map is stored as is. Otherwise
            // the stored map stays unless this run earned at least as many stars. Example: old
            // {"a":1,"b":1,"c":0} counts 2, so 2 or 3 new stars overwrite it and 1 leaves it.
            if (string.IsNullOrEmpty(oldStars))
            {
                JsonData starData = getStarJsonData(finalDic);
                psl.Stars = starData.ToJson();
            }
            else
            {
                int oldStarNum = 0;
                string oldStarString = psl.Stars;
                Dictionary<string, int> old = JsonMapper.ToObject<Dictionary<string, int>>(oldStarString);
                foreach (string key in old.Keys)
                {
                    int v;
                    old.TryGetValue(key, out v);
                    if (v == 1)
                    {
                        oldStarNum += 1;
                    }
                }

                if (starNum >= oldStarNum)
                {
                    JsonData starData = getStarJsonData(finalDic);
                    psl.Stars = starData.ToJson();
                }
            }

            int pointScore = Convert.ToInt32(score_str);
            // The stored score is a best-so-far: the client score plus the star scores replaces it
            // only when higher.
            if (pointScore + score > psl.Score)
            {
                psl.Score = pointScore + score;
            }

            // 处理手动掉落
            int killGdem = Convert.ToInt32(killgem);

            // Drops are granted before the consumable deduction so that a used prop which also
            // dropped is deducted from the same cached entity rather than from a second copy.
            stageEndAward(sl, consumeDic, materialDic, fragmentDic, weaponDic, skillDic, playerId, awardsData, killGdem, player, pme);
            if (nuseDic != null && nuseDic.Count > 0)
            {
                List<string> nonuse = new List<string>();
                // Only used props not already cached by a drop are fetched, because adding a
                // fetched row under a cached key would throw on the duplicate in consumeDic.Add.
                foreach (string pid2 in nuselist)
                {
                    if (!consumeDic.ContainsKey(pid2))
                    {
                        nonuse.Add(pid2);
                    }
                }
                List<T_PlayerConsumable> props2 = nonuse.Count > 0 ? DAO<T_PlayerConsumable>.GetInfosWithSql("select * from player_consumable where player_id=" + playerId + " and prop_id in(" + string.Join(",", nonuse.ToArray()) + ")") : new List<T_PlayerConsumable>();
                foreach (T_PlayerConsumable p in props2)
                {
                    consumeDic.Add(p.Prop_id.ToString(), p);
                }
                // Deducted counts may reach zero, and getStageEndSyncData then places those rows
                // in the delete list instead of the update list.
                ServiceUtil.Instance.minusConsumabe(nuseDic, consumeDic);
            }

            message["ec"] = (int)ServiceErrorCode.ERR_SUCC;
            message["em"] = string.Empty;

            JsonData awardJson = new JsonData();
            awardJson["awards"] = awardsData;

            message["data"] = awardJson;

            // sync
            JsonData sync = getStageEndSyncData(player, pme, consumeDic, materialDic, fragmentDic, weaponDic, skillDic, psl);

            // The series achievement is updated only when one is configured for this stage's
            // series and checkHasFinishAllThreeStarPassLevelAchive reports the series complete.
            int serId = sl.series_id;
            Achivement one_psl_achive = DAO<Achivement>.GetInfoWithCondition("Achivement", "type", Constant.achieve_to_pve_level, "param2", serId);
            if (one_psl_achive != null)
            {
                if (ServiceUtil.Instance.checkHasFinishAllThreeStarPassLevelAchive(playerId, serId))
                {
                    ServiceUtil.Instance.updateAchivement(Constant.achieve_to_pve_level, 1, serId, playerId, achives);
                }
            }

            // hs and kills feed the headshot and kill achievements as counts, and missing values
            // add 0.
            int challangeTimes = Convert.ToInt32(hs);
            ServiceUtil.Instance.updateAchivement(Constant.achieve_headshot, challangeTimes, 0, playerId, achives);

            int killEnemyNum = Convert.ToInt32(kills);
            ServiceUtil.Instance.updateAchivement(Constant.achieve_kill_enemy, killEnemyNum, 0, playerId, achives);

            // Empty decoration and lansq dictionaries are passed because this flow grants neither,
            // so only the generated weapons and skills are checked.
            Dictionary<string, T_PlayerDecoration> pedDic = new Dictionary<string, T_PlayerDecoration>();
            Dictionary<string, T_PlayerLansq> lansqDic = new Dictionary<string, T_PlayerLansq>();
            ServiceUtil.Instance.updateItemRelatedAchive(weaponDic, skillDic, pedDic, lansqDic, playerId, achives);

            // Every achievement record collected from addExp and from the updates above is
            // appended to the sync payload before it is attached.
            foreach (T_PlayerAchivement item in achives)
            {
                ServiceUtil.Instance.addPlayerAchiveToSync(item, sync);
            }

            message["sync"] = sync;
        }
        else if (result_win == 0)
        {
            // 不通关
            message["ec"] = (int)ServiceErrorCode.ERR_SUCC;
            // A loss returns success with no data or sync, and the star, score and consumable
            // state stay untouched.
            message["em"] = string.Empty;
        }

        // Single send point for both outcomes; the early returns above send their own error
        // messages.
        DataManager.Instance.handleData(message, true, false, succ);
    }

    // 关卡通关结算发放
    private JsonData getStageEndSyncData(T_Player pl, T_PlayerMoney pme, Dictionary<string, T_PlayerConsumable> consumeDic, Dictionary<string, T_PlayerMaterial> materialDic, Dictionary<string, T_PlayerFragment> fragmentDic, Dictionary<string, T_PlayerWeapon> weaponDic, Dictionary<string, T_PlayerSkill> skillDic, T_PlayerStageLevel psl)
    {
        // The update list always carries the player and stage rows, plus money when that row was
        // loaded. Consumable, material and fragment rows with Count above 0 go to update, and
        // those at 0 or below go to delete. Weapons and skills always go to update. Each entry
        // pairs a table name with the entity's ToString() text.
        JsonData sync = new JsonData();
        JsonData syncUpdate = new JsonData();
        JsonData syncDelete = new JsonData();

        JsonData playerJson = new JsonData();
        playerJson["tbl"] = Constant.tbl_player;
        playerJson["data"] = pl.ToString();
        syncUpdate.Add(playerJson);

        JsonData psljson = new JsonData();
        psljson["tbl"] = Constant.tbl_stage_level;
        psljson["data"] = psl.ToString();
        syncUpdate.Add(psljson);

        if (pme != null)
        {
            JsonData playerMoneyJson = new JsonData();
            playerMoneyJson["tbl"] = Constant.tbl_player_money;
            playerMoneyJson["data"] = pme.ToString();
            syncUpdate.Add(playerMoneyJson);
        }

        // 遍历consumeDic
        if (consumeDic.Count > 0)
        {
            foreach (KeyValuePair<string, T_PlayerConsumable> item in consumeDic)
            {
                T_PlayerConsumable con = item.Value;

                JsonData conItem = new JsonData();
                conItem["tbl"] = Constant.tbl_player_consumable;
                conItem["data"] = con.ToString();

                if (con.Count > 0)
                {
                    syncUpdate.Add(conItem);
                }
                else
                {
                    syncDelete.Add(conItem);
                }
            }
        }

        // 遍历materialDic
        if (materialDic.Count > 0)
        {
            foreach (KeyValuePair<string, T_PlayerMaterial> item in materialDic)
            {
                T_PlayerMaterial material = item.Value;

                JsonData materialJson = new JsonData();
                materialJson["tbl"] = Constant.tbl_player_material;
                materialJson["data"] = material.ToString();

                if (material.Count > 0)
                {
                    syncUpdate.Add(materialJson);
                }
                else
                {
                    syncDelete.Add(materialJson);
                }
            }
        }

        // 遍历fragmentDic
        if (fragmentDic.Count > 0)
        {
            foreach (KeyValuePair<string, T_PlayerFragment> item in fragmentDic)
            {
                T_PlayerFragment fragment = item.Value;

                JsonData fragJson = new JsonData();
                fragJson["tbl"] = Constant.tbl_player_fragment;
                fragJson["data"] = fragment.ToString();

                if (fragment.Count > 0)
                {
                    syncUpdate.Add(fragJson);
                }
                else
                {
                    syncDelete.Add(fragJson);
                }
            }
        }

        // 遍历weaponDic
        if (weaponDic.Count > 0)
        {
            foreach (KeyValuePair<string, T_PlayerWeapon> item in weaponDic)
            {
                T_PlayerWeapon weapon = item.Value;

                JsonData weaponJson = new JsonData();
                weaponJson["tbl"] = Constant.tbl_player_weapon;
                weaponJson["data"] = weapon.ToString();

                syncUpdate.Add(weaponJson);
            }
        }

        // 遍历skillDic
        if (skillDic.Count > 0)
        {
            foreach (KeyValuePair<string, T_PlayerSkill> item in skillDic)
            {
                T_PlayerSkill skill = item.Value;

                JsonData skillJson = new JsonData();
                skillJson["tbl"] = Constant.tbl_player_skill;
                skillJson["data"] = skill.ToString();

                syncUpdate.Add(skillJson);
            }
        }

        sync["update"] = syncUpdate;

        // The delete key is added only when the serialized delete list is a non-empty string.
        string deleteStr = syncDelete.ToJson();
        if (deleteStr.Length > 0)
        {
            sync["delete"] = syncDelete;
        }

        return sync;
    }

    /// <summary>
    /// Builds the stored star map from parsed results, mapping each key to index 2 of its list.
    /// Example: {"7":[4,0,1],"8":[2,5,0]} gives {"7":1,"8":0}.
    /// </summary>
    public JsonData getStarJsonData(Dictionary<string, List<int>> finalDic)
    {
        JsonData oldJson = new JsonData();

        foreach (string key in finalDic.Keys)
        {
            List<int> ls;
            finalDic.TryGetValue(key, out ls);

            oldJson[key] = ls[2];
        }

        return oldJson;
    }

    /// <summary>
    /// Rolls the stage's drop strings in order s1 to s5, then s6 only when killgem is positive.
    /// Each successful roll appends one award entry and updates the shared caches. A null result
    /// (unknown prop, failed roll or nothing to pick) is skipped.
    /// </summary>
    public void stageEndAward(StageLevel sl, Dictionary<string, T_PlayerConsumable> consumeDic, Dictionary<string, T_PlayerMaterial> materialDic, Dictionary<string, T_PlayerFragment> fragmentDic, Dictionary<string, T_PlayerWeapon> weaponDic, Dictionary<string, T_PlayerSkill> skillDic, int playerId, JsonData awardsData, int killgem, T_Player p, T_PlayerMoney pm)
    {
        string award1 = sl.award_s1;
        string award2 = sl.award_s2;
        string award3 = sl.award_s3;
        string award4 = sl.award_s4;
        string award5 = sl.award_s5;
        string award6 = sl.award_s6;

        JsonData adata1 = modifyDropItemNum(consumeDic, materialDic, fragmentDic, weaponDic, skillDic, award1, playerId, true, p, pm);
        JsonData adata2 = modifyDropItemNum(consumeDic, materialDic, fragmentDic, weaponDic, skillDic, award2, playerId, true, p, pm);
        JsonData adata3 = modifyDropItemNum(consumeDic, materialDic, fragmentDic, weaponDic, skillDic, award3, playerId, true, p, pm);

        if (adata1 != null)
        {
            awardsData.Add(adata1);
        }

        if (adata2 != null)
        {
            awardsData.Add(adata2);
        }

        if (adata3 != null)
        {
            awardsData.Add(adata3);
        }

        JsonData adata4 = modifyDropItemNum(consumeDic, materialDic, fragmentDic, weaponDic, skillDic, award4, playerId, true, p, pm);
        if (adata4 != null)
        {
            awardsData.Add(adata4);
        }

        JsonData adata5 = modifyDropItemNum(consumeDic, materialDic, fragmentDic, weaponDic, skillDic, award5, playerId, true, p, pm);
        if (adata5 != null)
        {
            awardsData.Add(adata5);
        }

        if (killgem > 0)
        {
            JsonData adata6 = modifyDropItemNum(consumeDic, materialDic, fragmentDic, weaponDic, skillDic, award6, playerId, true, p, pm);
            if (adata6 != null)
            {
                awardsData.Add(adata6);
            }
        }
    }

    /// <summary>
    /// 根据dropItem的配置判断添加physics item
    /// award格式:id;掉落几率;掉落个数，掉落的是道具
    /// </summary>
    public JsonData modifyDropItemNum(Dictionary<string, T_PlayerConsumable> consumeDic, Dictionary<string, T_PlayerMaterial> materialDic, Dictionary<string, T_PlayerFragment> fragmentDic, Dictionary<string, T_PlayerWeapon> weaponDic, Dictionary<string, T_PlayerSkill> skillDic, string award1, int playerId, bool random, T_Player p, T_PlayerMoney plm)
    {
        JsonData adata = new JsonData();

        // award1 must have at least three ';' parts: id;rate;count. Example: 2001;0.25;3 tries to
        // grant three of prop 2001 with a 25% chance.
        string[] aw = award1.Split(';');

        int awId = Convert.ToInt32(aw[0]);
        int awCount = Convert.ToInt32(aw[2]);

        // An unknown prop id returns null before the roll, so it never appears in awards.
        Props prop = DAO<Props>.GetInfoWithCondition("Props", "id", awId);
        if (prop == null)
        {
            // 不存在奖励的道具
            return null;
        }

        int type = prop.type;

        // NextDouble lies in [0,1), so a drop happens when the draw is below rate. Rate 0.25 drops
        // on draws from 0 up to just under 0.25, rate 1 always drops and rate 0 never does. With
        // random false the item is always granted.
        if (random)
        {
            float awRate = Convert.ToSingle(aw[1]);

            double randomNumber = sharedRandom.NextDouble();
            if (randomNumber >= awRate)
            {
                // 掉落没有随机到
                return null;
            }
        }

        // The three stackable branches share one pattern. Each reuses the cached entity for this
        // id, otherwise loads the player's row, otherwise creates a new one, then adds awCount and
        // caches it. Caching lets repeated drops of one id accumulate on a single object. New
        // objects get only Player_id, Prop_id and Count.
        if (type == (int)Constant.Prop_class_enum.consume)
        {
            // 消耗品
            adata["id"] = awId;
            adata["rev"] = 0;

            T_PlayerConsumable conPi = null;
            if (consumeDic.ContainsKey(aw[0]))
            {
                consumeDic.TryGetValue(aw[0], out conPi);
            }
            else
            {
                conPi = DAO<T_PlayerConsumable>.GetInfoWithCondition(Constant.tbl_player_consumable, "player_id", playerId, "prop_id", awId);
            }

            if (conPi != null)
            {
                conPi.Count = conPi.Count + awCount;
            }
            else
            {
                conPi = new T_PlayerConsumable();

                conPi.Player_id = playerId;
                conPi.Prop_id = awId;
                conPi.Count = awCount;
            }

            if (!consumeDic.ContainsKey(aw[0]))
            {
                consumeDic.Add(aw[0], conPi);
            }
        }
        else if (type == (int)Constant.Prop_class_enum.fragment)
        {
            // 碎片
            adata["id"] = awId;
            adata["rev"] = 0;

            T_PlayerFragment fragment = null;
            if (fragmentDic.ContainsKey(aw[0]))
            {
                fragmentDic.TryGetValue(aw[0], out fragment);
            }
            else
            {
                fragment = DAO<T_PlayerFragment>.GetInfoWithCondition(Constant.tbl_player_fragment, "player_id", playerId, "prop_id", awId);
            }

            if (fragment != null)
            {
                fragment.Count = fragment.Count + awCount;
            }
            else
            {
                fragment = new T_PlayerFragment();

                fragment.Player_id = playerId;
                fragment.Prop_id = awId;
                fragment.Count = awCount;
            }

            if (!fragmentDic.ContainsKey(aw[0]))
            {
                fragmentDic.Add(aw[0], fragment);
            }
        }
        else if (type == (int)Constant.Prop_class_enum.material)
        {
            // 材料
            adata["id"] = awId;
            adata["rev"] = 0;

            T_PlayerMaterial material = null;
            if (materialDic.ContainsKey(aw[0]))
            {
                materialDic.TryGetValue(aw[0], out material);
            }
            else
            {
                material = DAO<T_PlayerMaterial>.GetInfoWithCondition(Constant.tbl_player_material, "player_id", playerId, "prop_id", awId);
            }

            if (material != null)
            {
                material.Count = material.Count + awCount;
            }
            else
            {
                material = new T_PlayerMaterial();

                material.Player_id = playerId;
                material.Prop_id = awId;
                material.Count = awCount;
            }

            if (!materialDic.ContainsKey(aw[0]))
            {
                materialDic.Add(aw[0], material);
            }
        }
        else if (type == Constant.random_widget || type == Constant.random_equipment)
        {
            // Random widget and equipment props resolve to a pick among material props of the same
            // color. The picked id, not awId, is reported and stacked in materialDic.
            int propsColor = prop.color;
            int randomId = getRandomId(type, propsColor);
            if (randomId == -1)
            {
                return null;
            }

            adata["id"] = randomId;
            adata["rev"] = 0;

            T_PlayerMaterial material = null;
            if (materialDic.ContainsKey(Convert.ToString(randomId)))
            {
                materialDic.TryGetValue(Convert.ToString(randomId), out material);
            }
            else
            {
                material = DAO<T_PlayerMaterial>.GetInfoWithCondition(Constant.tbl_player_material, "player_id", playerId, "prop_id", randomId);
            }

            if (material != null)
            {
                material.Count = material.Count + awCount;
            }
            else
            {
                material = new T_PlayerMaterial();

                material.Player_id = playerId;
                material.Prop_id = randomId;
                material.Count = awCount;
            }

            if (!materialDic.ContainsKey(Convert.ToString(randomId)))
            {
                materialDic.Add(Convert.ToString(randomId), material);
            }
        }
        else if (type == Constant.random_weapon_from_lootItem)
        {
            // Only the first loot row returned is used, and it gives both the item id and its rev
            // id. If no row comes back, the entry carries just count.
            List<LootItem> lootCfg = ServiceUtil.Instance.getRateLootitem(awId);
            if (lootCfg.Count > 0)
            {
                LootItem lootItem = lootCfg[0];

                int itemId = lootItem.item_id;
                int itemRevId = lootItem.item_rev_id;

                adata["id"] = itemId;
                adata["rev"] = itemRevId;

                Props prop1 = DAO<Props>.GetInfoWithCondition("Props", "id", itemId);
                if (prop1 == null)
                {
                    // 不存在奖励的道具
                    return null;
                }

                int type1 = prop1.type;

                if (type1 == (int)Constant.Prop_class_enum.weapon)
                {
                    // 武器
                    PropsRev rev = DAO<PropsRev>.GetInfoWithCondition("PropsRev", "id", itemRevId);
                    if (rev == null)
                    {
                        return null;
                    }

                    // Weapons and skills do not stack: awCount separate entities are generated,
                    // and each is cached under its own generated id.
                    for (int i = 0; i < awCount; i++)
                    {
                        T_PlayerWeapon weapon = ServiceUtil.Instance.generateWeaponByWeaponIdAndPropsrev(playerId, itemId, rev);
                        weaponDic.Add(Convert.ToString(weapon.id), weapon);
                    }
                }
                else if (type1 == (int)Constant.Prop_class_enum.skill)
                {
                    // 技能
                    PropsRev rev = DAO<PropsRev>.GetInfoWithCondition("PropsRev", "id", itemRevId);
                    if (rev == null)
                    {
                        return null;
                    }

                    for (int i = 0; i < awCount; i++)
                    {
                        T_PlayerSkill skill = ServiceUtil.Instance.generateSkillBySkillIdAndPropsrev(playerId, itemId, rev);
                        skillDic.Add(Convert.ToString(skill.id), skill);
                    }
                }
            }
        }
        else if (type == 0)
        {
            // Type 0 props are currencies credited directly: 1000 to Gold, 1001 to Diamond and
            // 1011 to the player's ep. Other ids are reported but change nothing.
            if (awId == 1000)
            {
                plm.Gold = plm.Gold + awCount;
            }
            else if (awId == 1001)
            {
                plm.Diamond = plm.Diamond + awCount;
            }
            else if (awId == 1011)
            {
                p.ep += awCount;
            }
            adata["id"] = awId;
            adata["rev"] = 0;
        }

        // Every non-null result carries count, and a prop type that matches none of the branches
        // returns an entry with count only.
        adata["count"] = awCount;

        return adata;
    }

    // 获取随机道具
    public int getRandomId(int type, int color)
    {
        // Returns -1 when no candidate matches. Otherwise Next(count) picks a uniform index in [0,
        // count); for example, 4 candidates give indices 0 to 3.
        int re = -1;

        List<Props> collective = getRandomPropsByTypeAndColor(type, color);
        if (collective == null || collective.Count == 0)
        {
            // 集合为空
            return re;
        }

        int ran = sharedRandom.Next(collective.Count);

        return collective[ran].id;
    }

    /// <summary>
    /// 根据随机掉落的类型以及颜色获取随机道具的skill_id或weapon_id集合
    /// </summary>
    public List<Props> getRandomPropsByTypeAndColor(int type, int color)
    {
        List<Props> re = new List<Props>();

        // Both random kinds select material props of the requested color. Equipment requires
        // sub_type from weaponCup to bullet inclusive, while widget requires only sub_type of at
        // least triangle, so high_type is not applied to it. Any other type matches nothing and
        // returns an empty list.
        int low_type = -1;
        int high_type = -1;
        int center_type = -1;
        if (type == Constant.random_equipment)
        {
            low_type = (int)Constant.Equipment_type_enum.weaponCup;
            high_type = (int)Constant.Equipment_type_enum.bullet;
            center_type = (int)Constant.Prop_class_enum.material;
        }
        else if (type == Constant.random_widget)
        {
            low_type = (int)Constant.WidgetM_type_enum.triangle;
            high_type = (int)Constant.Equipment_type_enum.bullet;
            center_type = (int)Constant.Prop_class_enum.material;
        }

        // Scans the full Props table on each call.
        List<Props> propsList = DAO<Props>.GetAllInfos("Props");
        foreach (Props propInfo in propsList)
        {
            if (type == Constant.random_widget)
            {
                if (propInfo.type == center_type && propInfo.sub_type >= low_type && propInfo.color == color)
                {
                    re.Add(propInfo);
                }
            }
            else if (type == Constant.random_equipment && propInfo.type == center_type && propInfo.sub_type >= low_type && propInfo.sub_type <= high_type && propInfo.color == color)
            {
                re.Add(propInfo);
            }
        }

        return re;
    }
}
