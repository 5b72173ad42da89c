/*
 * One cell of the primary weapon bag. Init takes (WeaponData, its database row, selected flag) and
 * draws power, level, name, icon, quality color and the selection mark. A click sends the weapon
 * and row on UI_ChangeWeapon_info. The first click that selects the cell also broadcasts
 * UI_CWE_WeaponSelected, so the list can clear the previously selected cell.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;
using UnityEngine.UI;

public class WeponInBag : WidgetBase
{
    public Image _qualty_fram;
    public Label _fire_value;
    public Label _weapon_name;
    public Image _gun_img;
    public Image _gun_type_img;
    public Label _Grad_value;
    public Label _weapon_lv;
    public Image _weapon_selected;

    private WeaponData _weapondata;
    private bool IsSelected;
    Dictionary<string, object> weapon = new Dictionary<string, object>();

    public override void Init(params object[] options)
    {
        _weapondata = (WeaponData)options[0];
        weapon = (Dictionary<string, object>)options[1];

        IsSelected = (bool)options[2];

        RefreshUI();
    }

    void RefreshUI()
    {
        _fire_value.Text = string.Empty + _weapondata.power.Desc(true);
        _weapon_lv.Text = "LV." + _weapondata.Level;
        _weapon_name.Key = _weapondata.name;
        _gun_img.overrideSprite = ResUtil.GetPropIconByIconName(_weapondata.propsCfg.icon, true);
        _gun_img.rectTransform.localScale = new Vector3(0.8f, 0.8f, 1f);
        _qualty_fram.color = ResUtil.GetWeaponColorByPropColor(_weapondata.appraise);
        _weapon_selected.gameObject.SetActive(IsSelected);
    }

    public void WeaponChangeOKClick()
    {
        
        // This event goes out on every click, so the replace widget's pick is refreshed even for a
        // cell that is already selected.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_ChangeWeapon_info, _weapondata, weapon);

        if (!IsSelected)
        {
            IsSelected = true;
            EventDispatcher.SendEvent(UIEventKeyDef.UI_CWE_WeaponSelected,weapon);
            RefreshUI();
        }

    }

    /// <summary>
    /// The list calls this when another cell becomes selected; it only hides the mark and sends no
    /// event.
    /// </summary>
    public void CancleSelected()
    {
        IsSelected = false;
        _weapon_selected.gameObject.SetActive(IsSelected);
    }
}
