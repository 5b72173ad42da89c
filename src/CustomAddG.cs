/*
 * Adds an amount to a player's gold or diamond balance and returns the changed money record for
 * syncing. CustomAdd updates the record found by player_id, and GetSyncMap wraps it as sync.update
 * with a single entry.
 */
using System;

using System.Collections.Generic;

using LitJson;


using Ixvovik;


public class CustomAddG

{

	public CustomAddG () {
	}

	private static CustomAddG _instance = null;

	public static CustomAddG Instance

	{

		get{

			

			if (_instance == null) {

				_instance = new CustomAddG ();

			}

			

			return _instance;

		}

	}



	/// <summary>
	/// Reads "playerId", "Money" (the amount) and "MoneyType" ("gold" or "diamond"). A non-numeric
	/// amount makes Convert.ToInt32 throw, and a negative amount lowers the balance.
	/// </summary>
	public void CustomAdd (Dictionary<string,string> requestParam, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null) {



		JsonData json = new JsonData ();

		string strIdPlayer1;

		requestParam.TryGetValue ("playerId", out strIdPlayer1);

		string strGold;

        requestParam.TryGetValue ("Money", out strGold);

        string Money;

        requestParam.TryGetValue ("MoneyType", out Money);

        



        if (string.IsNullOrEmpty (strIdPlayer1) || string.IsNullOrEmpty (strGold) || string.IsNullOrEmpty (Money))

		{

			json ["ec"] = 10000;

			DataManager.Instance.handleData (json, true, false, succ);

			return;

		}

		int totalGold = System.Convert.ToInt32 (strGold);



		T_PlayerMoney pme = DAO<T_PlayerMoney>.GetInfoWithCondition (Constant.tbl_player_money, "player_id", strIdPlayer1);

		if (pme == null) {

			json ["ec"] = 2;

			DataManager.Instance.handleData (json, true, false, succ);

			return;

		}

        // Any other MoneyType changes nothing but still answers ec 0 with the unchanged record.
        if(Money == "gold")
        {
            pme.Gold += totalGold;
        }
        else if(Money == "diamond")
        {
            pme.Diamond += totalGold;
        }

        json ["ec"] = 0;

        JsonData resultDataNode = new JsonData ();

		JsonData syncMap = new JsonData ();

		syncMap = GetSyncMap (pme);

		json ["sync"] = syncMap;

		DataManager.Instance.handleData (json, true, false, succ);

	}



	/// <summary>
	/// The result has the shape {"update": [{"tbl": money table, "data": pme.ToString()}]}.
	/// </summary>
	private JsonData GetSyncMap (T_PlayerMoney pme) {

		JsonData FinalNode = new JsonData ();

		JsonData updateNode = new JsonData ();

		JsonData attrMoneyNode = new JsonData ();

		attrMoneyNode ["tbl"] = Constant.tbl_player_money;

		attrMoneyNode ["data"] = pme.ToString ();

		updateNode.Add (attrMoneyNode);



		FinalNode ["update"] = updateNode;

		return FinalNode;

	}



}
