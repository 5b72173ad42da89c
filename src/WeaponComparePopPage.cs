/*
 * Shows the weapon already in one slot next to a candidate weapon, and lets the player equip the
 * candidate. Init unboxes the owner index, the slot kind and the candidate's server id, then
 * RefreshData looks up both weapons and their max-level copies once, and RefreshUI draws them. The
 * current and max buttons only flip _isMaxAttrCompared and redraw from the cached data, so
 * toggling never queries storage again. Per-attribute deltas are candidate minus equipped, use the
 * same number formats as the raw values, and are shown only when the slot already holds a weapon.
 */
using System;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 武器属性->比较 页面
/// </summary>
public class WeaponComparePopPage : PopPageBase
{
    //======== 公用
    [Header("----- Common -----")]
    public Sprite upSprite;
    public Sprite downSprite;
    /// <summary>
    /// normalBtnSprite marks the inactive comparison toggle and lightBtnSprite the active one;
    /// RefreshUI swaps them between curAttrBtn and maxAttrBtn on every redraw.
    /// </summary>
    public Sprite normalBtnSprite;
    public Sprite lightBtnSprite;
    /// <summary>
    /// Indexed by weapon type minus one, so a weapon of type 1 uses element 0.
    /// </summary>
    public Sprite[] typeSprites;
    public Button curAttrBtn;  //选择显示当前等级的武器属性对比
    public Button maxAttrBtn;  //选择显示满级的武器属性对比

    //======== 已装备武器
    [Header("----- Equiped -----")]
    public GameObject equipedInfoObj;   //显示武器信息的obj
    public Label equipedNoWeapon;
    public Label equipedTitle;         //统领，士兵1，士兵2，士兵3
    public Image equipedWeaponIcon;
    public Text equipedWeaponLv;
    public Image equipedWeaponTypeIcon;
    public Label equipedWeaponName;
    public PropColorBgWidget equipedPropColorBg;
    public StarLvWidget equipedStarLvWidget;
    /// <summary>
    /// Indexed by Attr value, and RefreshUI fills as many labels as the array holds, so the element
    /// order must follow the Attr enum.
    /// </summary>
    public Text[] equipedAttrLabels;
    public Image equipedQuailty;
    //======== 选中武器
    [Header("----- Selected -----")]
    public Image selectedWeaponIcon;
    public Text selectedWeaponLv;
    public Image selectedWeaponTypeIcon;
    public Label selectedWeaponName;
    public PropColorBgWidget selectedPropColorBg;
    public StarLvWidget selectedStarLvWidget;
    public Text[] selectedAttrLabels;
    /// <summary>
    /// The delta loop is sized by selectedAttrChangeIcons and indexes selectedAttrChangeLabels in
    /// parallel, so both arrays need matching lengths and Attr order.
    /// </summary>
    public Image[] selectedAttrChangeIcons;
    public Text[] selectedAttrChangeLabels;
    public Image selectQuailty;

    private int _who;  //0-主角，1，2，3--Lansquenet
    /// <summary>
    /// Chooses primary or secondary only when the owner is 0, and is passed unchanged to the equip
    /// request in OkBtnClicked.
    /// </summary>
    private WeaponPosType _weaponPosType;
    private int _selectedWeaponSrvId;

    /// <summary>
    /// Decides which slot title GetTitleWithEquipState shows; set in RefreshData from the owner and
    /// slot.
    /// </summary>
    private WeaponEquipState _weaponEquipState;
    private WeaponData _equipedWeaponData;       //已装备
    private WeaponData _equipedWeaponDataMaxLv;  //满级-已装备
    private WeaponData _selectedWeaponData;      //选中
    private WeaponData _selectedWeaponDataMaxLv; //满级-选中

    private bool _isMaxAttrCompared; //确认对比满级情况
    private bool _isEquiped = false; //指定位置是否已装备武器

