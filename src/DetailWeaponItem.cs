/*
 * A table cell for one weapon in the detail list. Refresh reads the detail data and a WeaponData
 * from options 0 and 1, then RefreshUI fills rating, fire power, level, name, stars, colour and
 * icons. It hides the sign, selection and limit widgets, and uses atlasWeaponDict to choose
 * between the used and unused labels. ItemClicked opens "DetailWeaponPopPage" with the same
 * WeaponData.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class DetailWeaponItem : UITableCell
{
    [Header("----- Weapon Sign -----")]
    public GameObject sign;
    public Label signName;
    public Image signLine;
    public Sprite linePlayerPri;
    public Sprite linePlayerSec;
    public Sprite lineLansPri;

    [Header("----- Weapon Info -----")]
    public Image weaponIcon;
    public Image weaponSign;
    public Label rateLabel;
    public Label fireLabel;
    public Label lvLabel;
    public Label weaponNameLabel;
    public StarLvWidget starLvWidget;
    public PropColorBgWidget propColorBg;
    public Image selectSign;

    [Header("----- Limit Desc -----")]
    public GameObject limitDescObj;
    public Label limitDescTip;
    public Label limitDescTime;
    public Image imgUse;
    public Label lbUse;
    public Label lbNoUse;
    
    private Ixvovik.DetailInfoData _data;
    WeaponData _weaponData;

    /// <summary>
    /// Does nothing; all setup happens in Refresh.
    /// </summary>
    public override void Init()
    {
    }

    public override void Refresh(params object[] options)
    {
        base.Refresh(options);
        _data = (Ixvovik.DetailInfoData)options[0];
        _weaponData = (WeaponData) options[1];
        RefreshUI();
    }

    public void ItemClicked()
    {
        if (_weaponData != null)
        {
            PageManager.Instance.PopPage("DetailWeaponPopPage", _weaponData);
        }
    }

    #region privateFun

    private void RefreshUI()
    {
        // Nothing is reset before this return, so a null weapon leaves the previous contents in
        // place.
        if (_weaponData == null)
        {
            return;
        }
        
        sign.SetActive(false);
        weaponSign.gameObject.SetActive(false);
        signLine.gameObject.SetActive(false);
        signName.gameObject.SetActive(false);
        rateLabel.Text = _weaponData.appraise;
        // The caption is tinted with a rich-text color tag, and the power value is appended with
        // its default string form, without rounding.
        fireLabel.Text = "<color=#0bda66>" + Ixvovik.Localization.Instance.GetText("info017") + "</color>" + " " +
                         _weaponData.power.Value;
        lvLabel.Text = Localization.Instance.GetText("info004") + " " + _weaponData.props.lv;
        weaponNameLabel.Key = _weaponData.name;
        starLvWidget.SetShowLv(_weaponData.props.star);
        propColorBg.SetColor((PropColor) _weaponData.GetWeaponColor());
        weaponIcon.sprite = StorageManager.Instance.GetPropIconByPropId(_weaponData.weaponInfo.id);
        weaponSign.sprite = Ixvovik.ResUtil.GetWeaponTypeSign(_weaponData.weaponInfo.type);

        selectSign.gameObject.SetActive(false);
        limitDescObj.SetActive(false);
        limitDescTime.gameObject.SetActive(false);
        
        // Membership is checked by props.weapon_id, while the icon is looked up by weaponInfo.id.
        if (_data.atlasWeaponDict.ContainsKey(_weaponData.props.weapon_id))
        {
            imgUse.gameObject.SetActive(false);
            lbUse.gameObject.SetActive(true);
            lbNoUse.gameObject.SetActive(false);
        }
        else
        {
            imgUse.gameObject.SetActive(true);
            lbUse.gameObject.SetActive(false);
            lbNoUse.gameObject.SetActive(true);
        }
    }

    #endregion
}
