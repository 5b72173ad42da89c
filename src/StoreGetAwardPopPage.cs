/*
 * Shows the result of a one- or ten-pull card draw. Init takes the card type, buy type and awarded
 * items, finds the matching purchase item, and shows one of two layouts. A single award whose
 * props type is 1 uses the weapon panel; any other result builds one award widget per item.
 * Results with more than one award also pass every type-1 award to
 * StorageManager.ShowAllGotWeapons. BuyBtnClicked sends an event to repeat the same draw, and both
 * buttons restore the game background music before closing.
 */
#region Namespaces

using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using LitJson;
using System.Collections.Generic;
using DG.Tweening;

#endregion
/// <summary>
/// 购买抽奖成功界面
/// </summary>
public class StoreGetAwardPopPage : PopPageBase
{
    #region Fields
    public Button confirmButton;

    [Header("----- Common Info -----")]
    public Label title;
    public Label buyTip;
    public Label price;
    public Image priceIcon;
    public Sprite goldSprite;
    public Sprite diamondSprite;

    [Header("----- Normal Award Info -----")]
    public GameObject normalAwardObj;
    public GameObject awardWidgetPrefab;

    [Header("----- Weapon Award Info -----")]
    public GameObject weaponAwardObj;
    public Image weaponIcon;
    public Label weaponType;
    public Label weaponName;
    public StarLvWidget starLvWidget;

    /// <summary>
    /// Together with _buyType, this picks the purchase item and the title text.
    /// </summary>
    private CardType _cardType;
    private BuyType _buyType;
    /// <summary>
    /// The awarded items; options[2] must be a List&lt;AwardData&gt;.
    /// </summary>
    private List<AwardData> _awardList;

    private PurchaseItem _purchaseItem;
    private Props _awardInfo;
    /// <summary>
    /// True only when the list holds exactly one item and its props type is 1; set in RefreshData.
    /// </summary>
    private bool _isWeapon;
    private PropsRev _awardRev;
    /// <summary>
    /// Widgets built for the normal layout, kept so the next refresh can destroy them.
    /// </summary>
    private List<AwardWidget> _awardWidgets = new List<AwardWidget>();

    #endregion

    #region UnityMB

    /// <summary>
    /// PlayGotAwardMusic reads _awardList and _isWeapon, so it depends on Init having already run.
    /// </summary>
    void Start()
    {
        PlayGotAwardMusic();
    }
    #endregion

    #region Interface

    public override void Init(params object[] options)
    {
        base.Init(options);
        // options[0] and options[1] arrive as boxed ints and are unboxed to int before the enum
        // cast.
        _cardType = (CardType)(int) options[0];
        _buyType = (BuyType)(int) options[1];
        _awardList = (List<AwardData>) options[2];

        EventDispatcher.SendEvent(TutorialWeaponSelect.EventType.Tutorial_Show_GetWeaponPage.ToString());
        RefreshData();
        RefreshUI();
        // Runs after the page is filled, and only acts when more than one award was given.
        ShowSpecialWeapons();
    }

    public override void Close()
    {     
    }

    public void BuyBtnClicked()
    {
        UIAudioManager.Instance.PlayBgMusic(UIAudioDefs.Bg_Game, 0.5f);
        // The event carries the same card and buy type, so the same draw is requested again.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_FineWeapon_Buy_OneOrTen, _cardType, _buyType);
        base.Close();
    }

    public void OkBtnClicked()
    {
        UIAudioManager.Instance.PlayBgMusic(UIAudioDefs.Bg_Game, 0.5f);
        base.Close();
    }
    #endregion

    #region UI Refresh

    private void RefreshData()
    {
        _purchaseItem = GetPurchaseItemByCardAndBuyType(_cardType, _buyType);
        // _isWeapon must be set before RefreshUI chooses a layout.
        _isWeapon = IsWeaponAward(_awardList);

        if (_isWeapon)
        {
            // In weapon mode only the first award is read; IsWeaponAward guarantees there is
            // exactly one.
            _awardInfo = StorageManager.Instance.GetProps(_awardList[0].id);
            _awardRev = DAO<PropsRev>.GetById(_awardList[0].rev);
        }
        else
        {
            // 清除上一次点击显示的widget
            for (int i = 0; i < _awardWidgets.Count; i++)
            {
                // Widgets from an earlier Init on this page are destroyed so awards do not pile
                // up.
                Destroy(_awardWidgets[i].gameObject);
            }
            _awardWidgets.Clear();

            for (int i = 0; i < _awardList.Count; i++)
            {
                GameObject obj = Instantiate(awardWidgetPrefab);
                // The false argument keeps the prefab's local layout values instead of its world
                // position.
                obj.transform.SetParent(normalAwardObj.transform, false);

                AwardWidget award = obj.GetComponent<AwardWidget>();
                award.Init(_awardList[i]);
                _awardWidgets.Add(award);
            }

        }
    }

