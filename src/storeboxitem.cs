/*
 * Shows one box or gift offer with optional purchase-count and time limits, and buys it. Init
 * stores the goods id and bought count, loads the purchase record, its prop and rev row, and then
 * draws the icon, name, description, rarity colour, price and both limit tips. A purchase can come
 * from the button or, after a 0.1 second delay, from a UI_SP_BuyGoods event naming this goods id.
 * Success shows the box-reward page, and once a count limit is reached it sends
 * UI_SP_StoreItemSoldOut so the page removes the card. The listener is registered in Start and
 * removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;

public class StoreBoxItem : WidgetBase
{
	[Header("----- Gift Info -----")]
	public Image itemIcon;
	public Image colorBg;
	public Label itemName;
	public Label itemDesc;

	[Header("----- Buy Info -----")]
	public GameObject timeLimitBuyObj;
	public GameObject saleLimitBuyObj;
	public Label timeBuyTip;
	public Label saleBuyTip;
	public Image priceIcon;
	public Label price;

    private int _goodsId;
    private int _boughtCount;
    private Ixvovik.PurchaseItem _purchaseItem;
    private Ixvovik.Props _props;
    private Ixvovik.PropsRev _propsRev;

    // Use this for initialization
    void Start()
    {
		AttachEvent();
    }

    void OnDestroy()
    {
		DetachEvent();
    }

    public override void Init(params object[] options)
    {
        this._goodsId = (int)options[0];
        this._boughtCount = (int)options[1];

        RefreshData();
        RefreshUI();
    }

    public void BuyBtnClicked()
    {
        Buy();
    }

    public void ItemClicked()
    {
        // Opens the detail popup for this goods id.
        PageManager.Instance.PopPage("StoreGiftDetailPopPage", this._goodsId);
    }

    private void RefreshData()
    {
        this._purchaseItem = DAO<PurchaseItem>.GetById(this._goodsId);
        this._props = StorageManager.Instance.GetProps(this._purchaseItem.item1_id);
        this._propsRev = DAO<PropsRev>.GetById(this._purchaseItem.item1_rev_id);
    }

    private void RefreshUI()
    {
        this.itemIcon.overrideSprite = Ixvovik.ResUtil.GetPropIconByIconName(this._purchaseItem.icon, false);

        this.itemName.Key = this._purchaseItem.name;
        this.colorBg.color = Ixvovik.ResUtil.GetColorByPropColor(this._props.color);
        this.itemDesc.Key = this._purchaseItem.desc;
        
        // A limit of 0 means no count limit. Otherwise the tip shows what is left of the limit:
        // limit 5 with 2 bought shows "3/5".
        if (IsLimitBuyCount())
        {
			this.saleLimitBuyObj.SetActive(true);
			this.saleBuyTip.Text = string.Format("{0}\n{1}/{2}",
				Localization.Instance.GetText("shop017"),
				(this._purchaseItem.limit - this._boughtCount), this._purchaseItem.limit);
        }
        else
        {
			this.saleLimitBuyObj.SetActive(false);
        }

        // An end of 0 means no time limit. Otherwise end is treated as Unix seconds and the tip
        // shows the time left.
        if (IsLimitBuyTime())
        {
			this.timeLimitBuyObj.SetActive(true);
			this.timeBuyTip.Text = string.Format("{0}\n{1}",
				Localization.Instance.GetText("shop030"), GetRemainTimeDesc(this._purchaseItem.end));
        }
        else
        {
			this.timeLimitBuyObj.SetActive(false);
        }

        this.priceIcon.overrideSprite = Ixvovik.ResUtil.GetMoneyIconByType(this._purchaseItem.price_type);
        this.price.Text = string.Empty + this._purchaseItem.price;
    }

    private bool IsLimitBuyCount()
    {
        return !(this._purchaseItem.limit == 0);
    }

    private bool IsLimitBuyTime()
    {
        return !(this._purchaseItem.end == 0);
    }

    /// <summary>
    /// Picks the largest whole unit of the time left: 90000 seconds gives 1 day (shop031), 7200
    /// gives 2 hours (shop032) and 300 gives 5 minutes (shop033). Under a minute, or an end time
    /// already past, yields an empty string.
    /// </summary>
    private string GetRemainTimeDesc(int since1970SecUtc)
    {
        int remainTime = (int)(since1970SecUtc - TimeUtil.GetLocalTS());

        int day = remainTime / (24 * 60 * 60);

        if (day > 0)
        {
            return string.Format(Localization.Instance.GetText("shop031"), day);
        }

        int hour = remainTime / (60 * 60);
        if (hour > 0)
        {
            return string.Format(Localization.Instance.GetText("shop032"), hour);
        }

        int min = remainTime / 60;
        if (min > 0)
        {
            return string.Format(Localization.Instance.GetText("shop033"), min);
        }

        return string.Empty;
    }

    private void Buy()
    {
        if (!StoreManager.Instance.IsMoneyEnoughToPurchase(this._purchaseItem.id))
        {
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)this._purchaseItem.price_type);
            return;
        }

        StoreManager.Instance.ReqPurchaseGoods(this._purchaseItem.id, false,
                    delegate (List<AwardData> awards)
                    {
                        HudManager.Instance.PopSimpleAlertView(
                            string.Format(Localization.Instance.GetText("float037"),
                            Localization.Instance.GetText(this._purchaseItem.name)),
                            false);

                        // For count-limited offers the bought count rises. Reaching or passing the
                        // limit sends the sold-out event and opens the reward page with false as
                        // its fourth argument. Below the limit, the card is redrawn and the page
                        // gets true. Unlimited offers always pass true.
                        if (IsLimitBuyCount())
                        {
                            this._boughtCount++;

                            if (this._boughtCount >= this._purchaseItem.limit)
                            {
                                EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, this._goodsId);

                                PageManager.Instance.PopPage("StoreGetBoxPopPage", this._goodsId, awards, false, BoxType.PurchaseItem);
                            }
                            else
                            {
                                RefreshUI();

                                PageManager.Instance.PopPage("StoreGetBoxPopPage", this._goodsId, awards, true, BoxType.PurchaseItem);
                            }
                        }
                        else
                        {
                            PageManager.Instance.PopPage("StoreGetBoxPopPage", this._goodsId, awards, true, BoxType.PurchaseItem);
                        }
                    },
                    delegate (int ec, string em)
                    {
                        
                    });
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_BuyGoods, OnBuyGift);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_BuyGoods, OnBuyGift);
    }

    private object[] OnBuyGift(bool hasCallback, object[] options)
    {
        int goodsId = (int)options[0];

        if (goodsId == this._goodsId)
        {
            // Unity's Invoke calls the method by name after 0.1 seconds, so renaming Buy breaks
            // this call without a compile error.
            this.Invoke("Buy", 0.1f);
        }

        return null;
    }
}
