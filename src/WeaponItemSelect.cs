/*
 * Draws one selectable weapon tile in a picker grid and tracks whether it is selected. Init takes
 * a weapon id and, optionally, the weapon being upgraded and an initial selected flag, then looks
 * the id up in StorageManager.weaponDict and draws the tile. A click toggles the selection and
 * broadcasts UI_WIS_ItemSelected with the id and the new state. The UI_WLSIP_MaxWeaponsSelected
 * broadcast tells the tile whether the selection cap is reached.
 */
using System;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;
using STD = StorageManager;

public class WeaponItemSelect : WidgetBase
{
    public Image weaponIcon;
    public Label rateLabel;
    public Label fireLabel;
    public Label lvLabel;
    public Label weaponNameLabel;
    public StarLvWidget starLvWidget;
    public Image weaponFrame;
    public Image selectSign;
    public Image property;

    private Int32 _id;
    private WeaponData _weaponData;
    private WeaponData _NeedUpgradeWeapon;
    private Boolean _isSelected;
    /// <summary>
    /// Stays false until the first max-selection event arrives.
    /// </summary>
    private Boolean _isMaxItemSelected;

    private void Start()
    {
        AttachEvent();
    }

    private void OnDestroy()
    {
        DetachEvent();
    }

    public override void Init(params object[] options)
    {
        _id = (Int32) options[0];
        // When extra options are given, a non-null options[1] is kept as the weapon being upgraded
        // and a non-null options[2] as the starting selected state.
        if (options.Length > 1)
        {
            if (options[1] != null)
            {
                _NeedUpgradeWeapon = (WeaponData) options[1];
            }

            if (options[2] != null)
            {
                _isSelected = (Boolean) options[2];
            }
        }

        RefreshData();
        RefreshUI();
    }

    public void ItemClicked()
    {
        // Only new selections are blocked at the cap, so a tile that is already selected can still
        // be deselected.
        if (_isMaxItemSelected && !_isSelected)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float097"));
            return;
        }

        EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_SelectWeapon
            .ToString());
        // The tutorial event is sent first; the state is then flipped and the new value broadcast,
        // so listeners always get the state after the click.
        _isSelected = !_isSelected;
        EventDispatcher.SendEvent(UIEventKeyDef.UI_WIS_ItemSelected, _id, _isSelected);

        RefreshUI();
    }

    private void RefreshData()
    {
        // TryGetValue leaves _weaponData null for an unknown id, and RefreshUI then returns
        // without drawing.
        STD.Instance.weaponDict.TryGetValue(_id, out _weaponData);
    }

    private void RefreshUI()
    {
        if (_weaponData == null)
        {
            return;
        }

        weaponIcon.overrideSprite = ResUtil.GetPropIconByIconName(_weaponData.propsCfg.icon);
        rateLabel.Text =  _weaponData.appraise;
        fireLabel.Text =
            Localization.Instance.GetText("info017") + " <color=white>" + _weaponData.power.Value +
            "</color>";
        lvLabel.Text = Localization.Instance.GetText("info004") + " " + _weaponData.props.lv;
        weaponNameLabel.Text = Localization.Instance.GetText(_weaponData.name);
        if (!(_weaponData is WeaponSkillData))
        {
            property.sprite = ResUtil.GetWeaponPropIconByWeaponPrimaryType(_weaponData);
        }
        else if (_weaponData is WeaponSkillData)
        {
            property.sprite = ResUtil.GetWeaponPropIconByWeaponSubType((WeaponSkillData) _weaponData);
        }
        property.SetNativeSize();

        starLvWidget.SetShowLv(_weaponData.props.star);
        weaponFrame.color = ResUtil.GetWeaponColorByPropColor(_weaponData.appraise);
        selectSign.gameObject.SetActive(_isSelected);
    }

    #region Implementation of EventDispatch

    private void AttachEvent()
    {
        // The handler is added in Start and removed in OnDestroy, matching the tile's lifetime.
        EventDispatcher.RegEvent(UIEventKeyDef.UI_WLSIP_MaxWeaponsSelected, OnMaxrWeaponSelected);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_WLSIP_MaxWeaponsSelected, OnMaxrWeaponSelected);
    }

    private object[] OnMaxrWeaponSelected(Boolean hasCallback, object[] options)
    {
        // options[0] must be a boxed Boolean: true when the picker's selection count has reached
        // its cap.
        _isMaxItemSelected = (Boolean) options[0];

        return null;
    }

    #endregion Implementation of EventDispatch
}
