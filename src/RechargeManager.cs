using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Ixvovik;

/// <summary>
/// Buys gem packs (Recharge rows) through the store's purchase button and credits a completed
/// purchase through DBuyService. A purchase that the store does not complete credits nothing.
/// </summary>
public class RechargeManager
{
	private static RechargeManager _instance;

	public static RechargeManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new RechargeManager();
			}
			return _instance;
		}
	}

	private IAPButton _button;
	private Dictionary<string, RechargeItemData> _items = new Dictionary<string, RechargeItemData>();

	/// <summary>
	/// The store's product details by google_play id. Reading it tells the charge page that
	/// billing is set up (UIEventKeyDef.Google_Purchase_Init).
	/// </summary>
	public Dictionary<string, RechargeItemData> RechargeItemDict
	{
		get
		{
			EventDispatcher.SendEvent(UIEventKeyDef.Google_Purchase_Init, Button != null);
			return _items;
		}
	}

	private IAPButton Button
	{
		get
		{
			if (_button == null)
			{
				GameObject go = new GameObject("RechargeManager");
				Object.DontDestroyOnLoad(go);
				_button = go.AddComponent<IAPButton>();
				_button.onPurchaseComplete = OnPurchaseComplete;
				_button.onPurchaseFailed = OnPurchaseFailed;
			}
			return _button;
		}
	}

	public void BuyAction(int rechargeId)
	{
		Recharge rc = DAO<Recharge>.GetById(rechargeId);
		if (rc == null || string.IsNullOrEmpty(rc.google_play))
		{
			return;
		}
		Button.productId = rc.google_play;
		Button.init();
		Button.Purchase();
	}

	private void OnPurchaseComplete(string productId)
	{
		// A pack still flagged "1" in PlayerPrefs gets its first-purchase bonus.
		bool first = PlayerPrefs.GetString(productId, "0") == "1";
		Dictionary<string, string> param = new Dictionary<string, string>();
		param["gp"] = productId;
		param["playerId"] = UserRoleManager.Instance.userRoleInfo.srvData.id.ToString();
		param["isFirstTime"] = first ? "1" : "0";
		DBuyService.Instance.dBuy(param, data =>
		{
			PlayerPrefs.SetString(productId, "0");
		});
	}

	private void OnPurchaseFailed(string productId, string reason)
	{
		Debug.Log("Purchase of " + productId + " failed: " + reason);
		HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("warn090"));
	}
}
