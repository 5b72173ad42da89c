/*
 * Shows one store entry for a purchasable item and buys it. Init loads the purchase record by id
 * and fills the icon, name, price and colour bar from it and its props. Buy checks the player's
 * funds first, then sends the purchase request. OnClickDetails opens a daily-buy popup.
 */
#region Namespaces

using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using DG.Tweening;
using LitJson;

#endregion

/// <summary>
/// Init must run before Buy or OnClickDetails, since both read _purchaseItem.
/// </summary>
public class StoreFragmentItem : WidgetBase
{
    #region Fields

    public Image _weaponIcon;
    public Label _name;

    public Text _price;
    public Image _priceIcon;
    public PropColorBgWidget _colorBar;

    protected Ixvovik.PurchaseItem _purchaseItem;
    protected Ixvovik.Props _props;
    #endregion

    #region Interface

    public override void Init(params object[] options)
    {
        // options[0] must be the purchase item id as a boxed int.
        _purchaseItem = DAO<PurchaseItem>.GetById((int)options[0]);
        _weaponIcon.sprite= StorageManager.Instance.GetPropIconByPropId(_purchaseItem.item1_id);
        _props= StorageManager.Instance.GetProps(_purchaseItem.item1_id);
        _name.Key = _purchaseItem.name;
        _priceIcon.sprite = ResUtil.GetMoneyIconByType(_purchaseItem.price_type);
        _price.text = _purchaseItem.price.ToString();
        // The props record's color is read as an int and cast to PropColor.
        _colorBar.SetColor((PropColor)_props.color);
    }

    public void Buy()
    {
        PurchaseItem item = _purchaseItem;

        // Requests are sent only when the money check passes; otherwise a not-enough-money view is
        // shown for this item's currency and the method returns.
        if (!StoreManager.Instance.IsMoneyEnoughToPurchase(item.id))
        {
            // 金额不足
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)item.price_type);
            return;
        }
        else
        {
            // 发送购买请求
            StoreManager.Instance.ReqPurchaseGoods(item.id, false, (awards) =>
                {
                    // 刷新金额
                    EventDispatcher.SendEvent(UIEventKeyDef.UI_MONEY_REFRESH,_purchaseItem.id);
                    // On success, the money refresh event carries this item's id before the alert
                    // is shown.
                    HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float038"));
                }
                , (ec, em) =>
                {  
                    // On failure, the error code and message are shown on two lines.
                    HudManager.Instance.PopSimpleAlertView(ec+"\n"+em);
                }
            );
        }
    }
    public void OnClickDetails()
    {
        // The popup receives the item id and its purchase limit, in that order.
        PageManager.Instance.PopPage("BuyDaillyPopPage", _purchaseItem.id,_purchaseItem.limit);
    }
    #endregion
}
