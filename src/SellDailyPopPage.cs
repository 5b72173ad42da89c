/*
 * Popup for one daily shop offer. Init takes a goods id and how many have already been bought,
 * loads the purchase row, the prop it grants and its revision row, and fills the icon, name,
 * description and price. A purchase checks the limit and the player's money first. On success it
 * raises the local bought count and either reports the offer sold out and closes, or asks for a
 * refresh; in both cases it then asks money displays to refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class SellDailyPopPage : PopPageBase
{
	[Header("----- Daily Info -----")]
	public Image _itemIcon;
    public Image _weaponIcon;
    public Image _itemSign;
	public Label _itemName;
	public Label _itemDescription;
	public PropColorBgWidget _propColorBg;
	[Header("----- Buy Info -----")]
	public Image priceIcon;
	public Label price;

	private int _goodsId;
    private int _boughtCount;

	private PurchaseItem _purchaseItem;

    private Props _props;
    private PropsRev _propsRev;

	public override void Init(params object[] options)
	{
		base.Init(options);
		// options[0] is the goods id and options[1] is the bought count, both unboxed as int, so
		// other types throw.
		_goodsId = (int)options [0];
        _boughtCount = (int)options[1];

		RefreshData ();
		RefreshUI ();
	}

    public void BuyBtnClicked()
    {
        // A limit of 0 or less means there is no cap. With a limit of 3 and 3 already bought, the
        // purchase stops here.
        if (_boughtCount == _purchaseItem.limit && _purchaseItem.limit > 0)
        {
            return;
        }

        // Shows the not-enough-money view for this offer's price type instead of sending a
        // request.
        if (!StoreManager.Instance.IsMoneyEnoughToPurchase(_purchaseItem.id))
        {
            StoreManager.Instance.PopNotEnoughMoneyView((PriceType)_purchaseItem.price_type);
            return;
        }

        StoreManager.Instance.ReqPurchaseGoods(_purchaseItem.id, false, delegate(System.Collections.Generic.List<AwardData> awards) {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float038"));

            // The count is kept locally. With a limit of 2 and 1 bought, it becomes 2, so the
            // popup sends DailyGoodsEmpty and closes.
            _boughtCount++;
            if (_boughtCount == _purchaseItem.limit && _purchaseItem.limit > 0)
            {
                EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_DailyGoodsEmpty, _goodsId);
                Close();
            }
            else
            {
                EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_DailyGoodsRefresh, _goodsId);
            }

            EventDispatcher.SendEvent(UIEventKeyDef.UI_MONEY_REFRESH, _goodsId);
        }, delegate(int ec, string em) {

        });
    }


	void RefreshData()
	{
		_purchaseItem = DAO<PurchaseItem>.GetById (_goodsId);
        _props = StorageManager.Instance.GetProps(_purchaseItem.item1_id);
        _propsRev = DAO<PropsRev>.GetById(_purchaseItem.item1_rev_id);
	}

	void RefreshUI()
	{
		_propColorBg.SetColor((PropColor)(StorageManager.Instance.GetProps(_purchaseItem.item1_id).color));
		_itemName.Key = _purchaseItem.name;
		_itemDescription.Key = _purchaseItem.desc;
		_itemSign.enabled = false;

        // Weapons and fragments use the weapon icon slot and clear the item icon, and fragments
        // also show the sign. Other types use the item icon and hide the weapon icon.
        if ((PropType)_props.type == PropType.Weapon || (PropType)_props.type == PropType.Fragment)
        {
            _weaponIcon.sprite = StorageManager.Instance.GetPropIconByPropId(_props.id); 
              _itemIcon.sprite = null;

            if ((PropType)_props.type == PropType.Fragment)
            {
                _itemSign.enabled = true;
            }
		}
		else
		{
            _weaponIcon.sprite = null;
            _itemIcon.sprite = StorageManager.Instance.GetPropIconByPropId(_props.id);
            _weaponIcon.enabled = false;
		}

        // Sets the item icon for types other than equip and fragment, after the branch above has already set it.
        if ((PropType)_props.type != PropType.Weapon && (PropType)_props.type != PropType.Fragment)
            _itemIcon.sprite = StorageManager.Instance.GetPropIconByPropId(_props.id);
        priceIcon.overrideSprite = ResUtil.GetMoneyIconByType(_purchaseItem.price_type);
		price.Text = string.Empty+_purchaseItem.price;
	}

	public void OnPressBack()
	{
        Close();
	}
}
