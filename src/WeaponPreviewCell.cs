/*
 * Table cell used by StoreWeaponPreViewPopPage; each Refresh takes a WeaponData as its first
 * option and redraws grade, power, level, name, icon, type sign and color background from it.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;

public class WeaponPreviewCell : UITableCell
{
    public Text rate;
    public Label fire;
    public Label lv;
    public Label name;
    public Image sign;
    public Image icon;
    public Image colorBg;

    WeaponData _weaponData = null;

    public override void Init()
    {
        base.Init();
    }

    public override void Refresh(params object[] options)
    {
        base.Refresh(options);
        _weaponData = (WeaponData)options[0];
        RefreshData();
        RefreshUI();
    }

    void RefreshData()
    {
    }

    void RefreshUI()
    {
        // A null WeaponData leaves the previous contents in place.
        if(_weaponData == null)
        {
            return;
        }

        rate.text = _weaponData.appraise;
        // The localized label is shown in green, followed by the power value.
        fire.Text = "<color=#0bda66>" + Localization.Instance.GetText("info017") + "</color> " + _weaponData.power.Value;
        lv.Text = Localization.Instance.GetText("info004") + " " + _weaponData.props.lv;
        name.Key = _weaponData.name;
        icon.sprite = ResUtil.GetPropIconByIconName(_weaponData.propsCfg.icon,true);
        sign.sprite = ResUtil.GetWeaponTypeSign(_weaponData.weaponInfo.type);
        colorBg.color = ResUtil.GetColorByPropColor(_weaponData.GetWeaponColor());
    }
}
