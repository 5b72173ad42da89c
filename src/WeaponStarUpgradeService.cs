/*
 * Handles a star-upgrade request for a player's weapon (weapon_type 0) or skill (weapon_type 1) by
 * consuming other copies of the same item. weaponStarUpgrade validates the request and loads the
 * target. It uses getWeaponList to load the consumed rows and computeWeaponProvideExp to sum their
 * experience. It then charges gold and lets weaponPromoteUpgrade raise star and starExp on the
 * loaded target. getWeaponStarPromoteSyncMap turns the changed target and consumed rows into
 * update and delete lists, and the gold row is appended before the result goes to
 * DataManager.handleData, which every failure path also uses after setting only an ec code.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Ixvovik;

public class WeaponStarUpgradeService
{
	// 构造函数
    public WeaponStarUpgradeService()
    {
    }

    #region Instance

    /// <summary>
    /// Created on first read of Instance and reused afterwards; the class keeps no other state, so
    /// each request works only on the rows it loads itself.
    /// </summary>
    private static WeaponStarUpgradeService _instance = null;

    /// <summary>
    /// 获取武器强化升星服务类实例
    /// </summary>
    public static WeaponStarUpgradeService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WeaponStarUpgradeService();
            }
            return _instance;
        }
    }

    #endregion
    
    /// <summary>
    /// 定义武器强化升星方法
    /// </summary>
    /// <param name="requestParam">请求的参数</param>
    /// <param name="succ">成功后的调用回调函数</param>
    public void weaponStarUpgrade(Dictionary<string, string> requestParam, Action<JsonData> succ)
    {
        // 定义返回对象
        JsonData result = new JsonData();
        
        // 初始化玩家武器ID
        string id = string.Empty;
        requestParam.TryGetValue("id", out id);
        // 初始化消耗物品参数
        string consume = string.Empty;
        requestParam.TryGetValue("consume", out consume);
        // 定义武器类型
        string weaponType = string.Empty;
        requestParam.TryGetValue("weapon_type", out weaponType);
        
        // All three parameters are required; any missing or empty one ends the request with code
        // 10000 before anything is parsed or loaded.
        if (ToolUtil.isEmpty(id) || ToolUtil.isEmpty(consume) || ToolUtil.isEmpty(weaponType))
        {
            // 非法请求
            result["ec"] = 10000;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }
        
        int playerWeaponId = int.Parse(id);
        int wt = int.Parse(weaponType);
        
        // consume is split into key=value pairs; here only the keys, which are player_weapon or
        // player_skill row ids, are used, and the values are never read.
        Dictionary<string, string> paraMap = ToolUtil.SplitByEquals(consume);
        
        // 创建玩家武器表实体引用
        T_PlayerWeapon pw_entity = null;
        // 创建玩家技能表实体引用
        T_PlayerSkill pse = null;
        
        int playerId = 0;
        int weaponId = 0;
        int star = 0;
        object appraise = null;
        
        // wt selects the table: 0 loads from player_weapon, 1 from player_skill; any other value
        // loads nothing, so the null check below rejects it with 401.
        if (wt == 0)
        {
            pw_entity = DAO<T_PlayerWeapon>.GetInfoWithCondition("player_weapon", new object[] {
                "id", playerWeaponId});
        } 
        else if (wt == 1)
        {
            pse = DAO<T_PlayerSkill>.GetInfoWithCondition("player_skill", new object[] {
                "id", playerWeaponId});
        }
        
        // 玩家没有此武器或技能
        if (pw_entity == null && pse == null)
        {
            result["ec"] = 401;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }
        // Owner, static item id, star and appraise are copied into locals so the checks that
        // follow work the same way for weapons and skills.
        if (wt == 0)
        {
            playerId = pw_entity.playerId;
            weaponId = pw_entity.weaponId;
            star = (int)pw_entity.star;
            appraise = pw_entity.appraise;
        }
        else if (wt == 1)
        {
            playerId = pse.playerId;
            weaponId = pse.skillId;
            star = (int)pse.star;
            appraise = pse.appraise;
        }
        
        Ixvovik.WeaponInfo wi_entity = DAO<Ixvovik.WeaponInfo>.GetById(weaponId);
        Ixvovik.WeaponAppraise targetAppraise = DAO<Ixvovik.WeaponAppraise>.GetInfoWithCondition("WeaponAppraise",
            new object[] {"id", appraise});
        // The appraise row can lower the star cap; with no matching row the cap is the full
        // star_max. For example star_max 6 and decrease_Maxstar 1 give a cap of 5, so a target
        // already at star 5 is rejected with 407.
        int decreaseMax = targetAppraise != null ? targetAppraise.decrease_Maxstar : 0;
        // 工具表没有找到对应武器或技能
        if (wi_entity == null)
        {
            result["ec"] = 10000;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }
        // 已达最高星级
        if (wi_entity != null && star >= wi_entity.star_max - decreaseMax)
        {
            result["ec"] = 407;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }
        
        // 定义消耗武器列表
        List<T_PlayerWeapon> weaponlist = new List<T_PlayerWeapon>();
        // 定义消耗技能列表
        List<T_PlayerSkill> skilllist = new List<T_PlayerSkill>();
        
        // The target itself cannot be consumed.
        foreach (string key in paraMap.Keys)
        {
            // A request listing the target's own id among the items to consume is rejected, since
            // the target would then land in both the update and the delete list.
            if (int.Parse(key) == playerWeaponId)
            {
                result["ec"] = 10000;
                DataManager.Instance.handleData(result, true, false, succ, null);
                return;
            }
        }
        
        // Fills weaponlist or skilllist, depending on wt, with the rows that exist; ids matching
        // no row are dropped silently, which the count comparison below detects as code 408.
        getWeaponList(paraMap, weaponlist, skilllist, wt);     
        
        // 消耗武器列表的数量小于客户端传递来的数量 表示消耗道具中不存在
        if (wt == 0)
        {
            if (weaponlist.Count < paraMap.Count)
            {
                result["ec"] = 408;
                DataManager.Instance.handleData(result, true, false, succ, null);
                return;
            }
            foreach (T_PlayerWeapon w in weaponlist)
            {
                // Each consumed weapon must be another copy of the same static weapon and belong
                // to the same player as the target, otherwise code 410.
                if (w.weaponId != weaponId || w.playerId != playerId)
                {
                    result["ec"] = 410;
                    DataManager.Instance.handleData(result, true, false, succ, null);
                    return;
                }
            }
        }
        else
        {
            if (skilllist.Count < paraMap.Count)
            {
                result["ec"] = 408;
                DataManager.Instance.handleData(result, true, false, succ, null);
                return;
            }
            foreach (T_PlayerSkill s in skilllist)
            {
                if (s.skillId != weaponId || s.playerId != playerId)
                {
                    result["ec"] = 410;
                    DataManager.Instance.handleData(result, true, false, succ, null);
                    return;
                }
            }
        }
        
        // 获得消耗物品总计可以提供的经验
        int sExp = computeWeaponProvideExp(weaponlist, skilllist, wt);
        
        // 计算消耗总金币
        int totalMoney = sExp * 100 / 2; 
        
        // 根据玩家ID获取玩家金币
        T_PlayerMoney p_money = DAO<T_PlayerMoney>.GetInfoWithCondition(Constant.tbl_player_money, new object[] {
            "player_id", playerId});
        
        // Cost is sExp times 100 halved, i.e. 50 gold per experience point: consumed items worth
        // 30 experience cost 1500 gold, and the request fails with 104 if the player holds less.
        if (totalMoney > p_money.Gold)
        {
            result["ec"] = 104;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }
        
        // 升星操作
        weaponPromoteUpgrade(pw_entity, sExp, pse, wt);
        
        // 计算剩余金币量并修改
        int money = p_money.Gold - totalMoney;
        // Gold is deducted only after the upgrade has been applied to the target entity; both
        // changes live on the loaded objects and reach the client through the sync data built
        // next.
        p_money.Gold = money;
        
        // 处理返回协议
        result["ec"] = 0;
        
        // The sync object always has an update array holding the target; the gold row is added to
        // that same array so the client gets target and money together.
        JsonData syncData = getWeaponStarPromoteSyncMap(pw_entity, pse, weaponlist, skilllist, wt);
        
        JsonData pm = new JsonData();
        pm["tbl"] = Constant.tbl_player_money;
        pm["data"] = p_money.ToString();
        JsonData update = syncData["update"];
        update.Add(pm);
        result["sync"] = syncData;
        DataManager.Instance.handleData(result, true, false, succ, null);
    }
    
    /// <summary>
    /// 获取返回的同步协议
    /// </summary>
    /// <returns>同步协议对象</returns>
    /// <param name="pwe">玩家武器表实体</param>
    /// <param name="weaponlist">玩家武器列表（作为消耗）</param>
    private JsonData getWeaponStarPromoteSyncMap(T_PlayerWeapon pwe, T_PlayerSkill pse, List<T_PlayerWeapon> weaponlist, List<T_PlayerSkill> skilllist, int type)
    {
        // Builds one update entry for the upgraded target and one delete entry per consumed row,
        // each as tbl plus the entity's ToString text, picking weapon or skill tables by type.
        JsonData sync = new JsonData();
        
        JsonData update = new JsonData();
        JsonData delete = new JsonData();
        
        // 添加更新和删除的玩家武器实体
        if (type == 0)
        {
            JsonData jsonPme = new JsonData();
            jsonPme["tbl"] = Constant.tbl_player_weapon;
            jsonPme["data"] = pwe.ToString();
            update.Add(jsonPme);
            
            if (weaponlist.Count > 0)
            {
                foreach (T_PlayerWeapon w in weaponlist)
                {
                    JsonData whr = new JsonData();
                    whr["tbl"] = Constant.tbl_player_weapon;
                    whr["data"] = w.ToString();
                    delete.Add(whr);
                }
            }
        }
        else if (type == 1)
        {
            JsonData jsonPme = new JsonData();
            jsonPme["tbl"] = Constant.tbl_player_skill;
            jsonPme["data"] = pse.ToString();
            update.Add(jsonPme);
            
            if (skilllist.Count > 0)
            {
                foreach (T_PlayerSkill s in skilllist)
                {
                    JsonData whr = new JsonData();
                    whr["tbl"] = Constant.tbl_player_skill;
                    whr["data"] = s.ToString();
                    delete.Add(whr);
                }
            }
        }
        
        sync["update"] = update;
        
        // delete is round-tripped through JSON into a list only to test whether it has entries;
        // the delete key is set only when at least one consumed row was added.
        List<JsonData> deleteList = JsonMapper.ToObject<List<JsonData>>(delete.ToJson());
        
        if (deleteList != null && deleteList.Count > 0)
        {
            sync["delete"] = delete;
        }
        
        return sync;
    }
    
    /// <summary>
    /// 获取消耗武器列表
    /// </summary>
    /// <param name="paraMap">参数集合</param>
    private void getWeaponList(Dictionary<string, string> paraMap, List<T_PlayerWeapon> weaponlist, List<T_PlayerSkill> skilllist, int weaponType)
    {
        // 获取所有消耗的物品
        foreach (KeyValuePair<string, string> kvp in paraMap)
        {
            // Each key is parsed as a row id and looked up with its own query; the lists are
            // passed in and filled in place rather than returned.
            int pwId = int.Parse(kvp.Key);
            
            if (weaponType == 0)
            {
                T_PlayerWeapon pwe = DAO<T_PlayerWeapon>.GetInfoWithCondition("player_weapon", new object[] {
                    "id", pwId});
                
                if (pwe != null)
                {
                    weaponlist.Add(pwe);
                }
            } 
            else if (weaponType == 1)
            {
                T_PlayerSkill pse = DAO<T_PlayerSkill>.GetInfoWithCondition("player_skill", new object[] {
                    "id", pwId});
                if (pse != null)
                {
                    skilllist.Add(pse);
                }
            }
        }
    }
    
    
    /// <summary>
    /// 获取消耗武器总计可以提供的经验
    /// </summary>
    /// <returns>消耗武器总计可以提供的经验</returns>
    /// <param name="weaponlist">武器列表</param>
    private int computeWeaponProvideExp(List<T_PlayerWeapon> weaponlist, List<T_PlayerSkill> skilllist, int weaponType)
    {
        int totalExp = 0;
        
        // An empty or null list for the selected type returns 0.
        if (weaponType == 0)
        {
            if (weaponlist == null || weaponlist.Count == 0)
            {
                return totalExp;
            }
            foreach (T_PlayerWeapon w in weaponlist)
            {
                // Each consumed item adds the star_exp of its current star scaled by its own
                // appraise ratio, truncated to int: star_exp 40 with ratio 1.5 adds 60.
                int starExp = DAO<Ixvovik.WeaponStar>.GetInfoWithCondition("WeaponStar",
                    new object[] {"id", w.star}).star_exp;
                
                float ratioW = DAO<Ixvovik.WeaponAppraise>.GetInfoWithCondition("WeaponAppraise",
                    new object[]{"id", w.appraise}).appraise_ratio;
                
                totalExp += (int)(starExp * ratioW);
            }
        }
        else if (weaponType == 1)
        {
            if (skilllist == null || skilllist.Count == 0)
            {
                return totalExp;
            }
            foreach (T_PlayerSkill s in skilllist)
            {
                int starExp = DAO<Ixvovik.WeaponStar>.GetInfoWithCondition("WeaponStar",
                    new object[] {"id", s.star}).star_exp;
                
                float ratioW = DAO<Ixvovik.WeaponAppraise>.GetInfoWithCondition("WeaponAppraise",
                    new object[]{"id", s.appraise}).appraise_ratio;
                
                totalExp += (int)(starExp * ratioW);
            }
        }
        
        return totalExp;
    }
    
    /// <summary>
    /// 武器升星逻辑
    /// </summary>
    /// <returns>升星状态</returns>
    /// <param name="pw_entity">玩家武器对象</param>
    /// <param name="addExp">消耗其他武器后总计增加经验</param>
    private int weaponPromoteUpgrade(T_PlayerWeapon pw_entity, int addExp, T_PlayerSkill pse, int type)
    {
        // 武器当前星级对应的星级经验值
        int exp = 0;        
        int star = 0;
        int weaponId = 0;
        
        float ratio = 0;
        int decreaseMax = 0;
        
        // 定义武器评价比例值实体对象
        Ixvovik.WeaponAppraise wa_etity = null;
        
        // Reads star, accumulated starExp and static id from whichever entity type selects; the
        // other entity argument is not touched.
        if (type == 0)
        {
            wa_etity = DAO<Ixvovik.WeaponAppraise>.GetInfoWithCondition("WeaponAppraise",
                new object[] {"id", pw_entity.appraise});
            exp = (int)pw_entity.starExp; 
            star = (int)pw_entity.star;
            weaponId = (int)pw_entity.weaponId;
        }
        else if (type == 1)
        {
            wa_etity = DAO<Ixvovik.WeaponAppraise>.GetInfoWithCondition("WeaponAppraise",
                new object[] {"id", pse.appraise});
            exp = (int)pse.starExp; 
            star = (int)pse.star;
            weaponId = (int)pse.skillId;
        }
        
        // Without an appraise row, ratio and decreaseMax both stay 0.
        if (wa_etity != null)
        {
            ratio = wa_etity.appraise_ratio;
            decreaseMax = wa_etity.decrease_Maxstar;
        }
        
        // 获取该武器可升星的最大上限
        int maxStar = DAO<Ixvovik.WeaponInfo>.GetById((int)weaponId).star_max - decreaseMax ;
        // 根据升星等级获取实体
        Ixvovik.WeaponStar currentStar = DAO<Ixvovik.WeaponStar>.GetById(star);
        
        // The experience needed to leave the current star is the table's promote_exp scaled by the
        // target's appraise ratio, so the threshold differs per appraise.
        int maxExp = (int)(currentStar.promote_exp * ratio);
        
        // 预加经验值
        exp += addExp;
        
        // 星级累加计数
        int i = 0;
        
        // Each pass spends one star's threshold, moves up one star and loads the next star's
        // threshold. Example: star 2, starExp 10, addExp 100, threshold 60 gives 110-60=50 and
        // star 3; if star 3's threshold is 75 the loop stops with starExp 50. Reaching the cap
        // clears the leftover experience, so a capped item stores 0.
        while (exp >= maxExp)
        {
            // 当前所得经验减去星级经验上限，等同等级升一星
            exp -= maxExp;
            i++;
            
            // 判断当前星级加1后等于或者大于武器可升星的最大上限
            if (star + i >= maxStar)
            {
                // 经验清空
                exp = 0;
                break;
            }
            
            currentStar = DAO<Ixvovik.WeaponStar>.GetById(star + i);
            maxExp = (int)(currentStar.promote_exp * ratio);
        }
        
        if (type == 0)
        {
            // The new star and leftover experience are written back onto the loaded entity; the
            // return value is always 0 and weaponStarUpgrade does not read it.
            pw_entity.star = star + i;
            pw_entity.starExp = exp;
        }
        else if (type == 1)
        {
            pse.star = star + i;
            pse.starExp = exp;
        }
        return 0;
    }
}
