/*
 * Shows one avatar offer in the store and lets the player buy it. Init takes a goods id and a
 * bought count, loads the purchase record, the prop and its rev row, and then paints the card. The
 * ownership state from StorageManager decides whether the buy button or an equip label shows. A
 * purchase can start from the button or from a UI_SP_BuyGoods event carrying this card's goods id,
 * and a successful purchase pops an alert and repaints the card. The event handler is registered
 * in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;

public class StoreAvatarItem : WidgetBase
{
	public Image avatarIcon;
	public Label avatarName;
	public PropColorBgWidget propColorBg;
	public Label avatarUseType;
	public Button buyBtn;
	public Image priceIcon;
	public Label price;
	public Label equipState;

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

    /// <summary>
    /// options[0] must be the goods id and options[1] the bought count, both boxed ints; any other
    /// type throws InvalidCastException. Data must load before the UI is painted because RefreshUI
    /// reads all three cached records.
    /// </summary>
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
        PageManager.Instance.GoPage("MainRoleAvatarPage", true, this._goodsId);
    }

    private void RefreshData()
    {
        // The purchase record's item1_id is the avatar's prop id, and item1_rev_id selects the rev
        // row whose lease field picks the use-type text.
        this._purchaseItem = DAO<PurchaseItem>.GetById(this._goodsId);
        this._props = StorageManager.Instance.GetProps(this._purchaseItem.item1_id);
        this._propsRev = DAO<PropsRev>.GetById(this._purchaseItem.item1_rev_id);
    }

    private void RefreshUI()
    {
        this.avatarIcon.overrideSprite = ResUtil.GetAvatarLargeById(this._purchaseItem.item1_id);
        this.avatarName.Key = this._props.name;
        this.propColorBg.SetColor((PropColor)this._props.color);

        // A lease of 0 selects key shop016; any other value selects shop037.
        if (this._propsRev.lease == 0)
        {
            this.avatarUseType.Key = "shop016";
        }
        else
        {
            this.avatarUseType.Key = "shop037";
        }

        // The state is read fresh on every repaint, so calling RefreshUI after a purchase is
        // enough to switch the card from the buy button to the equip label. States outside the
        // three cases leave the widgets as they were.
        AvatarState state = StorageManager.Instance.GetStateByAvatarId(this._purchaseItem.item1_id);

        switch (state)
        {
            case AvatarState.NotOwn:
                this.buyBtn.gameObject.SetActive(true);
                this.equipState.gameObject.SetActive(false);
                this.priceIcon.overrideSprite = Ixvovik.ResUtil.GetMoneyIconByType(this._purchaseItem.price_type);
                this.price.Text = string.Empty + this._purchaseItem.price;
                this.equipState.Key = "p019";
                break;
            case AvatarState.Own:
                this.buyBtn.gameObject.SetActive(false);
                this.equipState.gameObject.SetActive(true);
                this.equipState.Key = "p018";
                break;
            case AvatarState.InUse:
                this.buyBtn.gameObject.SetActive(false);
                this.equipState.gameObject.SetActive(true);
                this.equipState.Key = "p017";
                break;
            default:
                break;
        }
    }

    private void Buy()
    {
        // The money check runs locally before any request is sent. If it fails, the
        // not-enough-money view for this item's currency is shown and no purchase is requested.
        if (!StoreManager.Instance.IsMoneyEnoughToPurchase(this._purchaseItem.id))
        {
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)this._purchaseItem.price_type);
            return;
        }

        // On success only RefreshUI runs, not RefreshData, because the purchase doesn't change the
        // cached records and the new ownership state is read inside RefreshUI.
        StoreManager.Instance.ReqPurchaseGoods(this._purchaseItem.id, false,
            delegate (List<AwardData> awards)
            {
                HudManager.Instance.PopSimpleAlertView(
                    string.Format(Localization.Instance.GetText("float037"),
                    Localization.Instance.GetText(this._purchaseItem.name)),
                    false);

                RefreshUI();
            },
            delegate (int ec, string em)
            {

            });
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_BuyGoods, OnBuyAvatar);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_BuyGoods, OnBuyAvatar);
    }

    /// <summary>
    /// Every avatar card receives the same broadcast, so the goods id comparison lets only the
    /// matching card buy. Always returns null.
    /// </summary>
    private object[] OnBuyAvatar(bool hasCallback, object[] options)
    {
        int goodsId = (int)options[0];

        if (goodsId == this._goodsId)
        {
            Buy();
        }

        return null;
    }
}
