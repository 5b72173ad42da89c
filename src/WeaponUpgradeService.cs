/*
 * Handles a level-upgrade request for a player's weapon (weapon_type 0) or skill (weapon_type 1)
 * by consuming counted items from player_consumable. weaponUpgrade loads the target, has
 * checkNumEnough validate and deduct item counts, and prices the items in gold. It then rejects
 * targets already at a level cap via toMaxStarAndMaxLevel and toCurrentStarMaxLevel and lets
 * weaponUpgradeCheck add the items' experience to level and exp. getWeaponUpgradeSyncMap lists the
 * target, gold and every touched consumable, and achievement rows and a kochavaManager event are
 * added for the level reached. Every outcome, success or error code, returns through
 * DataManager.handleData.
 */
using System;
using System.Collections.Generic;
using Ixvovik;
using LitJson;

public class WeaponUpgradeService
{
	// 构造函数
    public WeaponUpgradeService()
    {
    }
	
	#region Instance

    /// <summary>
    /// Created on first read of Instance and reused afterwards; no other state is kept between
    /// requests.
    /// </summary>
    private static WeaponUpgradeService _instance = null;

    /// <summary>
    /// 获取武器强化服务类实例
    /// </summary>
    public static WeaponUpgradeService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WeaponUpgradeService();
            }
            return _instance;
        }
    }

    #endregion

    /// <summary>
    /// 定义武器强化
    /// </summary>
    /// <param name="requestParam">请求的参数</param>
    /// <param name="succ">成功后的调用回调函数</param>
    public void weaponUpgrade(Dictionary<string, string> requestParam, Action<JsonData> succ)
    {
        // 定义返回对象
        JsonData result = new JsonData();

        // 初始化玩家武器ID
        string id = string.Empty;
        requestParam.TryGetValue("id", out id);
        // 初始化消耗道具参数
        string consume = string.Empty;
        requestParam.TryGetValue("consume", out consume);
		// 定义武器类型
		string weaponType = string.Empty;
		requestParam.TryGetValue("weapon_type", out weaponType);
        

        // Each of id, consume and weapon_type must be present and non-empty, otherwise code 10000.
        if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(consume) || string.IsNullOrEmpty(weaponType))
        {
            //非法请求
            result["ec"] = 10000;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }
        
        int playerWeaponId = int.Parse(id);
		int wt = int.Parse(weaponType);

        // consume maps a prop id to how many of that prop to use, both as decimal strings that are
        // parsed later with int.Parse.
        Dictionary<string, string> paraMap = ToolUtil.SplitByEquals(consume);

        //创建玩家武器表实体引用
        T_PlayerWeapon pw_entity = null;
		//创建玩家技能表实体引用
		T_PlayerSkill pse = null;        

        int playerId = 0;
        int weaponLv = 0;
        int star = 0;
		int weaponExp = 0;

		if (wt == 0)
		{
	        // 获取玩家武器对象实体
	        pw_entity = DAO<T_PlayerWeapon>.GetInfoWithCondition("player_weapon", new object[] {
	            "id", playerWeaponId});
		} 
		else if (wt == 1)
		{
			// 获取玩家技能对象实体
			pse = DAO<T_PlayerSkill>.GetInfoWithCondition("player_skill", new object[] {
				"id", playerWeaponId});
		}

        
        // 玩家没有此武器或技能
        if (pw_entity == null && pse == null)
        {
            // 玩家没有这把武器/技能(合法性校验)
            result["ec"] = 401;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }

		// Level, star and exp are copied so the cap checks below run the same way for weapons and
		// skills.
		if (wt == 0)
		{
	        // 获取玩家ID及武器属性
	        playerId = pw_entity.playerId;
	        weaponLv = (int)pw_entity.level;
	        star = (int)pw_entity.star;
	        weaponExp = (int)pw_entity.exp;
		}
		else if (wt == 1) 
		{
			// 获取玩家ID及技能属性
			playerId = pse.playerId;
			weaponLv = (int)pse.level;
			star = (int)pse.star;
			weaponExp = (int)pse.exp;
		}
		
        // 根据玩家ID获取玩家金币
        T_PlayerMoney p_money = DAO<T_PlayerMoney>.GetInfoWithCondition("player_money", new object[] {
            "player_id", playerId});

        // 根据人物ID获取上玩家道具表表（消耗道具表）
        // 定义玩家消耗道具表的集合（通过条件查询人物消耗道具表）
        Dictionary<string, T_PlayerConsumable> consumeMap = new Dictionary<string, T_PlayerConsumable>();
        // Only props the player actually holds enter consumeMap; a prop missing here is caught by
        // checkNumEnough, which then returns false.
        foreach (string key in paraMap.Keys)
        {
            int propId = int.Parse(key);
            T_PlayerConsumable pc = DAO<T_PlayerConsumable>.GetInfoWithCondition("player_consumable",
                new object[] {"player_id", playerId, "prop_id", propId});
            if (pc != null)
            {
                // 总计消耗道具添加到消耗道具表映射集合中去
                consumeMap.Add(key, pc);
            }
        }

        // 判断传过来的消耗道具集合大于玩家上有消耗道具实体集合则直接返回
        if (!checkNumEnough(paraMap, consumeMap))
        {
            // 没有那么多道具进行消耗，数据不同步
            result["ec"] = 702;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }

        // 遍历所有消耗道具的钱的总数量
        int costMoney = 0;

        //获取道具静态数据
        List<Ixvovik.Props> allItem = Ixvovik.DAO<Ixvovik.Props>.GetAllInfos("Props");
        // Gold cost is, per prop, its exp divided by Constant.goldFactor times the requested
        // count, summed over all props; for example exp 200, a factor of 10 and count 3 add 60.
        foreach (KeyValuePair<string, string> item in paraMap)
        {
            Ixvovik.Props propInfo = allItem.Find((info) => { return info.id == int.Parse(item.Key); });
            costMoney += (propInfo.exp / Constant.goldFactor) * int.Parse(item.Value);
        }

        // 判断消耗的金钱是否大于拥有的金钱
        if (costMoney > p_money.Gold)
        {
            // 钱不足升级,无条件返回
            result["ec"] = 104;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }

        // 获取静态表中最大等级
        List<Ixvovik.WeaponUpgrade> allUpgrades = Ixvovik.DAO<Ixvovik.WeaponUpgrade>.GetAllInfos("WeaponUpgrade");
        // The level is rejected with 402 once it reaches the number of WeaponUpgrade rows, which
        // acts as the overall level ceiling.
        if (weaponLv >= allUpgrades.Count)
        {
            result["ec"] = 402;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }

        // 获取武器强化及升星静态表
        List<Ixvovik.WeaponStar> weaponStarList = Ixvovik.DAO<Ixvovik.WeaponStar>.GetAllInfos("WeaponStar");
        // 从指定武器强化静态记录中获取当前星级的静态实体
        Ixvovik.WeaponStar currentStar = weaponStarList.Find((info) => { return info.id == star; });

        //满星满级
        if (toMaxStarAndMaxLevel(weaponStarList, star, weaponLv))
        {
            result["ec"] = 407;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }

        // 本星已满级却没有升到下一星
        if (toCurrentStarMaxLevel(weaponStarList, star, weaponLv))
        {
            // 404 covers a target that has hit its current star's level cap but is not at the top
            // star; the 407 check runs first, so a fully maxed item reports 407 instead.
            result["ec"] = 404;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }

        // 获取服务器提供的消耗物品总计经验
        int serverCount = 0;
		// 服务器消耗物品经验
        foreach (KeyValuePair<string, string> item in paraMap)
        {
            // Experience to add is each prop's exp times its count, summed and not divided by
            // goldFactor; e.g. two props of 50 exp plus one of 120 give 220.
            int num = int.Parse(item.Value);
            // 根据道具ID查询静态表
            Ixvovik.Props propInfo = allItem.Find((info) => { return info.id == int.Parse(item.Key); });

            // 消耗掉的道具经验
            int sExp = (int)propInfo.exp * num;

            serverCount += sExp;
        }

        // 武器升级
        if (weaponUpgradeCheck(pw_entity, serverCount, pse, wt, currentStar) == 1)
        {
            result["ec"] = 104;
            DataManager.Instance.handleData(result, true, false, succ, null);
            return;
        }

        //升级成功钱行和道具再发生变化
        p_money.Gold = p_money.Gold - costMoney;

        //构建同步协议
        result["ec"] = 0;

        // By now the target's level and exp and every consumable's Count have been changed in
        // memory, so the sync map carries the post-upgrade values.
        JsonData syncData = getWeaponUpgradeSyncMap(pw_entity, p_money, consumeMap, pse, wt);
        //统计武器达到等级
        List<T_PlayerAchivement> bandtAchivementList = new List<T_PlayerAchivement>();
		int level = 0;
		// level is read after the upgrade, so both the custom event text (id:level) and the
		// weapon-level achievement use the new level.
		if (wt == 0)
		{
			level = pw_entity.level;
		}else if (wt == 1)
		{
			level = pse.level;
		}
		if (pw_entity != null) {
			kochavaManager.Instance.KochavaUseCustom ("upgrade weapon", pw_entity.id.ToString () + ":" + level.ToString ());
		} else if (pse != null) {
			kochavaManager.Instance.KochavaUseCustom ("upgrade weapon", pse.id.ToString () + ":" + level.ToString ());
		}
        // updateAchivement fills bandtAchivementList with achievement rows to report, and each is
        // merged into the same sync object before it is attached to the result.
        ServiceUtil.Instance.updateAchivement(Constant.achieve_weapon_level, level, 0, playerId, bandtAchivementList);

        foreach (T_PlayerAchivement ach in bandtAchivementList)
        {
            ServiceUtil.Instance.addPlayerAchiveToSync(ach, syncData);
        }

        result["sync"] = syncData;

        DataManager.Instance.handleData(result, true, false, succ, null);
    }

    /// <summary>
    /// 获取返回的同步协议
    /// </summary>
    /// <returns>同步协议对象</returns>
    private JsonData getWeaponUpgradeSyncMap(T_PlayerWeapon pwe, T_PlayerMoney pme,
		Dictionary<string, T_PlayerConsumable> consumeMap, T_PlayerSkill pse, int type)
    {
        // update always holds the target and the gold row; consumables whose Count fell to 0 or
        // below go to delete instead, so emptied stacks are removed on the client.
        JsonData sync = new JsonData();

        JsonData update = new JsonData();
        JsonData delete = new JsonData();

        // 玩家武器表或技能表实体
        JsonData jsonPwe = new JsonData();
        if (type == 0)
        {        
	        jsonPwe["tbl"] = Constant.tbl_player_weapon;
	        jsonPwe["data"] = pwe.ToString();
		}
        else if (type == 1)
		{
			jsonPwe["tbl"] = Constant.tbl_player_skill;
			jsonPwe["data"] = pse.ToString();
		}
        update.Add(jsonPwe);
		
        // 玩家总金额实体对象
        JsonData jsonPme = new JsonData();
        jsonPme["tbl"] = Constant.tbl_player_money;
        jsonPme["data"] = pme.ToString();
        update.Add(jsonPme);

        // 玩家物品表实体对象
        foreach (KeyValuePair<string, T_PlayerConsumable> kvp in consumeMap)
        {
            T_PlayerConsumable pce = kvp.Value;
            // 玩家消耗道具表实体
            JsonData j_pce = new JsonData();
            j_pce["tbl"] = Constant.tbl_player_consumable;
            j_pce["data"] = kvp.Value.ToString();

            // 只有剩余数量大于0才更新
            if (pce.Count > 0)
            {
                update.Add(j_pce);
            }
            else
            {
                delete.Add(j_pce);
            }
        }

        sync["update"] = update;

        // delete only becomes a JSON array after its first Add, so the IsArray test leaves the
        // delete key out when no stack was emptied.
        if (delete.IsArray && delete.Count > 0)
        {
            sync["delete"] = delete;
        }

        return sync;
    }

    /// <summary>
    /// 检测传过来的消耗道具是否足够
    /// </summary>
    /// <returns><c>true</c>, if num enough was checked, <c>false</c> otherwise.</returns>
    /// <param name="paraMap">Para map.</param>
    /// <param name="cosumeMap">Cosume map.</param>
    private bool checkNumEnough(Dictionary<string, string> paraMap, Dictionary<string, T_PlayerConsumable> cosumeMap)
    {
        // Stops at the first negative count, unknown prop or short stack. Counts are reduced on
        // the stored entities as each pair passes, so after a true result consumeMap holds the
        // remaining amounts; e.g. 5 held and 3 requested leaves 2.
        foreach (KeyValuePair<string, string> pair in paraMap)
        {
            int num = int.Parse(pair.Value);
            if (num < 0)
            {
                return false;
            }
            if (cosumeMap.ContainsKey(pair.Key))
            {
                // 玩家消耗道具少于传过来的道具
                if (cosumeMap[pair.Key].Count < num)
                {
                    return false;
                }
                else
                {
                    cosumeMap[pair.Key].Count = cosumeMap[pair.Key].Count - num;
                }
            }
            else
            {
                // 没有找到这个道具
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// 判断武器是否满级满星
    /// </summary>
    /// <returns><c>true</c>, if currentstar was toed, <c>false</c> otherwise.</returns>
    /// <param name="weaponStarList">武器强化及升星静态表</param>
    /// <param name="current_star">当前武器星级</param>
    /// <param name="current_level">当前武器等级</param>
    private bool toMaxStarAndMaxLevel(List<Ixvovik.WeaponStar> weaponStarList, int current_star, int current_level)
    {
        // 根据当前武器星级获取对应的静态实体
        Ixvovik.WeaponStar next_star = null;
        // Finds the WeaponStar row with the highest id; the item counts as fully maxed only when
        // its star is at least that id and its level is at least that row's weapon_lv_max.
        foreach(Ixvovik.WeaponStar star in weaponStarList) {
            if(null == next_star) {
                next_star = star;
            }
            else {
                if(star.id > next_star.id) {
                    next_star = star;
                }
            }
        }
        
        // 无条件判断当前武器星级和最高武器星级和当前武器等级
        if (current_star >= next_star.id && current_level >= next_star.weapon_lv_max)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 本星已满级却没有升到下一星
    /// </summary>
    /// <returns><c>true</c>, 不能继续升级, <c>false</c> otherwise.</returns>
    /// <param name="weaponStarList">武器强化及升星静态表</param>
    /// <param name="current_star">当前武器星级</param>
    /// <param name="current_level">当前武器等级</param>
    private bool toCurrentStarMaxLevel(List<Ixvovik.WeaponStar> weaponStarList, int current_star, int current_level)
    {
        // 根据武器当前星级获取静态实体
        foreach(Ixvovik.WeaponStar star in weaponStarList) {
            // Matches the row for the current star and reports true once the level has reached
            // that star's weapon_lv_max; if no row has that id the result is false.
            if (star.id == current_star && current_level >= star.weapon_lv_max)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// 武器升级逻辑
    /// </summary>
    /// <returns>返回武器升级后的状态码</returns>
    /// <param name="pw_entity">玩家武器表对象</param>
    /// <param name="addExp">增加经验的数量</param>
    /// <param name="type">武器类型</param>
    /// <param name="pse">玩家技能表对象</param>
    /// <param name="currentStar">当前武器星级对应静态实体对象</param>
    private int weaponUpgradeCheck(T_PlayerWeapon pw_entity, int addExp, T_PlayerSkill pse, int type, Ixvovik.WeaponStar currentStar)
    {
        int level = 0;
        int exp = 0;
        int star = 0;
        if (type == 0)
        {
            level = pw_entity.level;
            exp = pw_entity.exp;
            star = pw_entity.star;
        }
        else if (type == 1)
        {
            level = pse.level;
            exp = pse.exp;
            star = pse.star;
        }
        
        // The level cap comes from the current star's row, so levels can rise only as far as the
        // current star allows.
        int maxLevel = currentStar.weapon_lv_max; 
        // 根据武器等级获取实体
        Ixvovik.WeaponUpgrade currentLevel = Ixvovik.DAO<Ixvovik.WeaponUpgrade>.GetById(level);
        int nextExp = currentLevel.exp;
        
        // 累计传过来增加的经验
        exp += addExp;
        
        int preAdd = 0;
        
        // Each pass spends the current level's exp requirement, adds one level and loads the next
        // level's requirement. Example: level 3, exp 20, addExp 100, level-3 requirement 50:
        // 120-50=70 and level 4; if level 4 needs 80 the loop stops with exp 70. Hitting maxLevel
        // clears the leftover exp.
        while(exp >= nextExp)
        {
            exp -= nextExp;
            // 等级累计增加一级
            preAdd++;
            
            // 判断等级+累加级数大于等于当前最大可升等级
            if (level + preAdd >= maxLevel)
            {
                // 经验归零
                exp = 0;
                // 升级停止
                break;
            }
            
            currentLevel = Ixvovik.DAO<Ixvovik.WeaponUpgrade>.GetById(level + preAdd);
            nextExp = currentLevel.exp;          
        }
        
        // Results are written back onto the loaded entity; the method returns 0 on every path.
        if (type == 0)
        {
            // 级数更新到实体对象
            pw_entity.level = level + preAdd;
            // 武器经验更新到实体对象，用于后续更新
            pw_entity.exp = exp;
        }
        else if (type == 1)
        {
            // 级数更新到实体对象
            pse.level = level + preAdd;
            // 武器经验更新到实体对象，用于后续更新
            pse.exp = exp;            
        }

        return 0;
    }

}
