/*
 * PVP store page with two tabs: a fixed goods list and a daily sale list that can be re-rolled up
 * to ten times. Init registers two event handlers and requests the goods list; its callback builds
 * the goods tab. ChangeToDaily loads the daily list, and ForceRefresh pays for a re-roll; both end
 * in RefreshDailyPrice and RefreshDaily. The daily state sits in three lists indexed alike:
 * _dailyList rows, _dailys items and _dailyItems widgets. OnDestroy unregisters the handlers and
 * clears the lists.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;
using UnityEngine.UI;

public class PKStorePage : PageBase
{
    public GameObject _weaponItemTemp;
    public GameObject _fragmentItemTemp;
    public GameObject _dailyItemTemp;
    protected List<GameObject> _pvpItems = new List<GameObject>();
    protected List<GameObject> _dailyItems = new List<GameObject>();
    public Transform _weaponItemRoot;
    public Transform _dailyRoot;

    public Text _pvpMoneyCount;

    /// <summary>
    /// Each row holds a goods id at index 0 and a second value at index 1, and both go to the item
    /// widget's Init.
    /// </summary>
    public List<int[]> _goodsList;
    private List<PurchaseItem> _goods;

    public GameObject _dailyShow;
    public Text _dailyCountText;
    public List<int[]> _dailyList;
    private List<PurchaseItem> _dailys;
    public Button _daily;
    public Button _store;

    public Sprite _overrideImg;

    /// <summary>
    /// Handler for the money-refresh event; options[0] must be a boxed int goods id. If that id is
    /// found in the daily list or the goods list, the PVP gold label is rewritten from the role
    /// data. Ids from other stores, or lists that have not loaded yet, leave the label unchanged.
    /// It always returns null to the dispatcher.
    /// </summary>
    private object[] RefreshPKMoney(bool needCallBack, object[] options)
    {
        int goodsId = (int)options[0];

        if (_dailyList != null)
        {
            int idx = -1;
            for (int i = 0; i < _dailyList.Count; ++i)
            {
                if (_dailyList[i][0] == goodsId)
                {
                    idx = i;
                    break;
                }
            }
            if (idx >= 0)
            {
                _pvpMoneyCount.text = UserRoleManager.Instance.userRoleInfo.srvData.pvpgold.ToString();
            }
        }

        if (_goodsList != null)
        {
            int idx = -1;
            for (int i = 0; i < _goodsList.Count; ++i)
            {
                if (_goodsList[i][0] == goodsId)
                {
                    idx = i;
                    break;
                }
            }
            if (idx >= 0)
            {
                _pvpMoneyCount.text = UserRoleManager.Instance.userRoleInfo.srvData.pvpgold.ToString();
            }
        }

        return null;
    }

    /// <summary>
    /// Handler for the daily-goods-empty event. It finds the row whose id matches options[0] and
    /// removes that index from the widget list, the item list and the row list together, destroying
    /// the widget, so the three lists stay aligned. An unknown id, or a daily list that is still
    /// null, does nothing.
    /// </summary>
    private object[] DailyGoodsEmpty(bool needCallBack, object[] options)
    {
        int goodsId = (int)options[0];

        if (_dailyList != null)
        {
            int idx = -1;
            for (int i = 0; i < _dailyList.Count; ++i)
            {
                if (_dailyList[i][0] == goodsId)
                {
                    idx = i;
                    break;
                }
            }
            if (idx >= 0)
            {
                GameObject obj = _dailyItems[idx].gameObject;
                _dailyItems.RemoveAt(idx);
                GameObject.Destroy(obj);

                _dailys.RemoveAt(idx);
                _dailyList.RemoveAt(idx);
            }
        }

        return null;
    }

    public GameObject _refreshFree;
    public GameObject _refreshPrice;
    public Text _refreshPriceText;
    // 以商店积累刷新次数来计算。(每日清空)
    public static int _refreshTime = 0;

    [SerializeField]
    public Image _moneyIcon;
    /// <summary>
    /// These describe the next re-roll and are set only by RefreshDailyPrice, so _dailyprice stays
    /// 0 until the daily tab has loaded.
    /// </summary>
    private ShopRefresh _shopRefreshInfo;
    private int _dailyprice = 0;

    public override void Init(params object[] options)
    {
        // The handlers are removed in OnDestroy. Both index into lists that stay null until their
        // requests return, which is why they check for null.
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_DailyGoodsEmpty, DailyGoodsEmpty);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_MONEY_REFRESH, RefreshPKMoney);

        // The goods tab is built only after the list arrives, because ChangeToStore reads _goods.
        StoreManager.Instance.ReqShopGoodsList(StoreType.PKStore, SubStoreType.Weapon, goodsList =>
        {
            _goodsList = goodsList;
            _goods = StoreManager.Instance.GetStoreItems(_goodsList);

            ChangeToStore();
        });
        
    }

    /// <summary>
    /// Switches the tab highlight and the visible root. It builds the goods widgets only while
    /// _pvpItems is empty, so later tab switches reuse them. The content is 416 wide per item; for
    /// example, 3 goods give 1248.
    /// </summary>
    public void ChangeToStore()
    {
        _store.image.overrideSprite = _overrideImg;
        _daily.image.overrideSprite = null;
        _dailyShow.SetActive(false);
        _dailyRoot.parent.gameObject.SetActive(false);
        _weaponItemRoot.parent.gameObject.SetActive(true);

        if (_pvpItems.Count == 0)
        {
            RectTransform rectTrans = _weaponItemRoot.GetComponent<RectTransform>();
            rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 416 * _goods.Count);

            _pvpMoneyCount.text = UserRoleManager.Instance.userRoleInfo.srvData.pvpgold.ToString();

            for (int i = 0; i < _goods.Count; ++i)
            {
                Ixvovik.Props prop = StorageManager.Instance.GetProps(_goods[i].item1_id);
                // The prop type picks the template, and every type other than 4 falls back to the
                // weapon template.
                if (prop.type == 4)
                {
                    // 碎片
                    _pvpItems.Add(GameObject.Instantiate(_fragmentItemTemp));
                }
                else
                {
                    _pvpItems.Add(GameObject.Instantiate(_weaponItemTemp));
                }

                _pvpItems[_pvpItems.Count - 1].transform.position = Vector3.zero;
                // With worldPositionStays false the item keeps its local values under the root,
                // and the scale is then reset to one.
                _pvpItems[_pvpItems.Count - 1].transform.SetParent(_weaponItemRoot, false);
                _pvpItems[_pvpItems.Count - 1].transform.localScale = Vector3.one;
                _pvpItems[i].GetComponent<WidgetBase>().Init(_goodsList[i][0], _goodsList[i][1]);
            }
        }
    }

    /// <summary>
    /// Pays for a re-roll of the daily list. It returns with the not-enough-money view when the
    /// price set by RefreshDailyPrice exceeds PVP gold, and returns silently once ten re-rolls are
    /// used. The counter is raised only in the success callback, before the next price is looked
    /// up.
    /// </summary>
    public void ForceRefresh()
    {
        if (_dailyprice > UserRoleManager.Instance.userRoleInfo.srvData.pvpgold)
        {
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)_shopRefreshInfo.price_type);
            return;
        }
        if (_refreshTime >= 10)
        {
            return;
        }

        _weaponItemRoot.parent.gameObject.SetActive(false);
        _dailyRoot.parent.gameObject.SetActive(true);
        StoreManager.Instance.ReqDailyRefresh(StoreType.PKStore, dailyList =>
        {
            ++_refreshTime;
            RefreshDailyPrice();
            // The remaining count is clamped to 0..10: after 3 re-rolls the label reads 7/10, and
            // a count above 10 shows 0/10.
            int remainTime = 10 - _refreshTime;
            remainTime = Mathf.Clamp(remainTime, 0, 10);
            _dailyCountText.text = remainTime + "/10";
            _dailyList = dailyList;
            _dailys = StoreManager.Instance.GetStoreItems(_dailyList);
            RefreshDaily();
        });
    }

    private void RefreshDaily()
    {
        RectTransform rectTrans = _dailyRoot.GetComponent<RectTransform>();
        // Integer math gives 333 per pair of items; for example, 5 items give 333*5/2 = 832.
        rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 333 * _dailys.Count / 2);

        _pvpMoneyCount.text = UserRoleManager.Instance.userRoleInfo.srvData.pvpgold.ToString();

        for (int i = 0; i < _dailys.Count; ++i)
        {
            Ixvovik.Props prop = StorageManager.Instance.GetProps(_dailys[i].item1_id);

            // Widgets are reused by index and created only when the list has fewer than i+1
            // entries, so a re-roll with the same count creates nothing new.
            if (_dailyItems.Count - 1 < i)
            {
                _dailyItems.Add(GameObject.Instantiate(_dailyItemTemp));
            }

            _dailyItems[_dailyItems.Count - 1].transform.SetParent(_dailyRoot, false);
            _dailyItems[_dailyItems.Count - 1].transform.localScale = Vector3.one;
            _dailyItems[i].GetComponent<WidgetBase>().Init(_dailyList[i][0], _dailyList[i][1]);
        }
    }

    /// <summary>
    /// At ten or more re-rolls the panel is hidden and the price fields keep their old values.
    /// Otherwise it reads the shoprefresh row of type 2 whose count is the next re-roll number;
    /// after 2 re-rolls, for example, it reads count 3. A price of 0 shows the free marker instead
    /// of the price.
    /// </summary>
    public void RefreshDailyPrice()
    {
        if (_refreshTime >= 10)
        {
            _dailyShow.SetActive(false);
        }
        else
        {
            _dailyShow.SetActive(true);
            _shopRefreshInfo = DAO<ShopRefresh>.GetInfoWithCondition("shoprefresh", "type", 2, "count", _refreshTime + 1);

            _moneyIcon.overrideSprite = ResUtil.GetMoneyIconByType(_shopRefreshInfo.price_type);
            _dailyprice = _shopRefreshInfo.price;
            if (_shopRefreshInfo.price == 0)
            {
                _refreshPrice.SetActive(false);
                _refreshFree.SetActive(true);
            }
            else
            {
                _refreshPrice.SetActive(true);
                _refreshFree.SetActive(false);
                _refreshPriceText.text = _shopRefreshInfo.price.ToString();
            }
        }
    }

    public void ChangeToDaily()
    {
        _daily.image.overrideSprite = _overrideImg;
        _store.image.overrideSprite = null;
        _weaponItemRoot.parent.gameObject.SetActive(false);
        _dailyRoot.parent.gameObject.SetActive(true);
        // Placeholder until the request returns and the real remaining count is written.
        _dailyCountText.text = "0/10";

        StoreManager.Instance.ReqShopGoodsList(StoreType.PKStore, SubStoreType.DailySale, dailyList =>
        {
            // StoreManager's count overwrites the static counter, so each switch to this tab
            // resyncs it.
            int refreshData = StoreManager.Instance.GetPKDailyStoreCount();
            _refreshTime = refreshData;

            RefreshDailyPrice();

            int remainTime = 10 - _refreshTime;
            remainTime = Mathf.Clamp(remainTime, 0, 10);
            _dailyCountText.text = remainTime + "/10";
            _dailyList = dailyList;
            _dailys = StoreManager.Instance.GetStoreItems(_dailyList);
            RefreshDaily();
        });
    }

    /// <summary>
    /// Only the lists whose item data was loaded are cleared; the widget objects are not destroyed
    /// here.
    /// </summary>
    private void OnDestroy()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_DailyGoodsEmpty, DailyGoodsEmpty);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_MONEY_REFRESH, RefreshPKMoney);

        if (_goods != null)
        {
            _goods.Clear();
            _goodsList.Clear();
            _pvpItems.Clear();
        }
        if (_dailys != null)
        {
            _dailys.Clear();
            _dailyList.Clear();
            _dailyItems.Clear();
        }
    }
}
