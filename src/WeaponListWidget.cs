/*
 * Lists the weapons that are free to hand out, filtered by a type tab, and feeds them into a table
 * of WeaponItem cells set to Commando mode. Init reads the starting tab and a lock flag, builds
 * and sorts the list of unassigned weapons once, then draws. Switching tabs only re-filters that
 * cached list, relights the tab buttons and reloads the table. While the lock flag is set, tab
 * changes are refused with an alert.
 */
using System;
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class WeaponListWidget : WidgetBase
{
    public Sprite AllBtnNormal;
    public Sprite AllBtnLight;
    public Sprite OtherBtnNormal;
    public Sprite OtherBtnLight;
    public Button[] SelectBtns;

    public RectTransform content;
    public Text weaponNum;
    public UITableView weaponTableView;

    private UIWeaponType _curSelectType;

    private bool _isInLansSelectWeapon;

    /// <summary>
    /// Remembers the previous tab so RefreshUI can dim its button; None means no earlier tab needs
    /// dimming.
    /// </summary>
    private UIWeaponType _preSelectType = UIWeaponType.None;
    private List<WeaponData> _weaponList = new List<WeaponData>();
    private List<WeaponData> _curTypeWeaponList = new List<WeaponData>();

    #region Overrides of Animation Events

    public override void Init(params object[] options)
    {
        _curSelectType = (UIWeaponType)((int)options[0]);
        _isInLansSelectWeapon = (bool)options[1];
        RefreshData();
        RefreshUI();
    }

    #endregion

    #region UI Operation

    /// <summary>
    /// The int is both a UIWeaponType value and an index into SelectBtns, and is asserted to lie in
    /// 0 to 4; clicking the active tab does nothing.
    /// </summary>
    public void TypeSelectBtnClicked(int type)
    {
        if (type == (int)_curSelectType)
            return;
        if (_isInLansSelectWeapon)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float018"));
            return;
        }
        Assert.Be(type >= 0 && type <= 4,
                  "[StorageWeaponWidget] Select WeaponSelectType Error: type = " + type);
        _preSelectType = _curSelectType;
        _curSelectType = ((UIWeaponType)type);
        RefreshUI();
    }

    #endregion

    /// <summary>
    /// Returns the first active child under content in hierarchy order, or null when none is
    /// active.
    /// </summary>
    internal GameObject GetFirstWeapon()
    {
        int cnt = this.content.childCount;
        GameObject go = null;
        for (int i = 0; i < cnt; i++)
        {
            go = this.content.GetChild(i).gameObject;
            if (go.activeSelf)
            {
                return go;
            }
        }
        return null;
    }


    #region DataRefresh

    /// <summary>
    /// Keeps weapons with no equip state, not expired, with props.equiped of 0 and an id other than
    /// Constant.defultLansqWeapon; Sort uses WeaponData's own ordering.
    /// </summary>
    private void RefreshData()
    {
        _weaponList.Clear();
        foreach (var item in StorageManager.Instance.weaponDict)
        {
            //隐藏一些数据,不被 安排成佣兵
            if (item.Value.equipState == WeaponEquipState.None &&
                !item.Value.IsWeaponExpireNow() &&
                item.Value.props.equiped == 0
                && item.Value.props.id != Constant.defultLansqWeapon)
            {
                _weaponList.Add(item.Value);
            }
        }
        _weaponList.Sort();
    }

    private void RefreshWeaponTableView()
    {
        _curTypeWeaponList.Clear();
        if (_curSelectType == UIWeaponType.All)
        {
            _curTypeWeaponList.AddRange(_weaponList);
        }
        else
        {
            for (int i = 0; i < _weaponList.Count; i++)
            {
                // A tab matches when the weapon's type, cast to UIWeaponType, equals it, so tab
                // values must line up with weapon type numbers.
                if (_curSelectType == (UIWeaponType)_weaponList[i].type)
                {
                    _curTypeWeaponList.Add(_weaponList[i]);
                }
            }
        }
        // The delegates read _curTypeWeaponList when the table reloads; each cell gets the
        // weapon's props.id and is set to Commando mode.
        weaponTableView.CellTotalOfTable = () =>
        {
            return _curTypeWeaponList.Count;
        };

        weaponTableView.CellRefreshWithIndex = (cell, tag) =>
        {
            var weaponItem = (WeaponItem)cell;
            weaponItem.Refresh(_curTypeWeaponList[tag].props.id);
            weaponItem.SetMode(WeaponItem.Mode.Commando);
        };

        weaponTableView.Reload();
    }

    #endregion

    #region UIRefresh

    private void RefreshUI()
    {
        if (_preSelectType != UIWeaponType.None)
        {
            if (_preSelectType == UIWeaponType.All)
            {
                SelectBtns[(Int32)_preSelectType].image.overrideSprite = AllBtnNormal;
            }
            else
            {
                SelectBtns[(Int32)_preSelectType].image.overrideSprite = OtherBtnNormal;
            }
        }

        if (_curSelectType == UIWeaponType.All)
        {
            SelectBtns[(Int32)_curSelectType].image.overrideSprite = AllBtnLight;
        }
        else
        {
            SelectBtns[(Int32)_curSelectType].image.overrideSprite = OtherBtnLight;
        }

        // The count below covers the whole eligible list, not just the weapons in the current tab.
        RefreshWeaponTableView();
        // max weapon count
        weaponNum.text = _weaponList.Count + "/" + 300;

    }

    #endregion
}
