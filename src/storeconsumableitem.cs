/*
 * Shows one consumable offer with its icon, name and price, and buys it when the button is
 * pressed. Init takes a goods id and bought count, loads the purchase record and its prop, and
 * then draws the card. A purchase first checks money locally. On success it only shows the
 * purchased-item alert and does not redraw the card.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;

public class StoreConsumableItem : WidgetBase
{
	public Image itemIcon;
	public Label itemName;
	public Image priceIcon;
	public Label price;

    private int _goodsId;
    private int _boughtCount;
    private Ixvovik.PurchaseItem _purchaseItem;
    private Ixvovik.Props _props;

    public override void Init(params object[] options)
    {
        // options[0] is the goods id and options[1] the bought count, both boxed ints.
        this._goodsId = (int)options[0];
        this._boughtCount = (int)options[1];

        RefreshData();
        RefreshUI();
    }

    public void BuyBtnClicked()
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
                    },
                    delegate (int ec, string em)
                    {

                    });
    }

    public void ItemClicked()
    {
        
    }

    private void RefreshData()
    {
        this._purchaseItem = DAO<PurchaseItem>.GetById(this._goodsId);
        this._props = StorageManager.Instance.GetProps(this._purchaseItem.item1_id);
    }

    private void RefreshUI()
    {
        // The icon comes from the purchase record's item1_id, and the name key comes from the
        // purchase record rather than the prop.
        this.itemIcon.overrideSprite = StorageManager.Instance.GetPropIconByPropId(this._purchaseItem.item1_id);
        this.itemName.Key = this._purchaseItem.name;
        this.priceIcon.overrideSprite = Ixvovik.ResUtil.GetMoneyIconByType(this._purchaseItem.price_type);
        this.price.Text = string.Empty + this._purchaseItem.price;
        
        this.priceIcon.overrideSprite = Ixvovik.ResUtil.GetMoneyIconByType(this._purchaseItem.price_type);
        this.price.Text = string.Empty + this._purchaseItem.price;
    }
}
