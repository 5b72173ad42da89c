/*
 * Plays a 3D box-opening animation and then lists what the box held. Init stores the goods id,
 * award list, buy-more flag and box type, and loads the box art from a props record or a purchase
 * record. A static OnPlayComplete delegate, subscribed in Awake and removed in OnDestroy, calls
 * PlayBox, which builds the award widgets and sets up the buttons. When an award has props type 1
 * or 12, a weapon popup opens and later PlayBox calls are ignored.
 */
#region Namespaces

using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Ixvovik;
using LitJson;
using System.Collections.Generic;
using DG.Tweening;

#endregion

public class StoreGetBoxPopPage : PopPageBase
{
    public delegate void playbox();

    #region Fields
    public Label price;
    public Image priceIcon;
    public Sprite goldSprite;
    public Sprite diamondSprite;
    public Label title;

    public GameObject giftContent;
    public GameObject awardWidgetPrefab;

    public GameObject buyMoreBtnObj;
    public GameObject okMidBtnObj;
    public GameObject okBtnObj;
    public Box3Dshow boxShow;

    private int _goodsId;
    private bool _isCanBuyMore;
    private PurchaseItem _purchaseItem;
    private Props StorageBox;
    private Props _awardInfo;
    private PropsRev _awardRev;
    private List<AwardWidget> _awardWidgets = new List<AwardWidget>();
    private List<AwardData> _awardinfoList = new List<AwardData>();
    /// <summary>
    /// Static, so invoking it calls PlayBox on every live instance that has subscribed.
    /// </summary>
    public static playbox OnPlayComplete;
    private BoxType _boxType;
    /// <summary>
    /// Set to false in RefreshData once a type 1 or 12 award opens a weapon popup, after which
    /// PlayBox does nothing.
    /// </summary>
    private bool isgopage = true;
    #endregion
    #region UnityMB
    private void Awake()
    {
        OnPlayComplete += PlayBox;
    }


    #endregion
    #region Interface
    public override void Init(params object[] options)
    {
        base.Init(options);
        // A null options[0] leaves _goodsId at its current value, which starts at 0.
        if (options[0] != null)
        {
              _goodsId = (int)options[0];
        }
             
        _awardinfoList = (List<AwardData>)options[1];
        _isCanBuyMore = (bool)options[2];
        _boxType = (BoxType)(int)options[3];
        // A goods id of 0 skips loading box art, but PlayDown still runs.
        if (_goodsId !=0)
        {
            if (_boxType == BoxType.Props)
            {
                // For props boxes the id is a props id; for box type 0 it is a purchase item id,
                // and only that case sets _purchaseItem.
                StorageBox = DAO<Props>.GetById(_goodsId);
                boxShow.Init(StorageBox.icon_special);
            }
              else if(_boxType ==0)
            {
                _purchaseItem = DAO<PurchaseItem>.GetById(_goodsId);

                boxShow.Init(_purchaseItem.icon);
            }
        }
         boxShow.PlayDown();
      
       
    }
    //播放Box
    public void PlayBox()
    {
        if (isgopage == true)
        {
            RefreshData();
            RefreshUI();
        }
       
    }
    public override void Close()
    {

    }
    public void BuyBtnClicked()
    {
        if (_goodsId !=0)
        {
           base.Close();
        }
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_BuyGoods, _goodsId, 1);
    }
    public void OkBtnClicked()
    {
        EventDispatcher.SendEvent(UIEventKeyDef.UI_GameMianPage_RefreshUI);
        base.Close();
    }
    #endregion
    private void OnDestroy()
    {
        OnPlayComplete -= PlayBox;

    }
    #region UI Refresh

    private void RefreshData()
    {
        // 清除上一次点击显示的widget
        for (int i = 0; i < _awardWidgets.Count; i++)
        {
            Destroy(_awardWidgets[i].gameObject);
        }
        _awardWidgets.Clear();
        // Each award gets a widget, and its props record is checked for type 1 or 12.
        for (int i = 0; i < _awardinfoList.Count; i++)
        {
          
            GameObject obj = Instantiate(awardWidgetPrefab);
            
            obj.transform.SetParent(giftContent.transform, false);
            AwardWidget award = obj.GetComponent<AwardWidget>();

            award.Init(_awardinfoList[i]);
            _awardWidgets.Add(award);
            _awardInfo = DAO<Props>.GetById(_awardinfoList[i].id);
            if (_awardInfo.type ==1 || _awardInfo.type == 12)
            {
                // The weapon popup opens for every matching award in the list, not only the first.
                StartCoroutine(GoPoppage(_awardinfoList[i].id, _awardinfoList[i].rev));
                isgopage = false;
            }
        }
        title.gameObject.SetActive(true);
        // The reward list replaces the 3D box once the animation has finished.
        boxShow.gameObject.SetActive(false);
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SPPP_SellSuccess);
    }

      /// <summary>
      /// The popup opens at the coroutine's first step, with the weapon id and revision.
      /// </summary>
      IEnumerator GoPoppage(int id,int rev)
    {
        PageManager.Instance.PopPage("StoreGetWeaponPopPage", id, rev);
        yield return new WaitForSeconds(1);
    }


    private void RefreshUI()
    {
       
        if (_isCanBuyMore)
        {
            buyMoreBtnObj.SetActive(true);
            okMidBtnObj.SetActive(false);
            okBtnObj.SetActive(true);

            // Reads _purchaseItem, which Init sets only for box type 0 with a nonzero goods id.
            price.Text = _purchaseItem.price + string.Empty;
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
