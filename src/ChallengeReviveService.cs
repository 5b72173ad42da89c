/*
 * Charges diamonds for a revive during a challenge. The requested revive number num must not
 * exceed the chlg_reborn limit in the player's VipLevel row, and it must have a RevivalNeeds row
 * that gives its price. That price is then taken from the player's diamonds, and the changed money
 * record is returned as a sync update through DataManager.handleData.
 */
using System;
using System.Collections.Generic;

using LitJson;  
using Ixvovik;
 	public class ChallengeReviveService
	{
		public ChallengeReviveService()
		{
		}

		private static ChallengeReviveService _instance =null;

		public static ChallengeReviveService Instance
		{
			get
			{
				if (_instance==null)
				{
					_instance = new ChallengeReviveService();
				}
				return _instance;
			}
		}

		public void chanllengeRivive(Dictionary<string,string> requestParam, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
     	{
  
			JsonData retData = new JsonData();
			string pid;  
			requestParam.TryGetValue("pid", out pid);
         	string num;
         	requestParam.TryGetValue("num", out num);
            if (string.IsNullOrEmpty(pid) || string.IsNullOrEmpty(num)) {
				retData["ec"] = 10000;
				DataManager.Instance.handleData(retData,true,false,succ);
	            return;	
	        }
			// Convert.ToInt32 throws on a non-numeric pid or num.
			int id = System.Convert.ToInt32(pid); 
	
	        // 玩家信息
	        T_Player player = DAO<T_Player>.GetInfoWithCondition("player", new object[]{"id", id});
	        if (player == null) {
	            retData["ec"] = 2;
				DataManager.Instance.handleData(retData,true,false,succ);
	            return;
	        }
	        // 上限
	        int times = System.Convert.ToInt32(num);
	        int vipId = player.Vip;
	        // vip
	        VipLevel vip = DAO<VipLevel>.GetInfoWithCondition("VipLevel",new object[]{"id",vipId});
	        int timesLimit = vip.chlg_reborn;
	        // Example: with chlg_reborn 3, num 3 is allowed and num 4 returns 1103; a missing
	        // price row returns the same code.
	        if (times > timesLimit) {
	            retData["ec"] = 1103;
				DataManager.Instance.handleData(retData,true,false,succ);
	            return;
	        }
	        RevivalNeeds rn = DAO<RevivalNeeds>.GetInfoWithCondition("RevivalNeeds",new object[]{"times",times});
	        if (rn == null) {
				retData["ec"] = 1103;  
				DataManager.Instance.handleData(retData,true,false,succ);
	            return;
	        }
	        int costVal = rn.price;

	        // 钱足够了吗
	        T_PlayerMoney money = DAO<T_PlayerMoney>.GetInfoWithCondition("player_money",new object[]{"player_id",id});
	        // The price must not exceed the diamonds held; an equal amount is allowed and leaves
	        // 0.
	        if (costVal > money.Diamond) {
	            retData["ec"] = 105; 
				DataManager.Instance.handleData(retData,true,false,succ);
	            return;
	        }

	        money.Diamond = money.Diamond - costVal;
	        retData["ec"] = 0;

			JsonData syncMap = new JsonData();
			JsonData updateArr = new JsonData();
			JsonData subData = new JsonData();
			subData["tbl"] = Constant.tbl_player_money;
			// The ToString form of the money record is the row data sent in the player_money
			// update entry.
			subData["data"] = money.ToString();
			updateArr.Add(subData);
			syncMap["update"] = updateArr;
			retData["sync"] = syncMap;
			DataManager.Instance.handleData(retData,true,false,succ);
    	}
	}
