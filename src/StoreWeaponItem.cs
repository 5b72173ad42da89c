/*
 * Store list entry for one weapon goods, built by Init from a goods id and the count already
 * bought. RefreshData loads the purchase, props, rev, appraise and weapon info records, plus
 * max-level data when the rev allows it. RefreshUI turns these into labels, price, limit tips and
 * button visibility. Buy checks money and the purchase limit, requests the purchase, and on
 * success updates the bought count and opens StoreGetWeaponPopPage. From Start until OnDestroy the
 * item listens for UI_SP_BuyGoods, so the detail popup can trigger Buy here with its chosen count.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;
using System;
using Facebook.Unity;

public class StoreWeaponItem : WidgetBase
{
    [Header("----- Weapon Info -----")]
    public Image weaponIcon;
    public Image weaponSign;
    public Image weaponframe;
    public Label weaponSignName;
    public Label weaponRate;
    public Label weaponMaxFire;
    public Label weaponName;
    public Label maxStarTip;
    public Label WeaponLV;
    
    public StarLvWidget curStarLvWidget;
    public StarLvWidget maxStarLvWidget;
    public Text currrent;
    public Text max;
    public PropColorBgWidget propColorBg;

    [Header("----- Buy Info -----")]
    public GameObject timeLimitBuyObj;
    public GameObject saleLimitBuyObj;
    public GameObject rentTimeObj;
    public GameObject discount;
    public Label discountNum;
    public Label lastNum;
    public Label weaponUseType;
    public Label timeBuyTip;
    public Label saleBuyTip;
    public Label rentTimeDesc;
    public Image priceIcon;
    public Label price;
    public GameObject buyBtn;
    public GameObject faceBookBtn;
    public GameObject GoogleBtn;
    private int _goodsId;
    /// <summary>
    /// Count of this goods already bought; it comes from Init and grows after each successful
    /// limited purchase.
    /// </summary>
    private int _boughtCount;
    /// <summary>
    /// Quantity for the next purchase; set by the buy event, and raised from 0 to 1 in Buy.
    /// </summary>
    private int _buyingCount;
    private PurchaseItem _purchaseItem;
    private Props _props;
	private PropsRev _propsRev;
    private WeaponInfo _weaponInfo;
    /// <summary>
    /// Null when the rev disables max attributes in the shop; RefreshUI switches between the
    /// max-stats view and the rental view on this.
    /// </summary>
    private WeaponData _maxLvWeaponData;
	private WeaponAppraise _weaponapprise;

    public int Price { get { return _purchaseItem.price; } }

    /// <summary>
    /// Registering in Start and unregistering in OnDestroy keeps the handler from outliving the
    /// widget.
    /// </summary>
    void Start()
    {
        AttachEvent();
    }

    void OnDestroy()
    {
        DetachEvent();
    }

    public override void Init (params object[] options)
    {
        _goodsId = (int)options[0];
		_boughtCount = (int)options[1];
        RefreshData ();
        RefreshUI ();
    }

    public void BuyBtnClicked()
	{
        Buy();
    }

    public void ItemClicked()
    {
        PageManager.Instance.PopPage("StoreWeaponDetailPopPage", _goodsId);
    }

    void RefreshData ()
    {
		_purchaseItem = DAO<PurchaseItem>.GetById(_goodsId);
		_props = StorageManager.Instance.GetProps(_purchaseItem.item1_id);
		_propsRev = DAO<PropsRev>.GetById(_purchaseItem.item1_rev_id);
		_weaponapprise = DAO<WeaponAppraise>.GetById(_propsRev.appraise);
		_weaponInfo = DAO<WeaponInfo>.GetById(_props.id);
		// Max-level data loads only when the rev exists and its flag is 0; any other flag value
		// leads to the rental display.
		if (_propsRev != null && _propsRev.bIsDisableMaxAttrInShop == 0) {
			_maxLvWeaponData = WeaponData.GetMaxLvWeaponDataWithId (_props.id, _propsRev.id,_propsRev.appraise);
		} else {
			_maxLvWeaponData = null;
		}
    }

    void RefreshUI ()
	{
        weaponIcon.overrideSprite = ResUtil.GetPropIconByIconName(_props.icon,true);
		//设置武器图标
		if (_props.type == (int)ItemType.eSKILL_WEAPON) {
			SkillBase skillBase = DAO<SkillBase>.GetById (_props.id);
			weaponSign.overrideSprite = ResUtil.GetWeaponPropIconByWeaponSubType (skillBase.skill_attribute, false);
		} else {
			weaponSign.overrideSprite = ResUtil.GetWeaponPropIconByWeaponPrimaryType (_weaponInfo, false);
		}

        // SetNativeSize first resets the image to the sprite's size, and the next line scales it
        // to 60 percent.
        weaponSign.SetNativeSize();
        weaponSign.rectTransform.localScale = new Vector3(0.6f, 0.6f, 1f);
        currrent.text = SwitchStar(_propsRev.star);
		weaponSignName.Key = _weaponInfo.type_desc;
		weaponRate.Text = _weaponapprise.appraise;
		weaponRate.transform.GetComponent<Text>().color = ResUtil.GetWeaponColorByPropColor(_propsRev.appraise);
		weaponName.Key = _weaponInfo.name;
		WeaponLV.Text = "LV."+_propsRev.level;
		if (_maxLvWeaponData != null) {
			weaponframe.color = ResUtil.GetWeaponColorByPropColor(_propsRev.appraise);
			maxStarTip.gameObject.SetActive (true);
			weaponMaxFire.gameObject.SetActive(true);
			rentTimeObj.SetActive(false);
			// The max grade is star_max minus the appraise record's decrease, e.g. 8 - 1 = 7,
			// which SwitchStar shows as A.
			max.text =  SwitchStar(_weaponInfo.star_max-_weaponapprise.decrease_Maxstar);
			weaponMaxFire.Text = Localization.Instance.GetText("shop019") + string.Format("\n<color=#E69800FF>{0}</color>", _maxLvWeaponData.power.Value);
		} else {
			maxStarTip.gameObject.SetActive (false);
			weaponMaxFire.gameObject.SetActive(false);
			rentTimeObj.SetActive (true);
			// The lease is divided by 1440 and truncated, e.g. 4320 gives 3, and the result goes
			// into the same shop031 text that GetRemainTimeDesc uses for day counts.
			rentTimeDesc.Text = Localization.Instance.GetText ("shop038")+string.Format (Localization.Instance.GetText ("shop031"), (int)(_propsRev.lease / 1440f));
		}
		if (_purchaseItem.discount == 0f) {
			discount.SetActive (false);
			price.Text = "" + _purchaseItem.price;
		} else {
			discount.SetActive (true);
			// Shows the share taken off, e.g. a discount of 0.75 gives (1 - 0.75) * 100 = 25;
			// lastNum shows the full price and price shows the discounted one, rounded up.
			discountNum.Text = string.Format (Localization.Instance.GetText ("shop011"), (1 - _purchaseItem.discount) * 100);
			lastNum.Text = "" + _purchaseItem.price;
			price.Text = "" + Mathf.Ceil (_purchaseItem.price * _purchaseItem.discount);
		}
        if (_propsRev.lease == 0)
        {
            weaponUseType.Key = "shop016";
        }else
        {
            weaponUseType.Key = "shop037";
        }
        if (IsLimitBuyCount())
        {
            saleLimitBuyObj.SetActive(true);
            // Remaining count is limit minus bought, e.g. limit 5 with 2 bought shows 3/5.
            saleBuyTip.Text = string.Format("{0}\n{1}/{2}", Localization.Instance.GetText("shop017"), _purchaseItem.limit - _boughtCount, _purchaseItem.limit);
        }
        else
        {
            saleLimitBuyObj.SetActive(false);
        }

        if (IsLimitBuyTime())
        {
            timeLimitBuyObj.SetActive(true);
			timeBuyTip.Text = string.Format("{0}\n{1}", Localization.Instance.GetText ("shop030"), GetRemainTimeDesc (_purchaseItem.end));
        }
        else
        {
            timeLimitBuyObj.SetActive(false);
        }
		// Parses the price text set above, so this must run after the discount branch; a price of
		// 0 shows an icon loaded from Resources instead of the currency icon.
		if (int.Parse (price.Text) == 0) {
			priceIcon.overrideSprite = Resources.Load ("Textues/Common/MenuIcon/FaceBook") as Sprite;
		} else {
			priceIcon.overrideSprite = ResUtil.GetMoneyIconByType(_purchaseItem.price_type);
		}

        // Same special goods ids as in the detail popup: 30007 shows the share button, 30008 the
        // review button, and all others the buy button.
        if (_purchaseItem.id == 30007)
        {
            faceBookBtn.gameObject.SetActive(true);
			GoogleBtn.gameObject.SetActive (false);
            buyBtn.gameObject.SetActive(false);
        }else
		if(_purchaseItem.id == 30008)
		{
			faceBookBtn.gameObject.SetActive(false);
			GoogleBtn.gameObject.SetActive (true);
			buyBtn.gameObject.SetActive(false);
		}else
        {
			GoogleBtn.gameObject.SetActive(false);
            faceBookBtn.gameObject.SetActive(false);
            buyBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// A limit of 0 means no count limit, and an end of 0 means no time limit.
    /// </summary>
    bool IsLimitBuyCount()
    {
        return _purchaseItem.limit != 0;
    }

    bool IsLimitBuyTime()
    {
        return _purchaseItem.end != 0;
    }

    /// <summary>
    /// Subtracts TimeUtil.GetLocalTS from the given seconds value. It shows whole days if there is
    /// at least one, else whole hours, else whole minutes, e.g. 90000 gives 1 day and 7200 gives 2
    /// hours. Under 60 seconds or past the end, it returns an empty string.
    /// </summary>
    string GetRemainTimeDesc(int since1970SecUtc)
    {
        int remainSec = (int)(since1970SecUtc - TimeUtil.GetLocalTS());
        int remainDay = remainSec / 86400;

        if (remainDay > 0)
        {
            return string.Format(Localization.Instance.GetText("shop031"), remainDay);
        }
        else
        {
            int remainHours = remainSec / 3600;
            if (remainHours > 0)
            {
                return string.Format(Localization.Instance.GetText("shop032"), remainHours);
            }
            else
            {
                int remainMin = remainSec / 60;
                if (remainMin > 0)
                {
                    return string.Format(Localization.Instance.GetText("shop033"), remainMin);
                }
            }
        }
        return string.Empty;
	}

    void Buy()
    {
        // Checked first, so a player short of money gets the not-enough-money view and no request
        // is sent.
        if(!StoreManager.Instance.IsMoneyEnoughToPurchase(_purchaseItem.id))
        {
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)_purchaseItem.price_type);
            return;
        }

		// Sends the sold-out event instead of buying when the bought count exceeds a non-zero
		// limit.
		if (_purchaseItem.limit != 0 && (_boughtCount) > _purchaseItem.limit)
        {
            EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, _goodsId);
            return;
        }

        // A buy from the list button has no count set, so it buys one; a count set by the buy
        // event is reused.
        if (_buyingCount == 0)
        {
            _buyingCount++;
        }
		// On success this refreshes money, shows a confirmation, advances the limited count and
		// shows the received weapon; the failure callback does nothing.
		StoreManager.Instance.ReqPurchaseGoodswithCount(_purchaseItem.id, _buyingCount, false, (awards) => {
            EventDispatcher.SendEvent(UIEventKeyDef.UI_MONEY_REFRESH, _goodsId);
            HudManager.Instance.PopSimpleAlertView(string.Format(Localization.Instance.GetText("float037"), Localization.Instance.GetText(_purchaseItem.name)), false);
            if (IsLimitBuyCount())
            {
				_boughtCount++;
                // Reaching the limit sends sold-out; otherwise the tip text is redrawn with the
                // new remaining count.
                if (_boughtCount >= _purchaseItem.limit)
                {
					EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, _goodsId);
                }
                else
                {
                    RefreshUI();
                }
            }
			PageManager.Instance.PopPage("StoreGetWeaponPopPage", _purchaseItem.item1_id, _purchaseItem.item1_rev_id);
		}, (ec, em) => {

		});
    }

    /// <summary>
    /// Maps 1 to 10 onto G, F, E, D, C, B, A, S, SS and SSS; any other value gives an empty string.
    /// </summary>
    string SwitchStar(int startCount)
    {
        string star = string.Empty;
        switch (startCount)
        {
            case 1:
                star = "G";
                break;
            case 2:
                star = "F";
                break;
            case 3:
                star = "E";
                break;
            case 4:
                star = "D";
                break;
            case 5:
                star = "C";
                break;
            case 6:
                star = "B";
                break;
            case 7:
                star = "A";
                break;
            case 8:
                star = "S";
                break;
            case 9:
                star = "SS";
                break;
            case 10:
                star = "SSS";
                break;

        }
        return star;
    }
    #region Event

    void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_BuyGoods, OnBuyWeapon);
    }

    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_BuyGoods, OnBuyWeapon);
    }

    /// <summary>
    /// Every item receives the event, so the goods id decides which one buys; the count is stored
    /// before that check, so non-matching items also keep it.
    /// </summary>
    object[] OnBuyWeapon(bool hasCallback, object[] options)
    {
        int goodsId = (int)options[0];
		_buyingCount = (int)options[1];

        if (goodsId == _goodsId)
        {
            Buy();
        }
        return null;
    }
    #endregion


    public void shareFaceBook()
    {
        FBShare();

    }

    public void FBShare()
    {
        FB.ShareLink(
          new Uri("https://play.google.com/store/apps/details?id=com.bravelio.omg"),
          "IxvoVik - Zombie Hunter",
          "Experience one of the most thrilling FPS game of the zombie saga is here!",
          new Uri("https://images.example/share-banner.jpg"),
          this.ShareCallback);
    }


    /// <summary>
    /// As in the detail popup, only a success without a post id leads to a purchase, here through
    /// Buy directly.
    /// </summary>
    private void ShareCallback(IShareResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
            Buy();
        }
    }
	/// <summary>
	/// The store page opens and Buy runs together, both inside the prompt's confirm callback.
	/// </summary>
	public void GoogleComment()
	{ 
		HudManager.Instance.PopPromoteWarnTip (() => {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.bravelio.omg");
            Buy();
			},Localization.Instance.GetText("warn078"));
	}
}
