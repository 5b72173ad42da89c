/*
 * Shows the details of a gift pack before purchase: the price and one award widget per item the
 * pack contains. Init loads the purchase item and the pack's awards by goods id. The buy button
 * raises a buy event for that goods id and closes the page; the close button only closes it.
 */
#region Namespaces

using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using LitJson;
using System.Collections.Generic;

#endregion
/// <summary>
/// 商城礼包卡牌细节界面（详情界面）
/// </summary>
/// 
public class StoreGiftDetailPopPage : PopPageBase
{
    #region Fields

    [Header("----- Common Info -----")]
    public Label price;
    public Image priceIcon;
    public Sprite goldSprite;
    public Sprite diamondSprite;

    public GameObject giftContent;
    public GameObject awardWidgetPrefab;

    private int _goodsId;
    private List<AwardData> _awardList;
    
    private PurchaseItem _purchaseItem;
    private Props _awardInfo;
    private PropsRev _awardRev;
    private List<AwardWidget> _awardWidgets = new List<AwardWidget>();

    #endregion

    #region Interface
    public override void Init(params object[] options)
    {
        base.Init(options);

        // options[0] must be the goods id as a boxed int.
        _goodsId = (int)options[0];

        RefreshData();
        RefreshUI();
    }

    public void BuyBtnClicked()
    {
        // Sends the goods id with a count of 1.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_BuyGoods, _goodsId , 1);
        base.Close();
    }

    public void CloseBtnClicked()
    {
        base.Close();
    }
    #endregion

    #region UI Refresh

    private void RefreshData()
    {
        _purchaseItem = DAO<PurchaseItem>.GetById(_goodsId);
        _awardList = StoreManager.Instance.GetAwardsByGiftPackId(_goodsId);

        // 清除上一次点击显示的widget
        for (int i = 0; i < _awardWidgets.Count; i++)
        {
            // Widgets from an earlier Init on this page are destroyed so awards do not pile up.
            Destroy(_awardWidgets[i].gameObject);
        }
        _awardWidgets.Clear();

        for (int i = 0; i < _awardList.Count; i++)
        {
            GameObject obj = Instantiate(awardWidgetPrefab);
            obj.transform.SetParent(giftContent.transform, false);
            AwardWidget award = obj.GetComponent<AwardWidget>();

            award.Init(_awardList[i]);
            _awardWidgets.Add(award);

        }
    }

    private void RefreshUI()
    {
         price.Text = _purchaseItem.price + string.Empty;
            // price_type 1 shows the gold sprite; any other value shows the diamond sprite.
            priceIcon.overrideSprite = _purchaseItem.price_type == 1 ? goldSprite : diamondSprite;
    }
    #endregion

    #region Helper
    /// <summary>
    /// Small cards map to the gold offers and other types to the diamond offers; One picks the
    /// single offer and any other buy type picks the ten offer.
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
    #endregion
}
