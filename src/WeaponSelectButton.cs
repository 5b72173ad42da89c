/*
 * Shows one weapon widget slot on the weapon info page: its level, a red dot when the slot's
 * equipment upgrade is affordable, and its icon. _typeIdx is the zero-based slot index; storage
 * checks and icon lookups use _typeIdx + 1. Init stores the weapon and whether it may be upgraded,
 * then redraws. A click opens WeaponEquipUpgradePage, or shows an alert when upgrading is
 * disabled.
 */
using System;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelectButton : MonoBehaviour
{
    public Int32 _typeIdx;
    public Image _imgRed;
    public Image _icon;

    private Boolean _isDisableUpgrade;
    private Text _lv;
    private WeaponData _weaponData;

    void Awake()
    {
        // Finds the level text on the child named "lb_lv" once, at Awake.
        _lv = transform.Find("lb_lv").gameObject.GetComponent<Text>();
    }

    public void Init(WeaponData data)
    {
        _weaponData = data;

        if (_weaponData != null)
        {
            // With null data the previous disable flag is kept.
            _isDisableUpgrade = !_weaponData.IsWeaponCanUpgrade();
        }

        Refreash();
    }

    public void Refreash()
    {
        // The level comes from the widget array at this slot, e.g. a value of 3 shows "LV.3".
        _lv.text = string.Format("LV.{0}", _weaponData.props.widgets[_typeIdx]);

        if (StorageManager.Instance.WeaponEquipmentIsEnough(_weaponData.props.id, _typeIdx + 1) == StorageManager.EquipmentErrorCode.noError)
        {
            _imgRed.gameObject.SetActive(true);
        }
        else
        {
            _imgRed.gameObject.SetActive(false);
        }

        _icon.overrideSprite = ResUtil.GetWeaponWidgetIcon((WeaponType)_weaponData.type, _typeIdx + 1);
        _icon.SetNativeSize();
    }

    public void OnClick(Int32 id)
    {
        if (_isDisableUpgrade)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float100"));
        }
        else
        {
            // Opens the page with the id passed by the click, not with _typeIdx, along with the
            // weapon record.
            PageManager.Instance.PopPage("WeaponEquipUpgradePage", id, _weaponData);
        }
    }
}
