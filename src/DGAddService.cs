/*
 * Grants gold to a player after an ad was watched. gAdd requires seeAd to be 1 and checks that
 * both the player and the player's money record exist. It then calls addGold on that record and
 * returns it as a sync update through getDiamondInfoSyncMap and DataManager.Instance.handleData.
 */
using System;

using System.Collections.Generic;

using LitJson;


using Ixvovik;



public class DGAddService

{

	public DGAddService () {

	}

	private static DGAddService _instance = null;

	public static DGAddService Instance

	{

		get{

			

			if (_instance == null) {

				_instance = new DGAddService ();

			}

			

			return _instance;

		}

	}



	/// <summary>
	/// Reads "playerId", "gold" and "seeAd"; missing values return 10000. Non-numeric values make
	/// Convert.ToInt32 throw.
	/// </summary>
	public void gAdd (Dictionary<string,string> requestParam, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null) {

		

		JsonData json = new JsonData ();

		string playerId;

		requestParam.TryGetValue ("playerId", out playerId);

		string gold;

		requestParam.TryGetValue ("gold", out gold);

		string seeAd;

		requestParam.TryGetValue ("seeAd", out seeAd);



		if (string.IsNullOrEmpty (playerId) || string.IsNullOrEmpty (gold) || string.IsNullOrEmpty (seeAd)) {

			json ["ec"] = 10000;

			DataManager.Instance.handleData (json, true, false, succ);

			return;

		}

		int totalGold = System.Convert.ToInt32 (gold);
		int isSeeAd = System.Convert.ToInt32 (seeAd);

		// Any seeAd other than 1, such as 0 or 2, returns 10000 before any record is loaded.
		if (isSeeAd != 1) {

			json ["ec"] = 10000;

			DataManager.Instance.handleData (json, true, false, succ);

			return;

		}

		int playerid = System.Convert.ToInt32 (playerId);

		T_Player playerInfo = DAO<T_Player>.GetInfoWithCondition ("player", "id", playerid);

		if (playerInfo == null) {
		
			json ["ec"] = 2;
		
			DataManager.Instance.handleData (json, true, false, succ);
		
			return;
		
		}

		// The money row is looked up with the raw playerId string, while the player row uses the
		// parsed int.
		T_PlayerMoney pme = DAO<T_PlayerMoney>.GetInfoWithCondition (Constant.tbl_player_money, "player_id", playerId);

		if (pme == null) {

			json ["ec"] = 2;

			DataManager.Instance.handleData (json, true, false, succ);

			return;

		}

		
		pme.addGold(totalGold);

		
		json ["ec"] = 0;

		JsonData resultDataNode = new JsonData ();

		JsonData syncMap = new JsonData ();

		syncMap = getDiamondInfoSyncMap (pme);

		json ["sync"] = syncMap;

		DataManager.Instance.handleData (json, true, false, succ);
	}

	/// <summary>
	/// Despite its name, it carries the whole money record, gold included, as one entry under
	/// "update".
	/// </summary>
	public JsonData getDiamondInfoSyncMap(T_PlayerMoney pme)

	{

		JsonData FinalNode = new JsonData();

		

		JsonData updateNode = new JsonData();

		

		JsonData attrMoneyNode = new JsonData();

		

		attrMoneyNode["tbl"] = Constant.tbl_player_money;

		

		attrMoneyNode["data"] = pme.ToString();

		

		updateNode.Add(attrMoneyNode);

		

		FinalNode["update"] = updateNode;

		

		return FinalNode;

	}



	private bool isDiscountProduct(string id){

		if (id == "com.zenvazo_5" || id == "com.zenvazo_6" || id == "com.zenvazo_7") {

			return true;

		}

		return false;

	}
}
