/*
 * Routes each server response by its integer "ec" code through one lazily created instance. Zero
 * applies the "sync" and "event" payloads, then passes "data", or null when it is absent, to the
 * success callback. Codes 99 and 10001 show a fixed notice and stop. Any other code may show a
 * localized error and then reaches the failure callback. testData only builds sample JSON and logs
 * it.
 */
using LitJson;
using Ixvovik;
using UnityEngine;

public class DataManager
{
	/// <summary>
	/// A code missing from _errorPopViewDic gets the one-button popup, NoPop shows nothing, and
	/// FloatPop shows a simple alert.
	/// </summary>
	private enum ErrorPopViewType
	{
		NoPop,
		FloatPop
	}

	private static DataManager _instance;

	private bool _isDebug = true;

	/// <summary>
	/// Nothing is added to this map in the code here, so unless entries are added, every error code
	/// takes the popup path.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, ErrorPopViewType> _errorPopViewDic = new System.Collections.Generic.Dictionary<int, ErrorPopViewType>();

	public static DataManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DataManager();
			}
			return _instance;
		}
	}

	public DataManager()
	{
	}

	public void handleData(JsonData data, bool autoPopErrView, bool isBackground, System.Action<JsonData> succ, System.Action<int> fail = null)
	{
		int ec = (int)data["ec"];
		if (ec == 0)
		{
			// Sync runs before succ, so the callback already sees the updated DataStore.
			if (((System.Collections.IDictionary)data).Contains("sync"))
			{
				GameRoot.first_Ingame++;
				DataStore.Instance.handleDataSync(data["sync"]);
			}
			if (((System.Collections.IDictionary)data).Contains("event"))
			{
				ServerEventManager.Instance.ParseEvent(data["event"]);
			}
			if (succ != null)
			{
				// Without a "data" key succ receives null, so callbacks must handle null.
				if (((System.Collections.IDictionary)data).Contains("data"))
				{
					succ(data["data"]);
				}
				else
				{
					succ(null);
				}
			}
			return;
		}
		// These two codes return early: fail is never called and autoPopErrView is ignored.
		if (ec == 99)
		{
			HudManager.Instance.PopStopServerNotice();
			return;
		}
		if (ec == 10001)
		{
			HudManager.Instance.PopBeKickedNotice();
			return;
		}
		// Example: ec 5 with autoPopErrView true and no map entry shows a popup with the text for
		// key "5", then calls fail(5).
		if (autoPopErrView)
		{
			ErrorPopViewType popType;
			if (!_errorPopViewDic.TryGetValue(ec, out popType))
			{
				PopErrorMsg(ec, Localization.Instance.GetText(ec.ToString()));
			}
			else if (popType == ErrorPopViewType.FloatPop)
			{
				HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText(ec.ToString()), false);
			}
		}
		// fail runs whether or not a popup was shown; a NoPop entry only silences the UI.
		if (fail != null)
		{
			fail(ec);
		}
	}

	private void PopErrorMsg(int ec, string msg)
	{
		SimplePopPage.Options options = new SimplePopPage.Options();
		options.style = SimplePopPage.Style.OneBtn;
		options.title = Localization.Instance.GetText("warn001");
		options.content = msg;
		options.tipMBtn = Localization.Instance.GetText("button002");
		HudManager.Instance.PopSimplePopView(options);
	}

	/// <summary>
	/// Builds a two-row array of pipe-separated table records, then round-trips a nested object
	/// through JsonMapper and reads "info"."age" back; output goes to the error log.
	/// </summary>
	public void testData()
	{
		PropLimit play=DAO<PropLimit>.GetById(3031);
		JsonData deleteInfoJ = new JsonData();
		deleteInfoJ["tbl"]=(JsonData)"player_stage_level";
		deleteInfoJ["data"] =(JsonData)"1532150|11010|0||0|0|193|0|0";
		
		JsonData resetInfoj = new JsonData();
		resetInfoj["tbl"]=(JsonData)"player_module_status";
		resetInfoj["data"] =(JsonData)"1532150|2|0|11010|0|0|0|0";

		JsonData sendInfoj = new JsonData();
		sendInfoj.Add(resetInfoj);
		sendInfoj.Add(deleteInfoJ);
		string sendStr = sendInfoj.ToJson();

		Debug.LogError ("=====data======="+sendStr);

		JsonData sendInfoj1 = new JsonData();
		sendInfoj1["name"] = (JsonData)"testuser";
		sendInfoj1 ["info"]=new JsonData();
		sendInfoj1["info"]["sex"] = (JsonData)"male";
		sendInfoj1["info"]["age"] = (JsonData)"28";

		string sendStr1 = sendInfoj1.ToJson();

		Debug.LogError ("=====data4======="+sendStr1);
		
		JsonData jd = JsonMapper.ToObject (sendStr1);
		Debug.LogError ("name:"+jd ["name"] + ",age:" + jd ["info"] ["age"]);

	}
}
