/*
 * Shows one aide goods entry in the store and buys it. Init takes a goods id and a bought count.
 * RefreshData loads the purchase record and its props and revision rows, then builds a
 * LansquenetRoleInfo from the revision so stats can be computed. RefreshUI fills in the discount,
 * star grade, max power or lease length, the cap and deadline tips, and the price. A purchase
 * starts from the buy button or from a UI_SP_BuyGoods event carrying this goods id. On success it
 * updates the bought count, reports a sell-out or redraws, and opens the aide result page.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class StoreAideItem : WidgetBase {

    [Header("----- Aide Info -----")]
    //aide relative info
    public Image    aideIcon;
    public Image    aideSign;
    public Label    aideSignName;
    public Label    aideMaxFire;
    public Label    aideName;
    public Label    maxStarTip;
    public Text     current;
    public Text     max;
    public StarLvWidget curStarLvWidget;
    public StarLvWidget     maxStarLvWidget;
    public PropColorBgWidget    propColorBg;

    [Header("----- Buy Info -----")]
    //buy info
    public GameObject timeLimitBuyObj;
    public GameObject saleLimitBuyObj;
    public GameObject rentTimeObj;
    public GameObject discount;
    public Label    lastNum;
    public Label    countNum;
    public Label    aideUseType;
    public Label    timeBuyTip;
    public Label    saleBuyTip;
    public Label    rentTimeDesc;
    public Image    priceIcon;
    public Image    frame;
    public Label    price;

    //store login data
    private int     _goodsId;
    //the count of the item be bought
    private int     _boughtCount;
    //data relative
    private PurchaseItem    _purchaseItem;
    private Props           _props;
    private PropsRev        _propsRev;
    private LansquenetRoleInfo _lansInfo;

    /// <summary>
    /// Stays null when the shop disables max attributes for this item. RefreshUI uses that null to
    /// show the lease block instead of max power.
    /// </summary>
    private RoleAttribute   _maxAttr;

	// Use this for initialization
	void Start () {
        // The handler is registered in Start and removed only in OnDestroy, so it keeps listening
        // while the object is disabled.
        AttachEvent();
	}

    void OnDestroy()
    {
        DetachEvent();
    }

    public override void Init(params object[] options)
    {
        //the login data
        _goodsId        = (int)options[0];
        // Both options must be boxed ints in this order: goods id, then how many have been bought.
        // RefreshData must run before RefreshUI because the UI reads the fields it fills.
        _boughtCount    = (int)options[1];
        RefreshData();
        RefreshUI();
    }

    //switch star
    private string SwitchStar(int startCount)
    {
        string starString = string.Empty;

        // Maps star counts 1 to 10 to grades from G up to SSS. Any other count, including 0,
        // yields an empty string.
        switch (startCount)
        {
            case 1:
                starString = "G";
                break;
            case 2:
                starString = "F";
                break;
            case 3:
                starString = "E";
                break;
            case 4:
                starString = "D";
                break;
            case 5:
                starString = "C";
                break;
            case 6:
                starString = "B";
                break;
            case 7:
                starString = "A";
                break;
            case 8:
                starString = "S";
                break;
            case 9:
                starString = "SS";
                break;
            case 10:
                starString = "SSS";
                break;
        }
        return starString;
    }

    public void BuyBtnClicked()
    {
        Buy();
    }

    public void ItemClicked()
    {
        PageManager.Instance.PopPage("StoreAideDetailPopPage", _goodsId);
    }

    #region define private method
    void RefreshData()
    {
        // The props and revision rows are found through the record's item1_id and item1_rev_id.
        _purchaseItem = DAO<PurchaseItem>.GetById(_goodsId);
        _props = StorageManager.Instance.GetProps(_purchaseItem.item1_id);
        _propsRev = DAO<PropsRev>.GetById(_purchaseItem.item1_rev_id);
        //create lans data from props rev data
        LansquenetRoleSrvData lansData = new LansquenetRoleSrvData();
        lansData.id = 0;
        lansData.lansq_id = _purchaseItem.item1_id;
        lansData.lv = _propsRev.level;
        lansData.exp = 0;
        lansData.star = _propsRev.star;
        lansData.equips = new int[5];
        // All five equip slots get the same widget_level.
        for (int i = 0; i < 5; i++)
        {
            lansData.equips[i] = _propsRev.widget_level;
        }
        lansData.primary = 0;
        _lansInfo = new LansquenetRoleInfo();
        _lansInfo.Init(lansData);
        //if the item is forever use item
        if (_propsRev != null && _propsRev.bIsDisableMaxAttrInShop == 0)
        {
            // Max attributes are computed only when the revision exists and
            // bIsDisableMaxAttrInShop is 0.
            _maxAttr = _lansInfo.GetMaxAttr();
        }
        else
        {
            _maxAttr = null;
        }
    }

    void RefreshUI()
    {
        // A discount of exactly 0 hides the badge. Otherwise discount acts as a price multiplier:
        // 0.8 on a price of 500 shows 400 as the reduced price and about 20 as the percentage off.
        if (_purchaseItem.discount == 0.0f)
        {
            discount.SetActive(false);
        }
        else
        {
            discount.SetActive(true);
            countNum.Text = string.Format(Localization.Instance.GetText("shop011"),  
                (1.0f - _purchaseItem.discount) * 100.0f);

            lastNum.Text = "" + _purchaseItem.discount * _purchaseItem.price;
        }

        aideIcon.overrideSprite = ResUtil.GetLansLargeById(_lansInfo.srvData.lansq_id);

        aideSign.overrideSprite = ResUtil.GetWeaponTypeSign(_lansInfo.GetWeaponType());

        current.text = SwitchStar(_lansInfo.srvData.star);

        //sign
        aideSignName.Key = _lansInfo.GetTypeDesc();
        //name of aide

        aideName.Key = _purchaseItem.name;
        //aide max attribute


        frame.color = ResUtil.GetColorByPropColor(_lansInfo.GetLanStarColor());
        
        // With max attributes the card shows the max star grade and battle power and hides the
        // lease block. Without them it hides those and shows the lease length.
        if ( _maxAttr != null)
        {
            aideMaxFire.gameObject.SetActive(true);
            maxStarLvWidget.gameObject.SetActive(true);

            //star of aide
            max.text = SwitchStar(_lansInfo.GetStarLvMax());

            //rank time
            rentTimeObj.SetActive(false);

            aideMaxFire.Text = string.Format("{0}\n<color=#F49612FF>{1}</color>",
                    Localization.Instance.GetText("shop020"),
                    (int)_maxAttr.battlePower);
        }
        else
        {
            aideMaxFire.gameObject.SetActive(false);
            maxStarLvWidget.gameObject.SetActive(false);

            rentTimeObj.SetActive(true);
            // Lease is divided by 1440 and truncated before being formatted with shop031, so 4320
            // shows 3 and 1000 shows 0.
            rentTimeDesc.Text = Localization.Instance.GetText("shop038") +  string.Format(Localization.Instance.GetText("shop031"),
                (int)(_propsRev.lease / 1440f));
        }
        // A lease of 0 selects the shop016 use-type key, and any other lease selects shop037.
        if (_propsRev.lease == 0)
        {
            aideUseType.Key = "shop016";
        }
        else
        {
            aideUseType.Key = "shop037";
        }

        //sale count
        if (IsLimitBuyCount())
        {
            // Remaining stock is the limit minus the bought count: a limit of 5 with 2 bought
            // shows 3/5.
            saleLimitBuyObj.SetActive(true);
            saleBuyTip.Text = Localization.Instance.GetText("shop017") + "\n"
                + (_purchaseItem.limit - _boughtCount) + "/" + _purchaseItem.limit;
        }
        else
        {
            saleLimitBuyObj.SetActive(false);
        }

        //sale time
        if (IsLimitBuyTime())
        {
            timeLimitBuyObj.SetActive(true);
            timeBuyTip.Text = Localization.Instance.GetText("shop030") + "\n"    
                + GetRemainTimeDesc(_purchaseItem.end);
        }
        else
        {
            timeLimitBuyObj.SetActive(false);
        }

        priceIcon.overrideSprite = ResUtil.GetMoneyIconByType(_purchaseItem.price_type);
        price.Text = _purchaseItem.price + "";

    }

    bool IsLimitBuyCount()
    {
        // A limit of 0 is treated as no purchase cap.
        return _purchaseItem.limit != 0;
    }

    bool IsLimitBuyTime()
    {
        // An end of 0 is treated as no sale deadline.
        return _purchaseItem.end != 0;
    }

    string GetRemainTimeDesc(int since1970SecUtc)
    {
        // The end value is subtracted from TimeUtil.GetLocalTS(), so both must be seconds on the
        // same clock.
        int remainTime = (int)(since1970SecUtc - TimeUtil.GetLocalTS());
        //deliver by day
        int remainDay = remainTime / (3600 * 24);
        // Only the largest whole unit is shown: 90000 s left gives 1 day, 7200 gives 2 hours, and
        // 150 gives 2 minutes. Under 60 s, or an end already past, gives an empty string.
        if (remainDay > 0)
        {
            return string.Format( Localization.Instance.GetText("shop031"), remainDay);
        }
        
        int remainHour = remainTime / 3600;
        if (remainHour > 0)
        {
            return string.Format(Localization.Instance.GetText("shop032"), remainHour);
        }
        
        int remainMin = remainTime / 60;
        if (remainMin > 0)
        {
            return string.Format(Localization.Instance.GetText("shop033"), remainMin);
        }
            
        //last sec will not be count
        return string.Empty;
    }

    //buy aide
    void Buy()
    {
        //show error message if your money is not enough
        if (!StoreManager.Instance.IsMoneyEnoughToPurchase(_purchaseItem.id))
        {
            // The method stops before any request when the money check fails and shows the
            // shortage view for the item's price type.
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)_purchaseItem.price_type);
            return;
        }

        // This request never marks the purchase as free, and failures are dropped by the empty
        // error callback.
        StoreManager.Instance.ReqPurchaseGoods(_purchaseItem.id, false, (awards) => {
            //player's diamond count should be return from server
            //tip message show up
            HudManager.Instance.PopSimpleAlertView(
                string.Format(Localization.Instance.GetText("float037"),
                    Localization.Instance.GetText(_purchaseItem.name)), false);

            if (IsLimitBuyCount())
            {
                // The local count advances only for capped goods. Reaching the limit broadcasts
                // UI_SP_StoreItemSoldOut with the goods id instead of redrawing this card.
                _boughtCount++;
                //if this goods is sold out, hide it from store item list
                if (_boughtCount >= _purchaseItem.limit)
                {
                    EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, _goodsId);
                }
                else
                {
                    RefreshUI();
                }
            }

            // The result page opens after every successful purchase, whether the goods are capped
            // or not.
            PageManager.Instance.PopPage("StoreGetAidePopPage", _goodsId);
            
        }, (ec, em) => { });

    }
    #endregion 

    #region define private event
    //event binds
    void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_BuyGoods, OnBuyAide);
    }

    //events removes
    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_BuyGoods, OnBuyAide);
    }

    object[] OnBuyAide(bool hasCallback, object[] options)
    {
        int goodsId = (int)options[0];
        // Every registered StoreAideItem hears UI_SP_BuyGoods. Only the one whose goods id matches
        // buys, and it goes through the same money check as the button.
        if (goodsId == _goodsId)
        {
            Buy();
        }
        return null;
    }

    
    #endregion
}
