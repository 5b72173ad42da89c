/*
 * Levels up a player's lansq by feeding it consumable props. The request names the lansq row and
 * gives a consume string of prop id to count pairs; the props are checked and deducted, and their
 * exp is added up. lansquenetUpgrade then turns that exp into levels while charging gold and
 * diamonds. The level is capped by the player's level, the size of the upgrade table and the
 * current star's need_lv_max. On success the lansq, money and consumable rows are returned as a
 * sync map along with achievement updates.
 */
using System;
using LitJson;
using System.Collections.Generic;
using Ixvovik;
using Protocol;
	public class LansqUpgradeService
	{
		public LansqUpgradeService(){}

		private static LansqUpgradeService _instance = null;
		public static LansqUpgradeService Instance
		{
			get
			{
				if(_instance == null){
					_instance = new LansqUpgradeService();
				}
				return _instance;
			}
		}


		public void lansqUpgrade(Dictionary<string,string> requestParam,Action<JsonData> succ){

			JsonData result = new JsonData();
			string strPlayerLansqId;
			string consumePara;
			requestParam.TryGetValue("id", out strPlayerLansqId);
			requestParam.TryGetValue("consume", out consumePara);
			if(string.IsNullOrEmpty(strPlayerLansqId) || string.IsNullOrEmpty(consumePara)){
				result["ec"] = (int)error_code.ILLEGAL_PARAMETERS;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}

			int playerLansqId = Convert.ToInt32(strPlayerLansqId);
			// paraMap maps prop id strings to counts, as ToolUtil.SplitByEquals reads them from
			// "consume".
			Dictionary<string,string> paraMap = ToolUtil.SplitByEquals(consumePara);

			T_PlayerLansq ple;
			int playerId;
			int playerLansqLevel;
			int playerLasnqStar;
			int playerLansqExp;

			//获得玩家兰斯克
			ple = DAO<T_PlayerLansq>.GetInfoWithCondition("player_lansq",new object[]{"id",playerLansqId});
			if(ple == null){
				result["ec"] = (int)error_code.WEAPON_NOT_EXIST;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}
			playerId = ple.PlayerId ;
			playerLansqLevel = ple.Level;
			playerLasnqStar = ple.Star;
			playerLansqExp = ple.Exp;

            //获取玩家类信息
            T_PlayerMoney pm_entity = DAO<T_PlayerMoney>.GetInfoWithCondition("player_money",new object[]{"player_id",playerId});

            //获取玩家信息
            T_Player p_entity = DAO<T_Player>.GetInfoWithCondition("player",new object[]{"id",playerId});
            int playerLevel= p_entity.Level;
            // The lansq must stay below the player's level: a player at level 20 with a lansq at
            // level 20 is refused.
            if(playerLevel <= playerLansqLevel){
				result["ec"] = (int)error_code.PLAYER_LEVEL_NOT_ENOUGH;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
            }

			// Only props the player owns go into consumeMap; checkNumEnough then treats a missing
			// prop as not enough.
			Dictionary<string,T_PlayerConsumable> consumeMap = new Dictionary<string,T_PlayerConsumable>();
			foreach(string materialIDstr in paraMap.Keys){
				int materialID = int.Parse(materialIDstr);
				T_PlayerConsumable temPlayerConsumable = DAO<T_PlayerConsumable>.GetInfoWithCondition("player_consumable", new object[]{"player_id",playerId,"prop_id",materialID});
				if(temPlayerConsumable != null){
					consumeMap.Add(materialIDstr, temPlayerConsumable);
				}
			}

			//判断材料是否足够
			if(!checkNumEnough(paraMap,consumeMap)){
				result["ec"] = (int)error_code.LACK_OF_MATERIALS;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}

			List<LansquenetUpgrade> lansquenetUpList = DAO<LansquenetUpgrade>.GetAllInfos("lansquenetupgrade");
			//检查是否到达最高级
			if(lansquenetUpList.Count <= playerLansqLevel){
				result["ec"] = (int)error_code.LANSQ_LEVEL_MAX;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}

			List<LansquenetStarUpgrade> lansqStarUpList = DAO<LansquenetStarUpgrade>.GetAllInfos("lansquenetstarupgrade");
			LansquenetStarUpgrade starMax = null;
			// Picks the star row with the largest id as the top star.
			foreach(LansquenetStarUpgrade lsu in lansqStarUpList){
				if(starMax == null){
					starMax = lsu;
				}else if(starMax.id < lsu.id){
					starMax = lsu;
				}
			}

			//检查是否达到最大星级
			if (starMax.id < playerLasnqStar || starMax.need_lv_max < playerLansqLevel) {
				result["ec"] = (int)error_code.LANSQ_EXCEED_MAX_STAR;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}
			
			//检查是否需要解锁星级
			starMax = lansqStarUpList.Find(delegate(LansquenetStarUpgrade info){
				return info.id==playerLasnqStar;
			});

			// At or past the current star's level cap, the star must be raised first: with
			// need_lv_max 30, level 30 returns LANSQ_STAR_UNLOCK.
			if(starMax.id==playerLasnqStar && starMax.need_lv_max <= playerLansqLevel) {
				result["ec"] = (int)error_code.LANSQ_STAR_UNLOCK;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}
			

			//增加经验
			List<Props> propsList = DAO<Props>.GetAllInfos("Props");
			// Total exp is each prop's exp times its count; for example, 3 props of exp 100 plus 2
			// of exp 50 give 400.
			int addBaseExp = 0;
			foreach (KeyValuePair<string,string> keyPair in paraMap) {
				
				Props propTemp = propsList.Find(delegate(Props info){
					return info.id==int.Parse(keyPair.Key);
				});
				addBaseExp += propTemp.exp * int.Parse(keyPair.Value);
			}
			int addExp = addBaseExp;

			// lansquenetUpgrade writes the new level, exp, gold and diamonds onto ple and
			// pm_entity, and it returns 0.
			int UpCount = lansquenetUpgrade(ple,pm_entity,
			                                addExp,playerLevel,
			                                starMax.need_lv_max,lansquenetUpList,
			                                paraMap);
			//检查金钱是否足够
			if(pm_entity.Gold < 0) {
				result["ec"] = (int)error_code.GOLD_NOT_ENOUGH;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}

			if(pm_entity.Diamond < 0){
				result["ec"] = (int)error_code.DIAMOND_NOT_ENOUGH;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}


			result["ec"] = (int)error_code.SUCCESS;
			//放回前端一个Map用来同步
			JsonData upResult = getLansqUpgradeSyncMap(ple,pm_entity,consumeMap);
			List<T_PlayerAchivement> lstPlayerAchive = new List<T_PlayerAchivement>();
			ServiceUtil.Instance.updateAchivement(Constant.achieve_lans_level, ple.Level, 0, playerId, lstPlayerAchive);
			foreach(T_PlayerAchivement ach in lstPlayerAchive){
				ServiceUtil.Instance.addPlayerAchiveToSync(ach, upResult);
			}

			// Reports a custom event with the lansq id and its new level.
			kochavaManager.Instance.KochavaUseCustom("upgrade weapon",ple.Id+":"+ ple.Level);

			result["sync"] = upResult;
			DataManager.Instance.handleData(result, true, false, succ);
			return;
		}

		/// <summary>
		/// Lansq and money rows go to "update"; each consumable goes to "update" while its count is
		/// above zero and to "delete" once used up. The "delete" key appears only if that list has
		/// entries.
		/// </summary>
		private JsonData getLansqUpgradeSyncMap(T_PlayerLansq ple , T_PlayerMoney pme,Dictionary<string,T_PlayerConsumable> consumeMap){
			JsonData resultMap = new JsonData();
			JsonData updateList = new JsonData();
			JsonData deleteList = new JsonData();
			// 锁定武器信息更新数据
			JsonData ple_plusMap = new JsonData();
			ple_plusMap["tbl"] = Constant.tbl_player_lansq;
			ple_plusMap["data"] = ple.ToString();
			updateList.Add(ple_plusMap);

			JsonData pme_plusMap = new JsonData();
			pme_plusMap["tbl"] = Constant.tbl_player_money;
			pme_plusMap["data"] = pme.ToString();
			updateList.Add(pme_plusMap);
			
			// 玩家消耗品信息
			foreach(string id in consumeMap.Keys){
				T_PlayerConsumable pe = consumeMap[id];
				JsonData ple_plusMap2 = new JsonData();
				ple_plusMap2["tbl"] = Constant.tbl_player_consumable;
				ple_plusMap2["data"] = consumeMap[id].ToString();
				if(pe.Count > 0){
					updateList.Add(ple_plusMap2);
				}else{
					deleteList.Add(ple_plusMap2);
				}
			}

			resultMap["update"] = updateList;
			List<JsonData> lstDelete = JsonMapper.ToObject<List<JsonData>>(deleteList.ToJson());
			if(lstDelete != null && lstDelete.Count > 0)
			{
				resultMap["delete"] = deleteList;
			}
			return resultMap;
		}
		
		//材料是否足够
		private bool checkNumEnough(Dictionary<string,string> paraMap, Dictionary<string,T_PlayerConsumable> cosumeMap) {
			foreach(KeyValuePair<string,string> keyPair in paraMap) {
				int num = int.Parse(keyPair.Value);
				if (cosumeMap.ContainsKey(keyPair.Key)) {
					if (num < 0 || cosumeMap[keyPair.Key].Count < num) {
						return false;
					}
					cosumeMap[keyPair.Key].Count -= num;
				} else {
					return false;
				}
			}
			return true;
		}
		// 兰斯克升级计算
		private int lansquenetUpgrade(T_PlayerLansq pl_entity,
		                              T_PlayerMoney pm_e,
		                              int addExp,
		                              int player_level,
		                              int maxLv,
		                              List<LansquenetUpgrade> lansquenetUpList,
		                              Dictionary<string,string> paraMap) {
			
			int current_level = 0;
			int current_exp = 0; // 当前剩余经验
			int star = 0;
			current_level = pl_entity.Level;
			current_exp = pl_entity.Exp;
			star = pl_entity.Star;
			
			int current_gold = pm_e.Gold;
			int current_diamond = pm_e.Diamond;
			
			List<Props> pList = DAO<Props>.GetAllInfos("Props");
			
			// 计算本次升级基本数据
			LansquenetUpgrade pe = lansquenetUpList.Find(delegate(LansquenetUpgrade info){
				return info.id==current_level;
			});
			int base_exp = pe.exp;
			int base_gold = 0; // 本次消耗基础金币
			int base_diamond = pe.diamond;
			
			// 更新玩家信息
			current_exp = current_exp + addExp;
			int count = 0; // 循环计数
			//计算金币和钻石
			foreach (KeyValuePair<string,string> keyPair in paraMap) {
				Props props = pList.Find(delegate(Props info){
					return info.id==int.Parse(keyPair.Key);
				});
				base_gold += props.exp / Constant.goldFactor * int.Parse(keyPair.Value);
			}
			// Each pass spends the exp needed for the current level. Example: at level 5 with row
			// 5 exp 100, row 6 exp 150, row 7 exp 200 and 300 exp in hand, the passes leave 200
			// and then 50, ending at level 7 with 50 exp.
			while(current_exp >= base_exp){
				
				// 剩余经验
				current_exp = current_exp - base_exp;
				// 计算额外消耗
				count = count + 1;
				// 计算消耗
				if(current_level + count >= maxLv || current_level + count >= player_level) {
					current_exp = lansquenetUpList.Find(delegate(LansquenetUpgrade info){
						return info.id==current_level + count;
					}).exp-1;
					break;
				}
				pe = lansquenetUpList.Find(delegate(LansquenetUpgrade info){
					return info.id==current_level + count;
				});
				base_exp = pe.exp;
				base_diamond = base_diamond + pe.diamond;
			}
			
		
			// 更新玩家信息
			pl_entity.Level = current_level + count;
			pl_entity.Exp = current_exp;
			pm_e.Gold = current_gold - base_gold;
			pm_e.Diamond = current_diamond - base_diamond;
			
			return 0;
		}
	}