    /// <summary>
    /// options must hold, in order, the owner index, the slot kind as an int and the candidate's
    /// server id; each is unboxed as Int32, so a boxed value of another numeric type throws
    /// InvalidCastException. The popup always opens in current-level mode.
    /// </summary>
    public override void Init(params System.Object[] options)
    {
        base.Init(options);
        _who = (Int32)options[0];
        _weaponPosType = (WeaponPosType)(Int32)options[1];
        _selectedWeaponSrvId = (Int32)options[2];
        _isMaxAttrCompared = false;

        // Data must be loaded first because RefreshUI reads only the cached weapon fields.
        RefreshData();
        RefreshUI();
    }

    #region

    public void CurAttrBtnClicked()
    {
        _isMaxAttrCompared = false;
        RefreshUI();
    }

    public void MaxAttrBtnClicked()
    {
        _isMaxAttrCompared = true;
        RefreshUI();
    }

    /// <summary>
    /// Requests the equip change for this owner and slot with the candidate's server id. On success
    /// it shows a localized notice, closes the popup, steps the page stack back and broadcasts
    /// UI_WIP_Refresh; on failure it shows the error code and message on two lines and the popup
    /// stays open.
    /// </summary>
    public void OkBtnClicked()
    {
        StorageManager.Instance.ReqEquipWeaponChange(_who, _weaponPosType, _selectedWeaponSrvId, () =>
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float051"), false);
            Close();
            PageManager.Instance.Back();
            EventDispatcher.SendEvent(UIEventKeyDef.UI_WIP_Refresh);
        }, (ec, em) =>
        {
            HudManager.Instance.PopSimpleAlertView(ec + "\n" + em, false);
        });
    }

    public void CloseBtnClicked()
    {
        Close();
    }

    #endregion

    //武器属性标识
    private enum Attr
    {
        /// <summary>
        /// Values double as indices into the label arrays: RefreshUI casts each loop position to
        /// Attr, so reordering members changes which label shows which stat.
        /// </summary>
        Fire = 0,      //强度
        Damage,        //伤害
        AP,            //穿甲
        Crit,          //暴击
        FireRate,      //射速
        Clip,          //弹容
        Reload,        //换弹
        Precision,     //精度
        Recoil         //后座力
    }
    /// <summary>
    /// Records whether a delta is better, worse or equal for the player, which is not always its
    /// sign; see the Reload and Recoil case in RefreshUI.
    /// </summary>
    private enum ChangeState
    {
        Down = 0,
        Same,
        Up
    }

    #region DataModel

    /// <summary>
    /// For owner 0 the equipped weapon is the player's primary or secondary depending on the slot
    /// kind; for any other owner it is that lansquenet's single weapon.
    /// </summary>
    private void RefreshData()
    {
        //已装备武器 数据获取
        if (_who == 0)
        {
            if (_weaponPosType == WeaponPosType.Primary)
            {
                _equipedWeaponData = UserRoleManager.Instance.userRoleInfo.GetPrimaryWeapon();
                _weaponEquipState = WeaponEquipState.PlayerPrimary;
            }
            else
            {
                _equipedWeaponData = UserRoleManager.Instance.userRoleInfo.GetSecondaryWeapon();
                _weaponEquipState = WeaponEquipState.PlayerSecondary;
            }
        }
        else
        {
            var lansqInfo = StorageManager.Instance.GetLansquenetData(_who);
            if (lansqInfo != null)
            {
                _equipedWeaponData = lansqInfo.GetWeapon();
                // The lansquenet's slotType is shifted by two to get the equip state: slotType 2
                // gives (2 - 1 + 3) = 4 as the WeaponEquipState value.
                _weaponEquipState = (WeaponEquipState)((Int32)lansqInfo.slotType - 1 + 3);

            }
        }

        //选中的武器信息
        _selectedWeaponData = StorageManager.Instance.GetWeaponData(_selectedWeaponSrvId);

        //装备武器可能为空
        if (_equipedWeaponData != null)
        {
            // _isEquiped is the single switch RefreshUI uses to choose between the no-weapon label
            // and the equipped panel, and to hide every delta.
            _equipedWeaponDataMaxLv = _equipedWeaponData.GetMaxLvWeaponData();
            _isEquiped = true;
        }
        else
        {
            _equipedWeaponDataMaxLv = null;
            _isEquiped = false;
        }

        if (_selectedWeaponData != null)
        {
            // The max-level copy is built once here, so switching comparison modes reuses it
            // instead of recomputing.
            _selectedWeaponDataMaxLv = _selectedWeaponData.GetMaxLvWeaponData(); ;
        }
    }

    #endregion

    #region UIRefresh

    /// <summary>
    /// Copies either the current or the max-level pair of weapons, with their level and star
    /// values, into locals, then draws the equipped panel, the candidate panel and the
    /// per-attribute deltas from those locals. In max mode the star value is the config's star_max
    /// rather than the weapon's current Star. With no equipped weapon the equipped level and star
    /// fall back to 1, but that panel is hidden, so they are not shown.
    /// </summary>
    private void RefreshUI()
    {
        //当前&最大 按钮变化，button01当前，button02满级
        curAttrBtn.image.overrideSprite = _isMaxAttrCompared ? normalBtnSprite : lightBtnSprite;
        maxAttrBtn.image.overrideSprite = _isMaxAttrCompared ? lightBtnSprite : normalBtnSprite;

        //根据当前对比、最大属性的变化,临时存储数据用于显示
        WeaponData equipedWeaponData;
        WeaponData selectedWeaponData;
        Int32 equipedLevel;
        Int32 selectedLevel;
        Int32 equipedStartLv;
        Int32 selectedStartLv;

        if (_isMaxAttrCompared)
        {
            equipedWeaponData = _isEquiped ? _equipedWeaponDataMaxLv : null;
            selectedWeaponData = _selectedWeaponDataMaxLv;
            equipedLevel = _isEquiped ? _equipedWeaponDataMaxLv.Level : 1;
            selectedLevel = _selectedWeaponDataMaxLv.Level;
            // Only level, star and attribute values follow the mode; icon, quality colour, type
            // icon and name below always read the current-level data.
            equipedStartLv = _isEquiped ? _equipedWeaponData.weaponInfo.star_max : 1;
            selectedStartLv = _selectedWeaponData.weaponInfo.star_max;
        }
        else
        {
            equipedWeaponData = _isEquiped ? _equipedWeaponData : null;
            selectedWeaponData = _selectedWeaponData;
            equipedLevel = _isEquiped ? _equipedWeaponData.Level : 1;
            selectedLevel = _selectedWeaponData.Level;
            equipedStartLv = _isEquiped ? _equipedWeaponData.Star : 1;
            selectedStartLv = _selectedWeaponData.Star;
        }

        //已装备信息
        equipedTitle.Text = GetTitleWithEquipState(_weaponEquipState);

        // The title is set before this branch, so the slot name appears even when nothing is
        // equipped.
        if (!_isEquiped)
        {
            equipedInfoObj.SetActive(false);
            equipedNoWeapon.gameObject.SetActive(true);
        }
        else
        {
            equipedInfoObj.SetActive(true);
            equipedNoWeapon.gameObject.SetActive(false);

            equipedWeaponIcon.overrideSprite = ResUtil.GetPropIconByIconName(_equipedWeaponData.propsCfg.icon, true);
            equipedQuailty.color = ResUtil.GetWeaponColorByPropColor(_equipedWeaponData.appraise);

            equipedWeaponLv.text = Localization.Instance.GetText("info004") + " " + equipedLevel;
            // Type is 1-based: a weapon of type 3 uses typeSprites[2].
            equipedWeaponTypeIcon.overrideSprite = typeSprites[_equipedWeaponData.type - 1];
            equipedWeaponName.Key = _equipedWeaponData.name;

            equipedWeaponName.GetComponent<Text>().color = ResUtil.GetWeaponColorByPropColor(_equipedWeaponData.appraise);
            // The background colour comes from the displayed star level, so in max mode it
            // reflects star_max rather than the current star.
            equipedPropColorBg.SetColor((PropColor)(WeaponData.GetWeaponColorWithStarLv(equipedStartLv)));
            equipedStarLvWidget.SetShowLv(equipedStartLv);

            // Label 0 shows Fire, label 1 Damage and so on up to label 8 for Recoil, each in the
            // format DataShowFormat picks for that stat.
            for (int pos = 0; pos < equipedAttrLabels.Length; pos++)
            {
                equipedAttrLabels[pos].text = DataShowFormat(GetAttrDataWithIndex(equipedWeaponData, (Attr)pos),
                    (Attr)pos);
            }
        }
        //选中武器的属性
        selectedWeaponIcon.overrideSprite = ResUtil.GetPropIconByIconName(_selectedWeaponData.propsCfg.icon, true);
        selectQuailty.color = ResUtil.GetWeaponColorByPropColor(_selectedWeaponData.appraise);


        selectedWeaponLv.text = Localization.Instance.GetText("info004") + " " + selectedLevel;
        selectedWeaponTypeIcon.overrideSprite = typeSprites[_selectedWeaponData.type - 1];
        selectedWeaponName.Key = _selectedWeaponData.name;
        selectedWeaponName.GetComponent<Text>().color = ResUtil.GetWeaponColorByPropColor(_selectedWeaponData.appraise);
        selectedPropColorBg.SetColor((PropColor)(WeaponData.GetWeaponColorWithStarLv(selectedStartLv)));
        selectedStarLvWidget.SetShowLv(selectedStartLv);
        // Uses the same index-to-Attr mapping as the equipped labels, so both columns line up row
        // by row.
        for (Int32 pos = 0; pos < selectedAttrLabels.Length; pos++)
        {
            selectedAttrLabels[pos].text = DataShowFormat(GetAttrDataWithIndex(selectedWeaponData, (Attr)pos),
                (Attr)pos);
        }

        //属性变化数据计算
        if (_isEquiped)
        {
            for (Int32 pos = 0; pos < selectedAttrChangeIcons.Length; pos++)
            {
                //属性计算
                float changeData = GetAttrDataChangedWithIndex(equipedWeaponData, selectedWeaponData, (Attr)pos);
                ChangeState type;
                // Exact float comparison, so only a bit-exact zero counts as unchanged and any
                // tiny difference still shows an arrow.
                if (changeData.Equals(0f))
                {
                    type = ChangeState.Same;
                }
                else
                {
                    // For Reload and Recoil a smaller number is treated as better, so the sign is
                    // inverted: reload 2.0 equipped and 1.5 on the candidate gives -0.5, judged Up
                    // and shown in green.
                    if (pos == (int)Attr.Reload || pos == (int)Attr.Recoil)
                    {
                        type = changeData < 0 ? ChangeState.Up : ChangeState.Down;
                    }
                    else
                    {
                        type = changeData < 0 ? ChangeState.Down : ChangeState.Up;
                    }
                }

                if (type == ChangeState.Same)
                {
                    selectedAttrChangeIcons[pos].gameObject.SetActive(false);
                    selectedAttrChangeLabels[pos].gameObject.SetActive(false);
                }
                else
                {
                    Boolean isUp = type == ChangeState.Up ? true : false;
                    selectedAttrChangeIcons[pos].gameObject.SetActive(true);
                    selectedAttrChangeLabels[pos].gameObject.SetActive(true);

                    selectedAttrChangeIcons[pos].overrideSprite = isUp ? upSprite : downSprite;
                    // The label shows the raw signed delta in the stat's format, so a lower Reload
                    // prints as a negative number even though it is coloured green.
                    selectedAttrChangeLabels[pos].text = DataShowFormat(changeData, (Attr)pos);
                    selectedAttrChangeLabels[pos].color = isUp ? Color.green : Color.red;
                }
            }
        }
        else
        {
            // With no equipped weapon there is nothing to compare against, so every delta icon and
            // label is hidden.
            for (int index = 0; index < selectedAttrChangeIcons.Length; index++)
            {
                selectedAttrChangeIcons[index].gameObject.SetActive(false);
                selectedAttrChangeLabels[index].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 根据类型获取武器属性值
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private float GetAttrDataWithIndex(WeaponData weaponData, Attr type)
    {
        // Maps each Attr to the matching WeaponData stat's Value; a value outside the enum yields
        // 0.
        float typeData;
        switch (type)
        {
            case Attr.Fire:
                typeData = weaponData.power.Value;
                break;
            case Attr.Damage:
                typeData = weaponData.damage.Value;
                break;
            case Attr.AP:
                typeData = weaponData.penetrate.Value;
                break;
            case Attr.Crit:
                typeData = weaponData.crit.Value;
                break;
            case Attr.FireRate:
                typeData = weaponData.shotsPerSec.Value;
                break;
            case Attr.Clip:
                typeData = weaponData.ammo.Value;
                break;
            case Attr.Reload:
                typeData = weaponData.reload.Value;
                break;
            case Attr.Precision:
                typeData = weaponData.accuracy.Value;
                break;
            case Attr.Recoil:
                typeData = weaponData.recoil.Value;
                break;
            default:
                typeData = 0;
                break;
        }
        return typeData;
    }
    //属性差值
    private float GetAttrDataChangedWithIndex(WeaponData attrEquiped, WeaponData attrSelected, Attr type)
    {
        // Returns selected minus equipped for the stat, so a positive result means the candidate
        // has the larger number, which RefreshUI then judges per attribute.
        float typeData;
        switch (type)
        {
            case Attr.Fire:
                typeData = attrSelected.power.Value - attrEquiped.power.Value;
                break;
            case Attr.Damage:
                typeData = attrSelected.damage.Value - attrEquiped.damage.Value;
                break;
            case Attr.AP:
                typeData = attrSelected.penetrate.Value - attrEquiped.penetrate.Value;
                break;
            case Attr.Crit:
                typeData = attrSelected.crit.Value - attrEquiped.crit.Value;
                break;
            case Attr.FireRate:
                typeData = attrSelected.shotsPerSec.Value - attrEquiped.shotsPerSec.Value;
                break;
            case Attr.Clip:
                typeData = attrSelected.ammo.Value - attrEquiped.ammo.Value;
                break;
            case Attr.Reload:
                typeData = attrSelected.reload.Value - attrEquiped.reload.Value;
                break;
            case Attr.Precision:
                typeData = attrSelected.accuracy.Value - attrEquiped.accuracy.Value;
                break;
            case Attr.Recoil:
                typeData = attrSelected.recoil.Value - attrEquiped.recoil.Value;
                break;
            default:
                typeData = 0;
                break;
        }
        return typeData;
    }

    /// <summary>
    /// 武器属性数值显示格式统一
    /// </summary>
    /// <param name="data"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private String DataShowFormat(float data, Attr type)
    {
        // Fire, Damage, FireRate and Clip are rounded up with CeilToInt, so 12.1 shows as 13 and a
        // delta of -0.4 shows as 0. AP and Crit use the percent format with one decimal, so 0.125
        // shows as 12.5 with a percent sign placed by the current culture. Reload, Precision and
        // Recoil show two decimals.
        String dataStr;
        switch (type)
        {
            case Attr.Fire:
            case Attr.Damage:
            case Attr.FireRate:
            case Attr.Clip:
                dataStr = Mathf.CeilToInt(data) + string.Empty;
                break;
            case Attr.AP:
            case Attr.Crit:
                dataStr = string.Format("{0:p1}", data);
                break;
            case Attr.Reload:
            case Attr.Precision:
            case Attr.Recoil:
                dataStr = string.Format("{0:f2}", data);
                break;
            default:
                dataStr = "0";
                break;
        }
        return dataStr;
    }

    //武器装备状态
    private string GetTitleWithEquipState(WeaponEquipState type)
    {
        // Maps the player's primary, secondary and three lansquenet states to localized title
        // keys; any other state gives an empty title.
        string typeStr;
        switch (type)
        {
            case WeaponEquipState.PlayerPrimary:
                typeStr = Localization.Instance.GetText("team012");
                break;
            case WeaponEquipState.PlayerSecondary:
                typeStr = Localization.Instance.GetText("team013");
                break;
            case WeaponEquipState.Lans1:
                typeStr = Localization.Instance.GetText("team003");
                break;
            case WeaponEquipState.Lans2:
                typeStr = Localization.Instance.GetText("team004");
                break;
            case WeaponEquipState.Lans3:
                typeStr = Localization.Instance.GetText("team005");
                break;
            default:
                typeStr = string.Empty;
                break;
        }
        return typeStr;
    }
    #endregion
}
