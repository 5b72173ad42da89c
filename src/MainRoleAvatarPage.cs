/*
 * Shows one avatar's name and description and offers a change button, a store link or a buy button
 * with its price, depending on whether the avatar is owned, not owned or in use. Init takes either
 * a store goods id, from which the avatar id is read as the purchase item's item1_id, or an avatar
 * id directly. RefreshData must run before RefreshUI, which reads the props, state and purchase
 * item it loads.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class MainRoleAvatarPage : PageBase {
    public Label name;
    public Label desc;
    public GameObject changeObj;
    public GameObject toMallObj;
    public GameObject buyObj;
    public Image priceIcon;
    public Label price;

    private int _avatarId;
    private Ixvovik.Props _props;
    private AvatarState _avatarState;
    private bool _isInStore;
    private int _goodsId;
    private PurchaseItem _purchaseItem;

    /// <summary>
    /// options[0] is a bool telling whether the page was opened from the store; options[1] is then
    /// the goods id, otherwise the avatar id.
    /// </summary>
    public override void Init(params object[] options)
    {
        _isInStore = (bool)options[0];
        if (_isInStore)
        {
            _goodsId = (int)options[1];
        }
        else
        {
            _avatarId = (int)options[1];
        }
        RefreshData();
        RefreshUI();
    }

    public void ChangeBtnClicked()
    {
        StorageManager.Instance.ReqAvatarChange(_avatarId, () =>
        {
            PageManager.Instance.Back();
        }, (int ec, string em) =>
        {

        });
    }

    public void ToMallBtnClicked()
    {
        PageManager.Instance.GoPage("StorePage", 1, 2);
    }

    /// <summary>
    /// _goodsId is reset to 0 outside the store, so buying only proceeds when the page was opened
    /// with a goods id.
    /// </summary>
    public void BuyBtnClicked()
    {
        if (_goodsId == 0)
        {
            return;
        }
        Buy();
    }

    private void RefreshData()
    {
        if (_isInStore)
        {
            _purchaseItem = DAO<PurchaseItem>.GetById(_goodsId);
            _avatarId = _purchaseItem.item1_id;
        }
        else
        {
            _purchaseItem = null;
            _goodsId = 0;
        }

        _props = StorageManager.Instance.GetProps(_avatarId);
        _avatarState = StorageManager.Instance.GetStateByAvatarId(_avatarId);
    }

    private void RefreshUI()
    {
        name.Key = _props.name;
        desc.Key = _props.desc;

        // For an avatar that is not owned, the store link appears outside the store and the buy
        // button inside it; an avatar in use shows no action. The price becomes text by
        // concatenation with an empty string.
        switch (_avatarState)
        {
            case AvatarState.NotOwn:
                changeObj.SetActive(false);
                toMallObj.SetActive(!_isInStore);
                buyObj.SetActive(_isInStore);
                if (_isInStore)
                {
                    priceIcon.overrideSprite = ResUtil.GetMoneyIconByType(_purchaseItem.price_type);
                    price.Text = string.Empty + _purchaseItem.price;
                }
                break;
            case AvatarState.Own:
                changeObj.SetActive(true);
                toMallObj.SetActive(false);
                buyObj.SetActive(false);
                break;
            case AvatarState.InUse:
                changeObj.SetActive(false);
                toMallObj.SetActive(false);
                buyObj.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Money is checked locally first; if it is short, the not-enough view for the item's price
    /// type opens and no request is sent. On success the localized "float037" format is filled with
    /// the item's localized name, then the page goes back.
    /// </summary>
    private void Buy()
    {
        if (!StoreManager.Instance.IsMoneyEnoughToPurchase(_purchaseItem.id))
        {
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)_purchaseItem.price_type);
            return;
        }

        StoreManager.Instance.ReqPurchaseGoods(_purchaseItem.id, false, (awards) =>
        {
            HudManager.Instance.PopSimpleAlertView(string.Format(Localization.Instance.GetText("float037"), Localization.Instance.GetText(_purchaseItem.name)));
            PageManager.Instance.Back();
        }, (int ec, string em) => {
        });
    }
}
