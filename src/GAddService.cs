/*
 * Grants a player 5 diamonds, counts one view-ads step toward the matching achievement, and
 * returns the new money row plus any changed achievement rows as a sync map through
 * DataManager.handleData. Both the player row and the money row must exist; otherwise
 * PLAYER_NOT_EXIST is returned.
 */
using System;
using LitJson;
using System.Collections.Generic;
using Ixvovik;
using Protocol;
	public class GAddService
	{
		public GAddService(){}

		private static GAddService _instance = null;
		public static GAddService Instance
		{
			get
			{
				if(_instance == null){
					_instance = new GAddService();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Only "playerId" is read; fail and sysFail are accepted but not called here, since every
		/// outcome goes through succ with an error code.
		/// </summary>
		public void gAdd(Dictionary<string,string> requestParam,Action<JsonData> succ,Action<int> fail =null,Action<int> sysFail = null){
			JsonData result = new JsonData ();
			string pid;
			requestParam.TryGetValue("playerId", out pid);
			if(string.IsNullOrEmpty(pid)){
				result["ec"] = (int)error_code.ILLEGAL_PARAMETERS;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}
			int playerId = Convert.ToInt32(pid);
			// 获得玩家信息
			T_Player pe = DAO<T_Player>.GetInfoWithCondition("player",new object[]{"id",playerId});

			if(pe == null){
				result["ec"] = (int)error_code.PLAYER_NOT_EXIST;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}

			T_PlayerMoney pme = DAO<T_PlayerMoney>.GetInfoWithCondition(Constant.tbl_player_money,new object[]{"player_id",pid});
			if(pme == null){
				result["ec"] = (int)error_code.PLAYER_NOT_EXIST;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}
			
			// The reward is a fixed 5 diamonds per call.
			pme.Diamond = pme.Diamond + 5;

			result["ec"] = (int)error_code.SUCCESS;
			JsonData returnMap = new JsonData();
			JsonData syncMap = new JsonData();
			// syncMap starts with only the money update; achievement rows changed by
			// updateAchivement are then added to the same map.
			syncMap = getDiamondInfoSyncMap(pme);

			List<T_PlayerAchivement> lstPlayerAchive = new List<T_PlayerAchivement>();
			ServiceUtil.Instance.updateAchivement(Constant.achieve_view_ads, 1, 0, playerId, lstPlayerAchive);
			foreach(T_PlayerAchivement ach in lstPlayerAchive){
				ServiceUtil.Instance.addPlayerAchiveToSync(ach, syncMap);
			}
			result["sync"] = syncMap;
			DataManager.Instance.handleData(result, true, false, succ);
			return;
		}

		/// <summary>
		/// Wraps one money row as an "update" list holding a single entry with "tbl" and "data".
		/// </summary>
		public JsonData getDiamondInfoSyncMap(T_PlayerMoney pme){
			JsonData result = new JsonData();
			JsonData updateArray = new JsonData();
			// 金币，订金更新数据
			JsonData moneyMap = new JsonData();
			moneyMap["tbl"] = Constant.tbl_player_money;
			moneyMap["data"] = pme.ToString();
			updateArray.Add(moneyMap);
			result["update"] = updateArray;
			return result;
		}

		private bool isDiscountProduct(string id){
			if(id == "com.zenvazo_5" || id == "com.zenvazo_6" || id == "com.zenvazo_7"){
				return true;
			}
			return false;
		}
	}
