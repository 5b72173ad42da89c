/*
 * Shows the result of a gift pack purchase. Init takes the goods id and a buy-more flag, loads the
 * purchase item and the pack's award list, and builds one award widget per award. With buy-more
 * on, a buy button shows the price and raises a buy event for the same goods; otherwise a centred
 * OK button is shown.
 */
#region Namespaces

using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using LitJson;
using System.Collections.Generic;

#endregion
/// <summary>
/// 购买礼包成功界面
/// </summary>
/// 
public class StoreGetGiftPackPopPage : PopPageBase
{
    #region Fields

    public Label price;
    public Image priceIcon;
    public Sprite goldSprite;
    public Sprite diamondSprite;

    public GameObject giftContent;
    public GameObject awardWidgetPrefab;

    public GameObject buyMoreBtnObj;
    public GameObject okMidBtnObj;
    public GameObject okBtnObj;

    private int _goodsId;
    private bool _isCanBuyMore;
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

        // options[0] is the goods id and options[1] is the buy-more flag, both boxed.
        _goodsId = (int)options[0];
        _isCanBuyMore = (bool)options[1];
        RefreshData();
        RefreshUI();
    }

    public override void Close()
    {

    }

    public void BuyBtnClicked()
    {
        // The buy event carries the goods id and a count of 1; the page closes after sending it.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_BuyGoods, _goodsId , 1);
        base.Close();
    }

    public void OkBtnClicked()
    {

        base.Close();
    }
    #endregion

    #region UI Refresh

    private void RefreshData()
    {

        _purchaseItem = DAO<PurchaseItem>.GetById(_goodsId);
        // The award list is looked up by the same id used for the purchase item.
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
        
        // With buy-more, the buy and right-side OK buttons show; without it, only the middle OK
        // button shows.
        if (_isCanBuyMore)
        {
            buyMoreBtnObj.SetActive(true);
            okMidBtnObj.SetActive(false);
            okBtnObj.SetActive(true);

            price.Text = _purchaseItem.price + string.Empty;
            // price_type 1 shows the gold sprite; any other value shows the diamond sprite.
            priceIcon.overrideSprite = _purchaseItem.price_type == 1 ? goldSprite : diamondSprite;
        }
        else
        {
            buyMoreBtnObj.SetActive(false);
            okMidBtnObj.SetActive(true);
            okBtnObj.SetActive(false);
        }

        

     }

    #endregion
}
