/*
 * Starts a challenge run. It checks that the player exists and has at least
 * Constant.playerMinLevelChallenge levels, then charges a gold entry fee that grows with the
 * square of the player level. It returns the money update as sync data along with the parameters
 * of challenge 1. getChallengeLeve is also called by ChallengeEndService for the next challenge;
 * it reads a Challenge row and rolls its level through getRateLevel, which picks one of up to
 * seven weighted level slots.
 */
using System;
using System.Collections.Generic;

using LitJson;  
using Ixvovik;

using System.Linq;
using UnityEngine;

 	public class ChallengeStartService
	{
		public ChallengeStartService()
		{
		}

		private static ChallengeStartService _instance =null;

		public static ChallengeStartService Instance
		{
			get
			{
				if (_instance==null)
				{
					_instance = new ChallengeStartService();
				}
				return _instance;
			}
		}

		public void challengeStart(Dictionary<string,string> requestParam, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
     	{
			
			JsonData retData = new JsonData();
			string pid ;
         	requestParam.TryGetValue("pid", out pid);
			if (string.IsNullOrEmpty(pid)) {
				retData["ec"] = 10000;
				DataManager.Instance.handleData(retData,true,false,succ);
	            return;	
	        }
			int id = System.Convert.ToInt32(pid);
					 
			//玩家信息
			T_Player player = DAO<T_Player>.GetInfoWithCondition("player", new object[]{"id", id});
			if (player == null) {
				retData["ec"] = 2;
				DataManager.Instance.handleData(retData,true,false,succ);
	            return;
	        }
			
			if(Constant.playerMinLevelChallenge > player.level){
				retData["ec"] = 502;
				DataManager.Instance.handleData(retData,true,false,succ);
	            return;
			}
			// Example: level 10 costs 500 + 5 * 10 * 10 = 1000 gold, and level 20 costs 2500.
			int needGold = 500 + 5 * player.level * player.level;

			T_PlayerMoney money = DAO<T_PlayerMoney>.GetInfoWithCondition("player_money",new object[]{"player_id",pid});
			if(money.Gold < needGold){
				retData["ec"] = 104;
				DataManager.Instance.handleData(retData,true,false,succ);
	            return;
			}
			// Gold is taken only after the check, so a shortfall returns 104 with money unchanged.
			money.Gold = money.Gold - needGold;

			JsonData syncMap = new JsonData();
			JsonData updateArr = new JsonData();
			JsonData subData = new JsonData();
			subData["tbl"] = Constant.tbl_player_money;
			subData["data"] = money.ToString();
			updateArr.Add(subData);
			syncMap["update"] = updateArr;
			retData["sync"] = syncMap;
			
			Dictionary<string , int> parmMap = new Dictionary<string, int>();
			// 返回1关卡数据	
			getChallengeLeve(1,parmMap);
			
			JsonData data = new JsonData();
	        foreach (string entry in parmMap.Keys)
	        {
	            data[entry] = parmMap[entry];
	        }

			// The response always carries an empty awards box and zeroed agrade, agold and
			// chlg_gold, the same keys challengeEnd fills on a win.
			JsonData awardsArr = new JsonData();
			data["awards"] = new JsonData();
			data["awards"].Add(awardsArr);
			data["agrade"] = 0;
			data["agold"] = 0;
			data["chlg_gold"] = 0;
			data["token"] = string.Empty;

			retData["data"] = data;
			retData["ec"] = 0;
			retData["em"] = string.Empty;
			
			DataManager.Instance.handleData(retData,true,false,succ);
    	}

		/// <summary>
		/// Adds level, special, id, gold, grade and alevel for the given challenge id; a missing
		/// challenge leaves the map untouched. parmMap must not already hold these keys, because
		/// Dictionary.Add throws on duplicates.
		/// </summary>
		public void getChallengeLeve(int id, Dictionary<string,int> parmMap){
			
			Challenge ce = DAO<Challenge>.GetById(id);
			if (ce == null)
	        {
	            return;
	        }
			
			Dictionary<string,int> hitLevel = getRateLevel(ce);			
			
			parmMap.Add("level",hitLevel["level"]);
			parmMap.Add("special",hitLevel["special"]);
			parmMap.Add("id",ce.id);
			parmMap.Add("gold",ce.gold);			
			parmMap.Add("grade",ce.grade);
			
			// Rounds id up to the next multiple of 4: id 5 gives (5 + 3) / 4 * 4 = 8, and id 8
			// stays 8. alevel is the rolled level of that challenge; when that challenge is the
			// current one, the level already rolled is reused instead of rolling again.
			int maxLevelId = (id + 4 - 1) / 4 * 4;			
			if(maxLevelId.Equals(id)){
				parmMap.Add("alevel",parmMap["level"]);
			}else{
				ce = DAO<Challenge>.GetById(maxLevelId);	
				parmMap.Add("alevel",getRateLevel(ce)["level"]);			
			}
			
		}
		
		/// <summary>
		/// Only slots with both a positive level and a positive chance take part. Level, special
		/// and chance are added at the same position, so one index picks a matching pair. A single
		/// slot is taken directly; otherwise ToolUtil.hitRate gets the chances as strings and
		/// returns the chosen index. A null challenge gives an empty map.
		/// </summary>
		private Dictionary<string,int> getRateLevel(Challenge ce){
			Dictionary<string,int> map = new Dictionary<string,int>();
            if (ce == null)
            {
                return map;
            }
			int level = 0;
			int special = 0;
            List<string> rateList = new List<string>();
            List<int> levelList = new List<int>();
			List<int> specialList = new List<int>();
			
			if (ce.level_1 > 0 && ce.chance_1 > 0)
            {
                levelList.Add(ce.level_1);
				specialList.Add(ce.special_1);
                rateList.Add(ce.chance_1.ToString());
            }
            if (ce.level_2 > 0 && ce.chance_2 > 0)
            { levelList.Add(ce.level_2); specialList.Add(ce.special_2); rateList.Add(ce.chance_2.ToString()); }
            if (ce.level_3 > 0 && ce.chance_3 > 0)
            { levelList.Add(ce.level_3);specialList.Add(ce.special_3); rateList.Add(ce.chance_3.ToString()); }
            if (ce.level_4 > 0 && ce.chance_4 > 0)
            { levelList.Add(ce.level_4);specialList.Add(ce.special_4); rateList.Add(ce.chance_4.ToString()); }
            if (ce.level_5 > 0 && ce.chance_5 > 0)
            { levelList.Add(ce.level_5);specialList.Add(ce.special_5); rateList.Add(ce.chance_5.ToString()); }
            if (ce.level_6 > 0 && ce.chance_6 > 0)
            { levelList.Add(ce.level_6);specialList.Add(ce.special_6); rateList.Add(ce.chance_6.ToString()); }
            if (ce.level_7 > 0 && ce.chance_7 > 0)
            { levelList.Add(ce.level_7);specialList.Add(ce.special_7); rateList.Add(ce.chance_7.ToString()); }

            if (levelList.Count == 1)
            {
                level = levelList[0];
				special = specialList[0];
			}
            else
            {            
                string[] levels = rateList.ToArray();                
                int randomIndex = ToolUtil.hitRate(levels);
                level = levelList[randomIndex];
				special = specialList[randomIndex];
            }                        		
			
			map.Add("level",level);
			map.Add("special",special);
			return map;
		}

	}
