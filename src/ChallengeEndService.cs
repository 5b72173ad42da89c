/*
 * Settles a finished challenge run for a player. It checks the request, makes sure the player
 * holds enough of each consumable listed in "props", and updates the challenge record with the
 * latest and best score and index. On a win it rolls loot from the packages of the level row, adds
 * gold, grants items through ServiceUtil.addItem into shared per-type maps, takes away the
 * consumed props, and fills "data" with the next challenge's parameters. After either outcome, the
 * item maps become the sync payload and the score, index, achieve_headshot and achieve_kill_enemy
 * counters are updated. The result goes out through DataManager.handleData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvovik;
using LitJson;
using UnityEngine;

	public class ChallengeEndService
	{
		public ChallengeEndService()
		{
		}
		
		private static ChallengeEndService _instance =null;
		
		public static ChallengeEndService Instance
		{
			get
			{
				if (_instance==null)
				{
					_instance = new ChallengeEndService();
				}
				return _instance;
			}
		}
		
		public void challengeEnd(Dictionary<string,string> requestParam, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null){
			
			JsonData retData = new JsonData();
			
			// Absent keys default to "0", so only a key that is present with an empty value fails
			// the check below.
			string pid =requestParam.ContainsKey("pid")? requestParam["pid"] : "0";
			string id = requestParam.ContainsKey("id")? requestParam["id"] : "0";
			string level = requestParam.ContainsKey("level")? requestParam["level"] : "0";
			string index = requestParam.ContainsKey("index")? requestParam["index"] : "0";
			string win = requestParam.ContainsKey("win")? requestParam["win"] : "0";
			string time = requestParam.ContainsKey("time")? requestParam["time"] : "0";            			
			string score = requestParam.ContainsKey("score")? requestParam["score"] : "0";
			string kills = requestParam.ContainsKey("kills")? requestParam["kills"] : "0";
			string hs = requestParam.ContainsKey("hs")? requestParam["hs"] : "0";
			
			string props = requestParam.ContainsKey("props")?requestParam["props"]:string.Empty;			
			string consume = requestParam.ContainsKey("consume")?requestParam["consume"]:string.Empty;			

			if(ToolUtil.isEmpty(pid) || ToolUtil.isEmpty(id) || ToolUtil.isEmpty(level) || ToolUtil.isEmpty(score) || ToolUtil.isEmpty(kills) || ToolUtil.isEmpty(hs) || ToolUtil.isEmpty(win)){
				retData["ec"] = 10000;
				DataManager.Instance.handleData(retData,true,false,succ);
				return ;
			}
			
			// int.Parse throws on any non-numeric value that got past the emptiness check.
			int intPid = int.Parse(pid);
			int intId = int.Parse(id);
			int intLevel = int.Parse(level);
			int win1 = int.Parse(win);
			int intScore = int.Parse(score);
			int intKills = int.Parse(kills);
			int intHs = int.Parse(hs);
			
			T_Player player = DAO<T_Player>.GetInfoWithCondition("player" ,new object[] { "id", intPid });
			if (player == null)
			{
	            retData["ec"] = 2;
				DataManager.Instance.handleData(retData,true,false,succ);
		        return ;
			}
			
			// The challenge row is looked up by the challenge id; its gold field is the fixed
			// reward added on a win.
			Challenge challenge = DAO<Challenge>.GetById(intId);
			if(challenge == null){
				retData["ec"] = 10000;
				DataManager.Instance.handleData(retData,true,false,succ);
				return ;
			}
			
			//校验道具是否足够
			Dictionary<string,string> consumeMap = new Dictionary<string, string>();
			List<string> ids = new List<string>();
			if(!ToolUtil.isEmpty(props)){
				// Only the part of each value before the first '|' is read, as the count to
				// consume. Entries with a count of 0 or less, or with a non-numeric prop id, are
				// dropped, so ids holds only numeric keys for the SQL IN list.
				Dictionary<string,string> propsMap = ToolUtil.SplitByEquals(props);
				foreach(var propid in propsMap.Keys){
					string value = propsMap[propid];
					string[] valueArr = value.Split('|');
					int numericPropId;
					if(int.Parse(valueArr[0]) > 0 && int.TryParse(propid, out numericPropId)){
						consumeMap.Add(propid,valueArr[0]);
					    ids.Add(propid);	
					}	
				}
			
				if(consumeMap.Count > 0){
					Dictionary<string,T_PlayerConsumable> consumableMap = new Dictionary<string,T_PlayerConsumable>();
					List<T_PlayerConsumable> consumables =  DAO<T_PlayerConsumable>.GetInfosWithSql("select * from player_consumable where player_id="+intPid+" and prop_id in ("+string.Join(",",ids.ToArray())+")");
				  	foreach(T_PlayerConsumable pc in consumables){
					  consumableMap.Add(pc.Prop_id.ToString(),pc);
					}
					//如果道具不够的话，返回道具数量不足的错误码
					if(!ServiceUtil.Instance.checkNumEnough(consumeMap,consumableMap)){
						retData["ec"] = 702;
						DataManager.Instance.handleData(retData,true,false,succ);                                         
						return ;
					}				
				}
			}
									
			// A player with no challenge row gets a fresh record with every counter at 0.
			T_PlayerChallenge playerChallenge = DAO<T_PlayerChallenge>.GetInfoWithCondition("player_challenge",new object[] { "player_id", intPid });
			int isNew = 0;
			if (playerChallenge == null){
				isNew = 1;
				playerChallenge = new T_PlayerChallenge();
	            playerChallenge.playerId = intPid;  
	            playerChallenge.lastestIndex = 0;
	            playerChallenge.maxIndex = 0;
	            playerChallenge.lastestScore = 0;
	            playerChallenge.maxScore = 0;
	            playerChallenge.updateTime = ToolUtil.getTimeNow();
				
				playerChallenge.day = 0;
				playerChallenge.gold = 0;
				playerChallenge.clgGold = 0;
				playerChallenge.week = 0;
				playerChallenge.weekIndex = 0;
				playerChallenge.weekScore = 0;
			}
			
			playerChallenge.lastestScore = intScore;
			
			//判断总积分是否大于上次的积分
			playerChallenge.updateTime = ToolUtil.getTimeNow();
			// maxScore and maxIndex only ever rise, while lastestScore always takes the submitted
			// score.
			if(intScore > playerChallenge.maxScore){
				playerChallenge.maxScore = intScore;
			
			}
		
			//判断第几关是否大于上次的第几关
			if(intId > playerChallenge.maxIndex){
				playerChallenge.maxIndex = intId;
			
			}	
				
			JsonData awardsArr = new JsonData();
			JsonData syncMap = new JsonData();
			JsonData data = new JsonData();
			Dictionary<string ,T_PlayerConsumable> consumableMap1 = new Dictionary<string, T_PlayerConsumable>();
			Dictionary<string ,T_PlayerMaterial> materialMap = new Dictionary<string, T_PlayerMaterial>();
			Dictionary<string ,T_PlayerFragment> fragmentMap = new Dictionary<string, T_PlayerFragment>();
			Dictionary<string ,T_PlayerWeapon> weaponMap = new Dictionary<string, T_PlayerWeapon>();
			Dictionary<string ,bool> attrSet = new Dictionary<string, bool>();
			Dictionary<string, T_PlayerSkill> playerSkillMap = new Dictionary<string, T_PlayerSkill>();
			Dictionary<string, T_PlayerDecoration> playerDecorationMap = new Dictionary<string, T_PlayerDecoration>();
			Dictionary<string, T_PlayerLansq> playerLansqMap = new Dictionary<string, T_PlayerLansq>();
			Dictionary<string, T_PlayerLansqForce> playerLansqForceMap = new Dictionary<string, T_PlayerLansqForce>();
			T_PlayerMoney playerMoney = DAO<T_PlayerMoney>.GetInfoWithCondition("player_money",new object[]{"player_id",intPid});
			if (win1 == 1){
			//如果通关
				playerChallenge.lastestIndex = intId;
                // Packages come from the ChallengeLevel row for the submitted level, not the
                // challenge id. Each loot entry gets a random count between its min and max
                // through ToolUtil.getRateInRange. The entry is kept both as an addItem triple and
                // as a JSON entry for the response.
                List<int> pkgList = getPkgList(intLevel);
                List<LootItem> lootitems = ServiceUtil.Instance.getpkgLootitem(pkgList);
				JsonData allRandomBox = new JsonData();
				List<int[]> items = new List<int[]>();
				JsonData fickArr = new JsonData();
			
				for(int i=0;i<lootitems.Count;i++){
					LootItem loot = lootitems[i];
					int count = 0;
					count = ToolUtil.getRateInRange(loot.min,loot.max);
					int[] ele = new int[3]; 
					ele[0] = loot.item_id;
					ele[1] = count;
					ele[2] = loot.item_rev_id;
					items.Add(ele);
					
					JsonData fickJson = new JsonData();
					fickJson["id"] = loot.item_id;
					fickJson["count"] = count;
					fickJson["rev"] = loot.item_rev_id;
					fickArr.Add(fickJson);
				}
		
				// allRandomBox is an array that holds one array of all the rolled entries.
				allRandomBox.Add(fickArr);
				
				int agold = 0;
				// Extra gold is paid only when the level is a multiple of 4. Example: with id 3,
				// 10 kills and 4 hs it is (int)(3 * (50 + 12) * 0.8) = (int)148.8 = 148.
				if(intLevel %4 ==0){
					agold = (int)(intId * (intKills*5+intHs*3)*0.8f);
				}
				
				// Gold is added straight to playerMoney, and the addGold flag is then put in
				// attrSet, which getItemInfoSyncMap receives.
				playerMoney.Gold = playerMoney.Gold + challenge.gold + agold;
			
				foreach(int[] planArr in items){
					ServiceUtil.Instance.addItem(player,playerMoney, consumableMap1, materialMap, fragmentMap, weaponMap, planArr, intPid, attrSet, playerSkillMap, playerDecorationMap, playerLansqMap, playerLansqForceMap);
				}
			
				if(!attrSet.ContainsKey(Constant.addGold)){
					attrSet.Add(Constant.addGold,true);
				}
			
				//消耗道具
				if(consumeMap != null && consumeMap.Count > 0){
					
					//查找一下还没有取的道具。
					List<string> allList = new List<string>();
					// consumableMap1 may already hold props that addItem loaded while granting
					// loot. Only the missing ids are queried, because Dictionary.Add throws on a
					// key that is already present, and the deduction then works on the objects
					// already in the map.
					foreach(var pId in ids){
						if(!consumableMap1.ContainsKey(pId)){
							allList.Add(pId);	
						}	
					}
					List<T_PlayerConsumable> consumables = allList.Count > 0 ? DAO<T_PlayerConsumable>.GetInfosWithSql("select * from player_consumable where player_id="+intPid+" and prop_id in("+string.Join(",",allList.ToArray())+")") : new List<T_PlayerConsumable>();
				  	foreach(T_PlayerConsumable pc in consumables){
					  consumableMap1.Add(pc.Prop_id.ToString(),pc);
					}
					
					// Consumed props are taken away only in the win branch; a loss leaves them
					// untouched even though they were checked above.
					ServiceUtil.Instance.minusConsumabe(consumeMap,consumableMap1);		
				}
				
				Dictionary<string,int> parmMap = new Dictionary<string,int>();
				// Fills the map with the parameters of the next challenge (intId + 1); if no such
				// challenge exists, parmMap stays empty. The "gold" key it sets is overwritten
				// just below with the current challenge's gold.
				ChallengeStartService.Instance.getChallengeLeve(intId+1, parmMap);
				
				foreach(string key in parmMap.Keys)
				{
					data[key] = parmMap[key];
				}
				data["gold"] = challenge.gold;
								
				// The rolled boxes are round-tripped through JSON into List<List<AwardData>>. When
				// that gives an object the array is sent as it is; otherwise it is wrapped in one
				// more array.
				List<List<AwardData>> awardDatas = JsonMapper.ToObject< List<List<AwardData>> >(allRandomBox.ToJson());
				if(awardDatas != null){
					data["awards"] = allRandomBox;
				}else{
					data["awards"] = new JsonData();
					data["awards"].Add(allRandomBox);
				}
				data["agold"] = agold;
				data["agrade"] = 0;			
				data["chlg_gold"] = 0;			
				data["token"] = string.Empty;
	        }
			else{
	            // A loss sets the latest index to one below the submitted id.
	            playerChallenge.lastestIndex = intId - 1;//之前是失败了
			}
			
			List<T_PlayerAchivement> extraAchives= new List<T_PlayerAchivement>();

			if(win1 == 1 && intId == 1){
				if(!attrSet.ContainsKey(Constant.addGold)){
					attrSet.Add(Constant.addGold,true);
				}
			}
			
			retData["ec"] = 0;
			retData["data"] = data;
			
			// The sync payload is built from the maps before the achievement updates run. Those
			// updates, and the challenge record, then append their entries to it.
			syncMap = ServiceUtil.Instance.getItemInfoSyncMap(player, playerMoney, consumableMap1, materialMap, fragmentMap, weaponMap, playerSkillMap, playerDecorationMap, playerLansqMap, playerLansqForceMap, attrSet);
			
			// The score, challenge id, hs and kills each feed their own achievement counter
			// whether the run was won or lost, and changed records collect in extraAchives.
			ServiceUtil.Instance.updateAchivement(Constant.achieve_challenge_score,intScore,0,intPid,extraAchives);
			ServiceUtil.Instance.updateAchivement(Constant.achieve_to_challenge_level,intId,0,intPid,extraAchives);
			ServiceUtil.Instance.updateAchivement(Constant.achieve_headshot,intHs,0,intPid,extraAchives);
			ServiceUtil.Instance.updateAchivement(Constant.achieve_kill_enemy,intKills,0,intPid,extraAchives);
			ServiceUtil.Instance.updateItemRelatedAchive(weaponMap,playerSkillMap,playerDecorationMap,playerLansqMap, intPid,extraAchives);
			
			foreach(T_PlayerAchivement pa in extraAchives){
				ServiceUtil.Instance.addPlayerAchiveToSync(pa,syncMap);
			}
			

			
			ServiceUtil.Instance.addChallengeModletoSyncMap(playerChallenge,syncMap);		
			
			retData["sync"] = syncMap;
			
			DataManager.Instance.handleData(retData,true,false,succ);
	    }
		
		//获取包裹信息
	    List<int> getPkgList(int id){
        List<int> list = new List<int>();
        ChallengeLevel cb = DAO<ChallengeLevel>.GetById(id);
        if (cb != null)
        {
            if (cb.pkg1 > 0)
            {
                list.Add(cb.pkg1);
            }
            if (cb.pkg2 > 0)
            {
                list.Add(cb.pkg2);
            }
            if (cb.pkg3 > 0)
            {
                list.Add(cb.pkg3);
            }
            if (cb.pkg4 > 0)
            {
                list.Add(cb.pkg4);
            }
            if (cb.pkg5 > 0)
            {
                list.Add(cb.pkg5);
            }
            if (cb.pkg6 > 0)
            {
                list.Add(cb.pkg6);
            }
        }
        return list;
    }	
}
