/*
 * Exchanges diamonds for gold at the rates in GoldBuy row 1 and returns the new money row and the
 * amount of gold received. Success and refusal both go through DataManager.handleData with an
 * error code.
 */
using System;
using LitJson;
using System.Collections.Generic;
using Ixvovik;
using Protocol;
	public class GoldBuyService
	{
		public GoldBuyService(){}

		private static GoldBuyService _instance = null;
		public static GoldBuyService Instance
		{
			get
			{
				if(_instance == null){
					_instance = new GoldBuyService();
				}
				return _instance;
			}
		}
	
		public void GoldBuy(Dictionary<string,string> requestParam,Action<JsonData> succ,Action<int> fail =null,Action<int> sysFail = null){
			JsonData result = new JsonData ();
			string time;
            string pid;
            requestParam.TryGetValue("t", out time);
			requestParam.TryGetValue("pid", out pid);
			// "t" and "pid" must both be present. Only a t of 0 makes a purchase; any other value
			// returns SUCCESS with empty data and an empty update list.
			if (string.IsNullOrEmpty (time) || string.IsNullOrEmpty(pid)) {
				result ["ec"] = (int)error_code.ILLEGAL_PARAMETERS;
				DataManager.Instance.handleData (result, true, false, succ);
				return;
			}
			JsonData dropList = new JsonData ();
			JsonData data = new JsonData ();
			int timesOfLastSee = Convert.ToInt32 (time);
			if(timesOfLastSee == 0){
				GoldBuy gb = DAO<GoldBuy>.GetInfoWithCondition ("GoldBuy", new object[]{ "id", 1 });
				int diamondCost = gb.diamond;
				int goldGet = gb.gold;
				T_PlayerMoney p_money = DAO<T_PlayerMoney>.GetInfoWithCondition("player_money",new object[]{"player_id",pid});

				// The whole diamond cost must be covered; if it is not, nothing changes.
				if(p_money.Diamond < diamondCost){
					result ["ec"] = (int)error_code.DIAMOND_NOT_ENOUGH;
					DataManager.Instance.handleData (result, true, false, succ);
					return;
				}
				p_money.Diamond = p_money.Diamond - diamondCost;
				p_money.Gold = p_money.Gold + goldGet;
				JsonData temp = new JsonData ();
				temp["tbl"] = Constant.tbl_player_money;
				temp["data"] = p_money.ToString();
				dropList.Add(temp);
				// data holds one entry with the gold gained and a fixed crit of 1.
				JsonData d = new JsonData ();
				d ["count"] = goldGet;
				d ["crit"] = 1;
				data.Add (d);
			}
			result ["ec"] = (int)error_code.SUCCESS;
			JsonData resultMap = new JsonData ();
			resultMap["update"] = dropList;
			result ["data"] = (JsonData)data;
			result ["sync"] = resultMap;
			DataManager.Instance.handleData(result, true, false, succ);
			return;
		}
	}
