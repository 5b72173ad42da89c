/*
 * Runs the mall's daily-sale tab: a horizontal grid of StoreDailyItem cards plus a refresh control
 * with a cap and a per-refresh price. Init marks the page dirty. The next LateUpdate clears the
 * cards, reads the refresh count and the matching ShopRefresh cost row, requests the daily goods
 * list and builds cards from the reply. The refresh button checks the remaining count, then
 * refreshes at once when free or asks for confirmation and enough money first. _refreshTimes and
 * _shopRefreshInfo are read by the tip texts and both checks, so they must be updated before those
 * run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;

public class StoreDailySubPage : WidgetBase
{
	public Label autoRefreshTip;
	public Label refreshTimesTip;

	public GameObject refreshInfoObj;
	public GameObject freeTipObj;
	public GameObject priceObj;
	public Image priceIcon;
	public Label price;

	[Header("----- Daily Goods Scroll -----")]
	public ScrollRect scrollRect;
	public RectTransform content;
	public GridLayoutGroup contentGrid;
	public GameObject itemPrefab;

    private List<KeyValuePair<int, StoreDailyItem>> _dailyItems = new List<KeyValuePair<int, StoreDailyItem>>();
    /// <summary>
    /// The cap is compared against the refresh count from StoreManager; refreshing is allowed while
    /// fewer than 10 have been used.
    /// </summary>
    private int _maxrefreshTimes = 10;

    private int _refreshTimes;
    private Ixvovik.ShopRefresh _shopRefreshInfo;

    void OnEnable()
    {
        AttachEvent();

		if (content != null)
		{
			scrollRect.StopMovement();
			content.anchoredPosition = Vector2.zero;
		}
    }

    void OnDisable()
    {
        DetachEvent();
    }

    void OnDestroy()
    {
        DetachEvent();
    }

    void LateUpdate()
    {
        if (_isDirty)
        {
            Log.D("LateUpdate >> isDirty");
            _isDirty = false;
            RefreshData();
            RefreshUI();
        }
    }

    public override void Init(params object[] options)
    {
        _isDirty = true;
    }

    /// <summary>
    /// Order matters. An exhausted count shows the count-out popup before the cost is looked at;
    /// otherwise a price of 0 refreshes immediately and any other price asks for confirmation.
    /// </summary>
    public void RefreshBtnClicked()
    {
        if (!IsCanRefresh())
        {
            PopRefreshCountOut();
            return;
        }

        if (!IsFreeRefresh())
        {
            PopNeedMoneyRefreshWarning();
        }
        else
        {
            RefreshGoodsListByUser();
        }
    }

    private void RefreshGoodsListByUser()
    {
        // Cards are cleared before the request, so the grid stays empty until the reply arrives.
        // The reply rebuilds the cards, re-reads the refresh count so the cost of the next refresh
        // is known, logs it and redraws the tips.
        ClearItems();
        StoreManager.Instance.ReqDailyRefresh(StoreType.Mall,

            delegate (List<int[]> goodsList)
            {
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float039"), false);
                AddItems(goodsList);
                UpdateRefreshTimes();
                UpdateTalkingDataOfMallRefresh();
                RefreshUI();
            },

            delegate (int ec, string em)
            {

            });
    }

    private void RefreshData()
    {
        ClearItems();
        // This is called before the request so that RefreshUI, which runs right after this method
        // in LateUpdate, has a count and cost row. It runs again in the reply to pick up any
        // change.
        UpdateRefreshTimes();
        StoreManager.Instance.ReqShopGoodsList(StoreType.Mall, SubStoreType.DailySale,

            delegate (List<int[]> goodsList)
            {
                UpdateRefreshTimes();
                AddItems(goodsList);
            },

            delegate (int ec, string em)
            {

            });
    }

    private void RefreshUI()
    {
        // The auto-refresh time is the fixed text "5:00 AM" after the shop026 label.
        this.autoRefreshTip.Text = string.Format("{0} {1}",
            Localization.Instance.GetText("shop026"), "5:00 AM");

        // Shows refreshes left over the cap: with 2 used, "8/10".
        this.refreshTimesTip.Text = string.Format("{0} {1}/{2}",
            Localization.Instance.GetText("shop027"),
            (this._maxrefreshTimes - this._refreshTimes),
            this._maxrefreshTimes);

        // When no refreshes remain, the whole refresh block is hidden; otherwise either the free
        // tip or the price shows.
        if (!IsCanRefresh())
        {
            this.refreshInfoObj.SetActive(false);
        }
        else
        {
            this.refreshInfoObj.SetActive(true);
            bool isFreeRefresh = IsFreeRefresh();
            this.freeTipObj.SetActive(isFreeRefresh);
            this.priceObj.SetActive(!isFreeRefresh);

            if (!isFreeRefresh)
            {
                this.priceIcon.overrideSprite = Ixvovik.ResUtil.GetMoneyIconByType(this._shopRefreshInfo.price_type);
                this.price.Text = string.Empty + this._shopRefreshInfo.price;
            }
        }
    }

    private void AddItems(List<int[]> goodsList)
    {
        for (int i = 0; i < goodsList.Count; i++)
        {
            GameObject itemObj = GameObject.Instantiate(this.itemPrefab);
            itemObj.transform.SetParent(this.content, false);
            StoreDailyItem item = itemObj.GetComponent<StoreDailyItem>();
            item.Init(goodsList[i][0], goodsList[i][1]);

            _dailyItems.Add(new KeyValuePair<int, StoreDailyItem>(goodsList[i][0], item));
        }

        // The width comes from the total card count in columns of two: 7 cards give (7 + 1) / 2 =
        // 4 columns.
        float cellWidth = this.contentGrid.padding.left + (this.contentGrid.cellSize.x + this.contentGrid.spacing.x) * ((this._dailyItems.Count + 1) / 2);
        this.content.sizeDelta = new Vector2(cellWidth, this.content.sizeDelta.y);
    }

    private void RemoveItem(int goodsId)
    {
        for (int i = this._dailyItems.Count - 1; i >= 0; i--)
        {
            if (this._dailyItems[i].Key == goodsId)
            {
                GameObject.Destroy(this._dailyItems[i].Value.gameObject);
                this._dailyItems.RemoveAt(i);
                break;
            }
        }
    }

    private void ClearItems()
    {
        for (int i = this._dailyItems.Count - 1; i >= 0; i--)
        {
            GameObject.Destroy(this._dailyItems[i].Value.gameObject);
        }

        this._dailyItems.Clear();
    }

    private void UpdateRefreshTimes()
    {
        // The ShopRefresh row is chosen for type 1 and count = used + 1, which is the cost of the
        // next refresh. After 2 refreshes, the row for count 3 gives the price and currency.
        this._refreshTimes = StoreManager.Instance.GetMallDailyRefreshCount();

        this._shopRefreshInfo = DAO<ShopRefresh>.GetInfoWithCondition("shoprefresh",
            new object[] { "type", 1, "count", (this._refreshTimes + 1) } );
    }

    private bool IsCanRefresh()
    {
        return this._maxrefreshTimes > this._refreshTimes;
    }

    private bool IsFreeRefresh()
    {
        return this._shopRefreshInfo.price == 0;
    }

    private void PopRefreshCountOut()
    {
        SimplePopPage.Options options = new SimplePopPage.Options();
        options.title = Localization.Instance.GetText("warn001");
        options.style = SimplePopPage.Style.OneBtn;
        options.content = Localization.Instance.GetText("warn024");
        options.tipMBtn = Localization.Instance.GetText("button002");

        HudManager.Instance.PopSimplePopView(options);
    }

    private void PopNeedMoneyRefreshWarning()
    {
        SimplePopPage.Options options = new SimplePopPage.Options();
        options.title = Localization.Instance.GetText("warn001");
        options.style = SimplePopPage.Style.TwoBtn;
        options.content = string.Format(
            Localization.Instance.GetText("warn025"), this._shopRefreshInfo.price);
        options.tipLBtn = Localization.Instance.GetText("button001");
        options.tipRBtn = Localization.Instance.GetText("button002");
        // The money check runs only after the player confirms. With too little money, the
        // not-enough view opens and no request is sent.
        options.actionRBtn = delegate ()
        {
            if (StoreManager.Instance.IsMoneyEnough((PriceType)this._shopRefreshInfo.price_type, this._shopRefreshInfo.price))
            {
                RefreshGoodsListByUser();
            }
            else
            {
                StoreManager.Instance.PopNotEnoughMoneyView((PriceType)this._shopRefreshInfo.price_type);
            }
        };

        HudManager.Instance.PopSimplePopView(options);
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_DailyGoodsEmpty, OnDailyItemSoldOut);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_DailyGoodsEmpty, OnDailyItemSoldOut);
    }

    /// <summary>
    /// A StoreDailyItem sends this event when its purchases reach the limit; the handler removes
    /// that card.
    /// </summary>
    private object[] OnDailyItemSoldOut(bool hasCallback, params object[] options)
    {
        int goodId = (int)options[0];

        RemoveItem(goodId);

        return null;
    }

    private void UpdateTalkingDataOfMallRefresh()
    {
        // Reports the refresh count read after the refresh succeeded.
        TalkingDataUtils.BuyMallRefresh(StoreManager.Instance.GetMallDailyRefreshCount());
    }
}
