/*
 * Drives the challenge store page, which has two tabs: a weapon store list and a daily-sale list.
 * Each list is fetched from StoreManager through a callback and kept both as raw int[] pairs and
 * as PurchaseItem lists, with one widget per entry. Init registers the money-refresh and
 * daily-sold-out event handlers and opens the store tab; OnDestroy unregisters them. The daily tab
 * also offers paid refreshes, up to 10 as counted by StoreManager, priced from the shoprefresh
 * table.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeStorePage : PageBase
{
	public Text clg_gold;

	public GameObject weaponPrefab;

	public GameObject fragmentPrefab;

	public GameObject dailyItemPrefab;

	public GameObject refreshPrefab;

	public Transform storeScroll;

	public Transform dailyScroll;

	public GameObject dailyPanel;

	public GameObject storePanel;

	public Sprite defaultBg;

	public Sprite highlightBg;

	public Image storeBtn;

	public Image dailyBtn;

	public Image refreshPriceIcon;

	public Text price;

	public Text leftRefreshTimes;

	/// <summary>
	/// Entry [0] is the goods id and entry [1] the second widget init argument; indexes line up
	/// with _goods and storeItems.
	/// </summary>
	public List<int[]> _goodsList = null;

	private List<PurchaseItem> _goods = null;

	/// <summary>
	/// _dailyList, _dailys and dailyItems share indexes, and DailyGoodsEmpty removes the same index
	/// from all three.
	/// </summary>
	public List<int[]> _dailyList = null;

	private List<PurchaseItem> _dailys = null;

	protected List<GameObject> storeItems = new List<GameObject>();

	protected List<GameObject> dailyItems = new List<GameObject>();

	private int nextRefreshPrice;

	private ShopRefresh nextShopRefresh;

	private object[] RefreshChaMoney(bool needCallBack, params object[] options)
	{
		clg_gold.text = UserRoleManager.Instance.userRoleInfo.srvData.clggold + string.Empty;
		return null;
	}

	private object[] DailyGoodsEmpty(bool needCallBack, params object[] options)
	{
		// options[0] must be a boxed int goods id. Only the first daily entry whose id matches is
		// removed; with no list loaded or no match, nothing changes.
		int num = (int)options[0];
		if (_dailyList == null)
		{
			return null;
		}
		int num2 = -1;
		for (int i = 0; i < _dailyList.Count; i++)
		{
			if (_dailyList[i][0] == num)
			{
				num2 = i;
				break;
			}
		}
		if (num2 == -1)
		{
			return null;
		}
		GameObject gameObject = dailyItems[num2];
		dailyItems.RemoveAt(num2);
		UnityEngine.Object.Destroy(gameObject);
		_dailys.RemoveAt(num2);
		_dailyList.RemoveAt(num2);
		return null;
	}

	public override void Init(params object[] options)
	{
		EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_DailyGoodsEmpty, DailyGoodsEmpty);
		EventDispatcher.RegEvent(UIEventKeyDef.UI_MONEY_REFRESH, RefreshChaMoney);
		ChangeToStore();
	}

	public void ChangeToStore()
	{
		dailyPanel.SetActive(value: false);
		storePanel.SetActive(value: true);
		refreshPrefab.SetActive(value: false);
		storeBtn.overrideSprite = highlightBg;
		dailyBtn.overrideSprite = defaultBg;
		StoreManager.Instance.ReqShopGoodsList(StoreType.ChlgStore, SubStoreType.Weapon, delegate(List<int[]> goodsList)
		{
			clg_gold.text = UserRoleManager.Instance.userRoleInfo.srvData.clggold + string.Empty;
			_goodsList = goodsList;
			_goods = StoreManager.Instance.GetStoreItems(_goodsList);
			RefreshStore();
		});
	}

	public void ChangeToDaily()
	{
		dailyPanel.SetActive(value: true);
		storePanel.SetActive(value: false);
		storeBtn.overrideSprite = defaultBg;
		dailyBtn.overrideSprite = highlightBg;
		RefreshDailyRefreshPriceAndCount();
		StoreManager.Instance.ReqShopGoodsList(StoreType.ChlgStore, SubStoreType.DailySale, delegate(List<int[]> goodsList)
		{
			clg_gold.text = UserRoleManager.Instance.userRoleInfo.srvData.clggold + string.Empty;
			_dailyList = goodsList;
			_dailys = StoreManager.Instance.GetStoreItems(_dailyList);
			RefreshDaily();
		});
	}

	public void RefreshDailyRefreshPriceAndCount()
	{
		int challengeStoreCount = StoreManager.Instance.GetChallengeStoreCount();
		// Remaining refreshes are 10 minus the refreshes used, e.g. 3 used shows "7/10" and looks
		// up the price row for count 4.
		int num = 10 - challengeStoreCount;
		leftRefreshTimes.text = $"{num}/10";
		if (challengeStoreCount >= 10)
		{
			refreshPrefab.SetActive(value: false);
			return;
		}
		refreshPrefab.SetActive(value: true);
		// Looks up the row whose type is 3 and whose count is the next refresh number.
		nextShopRefresh = DAO<ShopRefresh>.GetInfoWithCondition("shoprefresh", "type", 3, "count", challengeStoreCount + 1);
		refreshPriceIcon.overrideSprite = ResUtil.GetMoneyIconByType(nextShopRefresh.price_type);
		nextRefreshPrice = nextShopRefresh.price;
		// A price of 0 shows localized text instead of the number.
		if (nextShopRefresh.price == 0)
		{
			price.text = Localization.Instance.GetText("shop013");
		}
		else
		{
			price.text = nextShopRefresh.price.ToString();
		}
	}

	private void RefreshStore()
	{
		// Widgets are built only while storeItems is empty; later responses leave the existing
		// store widgets as they are.
		if (storeItems.Count == 0)
		{
			RectTransform component = storeScroll.GetComponent<RectTransform>();
			// Width is 416 per item, e.g. 5 items give 2080.
			component.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 416 * _goods.Count);
			for (int i = 0; i < _goods.Count; i++)
			{
				Props props = StorageManager.Instance.GetProps(_goods[i].item1_id);
				// Props of type 4 use the fragment prefab, and all others use the weapon prefab.
				if (props.type == 4)
				{
					storeItems.Add(UnityEngine.Object.Instantiate(fragmentPrefab));
				}
				else
				{
					storeItems.Add(UnityEngine.Object.Instantiate(weaponPrefab));
				}
				storeItems[storeItems.Count - 1].transform.position = Vector3.zero;
				storeItems[storeItems.Count - 1].transform.SetParent(storeScroll, worldPositionStays: false);
				storeItems[storeItems.Count - 1].transform.localScale = Vector3.one;
				// storeItems started empty, so index i is the widget just added.
				storeItems[i].GetComponent<WidgetBase>().Init(_goodsList[i][0], _goodsList[i][1]);
			}
		}
	}

	private void RefreshDaily()
	{
		RectTransform component = dailyScroll.GetComponent<RectTransform>();
		// Integer math: 333 * count / 2, e.g. 5 items give 1665 / 2 = 832.
		component.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 333 * _dailys.Count / 2);
		for (int i = 0; i < _dailys.Count; i++)
		{
			Props props = StorageManager.Instance.GetProps(_dailys[i].item1_id);
			// Existing daily widgets are reused, and a new one is instantiated only when index i
			// has no widget yet.
			if (dailyItems.Count - 1 < i)
			{
				dailyItems.Add(UnityEngine.Object.Instantiate(dailyItemPrefab));
			}
			dailyItems[dailyItems.Count - 1].transform.SetParent(dailyScroll, worldPositionStays: false);
			dailyItems[dailyItems.Count - 1].transform.localScale = Vector3.one;
			dailyItems[i].GetComponent<WidgetBase>().Init(_dailyList[i][0], _dailyList[i][1]);
		}
	}

	public void OnRefreshBtnClicked()
	{
		// The cost is checked against challenge gold before the count cap, and the
		// not-enough-money view is shown with the price type of the next refresh row.
		if (nextRefreshPrice > UserRoleManager.Instance.userRoleInfo.srvData.clggold)
		{
			StoreManager.Instance.PopNotEnoughMoneyView((PriceType)nextShopRefresh.price_type);
			return;
		}
		int challengeStoreCount = StoreManager.Instance.GetChallengeStoreCount();
		if (challengeStoreCount >= 10)
		{
			return;
		}
		StoreManager.Instance.ReqDailyRefresh(StoreType.ChlgStore, delegate(List<int[]> goodsList)
		{
			// Price and count are refreshed first, so the next refresh price reflects the count
			// after this refresh.
			RefreshDailyRefreshPriceAndCount();
			clg_gold.text = UserRoleManager.Instance.userRoleInfo.srvData.clggold + string.Empty;
			_dailyList = goodsList;
			_dailys = StoreManager.Instance.GetStoreItems(_dailyList);
			RefreshDaily();
		});
	}

	private void OnDestroy()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_MONEY_REFRESH, RefreshChaMoney);
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_DailyGoodsEmpty, DailyGoodsEmpty);
		// Each pair of lists is cleared only if its tab was loaded; both members of a pair are set
		// in the same callback.
		if (_goods != null)
		{
			_goods.Clear();
			_goodsList.Clear();
			storeItems.Clear();
		}
		if (_dailys != null)
		{
			_dailys.Clear();
			_dailyList.Clear();
			dailyItems.Clear();
		}
	}
}