    private void RefreshUI()
    {
        title.Text = GetTitle(_cardType, _buyType);
        // Picks the one-pull or ten-pull button text key from the buy type.
        buyTip.Key = _buyType == BuyType.One ? "button060" : "button061";
        price.Text = _purchaseItem.price + string.Empty;
        // price_type 1 shows the gold sprite; any other value shows the diamond sprite.
        priceIcon.overrideSprite = _purchaseItem.price_type == 1 ? goldSprite : diamondSprite;
        if (_isWeapon)
        {
            normalAwardObj.SetActive(false);
            weaponAwardObj.SetActive(true);
            weaponIcon.overrideSprite = ResUtil.GetPropIconByIconName(_awardInfo.icon, true);
            weaponType.Key = _awardInfo.stname;
            weaponName.Key = _awardInfo.name;
            // The name colour comes from the revision's appraise value, converted to a weapon
            // colour and then to a display colour.
            weaponName.OriginalText.color = ResUtil.GetColorByPropColor(WeaponData.GetWeaponColorWithStarLv(_awardRev.appraise));
            starLvWidget.SetShowLv(_awardRev.star);
        }
        else
        {
            normalAwardObj.SetActive(true);
            weaponAwardObj.SetActive(false);
        }
    }
    #endregion

    #region Helper
    /// <summary>
    /// Small cards map to the gold offers and every other card type to the diamond offers; One
    /// picks the single offer and any other buy type picks the ten offer. Example: Small with Ten
    /// returns GetGoldBuyTen().
    /// </summary>
    PurchaseItem GetPurchaseItemByCardAndBuyType(CardType cardType, BuyType buyType)
    {
        PurchaseItem purchaseItem = null;

        if (cardType == CardType.Small)
        {
            if (buyType == BuyType.One)
            {
                purchaseItem = StoreManager.Instance.GetGoldBuyOne();
            }
            else
            {
                purchaseItem = StoreManager.Instance.GetGoldBuyTen();
            }
        }
        else
        {
            if (buyType == BuyType.One)
            {
                purchaseItem = StoreManager.Instance.GetDiamondBuyOne();
            }
            else
            {
                purchaseItem = StoreManager.Instance.GetDiamondBuyTen();
            }
        }

        return purchaseItem;
    }

    bool IsWeaponAward(List<AwardData> awards)
    {
        bool isWeapon = false;
        // Lists with zero items or several items are never treated as a weapon result, even when
        // they contain weapons.
        if (awards.Count == 1)
        {
            Props awardInfo = StorageManager.Instance.GetProps(awards[0].id);
            if (awardInfo.type == 1)
            {
                isWeapon = true;
            }
        }

        return isWeapon;
    }

    /// <summary>
    /// Builds "X1" or "X10" after the shop039 text for small cards or the shop040 text for others,
    /// then inserts the result into the shop014 format string.
    /// </summary>
    string GetTitle(CardType cardType, BuyType buyType)
    {
        string cardTypeStr = string.Empty;
        if (cardType == CardType.Small)
        {
            if (buyType == BuyType.One)
            {
                cardTypeStr = Localization.Instance.GetText("shop039") + "X1";
            }
            else
            {
                cardTypeStr = Localization.Instance.GetText("shop039") + "X10";
            }
        }
        else
        {
            if (buyType == BuyType.One)
            {
                cardTypeStr = Localization.Instance.GetText("shop040") + "X1";
            }
            else
            {
                cardTypeStr = Localization.Instance.GetText("shop040") + "X10";
            }
        }

        return string.Format(Localization.Instance.GetText("shop014"), cardTypeStr);
    }

    void ShowSpecialWeapons()
    {
        // A single weapon is already shown in the weapon panel, so only multi-item results are
        // collected here.
        if (_awardList.Count > 1)
        {
            List<KeyValuePair<int, int>> highStarWeapons = new List<KeyValuePair<int, int>>();
            for (int i = 0; i < _awardList.Count; i++)
            {
                Props awardProps = StorageManager.Instance.GetProps(_awardList[i].id);
                // Awards with no props record are skipped; each type-1 award is passed on as an
                // (id, rev) pair.
                if (awardProps != null && awardProps.type == 1)
                {
                    highStarWeapons.Add(new KeyValuePair<int, int>(_awardList[i].id, _awardList[i].rev));
                }
            }

            if (highStarWeapons.Count > 0)
            {
                StorageManager.Instance.ShowAllGotWeapons(highStarWeapons);
            }
        }
    }

    void PlayGotAwardMusic()
    {
        // Nothing plays for multi-item results; one weapon gets the gun sound and any other single
        // item gets the item sound.
        if (_awardList.Count == 1)
        {
            if (_isWeapon)
            {
                UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Obtain_Gun);
            }
            else
            {
                UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Got_DaoJu);
            }
        }
    }
    #endregion
}
