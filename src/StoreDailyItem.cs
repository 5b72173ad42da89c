/*
 * Shows one daily-sale offer and buys it. Init stores the goods id and bought count, loads the
 * purchase record, prop and rev row, and then draws the icon, name, rarity colour, price and, for
 * limited offers, a remaining/limit counter. A successful purchase raises the bought count,
 * redraws the counter and refreshes money displays. When the limit is reached it sends
 * UI_SP_DailyGoodsEmpty so the page can remove the card. The UI_SP_DailyGoodsRefresh listener
 * lives from Awake to OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;

public class StoreDailyItem : WidgetBase
{
    [Header("----- Daily Info -----")]
	public Image _itemIcon;
	public Image _weaponIcon;
	public Image _itemSign;
    public Label _itemName;
    public Image colorBg;

    [Header("----- Buy Info -----")]
	public GameObject saleLimitBuyObj;
	public Label saleBuyTip;
	public Image priceIcon;
	public Label price;

    private int _goodsId;
    private int _boughtCount;
    private Ixvovik.PurchaseItem _purchaseItem;
    private Ixvovik.Props _props;
    private Ixvovik.PropsRev _propsRev;

    private void Awake()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_DailyGoodsRefresh, DailyGoodsRefresh);
    }

    private void OnDestroy()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_DailyGoodsRefresh, DailyGoodsRefresh);
    }

    /// <summary>
    /// When the event names this card's goods id, SetBuyCount raises the bought count by one and
    /// redraws the counter.
    /// </summary>
    private object[] DailyGoodsRefresh(bool needCallBack, params object[] options)
    {
        int goodsId = (int)options[0];
        if (goodsId == ((this._goodsId)))
        {
            SetBuyCount();
        }

        return null;
    }

    public override void Init(params object[] options)
    {
        // options[0] is the goods id and options[1] the number already bought, both boxed ints.
        this._goodsId = (int)options[0];
        this._boughtCount = (int)options[1];

        RefreshData();
        RefreshUI();
    }

    /// <summary>
    /// Adds one purchase to the local count and redraws the limit counter. A limit of 0 hides the
    /// counter. Example: with limit 3, a bought count of 1 becomes 2, and the counter shows "1/3"
    /// under the shop017 text.
    /// </summary>
    public void SetBuyCount()
    {
        this._boughtCount = this._boughtCount + 1;

        if (saleLimitBuyObj != null)
        {
            if (this._purchaseItem.limit != 0)
            {
                saleLimitBuyObj.SetActive(true);
                saleBuyTip.Text = string.Format("{0}\n{1}/{2}",
                    Localization.Instance.GetText("shop017"),
                    (this._purchaseItem.limit - this._boughtCount), this._purchaseItem.limit);
            }
            else
            {
                saleLimitBuyObj.SetActive(false);
            }
        }
    }

    public void BuyBtnClicked()
    {
        // A limited offer whose bought count equals its limit ignores the click. A limit of 0
        // never blocks.
        if (this._purchaseItem.limit != 0 && this._boughtCount == this._purchaseItem.limit)
        {
            return;
        }

        if (!StoreManager.Instance.IsMoneyEnoughToPurchase(this._purchaseItem.id))
        {
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)this._purchaseItem.price_type);
            return;
        }

        StoreManager.Instance.ReqPurchaseGoods(this._purchaseItem.id, false,
                    delegate (List<AwardData> awards)
                    {
                        // This notification, carrying the goods id, goes out before the alert and
                        // the count update.
                        EventDispatcher.SendEvent(UIEventKeyDef.UI_MONEY_REFRESH, this._goodsId);

                        HudManager.Instance.PopSimpleAlertView(
                            Localization.Instance.GetText("float038"), false);

                        this._boughtCount = this._boughtCount + 1;

                        // The equality check fires once, on the purchase that reaches the limit.
                        // With a limit of 0 the count, now at least 1, never matches. Example:
                        // limit 2 with 1 bought becomes 2 after the purchase, 2 == 2, so the empty
                        // event is sent.
                        if (this._boughtCount == this._purchaseItem.limit)
                        {
                            EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_DailyGoodsEmpty, this._goodsId);
                        }

                        if (saleLimitBuyObj != null)
                        {
                            if (this._purchaseItem.limit != 0)
                            {
                                saleLimitBuyObj.SetActive(true);
                                saleBuyTip.Text = string.Format("{0}\n{1}/{2}",
                                    Localization.Instance.GetText("shop017"),
                                    (this._purchaseItem.limit - this._boughtCount), this._purchaseItem.limit);
                            }
                            else
                            {
                                saleLimitBuyObj.SetActive(false);
                            }
                        }

                    },
                    delegate (int ec, string em)
                    {

                    });
    }

    private void RefreshData()
    {
        this._purchaseItem = DAO<PurchaseItem>.GetById(this._goodsId);
        this._props = StorageManager.Instance.GetProps(this._purchaseItem.item1_id);
        this._propsRev = DAO<PropsRev>.GetById(this._purchaseItem.item1_rev_id);
    }

    private void RefreshUI()
    {
        this._itemName.Key = this._purchaseItem.name;

		// Props of type 4 use the weapon icon and sign, loaded by icon name; all other types use
		// the generic icon looked up by prop id. Exactly one of the two icon images is active
		// either way.
		if (this._props.type == 4)
		{
			this._weaponIcon.gameObject.SetActive(true);
			this._itemSign.gameObject.SetActive(true);
			this._itemIcon.gameObject.SetActive(false);

			this._weaponIcon.overrideSprite = Ixvovik.ResUtil.GetPropIconByIconName(this._props.icon, true);

			this.colorBg.color = Ixvovik.ResUtil.GetColorByPropColor(this._props.color);
		}
		else
		{
			this._weaponIcon.gameObject.SetActive(false);
			this._itemSign.gameObject.SetActive(false);
			this._itemIcon.gameObject.SetActive(true);

			this._itemIcon.overrideSprite = StorageManager.Instance.GetPropIconByPropId(this._props.id);

			this.colorBg.color = Ixvovik.ResUtil.GetColorByPropColor(this._props.color);
		}
        
        if (saleLimitBuyObj != null)
        {
            if (this._purchaseItem.limit != 0)
            {
                saleLimitBuyObj.SetActive(true);
                saleBuyTip.Text = string.Format("{0}\n{1}/{2}",
                    Localization.Instance.GetText("shop017"),
                    (this._purchaseItem.limit - this._boughtCount), this._purchaseItem.limit);
            }
            else
            {
                saleLimitBuyObj.SetActive(false);
            }
        }

        this.priceIcon.overrideSprite = Ixvovik.ResUtil.GetMoneyIconByType(this._purchaseItem.price_type);
        this.price.Text = string.Empty + this._purchaseItem.price;
    }

    public void OnClickDetails()
    {
        // The current bought count is passed so the popup starts from the same purchase state.
        PageManager.Instance.PopPage("BuyDaillyPopPage", this._goodsId, this._boughtCount);
    }
}
