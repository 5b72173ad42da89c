/*
 * Shows one gift pack in the store list and carries out its purchase. Init takes the goods id and
 * how many the player has already bought, then shows the icon, name, colour, price, discount, and
 * any count or time limit. The item also listens for the goods buy event that popups send, so a
 * buy request with a matching id runs the same Buy path as its own button. On success, Buy updates
 * the bought count, marks the item sold out when its limit is reached, and opens the gift pack
 * result page.
 */
#region Namespaces

using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using DG.Tweening;
using LitJson;

#endregion

public class StoreGiftItem : WidgetBase
{
    #region Fields
    [Header("----- Gift Info -----")]
    public Image itemIcon;
    public Image colorBg;
    public Label itemName;
    public Label DiscountText;

    [Header("----- Buy Info -----")]
    public GameObject timeLimitBuyObj;
    public GameObject saleLimitBuyObj;
    public Label timeBuyTip;
    public Label saleBuyTip;
    public Image priceIcon;
    public Label price;

    private int _goodsId;
    /// <summary>
    /// Grows by one after each successful purchase of a limited item; compared against
    /// _purchaseItem.limit.
    /// </summary>
    private int _boughtCount;
    private PurchaseItem _purchaseItem;
    private Props _props;
    private PropsRev _propsRev;
    #endregion

    #region UnityMB
    void Start()
    {
        // The listener is active from Start until OnDestroy, so only live items respond to buy
        // events.
        AttachEvent();
    }

    void OnDestroy()
    {
        DetachEvent();
    }
    #endregion

    #region Interface
    public override void Init(params object[] options)
    {
        _goodsId = (int)options[0];
        // options[1] is the count already bought, used for the remaining-count text.
        _boughtCount = (int)options[1];

        RefreshData();
        RefreshUI();
    }

    public void BuyBtnClicked()
    {
        Buy();
    }

    public void ItemClicked()
    {
        PageManager.Instance.PopPage("StoreGiftDetailPopPage", _goodsId);
    }
    #endregion

    #region Refresh

    private void RefreshData()
    {
        _purchaseItem = DAO<PurchaseItem>.GetById(_goodsId);
        _props = StorageManager.Instance.GetProps(_purchaseItem.item1_id);
        _propsRev = DAO<PropsRev>.GetById(_purchaseItem.item1_rev_id);
    }

    private void RefreshUI()
    {

        itemIcon.overrideSprite = ResUtil.GetPropIconByIconName(_purchaseItem.icon, false);
        itemName.Key = _purchaseItem.name;
        // The background colour comes from the props of the pack's first item, not from the
        // purchase record.
        colorBg.color = ResUtil.GetColorByPropColor(_props.color);

        if (IsLimitBuyCount())
        {
            saleLimitBuyObj.SetActive(true);
            // Shows the count still available over the limit; for example, limit 5 with 2 bought
            // gives "3/5".
            saleBuyTip.Text = string.Format("{0}\n{1}/{2}",
                Localization.Instance.GetText("shop017"), _purchaseItem.limit  - _boughtCount, _purchaseItem.limit);
        }
        else
        {
            saleLimitBuyObj.SetActive(false);
        }

        if (IsLimitBuyTime())
        {
            timeLimitBuyObj.SetActive(true);
            timeBuyTip.Text = string.Format("{0}\n{1}", Localization.Instance.GetText("shop030"), GetRemainTimeDesc(_purchaseItem.end));
        }
        else
        {
            timeLimitBuyObj.SetActive(false);
        }

        priceIcon.overrideSprite = ResUtil.GetMoneyIconByType(_purchaseItem.price_type);
        price.Text = string.Empty + _purchaseItem.price;
        if (_purchaseItem.discount != 0)
        {
            // The text is the product of discount and price followed by "% OFF".
            DiscountText.Text = (_purchaseItem.discount * _purchaseItem.price).ToString()+"% OFF";
        }
        else
        {
            // The discount label is hidden when discount is 0.
            DiscountText.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Helper
    bool IsLimitBuyCount()
    {
        // A limit of 0 means unlimited purchases.
        return _purchaseItem.limit != 0;
    }

    bool IsLimitBuyTime()
    {
        // An end time of 0 means the offer has no time limit.
        return _purchaseItem.end != 0;
    }

    /// <summary>
    /// Takes an end time in seconds, subtracts TimeUtil.GetLocalTS(), and reports the largest whole
    /// unit. For example, 90000 s gives 1 day, 7200 s gives 2 hours, and 59 s or a past end time
    /// gives an empty string.
    /// </summary>
    string GetRemainTimeDesc(int since1970SecUtc)
    {
        int remainSec = (int)(since1970SecUtc - TimeUtil.GetLocalTS());
        int diffDays = remainSec / (24 * 60 * 60);

        if (diffDays > 0)
        {
            return string.Format(Localization.Instance.GetText("shop031"), diffDays);
        }

        int diffHour = remainSec / (60 * 60);
        if (diffHour > 0)
        {
             return string.Format(Localization.Instance.GetText("shop032"), diffHour);
        }

        int diffMinute = remainSec / 60;
        if (diffMinute > 0)
        {
            return string.Format(Localization.Instance.GetText("shop033"), diffMinute);
        }

        return string.Empty;
    }

    void Buy()
    {
        if (!StoreManager.Instance.IsMoneyEnoughToPurchase(_purchaseItem.id))
        {
            // 金额不足
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)_purchaseItem.price_type);
            return;
        }
        else
        {
            // 发送购买请求
            StoreManager.Instance.ReqPurchaseGoods(_purchaseItem.id, false, (awards) =>
                {
                    HudManager.Instance.PopSimpleAlertView(string.Format(Localization.Instance.GetText("float037"),
                        Localization.Instance.GetText(_purchaseItem.name)));
                    if (IsLimitBuyCount())
                    {
                        // Only limited items track the count; unlimited items always reopen the
                        // result page with buy-more enabled.
                        _boughtCount++;

                        // Example: limit 3 with 2 already bought reaches 3 here, so the item is
                        // marked sold out and the result page opens without buy-more.
                        if (_boughtCount >= _purchaseItem.limit)
                        {
                            EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, _goodsId);
                            PageManager.Instance.PopPage("StoreGetGiftPackPopPage", _goodsId, false);
                        }
                        else
                        {
                            // The remaining-count text is refreshed before the result page opens.
                            RefreshUI();
                            PageManager.Instance.PopPage("StoreGetGiftPackPopPage", _goodsId, true);
                        }
                    }
                    else
                    {
                         PageManager.Instance.PopPage("StoreGetGiftPackPopPage", _goodsId, true);
                    }
                }
                , (ec, em) =>
                {
                    
                }
            );
        }

    }
    void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_BuyGoods, OnBuyGift);
    }

    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_BuyGoods, OnBuyGift);
    }

    /// <summary>
    /// Every live gift item receives this event; only the one whose goods id matches options[0]
    /// buys. It returns null.
    /// </summary>
    object[] OnBuyGift(bool hasCallback, object[] options)
    {
        int goodsId = (int)options[0];
        if (goodsId == _goodsId)
        {
            Buy();
        }
        return null;
    }
    #endregion
}
