/*
 * Shows a store popup for one weapon goods, identified by the goods id passed as the first Init
 * option. Init runs RefreshData, which loads the purchase, props, rev and weapon records, and then
 * RefreshUI, which fills the labels, slider and buttons; every handler depends on that order
 * having run. Buying sends the UI_SP_BuyGoods event with the goods id and the slider count, then
 * closes the page. StoreWeaponItem listens for that event and makes the actual purchase. A share
 * that succeeds without a post id also triggers the buy.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Ixvovik;
using Facebook.Unity;

public class StoreWeaponDetailPopPage : PopPageBase
{
    [Header("----- Weapon Desc Info -----")]
    public Image icon;
    public Label name;
    public Label desc;
    public Image priceIcon;
    public Label price;
    public PropColorBgWidget propColorBg;
    public Image share;
	public Image Comment;
    public GameObject btn;

    [Header("----- Weapon Attr Info -----")]
    public Label[] selectedAttrLabels;
	public Label[] selectedAttrMaxLabels;

	public Text BuyCountText;
	public Text MaxCountText;

    [SerializeField] Slider _slider;

    //data
    private int _goodsId;
	private Props _props;
	private PropsRev _propsRev;
	private WeaponInfo _weaponInfo;
    private WeaponData _weaponCurData;
    private WeaponData _weaponMaxData;
    private PurchaseItem _purchaseItem;
    /// <summary>
    /// Quantity sent with the buy event; it starts at 0 and is updated from the slider value.
    /// </summary>
    private int BuyCount;

    /// <summary>
    /// Declaration order is the index used by both attribute label arrays, GetAttrDataWithIndex and
    /// DataShowFormat, so reordering changes which value each label shows.
    /// </summary>
    enum Attr
    {
        Fire,
        Damage,
        AP,
        Crit,
        FireRate,
        Clip,
        Reload,
        Precision,
        Recoil,
        Range
    }

	public override void Init (params object[] options)
	{
		base.Init (options);
		// Throws if the first option is missing or is not a boxed int; this id drives every lookup
		// in RefreshData.
		_goodsId = (int)options[0];
        RefreshData();
        RefreshUI();
	}

    public void FBshare()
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
    /// A cancel or an error only logs, and a result with a post id only logs that id; just the
    /// remaining success case goes on to BuyBtnClicked, which also closes the page.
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
            BuyBtnClicked();
        }
    }

    public void BuyBtnClicked()
	{
        // The page buys nothing itself; the listener whose goods id matches makes the purchase
        // with this count.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_BuyGoods, _goodsId, BuyCount);
        Close();
	}

    public void CloseBtnClicked()
    {
        Close();
    }

    public void OnSliderValueChanged()
    {
        // The slider value is a float and the cast truncates it, so 3.7 would become 3.
        BuyCount = (int)_slider.value;
        BuyCountText.text = BuyCount.ToString();
        MaxCountText.text = _purchaseItem.limit.ToString();
    }

	private void RefreshData()
	{
		_purchaseItem = DAO<PurchaseItem>.GetById(_goodsId); // 购买配置（比如价格、限购等）
		int weaponId = _purchaseItem.item1_id;
		int revId = _purchaseItem.item1_rev_id;
        _props = StorageManager.Instance.GetProps(weaponId); // 客户端武器资源（模型、图标）
		_propsRev = DAO<PropsRev>.GetById(_purchaseItem.item1_rev_id); // 武器星级、属性浮动等
		// The weapon info is looked up by the id of the loaded props record, so _props must be
		// loaded first.
		_weaponInfo = DAO<WeaponInfo>.GetById(_props.id);
		_weaponCurData = WeaponData.GetWeaponDataWithId(weaponId, revId); // 当前售卖星级时的属性
		_weaponMaxData = WeaponData.GetMaxLvWeaponDataWithId(weaponId, revId, _propsRev.appraise); // 满级时的属性
	}

	private void RefreshUI()
	{
		// 基本信息
		this.icon.overrideSprite = StorageManager.Instance.GetPropIconByPropId(this._purchaseItem.item1_id); // 图标
		this.name.Key = this._weaponInfo.name;
		if (this._weaponInfo.desc != null) {
			this.desc.Text = string.Format ("{0}\n{1}", Localization.Instance.GetText ("pinfo017"), Localization.Instance.GetText (this._weaponInfo.desc));
		} else {
			this.desc.Text = null;
		}
        this.priceIcon.overrideSprite = ResUtil.GetMoneyIconByType(this._purchaseItem.price_type);
        // A discount of 0 means no discount; otherwise the price is multiplied by the discount and
        // rounded up, e.g. price 99 at 0.5 gives 49.5, shown as 50.
        if (_purchaseItem.discount == 0.0f)
        {
            this.price.Text = "" + _purchaseItem.price;
        }
        else
        {
            this.price.Text = "" + Mathf.Ceil(this._purchaseItem.price * this._purchaseItem.discount);
        }
		this.propColorBg.SetColor ((PropColor)WeaponData.GetWeaponColorWithStarLv(_propsRev.appraise));

		// 属性信息
        for (int i = 0; i < this.selectedAttrLabels.Length; i++)
        {
            this.selectedAttrLabels[i].Text = DataShowFormat(GetAttrDataWithIndex(this._weaponCurData, (Attr)i),(Attr)i);
        }
		for (int i = 0; i < selectedAttrMaxLabels.Length; i++)
		{
            if (i == 1)
            {
                // For index 1 (Damage), the formatted max value is parsed back to an int and
                // halved with integer division, e.g. 125 shows as 62. This relies on Damage being
                // formatted as a whole number.
                this.selectedAttrMaxLabels[i].Text = Convert.ToString(int.Parse(this.DataShowFormat(this.GetAttrDataWithIndex(this._weaponMaxData, (Attr)i), (Attr)i)) / 2);
            }
            else
            {
                this.selectedAttrMaxLabels[i].Text = this.DataShowFormat(this.GetAttrDataWithIndex(this._weaponMaxData, (Attr)i), (Attr)i);
            }
		}

        this.BuyCountText.text = this.BuyCount.ToString();
        // A non-zero limit caps the slider and is shown as the maximum; a limit of 0 falls through
        // to the last branch, which caps the slider at 50.
        if (this._purchaseItem.limit != 0)
        {
            this._slider.maxValue = this._purchaseItem.limit;
            this.MaxCountText.text = this._purchaseItem.limit.ToString();
        }
        else if (this._purchaseItem.limit == 1)
        {
            this.BuyCount = (int)this._slider.maxValue;
            this.BuyCountText.text = this.BuyCount.ToString();
            this.MaxCountText.text = this._purchaseItem.limit.ToString();
        }else{
            this._slider.maxValue = 50;
            this.MaxCountText.text = "50";
        }

        // Goods 30007 shows the share button and 30008 the review button, both in place of the buy
        // button; every other goods id shows the normal buy button.
        if (_purchaseItem.id == 30007)
        {
            share.gameObject.SetActive(true);
			Comment.gameObject.SetActive (false);
            btn.gameObject.SetActive(false);
        }
		else if (_purchaseItem.id == 30008)
		{
			share.gameObject.SetActive(false);
			Comment.gameObject.SetActive (true); 
			btn.gameObject.SetActive(false);
		} else
        {
			Comment.gameObject.SetActive (false);
            share.gameObject.SetActive(false);
            btn.gameObject.SetActive(true);
        }
	}

	/// <summary>
	/// Returns the Value field of the matching attribute; a type outside the enum yields 0.
	/// </summary>
	private float GetAttrDataWithIndex(WeaponData weaponData, Attr type)
	{
        float data;
        switch (type)
        {
            case Attr.Fire:
                data = weaponData.power.Value;
                break;
            case Attr.Damage:
                data = weaponData.damage.Value;
                break;
            case Attr.AP:
                data = weaponData.penetrate.Value;
                break;
            case Attr.Crit:
                data = weaponData.crit.Value;
                break;
            case Attr.FireRate:
                data = weaponData.shotsPerSec.Value;
                break;
            case Attr.Clip:
                data = weaponData.ammo.Value;
                break;
            case Attr.Reload:
                data = weaponData.reload.Value;
                break;
            case Attr.Precision:
                data = weaponData.accuracy.Value;
                break;
            case Attr.Recoil:
                data = weaponData.recoil.Value;
                break;
            case Attr.Range:
                data = weaponData.range.Value;
                break;
            default: 
                data = 0;
                break;
        }
        return data;
	}

    /// <summary>
    /// Whole-number stats are rounded up, e.g. 12.2 becomes 13. AP and Crit show as percentages
    /// with one decimal, so 0.125 shows as 12.5 percent. Reload, Precision and Recoil keep one
    /// decimal, so 2.34 shows as 2.3.
    /// </summary>
    private string DataShowFormat(float data, Attr type)
    {
        string dataFormat;
        switch (type)
        {
            case Attr.Fire:
            case Attr.Damage:
            case Attr.FireRate:
            case Attr.Clip:
            case Attr.Range:
                dataFormat = Mathf.CeilToInt(data).ToString() + string.Empty;
                break;
            case Attr.AP:
            case Attr.Crit:
                dataFormat = string.Format("{0:p1}", data);
                break;
            case Attr.Reload:
            case Attr.Precision:
            case Attr.Recoil:
                dataFormat = string.Format("{0:f1}", data);
                break;
            default:
                dataFormat = "0";
                break;
        }
        return dataFormat;
    }

	/// <summary>
	/// Opens the store page only from the prompt's confirm callback; unlike the StoreWeaponItem
	/// version, this one does not buy.
	/// </summary>
	public void GoogleComment()
	{
		HudManager.Instance.PopPromoteWarnTip (() => {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.bravelio.omg");
		}, Localization.Instance.GetText("warn078"));
    }
}
