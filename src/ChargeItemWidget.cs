/*
 * Fills one regular recharge entry. SetValue stores the id, diamond count and price text. It
 * points the child IAPButton at the record's google_play product id and initializes it, then
 * RefreshUI draws the labels and icons. The x2 badge comes from a PlayerPrefs flag keyed by that
 * product id, so the button's product id must be set before RefreshUI reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;
using Ixvovik;

public class ChargeItemWidget : MonoBehaviour
{
	public Label _lbDiamond;
	public Label _lbMoney;
	public Image _imgX2;
	public Image _diamondIcon;
	public Image _sui;

	private int _id;
	private int _diamond;
	private string _money;
	private bool _bX2;
	
	protected IStoreController controller;

	void Start ()
	{
	}
	
	public void SetValue(int id, int diamond, string money, bool bX2, Recharge rc)
	{
		_id = id;
		_diamond = diamond;
		_money = money;
		_bX2 = bX2;

		// Expects an IAPButton among the children; its product id is also the PlayerPrefs key used
		// in RefreshUI.
		IAPButton purchaseButton = GetComponentInChildren<IAPButton>();
		purchaseButton.productId = rc.google_play;
		purchaseButton.init ();

		RefreshUI();
	}

	public void OnClick()
	{
        RechargeManager.Instance.BuyAction(_id);
	}

	private void RefreshUI()
	{		
		_lbDiamond.Text = string.Format("x{0}",_diamond);

		_lbMoney.Text = _money;
		
		// Ids below 6 use an icon named after the id. Ids of 6 and up share icon 6, use a second
		// background sprite and get fixed positions.
		if(_id < 6)
		{
			_diamondIcon.overrideSprite = Resources.Load("Textures/Common/Charge/" + _id, typeof(Sprite)) as Sprite;
			_sui.overrideSprite = Resources.Load("Textures/Common/Charge/sui_1", typeof(Sprite)) as Sprite;			
		}
        else if(_id >= 6)
		{
			_diamondIcon.overrideSprite = Resources.Load("Textures/Common/Charge/" + 6, typeof(Sprite)) as Sprite;
			_sui.overrideSprite = Resources.Load("Textures/Common/Charge/sui_2", typeof(Sprite)) as Sprite;
            _sui.SetNativeSize();
            _diamondIcon.rectTransform.localPosition = new Vector3(0f, 21f, 0f);
            _sui.rectTransform.localPosition = new Vector3(0f, 5.6f, 0f);
		}
		
		_diamondIcon.SetNativeSize();
		
		IAPButton purchaseButton = GetComponentInChildren<IAPButton>();
		string strGa;
		// A missing key reads as "0", so the badge appears only when "1" has been stored for this
		// product.
		strGa = PlayerPrefs.GetString(purchaseButton.productId.ToString(), "0");

		if(strGa == "1")
		{
			_imgX2.gameObject.SetActive(true);
		}
		else
		{
			_imgX2.gameObject.SetActive(false);
		}
	}
}
