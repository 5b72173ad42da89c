/*
 * Cell for one purchasable item in a prop selection list. Init takes a goods id and an initial
 * selected flag, loads the purchase row, sorts it into normal, bless or revival, reads the owned
 * count, and then draws the icon, count, lock, labels and price. Clicking select toggles selection
 * of a normal item within the parent SelectPropsWidget's limit and reports it to the parent; on a
 * revival item it flips the stored x1/x10 choice. Buying reloads and redraws in the purchase
 * callback and then sends a bless or revival event.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class PropCellWidget : WidgetBase
{
    public Image propIcon;
    public Label propNumLabel;
    public Label propNameLabel;
    public Label propDescLabel;
    public GameObject propNumBg;
    public GameObject selectSignBg;
    public GameObject selectSign;
    public Label priceLabel;
    public Image priceType;
    public Sprite goldSprite;
    public Sprite diamondSprite;
    public Button selectButton;
    public Button buyButton;

    public int lockLevel;
    public GameObject lockObj;
    public Text lockText;

    public OptionWidget revivalOption;
    public enum ItemType
    {
        normal = 0, //普通商品
        bless = 1, // 祝福
        revival = 2, // 复活
    }

    private int _goodsId = 0;
    private bool _isSelected = false;
    public int GoodsCount { 
        get { return _goodsCount; } 
    }
    public PurchaseItem GoodsInfo { 
        get { return _goodsInfo; } 
    }
    public bool IsSelected {
        get {
            return _isSelected;
        }
    }

    private RectTransform _selfRT;
    private SelectPropsWidget _parent;
    private PurchaseItem _goodsInfo = null;
    private int _goodsCount = 0;
    private ItemType _itemType = ItemType.normal;

    /// <summary>
    /// Cached so SelectBtnClicked can report this cell's local position to the parent.
    /// </summary>
    void Awake()
    {
        _selfRT = gameObject.GetComponent<RectTransform>();
    }

    /// <summary>
    /// options[0] must be a boxed int goods id and options[1] a boxed bool. Data is loaded first
    /// because RefreshUI reads _goodsInfo and _itemType.
    /// </summary>
    public override void Init(params object[] options)
    {
        _goodsId = (int)options[0];
        _isSelected = (bool)options[1];

        RefreshData();
        RefreshUI();
    }

    public void SetParent(SelectPropsWidget spw)
    {
        _parent = spw;
    }

    /// <summary>
    /// The sound plays before any guard. After that, a locked item does nothing, a revival item
    /// toggles its option, and a bless item stops. A normal item sends the tutorial event and
    /// cannot be newly selected while the parent is full. Any toggle, deselecting included, is
    /// refused while the owned count is 0 or less.
    /// </summary>
    public void SelectBtnClicked()
    {
        PlayEffect();
        if (!Booter.IsItemConfigUnlocked(_goodsId))
            return;

        if (_itemType == ItemType.revival)
        {
            OnClickRevivalOption();
            return;
        }

        if (_itemType != ItemType.normal)
            return;

        EventDispatcher.SendEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_SelectGrenade.ToString());
        // With no parent set, the selection limit is not checked.
        if (!_isSelected && _parent && !_parent.CanSelectMore())
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float026"), false);
            return;
        }

        if (_goodsCount <= 0)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float027"), false);
            return;
        }
        _isSelected = !_isSelected;
        selectSign.SetActive(_isSelected);

        if (_parent != null)
        {
            _parent.PropCellSelected(_goodsId, _selfRT.localPosition, _isSelected);
        }
    }

    public void BuyBtnClicked()
    {
        PlayEffect();

        // StoreManager checks the money before any request is made; when it is short, the
        // not-enough view uses this item's price type.
        if (StoreManager.Instance.IsMoneyEnoughToPurchase(_goodsId))
        {
            EventDispatcher.SendEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_BuyGrenade.ToString());
            int goodsId = _goodsId;

            // 复活特殊处理 复活x10 value = 50012  复活x1 value = 50013
            if (_itemType == ItemType.revival)
            {
                // A stored state of 1 sends 50012 and anything else sends 50013; _goodsId itself
                // is unchanged.
                int value = LocalDataManager.Instance.GetCoopPrepareRevivalX1State();
                if (value == 1)
                {
                    goodsId = 50012;
                }
                else
                {
                    goodsId = 50013;
                }
            }
            StoreManager.Instance.ReqPurchaseGoods(goodsId, false,
                awards=>{
                    // Reloads the count and redraws to show the new stock. The checks below test
                    // the cell's own _goodsId, not the id that was sent.
                    RefreshData ();
                    RefreshUI ();
                    
                    // Ids 60001 through 60004 inclusive send the bless-bought event with the id as
                    // its argument.
                    if (_goodsId >= 60001 && _goodsId <= 60004)
                    {
                        EventDispatcher.SendEvent(UIEventKeyDef.UI_PP_Bless_Bought, _goodsId);
                    }
                    else if (_goodsId == 50012 || _goodsId == 50013)
                    {
                        // 复活特殊处理 复活x10 value = 50012  复活x1 value = 50013
                        EventDispatcher.SendEvent(UIEventKeyDef.UI_PP_Buy_Revival);
                    }
                },
                // 购买错误，不需要处理(更新背包数据在purchase category中已经处理了)
                (ec, em) =>{
                }
                );

        }
        else
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)_goodsInfo.price_type);
    }

    /// <summary>
    /// Flips the stored flag: a stored 1 becomes 0, and any other value becomes 1. The option
    /// widget then shows the new state.
    /// </summary>
    public void OnClickRevivalOption()
    {
        PlayEffect();

        int value = LocalDataManager.Instance.GetCoopPrepareRevivalX1State();
        bool isX1 = value == 1? true : false;
        isX1 = !isX1;
        LocalDataManager.Instance.SaveCoopPrepareRevivalX1State(isX1? 1: 0);
        revivalOption.SetState(isX1);
    }

    /// <summary>
    /// Bless items play their own buy sound; normal and revival items share the plain button sound.
    /// </summary>
    private void PlayEffect()
    {
        if (_itemType == ItemType.normal || _itemType == ItemType.revival)
        {
            UIAudioManager.Instance.PlayEffect(UIAudioDefs.Btn_Normal);
        }
        else if (_itemType == ItemType.bless)
        {
            UIAudioManager.Instance.PlayEffect(UIAudioDefs.UI_Buy_Zhufu);
        }
    }

    // 如果自己被选中了，现在反选
    public void CancleSelect()
    {
        _isSelected = false;
        selectSign.SetActive(_isSelected);
    }

    /// <summary>
    /// item1_id decides the type: 0 is bless, 3201 is revival, and anything else is normal. The
    /// owned count is read as a consumable only for revival and normal items, so a bless item keeps
    /// the previous count. If the lookup gives null, the type and count keep their previous values.
    /// </summary>
    private void RefreshData()
    {
        _goodsInfo = DAO<PurchaseItem>.GetById(_goodsId);
        if (_goodsInfo != null)
        {
            if (_goodsInfo.item1_id == 0)
            {
                // 祝福
                _itemType = ItemType.bless;
            }
            else if (_goodsInfo.item1_id == 3201)
            {
                // 复活
                _itemType = ItemType.revival;
                PropInfo pi = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, _goodsInfo.item1_id);
                if (pi != null)
                {
                    _goodsCount = pi.count;
                }
                else
                {
                    _goodsCount = 0;
                }
            }
            else
            {
                // 道具
                _itemType = ItemType.normal;
                PropInfo pi = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, _goodsInfo.item1_id);
                if (pi != null)
                    _goodsCount = pi.count;
                else
                    _goodsCount = 0;
            }
        }
    }

    /// <summary>
    /// A missing purchase row returns before anything is drawn. The revival option is hidden first
    /// and shown again only for revival items.
    /// </summary>
    private void RefreshUI()
    {
        if (_goodsInfo == null)
            return;
        
        if (!Booter.IsItemConfigUnlocked(_goodsId))
        {
            lockObj.SetActive(true);
            // Fills the localized format with the unlock level that Booter reports.
            lockText.text = string.Format(Localization.Instance.GetText("mp013"), Booter.GetItemUnlockLv(_goodsId));
        }
        else
        {
            lockObj.SetActive(false);
        }

        revivalOption.gameObject.SetActive(false);
        if (_itemType == ItemType.bless)
        {
            // 祝福
            propIcon.overrideSprite = ResUtil.GetPropIconByIconName(_goodsInfo.icon);
            propNumLabel.gameObject.SetActive(false);
            propNumBg.SetActive(false);
            selectSignBg.SetActive(false);
            selectSign.SetActive(false);
        }
        else if (_itemType == ItemType.revival)
        {
            propIcon.overrideSprite = ResUtil.GetPropIconByIconName(_goodsInfo.icon);
            // 复活道具数量
            propNumLabel.Text = "" + _goodsCount;

            selectSignBg.SetActive(false);
            selectSign.SetActive(false);

            // 复活option
            revivalOption.gameObject.SetActive(true);
            revivalOption.SetTitle("x1", "x10");
            int value = LocalDataManager.Instance.GetCoopPrepareRevivalX1State();
            revivalOption.SetState(value == 1 ? true : false);
        }
        else
        {
            // 道具
            propIcon.overrideSprite = ResUtil.GetPropIconByIconName(_goodsInfo.icon);
            propNumLabel.Text = "" + _goodsCount;
            selectSign.SetActive(_isSelected);
        }

        propNameLabel.Key = _goodsInfo.name;
        propDescLabel.Key = _goodsInfo.desc;

        // Price type 1 shows the gold sprite, and any other type shows the diamond sprite.
        Sprite moneySprite = _goodsInfo.price_type == 1 ? goldSprite : diamondSprite;
        priceType.overrideSprite = moneySprite;
        priceLabel.Text = _goodsInfo.price + "";
    }
}
