using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using Ixvovik;

public class FreeBuyData
{
    public bool isFree;
    public int lastBuyTime;
    public int boughtTimes;
    public int freeDuration;
    public int maxFreeTimes;
}

public class FineWeaponCardWidget : WidgetBase {

    //card type
    public CardType cardType = CardType.Small;

    public GameObject priceBuyOneObj;
    public Label      priceBuyOne;
    public Image      redIcon;
    public Label      priceBuyTen;
    public Label      saleLabel;
    public Label      tipBuyOne;
    public GameObject timeObj;
    public TimeCountDown timeCount;

    public GameObject blackMask;

    //bought one or ten 
    private BuyType           _buyType;
    private PurchaseItem      _buyOne;
    private PurchaseItem      _buyTen;
    private FreeBuyData       _freeBuyData;
    //when middle card is only to buy one , it will not buy the exchange time
    private int         _MiddleBuyOneShowTimes = 10;

    public void OnEnable()
    {
        AttachEvent();
    }
    public void OnDisable()
    {
        DetachEvent();
    }
    public void OnDestroy()
    {
        DetachEvent();
    }
    
    public void LateUpdate()
    {
        if (_isDirty)
        {
            _isDirty = false;
            RefreshData();
            RefreshUI();
        }
    }

    public override void Init(params object[] options)
    {
        _isDirty = true;
    }

    public void BuyOneBtnClicked()
    {
        EventDispatcher.SendEvent(TutorialWeaponSelect.EventType.Tutorial_Click_BuyExpButton.ToString());

        _buyType = BuyType.One;
        Buy(BuyType.One);
    }

    public void BuyTenBtnClicked()
    {
        _buyType = BuyType.Ten;
        Buy(BuyType.Ten);
    }

    public void DescBtnClicked()
    {
        WeaponPreviewType type = cardType == CardType.Small ? 
            WeaponPreviewType.Blue : WeaponPreviewType.Purple;

        PageManager.Instance.PopPage("StoreWeaponPreViewPopPage", type);
    }

    #region define private methods
    void RefreshData()
    {
        //if the card is the small card
        if (cardType == CardType.Small)
        {
            _buyOne = StoreManager.Instance.GetGoldBuyOne();
            _buyTen = StoreManager.Instance.GetGoldBuyTen();
            _freeBuyData    = StoreManager.Instance.IsFreeGoldBuyOne();
            timeCount.SetPreWord(Localization.Instance.GetText("shop010") + ": ");
        }
        //if the card is the middle card
        else
        {
            _buyOne = StoreManager.Instance.GetDiamondBuyOne();
            _buyTen = StoreManager.Instance.GetDiamondBuyTen();
            _freeBuyData    = StoreManager.Instance.IsFreeDiamondBuyOne();
            timeCount.SetPreWord(Localization.Instance.GetText("shop010") + ": ");
            _MiddleBuyOneShowTimes = StoreManager.Instance.GetShowTimesOfMiddleCardBuyOne();
        }
    }
    void RefreshUI()
    {
        if ( _freeBuyData.isFree )
        {
            timeObj.SetActive(false);
            priceBuyOneObj.SetActive(true);
            redIcon.gameObject.SetActive(true);
            priceBuyOne.Text = Localization.Instance.GetText("shop013");
        }
        else
        {
            priceBuyOneObj.SetActive(true);
            redIcon.gameObject.SetActive(false);
            priceBuyOne.Text = _buyOne.price + "";
            if ( _freeBuyData.boughtTimes < _freeBuyData.maxFreeTimes )
            {
                timeObj.SetActive(true);
                timeCount.Reset(_freeBuyData.lastBuyTime, _freeBuyData.freeDuration, 
                    TimeDisplayType.h_m_s, ()=>{
                        RefreshData();
                        RefreshUI();
                });
            }
            else
            {
                timeObj.SetActive(false);
            }
        }
        if (cardType == CardType.Small)
        {
            string tips = string.Empty;
            if (_freeBuyData.maxFreeTimes - _freeBuyData.boughtTimes > 0)
            {
                tips = "{0}: <color=white>{1}/{2}</color>";
            }
            else
            {
                tips = "{0}: <color=red>{1}</color><color=white>/{2}</color>";
            }
            tipBuyOne.Text = string.Format(tips, Localization.Instance.GetText("shop012"),
                (_freeBuyData.maxFreeTimes - _freeBuyData.boughtTimes), _freeBuyData.maxFreeTimes);
        }
        else
        {
            tipBuyOne.Text = string.Format(Localization.Instance.GetText("shop051"), _MiddleBuyOneShowTimes);
        }
        priceBuyTen.Text = _buyTen.price + "";
        saleLabel.Text = string.Format(Localization.Instance.GetText("shop011"), GetSaleDesc(_buyTen.price * 0.1f / _buyOne.price));
    }

    void Buy(BuyType type)
    {
        //get buy time, is buy one or ten times
        PurchaseItem item = _buyTen;
        if (type == BuyType.One)
        {
            item = _buyOne;
        }

        //show error message if your money is not enough
        if (!IsFreeBuy(type) && !StoreManager.Instance.IsMoneyEnoughToPurchase(item.id))
        {
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)item.price_type);
            return;
        }

        // request to buy
        bool isFree = IsFreeBuy(type);
        StoreManager.Instance.ReqPurchaseGoods(item.id, isFree, (awards) =>
        {
            StartCoroutine(OnBuySucc(type, awards)); 
        }, null);
    }

    IEnumerator OnBuySucc(BuyType type, List<AwardData> awards)
    {
        if (blackMask != null)
        {
            blackMask.SetActive(true);
        }
        ShowBuySuccCG(type);
        //wait a frame for hiding the page. or the ui will cocurrent with the cg
        yield return new WaitForEndOfFrame();

        if (blackMask != null)
        {
            blackMask.SetActive(false);
        }

        PurchaseItem pi = _buyTen;
        if (type == BuyType.One)
        {
            pi = _buyOne;
        }

        PageManager.Instance.PopPage("StoreGetAwardPopPage", cardType, _buyType, awards);
        if (_buyType == BuyType.One)
        {
            RefreshData();
            RefreshUI();
        }

        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_FineWeapon_Buy_OneOrTen_Succ, pi.id);
    }

    void ShowBuySuccCG(BuyType type)
    {
#if !UNITY_EDITOR
            UIAudioManager.Instance.StopBgMusic();
            String source = string.Empty;
            if (type == BuyType.One)
            {
                source = "oneGot.mp4";
            }
            else
            {
                source = "tenGot.mp4";
            }
            Handheld.PlayFullScreenMovie(source, Color.black, FullScreenMovieControlMode.CancelOnInput                                         , FullScreenMovieScalingMode.AspectFill);
#endif
    }

    bool IsFreeBuy(BuyType bType)
    {
        bool isFree = false;
        if (bType == BuyType.One)
        {
            isFree = _freeBuyData.isFree;
        }
        return isFree;
    }

    string GetSaleDesc(float times)
    {
        times *= 100;
        int discount = (int)(Mathf.CeilToInt(times));
        return (100 - discount) + "%";
    }

    #endregion

    #region define private event

    void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_FineWeapon_Buy_OneOrTen, OnBuyMore);
    }

    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_FineWeapon_Buy_OneOrTen, OnBuyMore);
    }

    object[] OnBuyMore(bool hasCallback, object[] options)
    {
        CardType ct = (CardType)((int)options[0]);
        BuyType bt = (BuyType)((int)options[1]);
        if (ct == cardType)
        {
            Buy(bt);
        }
        return null;
    }
    #endregion
}
