/*
 * Credits diamonds for a store purchase. dBuy checks the player and finds the Recharge row whose
 * google_play column equals the product id. It takes that row's diamond amount, adds a
 * first-purchase bonus for certain products, and adds the total to the player's money record. The
 * changed record is returned through getDiamondInfoSyncMap and DataManager.Instance.handleData.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Ixvovik;
public class DBuyService
{
	public DBuyService ()
	{
	}
	private static DBuyService _instance = null;
	public static DBuyService Instance
	{
		get{
			
			if (_instance == null) {
				_instance = new DBuyService ();
			}
			
			return _instance;
		}
	}
	/// <summary>
	/// Reads "gp" (product id), "playerId" and "isFirstTime". Missing values return 10000, and
	/// non-numeric playerId or isFirstTime make Convert.ToInt32 throw.
	/// </summary>
	public void dBuy (Dictionary<string,string> requestParam, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
	{
		
		JsonData json = new JsonData ();
		string gp;
		requestParam.TryGetValue ("gp", out gp);

		string playerId;		
		requestParam.TryGetValue ("playerId", out playerId);

		string isFirstTime;		
		requestParam.TryGetValue ("isFirstTime", out isFirstTime);



		if (string.IsNullOrEmpty (gp) || string.IsNullOrEmpty (playerId) || string.IsNullOrEmpty (isFirstTime)) {
			json ["ec"] = 10000;
			DataManager.Instance.handleData (json, true, false, succ);
			return;
		}
		int playerid = System.Convert.ToInt32 (playerId);



		T_Player playerInfo = DAO<T_Player>.GetInfoWithCondition ("player", "id", playerid);
		if (playerInfo == null)
		{
			json ["ec"] = 2;
			DataManager.Instance.handleData (json, true, false, succ);
			return;
		}

		// Single quotes in gp are doubled so the value stays inside the SQL string literal. No
		// matching row returns 1101.
		Recharge googlePlay = DAO<Recharge>.GetInfoWithSql ("select * from Recharge where google_play = '" + gp.Replace ("'", "''") + "'");
		if (googlePlay == null)
		{
			json ["ec"] = 1101;
			DataManager.Instance.handleData (json, true, false, succ);
			return;
		}
		int diamond = googlePlay.diamond;
		int isFirst = System.Convert.ToInt32 (isFirstTime);

		// The bonus is half the base amount, truncated by the int cast, so a base of 75 gives 75 +
		// 37 = 112. It applies only when isFirstTime is 1 and isDiscountProduct accepts gp.
		if(isFirst == 1 && isDiscountProduct(gp))
		{
			diamond += (int)(diamond*0.5);

		}

		T_PlayerMoney pme = DAO<T_PlayerMoney>.GetInfoWithCondition (Constant.tbl_player_money, "player_id", playerId);
		if (pme == null)
		{
			json ["ec"] = 2;
			DataManager.Instance.handleData (json, true, false, succ);
			return;
		}
		pme.Diamond = pme.Diamond + diamond;


		json ["ec"] = 0;

		JsonData resultDataNode = new JsonData ();
		
		JsonData syncMap = new JsonData ();
		
		syncMap = getDiamondInfoSyncMap (pme);
		
		json ["sync"] = syncMap;
		
		DataManager.Instance.handleData (json, true, false, succ);

    }
	/// <summary>
	/// Wraps the money record as one entry under "update".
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

	/// <summary>
	/// Matches exactly three product ids by ordinal equality; any other string, including one
	/// differing only in case, returns false.
	/// </summary>
	private bool isDiscountProduct(string id){
		if (id == "com.zenvazo_5" || id == "com.zenvazo_6" || id == "com.zenvazo_7") {
				return true;
		}
		return false;
	}
	
}
