/*
 * Displays one weapon on sale in the store and carries out its purchase. Init takes the goods id
 * and the bought count. RefreshData looks up the PurchaseItem, its props, an optional PropsRev,
 * the WeaponInfo and, when allowed, max-level stats; RefreshUI fills icons, labels and limit tips
 * from them. Buy checks money and the purchase limit, then sends the purchase request. On success
 * it counts the purchase and, once the limit is reached, raises the sold-out event that
 * StoreItemsScroll and StoreGiftSubPage handle by removing the tile. A UI_SP_BuyGoods event
 * carrying this tile's goods id runs the same Buy path.
 */
using DG.Tweening;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class StoreSubWeapon : WidgetBase
{
    #region Inspector

    [Header("----- Weapon Info -----")]
    public Image weaponIcon;                                 // 武器Icon
    public Image weaponSign;                                 // 武器品牌类型Icon
    public Image weaponframe;                                 // 武器品质Icon
    public Label weaponSignName;                             // 武器类型名
    public Label weaponRate;                                 // 武器评级
    public Label weaponMaxFire;                              // 武器最大火力
    public Label weaponName;                                 // 武器名字
    public Label maxStarTip;                                 // 满星属性说明提示
    public StarLvWidget curStarLvWidget;                     // 武器当前星级
    public StarLvWidget maxStarLvWidget;                     // 武器满星星级
  
    public Text currrent ;
    public Text max;

    public Text maxFirePower;
    public PropColorBgWidget propColorBg;                    // 武器背景

    [Header("----- Buy Info -----")]
    public GameObject timeLimitBuyObj;                       // 时间限购提示
    public GameObject saleLimitBuyObj;                       // 数量提示框
    public GameObject rentTimeObj;                       // 租借剩余时间

    public Label weaponUseType;                              // 武器使用方式
    public Label timeBuyTip;                                 // 限时购买提示
    public Label saleBuyTip;                                 // 限量销售提示
    public Label rentTimeDesc;                                 // 租借剩余时间 

    public Image priceIcon;                                  // 购买货币icon
    public Label price;                                      // 购买价格

    #endregion

    private int _goodsId;                                    // 商品id
    private int _boughtCount;                                // 已购买次数

    private PurchaseItem _purchaseItem;                      // 购买品项数据
    private Props _props;                                    // 道具属性数据
    private PropsRev _propsRev;                              // 道具附加数据
    private WeaponInfo _weaponInfo;                          // 武器属性数据

    private WeaponSkillData _maxLvWeaponData;                     // 武器满足数据

    /// <summary>
    /// The quantity sent with each purchase request. It starts at 0, and Buy raises it to 1 before
    /// the first request.
    /// </summary>
    private int _buyingCount;                                // 购买个数

    #region MonoBehaviour Functions

    void Start()
    {
        // The handler is registered in Start, so only after the object is first enabled. It is
        // removed only in OnDestroy, so the tile keeps listening while disabled.
        AttachEvent();
    }

    void OnDestroy()
    {
        DetachEvent();
    }

    #endregion

    public override void Init(params object[] options)
    {
        // Both options must be boxed ints; a missing option or a value of another type throws
        // here.
        _goodsId = (int)options[0];
        _boughtCount = (int)options[1];

        RefreshData();

        RefreshUI();
    }

    #region Event Functions

    /// <summary>
    /// 购买按钮点击。
    /// </summary>
    public void BuyBtnClicked()
    {
        Buy();
    }

    /// <summary>
    /// 物品点击。
    /// </summary>
    public void ItemClicked()
    {
        PageManager.Instance.PopPage("StoreWeaponDetailPopPage", _goodsId);
    }

    #endregion

    #region Refresh Functions

    private void RefreshData()
    {
        _purchaseItem = DAO<PurchaseItem>.GetById(_goodsId);
        // Order matters here: _props comes from the purchase item's item1_id, and WeaponInfo is
        // then looked up by _props.id.
        _props = StorageManager.Instance.GetProps(_purchaseItem.item1_id);
        _propsRev = DAO<PropsRev>.GetById(_purchaseItem.item1_rev_id);
        _weaponInfo = DAO<WeaponInfo>.GetById(_props.id);

        // Max-level stats are loaded only when a PropsRev exists and its bIsDisableMaxAttrInShop
        // flag is 0. Otherwise the field is null, and RefreshUI takes the rental branch.
        if (_propsRev != null && _propsRev.bIsDisableMaxAttrInShop == 0)
        {
            _maxLvWeaponData = WeaponSkillData.GetMaxLvWeaponDataWithId(_props.id, _propsRev.id, _propsRev.appraise);
        }
        else
        {
            _maxLvWeaponData = null;
        }
    }

    private void RefreshUI()
    {
        weaponIcon.overrideSprite = ResUtil.GetPropIconByIconName(_props.icon, true);
        weaponSign.overrideSprite = ResUtil.GetWeaponPropIconByWeaponSubType(_maxLvWeaponData, false);
        weaponSign.SetNativeSize();
        weaponSign.rectTransform.localScale = new Vector3(0.6f, 0.6f, 1);
        weaponSignName.Key = _weaponInfo.type_desc;
        weaponRate.Text = _weaponInfo.appraise;
        weaponRate.transform.GetComponent<Text>().color = ResUtil.GetWeaponColorByPropColor(_weaponInfo.appraise);
        weaponName.Key = _weaponInfo.name;
        // With max-level data, the tile shows max fire power and hides rental time. Without it,
        // rental time is shown whenever a PropsRev exists.
        if (_maxLvWeaponData != null)
        {
            weaponframe.color = ResUtil.GetWeaponColorByPropColor(_weaponInfo.appraise);
            maxStarTip.gameObject.SetActive(true);
            weaponMaxFire.gameObject.SetActive(true);
            rentTimeObj.SetActive(false);
            weaponMaxFire.Text = Localization.Instance.GetText("shop019") + string.Format("\n<color=#E69800FF>{0}</color>", _maxLvWeaponData.power.Value);
        }
        else
        {
            maxStarTip.gameObject.SetActive(false);
            weaponMaxFire.gameObject.SetActive(false);
            rentTimeObj.SetActive(_propsRev != null);

            // The lease is divided by 1440 (minutes per day) and truncated, so a lease of 4320
            // shows 3 and a lease of 2000 shows 1.
            if (_propsRev != null)
                rentTimeDesc.Text = (Localization.Instance.GetText("shop038"))+string.Format(Localization.Instance.GetText("shop031"), (int)(_propsRev.lease/1440f));
        }

        // No PropsRev, or a lease of 0, selects the shop016 use-type text; any other lease selects
        // shop037.
        if (_propsRev == null || _propsRev.lease == 0)
        {

            weaponUseType.Key = "shop016";
        }
        else
        {
            weaponUseType.Key = "shop037";
        }


        // 是否数量限购
        if (IsLimitBuyCount())
        {
            saleLimitBuyObj.SetActive(true);
            // Shows remaining over total; for example, limit 5 with 2 bought gives 3/5.
            saleBuyTip.Text = string.Format("{0}\n{1}/{2}", Localization.Instance.GetText("shop017"), _purchaseItem.limit - _boughtCount, _purchaseItem.limit);
        }
        else
        {
            saleLimitBuyObj.SetActive(false);
        }

        // 是否时间限购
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
        price.Text = "" + _purchaseItem.price;
    }

    private bool IsLimitBuyCount()
    {
        // A limit of 0 means purchases are unlimited.
        return _purchaseItem.limit == 0 ? false : true;
    }

    private bool IsLimitBuyTime()
    {
        // An end of 0 means there is no time limit.
        return _purchaseItem.end == 0 ? false : true;
    }

    private string GetRemainTimeDesc(int since1970SecUtc)
    {
        // Computes the seconds left until the end timestamp, and the largest whole unit wins. For
        // example, 90000 s gives 1 day, 7200 s gives 2 hours and 150 s gives 2 minutes.
        int time = (int)(since1970SecUtc - TimeUtil.GetLocalTS());

        int day = time / (24 * 60 * 60);
        if (day > 0)
        {
            return string.Format(Localization.Instance.GetText("shop031"), day);
        }

        int hour = time / (60 * 60);
        if (hour > 0)
        {
            return string.Format(Localization.Instance.GetText("shop032"), hour);
        }

        int min = time / 60;
        if (min > 0)
        {
            return string.Format(Localization.Instance.GetText("shop033"), min);
        }

        // Less than a minute left, or a time already past the end, yields an empty string.
        return string.Empty;
    }

    #endregion

    /// <summary>
    /// 购买道具。
    /// </summary>
    private void Buy()
    {
        // 是否货币足够
        if (!StoreManager.Instance.IsMoneyEnoughToPurchase(_purchaseItem.id))
        {
            // Money is checked before the sold-out test, so an unaffordable item shows the
            // not-enough-money view even if it is also sold out.
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)_purchaseItem.price_type);
            return;
        }

        // 是否卖完
        if (_purchaseItem.limit != 0 && _boughtCount >= _purchaseItem.limit)
        {
            // When the item is already at its limit, no request is sent; the sold-out event is
            // raised instead so that listeners drop this tile.
            EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, _goodsId);
            return;
        }

        // This only lifts the default of 0 to 1; nothing here raises the quantity any further.
        if (_buyingCount == 0)
        {
            _buyingCount++;
        }

        StoreManager.Instance.ReqPurchaseGoodswithCount(_purchaseItem.id, _buyingCount, false, (awards) =>
        {
            // On success, a money refresh is broadcast and a confirmation alert with the item's
            // localized name is shown.
            EventDispatcher.SendEvent(UIEventKeyDef.UI_MONEY_REFRESH, _goodsId);
            HudManager.Instance.PopSimpleAlertView(string.Format(Localization.Instance.GetText("float037"), Localization.Instance.GetText(_purchaseItem.name)), false);

            if (IsLimitBuyCount())
            {
                // The local bought count advances only for limited goods. For example, with limit
                // 3, a count of 2 becomes 3 and triggers sold-out; below the limit, RefreshUI
                // redraws the remaining count instead.
                _boughtCount++;

                if (_boughtCount >= _purchaseItem.limit)
                {   // 卖完刷新商城
                    EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, _goodsId);
                }
                else
                {
                    RefreshUI();
                }
            }
            // Weapons whose PropsRev star is above 2 also open the acquisition popup with the item
            // id and rev id.
            if (_propsRev != null && _propsRev.star > 2)
            {
                PageManager.Instance.PopPage("StoreGetWeaponPopPage", _purchaseItem.item1_id, _purchaseItem.item1_rev_id);
            }

        }, (ec, em) =>
        {
        });
    }

    /// <summary>
    /// Maps star counts 1 to 10 onto letter grades from G up to SSS; any other count returns an
    /// empty string.
    /// </summary>
    private string SwitchStar(int startCount)
    {
        string starDesc = string.Empty;
        switch (startCount)
        {
            case 1:
                starDesc = "G";
                break;
            case 2:
                starDesc = "F";
                break;
            case 3:
                starDesc = "E";
                break;
            case 4:
                starDesc = "D";
                break;
            case 5:
                starDesc = "C";
                break;
            case 6:
                starDesc = "B";
                break;
            case 7:
                starDesc = "A";
                break;
            case 8:
                starDesc = "S";
                break;
            case 9:

                starDesc = "SS";
                break;
            case 10:
                starDesc = "SSS";
                break;
            default:
                break;
        }
        return starDesc;
    }

    #region Event

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_BuyGoods, OnBuyWeapon);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_BuyGoods, OnBuyWeapon);
    }

    private object[] OnBuyWeapon(bool hasCallback, object[] options)
    {
        int goodsId = (int)options[0];
        // Every registered tile receives this event, so only the tile whose goods id matches makes
        // the purchase.
        if (goodsId == _goodsId)
        {
            Buy();
        }

        return null;
    }

    #endregion
}
