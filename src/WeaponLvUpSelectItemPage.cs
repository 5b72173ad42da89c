/*
 * Lets the player pick experience consumables and spare weapons to feed into the weapon being
 * levelled. RefreshData builds one ConsumeItemSelect tile for each weapon-exp consumable and one
 * WeaponItemSelect tile for each unused weapon other than the target, then sizes both scroll
 * areas. Tiles report changes through UI_CIS_ItemSelected and UI_WIS_ItemSelected. The handlers
 * update the selection, and RefreshUI recomputes exp, cost and count and broadcasts whether the
 * cap is reached. Confirm and back both send the selection through UI_WLSIP_SelectedWeaponData and
 * leave the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;
using STD = StorageManager;

public class WeaponLvUpSelectItemPage : PageBase
{
    private enum ItemSelectType
    {
        Consume,
        Weapon,
    }

    /// <summary>
    /// The cap counts distinct consumable ids plus selected weapons, not consumable quantities.
    /// </summary>
    private const Int32 _maxCanBeSelected = 6;
    public GameObject consumeItemSelectPrefab;
    public GameObject weaponItemSelectPrefab;
    public GameObject selectConsumeItemsObj;
    public GameObject selectWeaponItemsObj;
    public RectTransform contentConsume;
    public RectTransform contentWeapon;
    public GridLayoutGroup contentGridConsume;
    public GridLayoutGroup contentGridWeapon;
    public Label selectItemNum;
    public Label upgradeCost;
    public Label expGot;
    public Label expRequired;

    public Button consumeBtn;
    public Button weaponBtn;
    public Sprite lightBtnSprite;
    public Sprite normalBtnSprite;

    private Int32 _idUpgrade;
    private WeaponData _weaponData;
    /// <summary>
    /// Defaults to Consume, the first enum value, so the consumable list shows first.
    /// </summary>
    private ItemSelectType _itemSelectType;
    private Dictionary<Int32, ConsumeItemSelect> _itemConsumeDict = new Dictionary<Int32, ConsumeItemSelect>();
    /// <summary>
    /// Consumable id mapped to its chosen count; an entry exists only while the count is above 0.
    /// </summary>
    private Dictionary<Int32, Int32> _itemConsumeSelectCountDict = new Dictionary<Int32, Int32>();
    /// <summary>
    /// Caches for exp per consumable unit and per weapon, filled the first time GetExpOfItems meets
    /// an id.
    /// </summary>
    private Dictionary<Int32, Int32> _itemConsumeExpDict = new Dictionary<Int32, Int32>();
    private Dictionary<Int32, WeaponItemSelect> _itemWeaponDict = new Dictionary<Int32, WeaponItemSelect>();
    private Dictionary<Int32, Int32> _itemWeaponExpDict = new Dictionary<Int32, Int32>();
    /// <summary>
    /// Selected weapon ids in the order they were picked, with no duplicates.
    /// </summary>
    private List<Int32> _itemWeaponsSelected = new List<Int32>();

    #region Life Cycle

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
        _idUpgrade = (Int32) options[0];

        RefreshData();
        RefreshUI();
    }

    #endregion Life Cycle

    #region Events

    public void SureBtnClicked()
    {
        EventDispatcher.SendEvent(UIEventKeyDef.UI_WLSIP_SelectedWeaponData, _itemConsumeSelectCountDict, _itemWeaponsSelected);
        PageManager.Instance.Back();
    }

    public void BackBtnClicked()
    {
        // Back confirms too, so leaving the page never throws away the selection.
        SureBtnClicked();
    }

    public void ConsumeBtnClicked()
    {
        _itemSelectType = ItemSelectType.Consume;
        RefreshUI();
    }

    public void WeaponBtnClicked()
    {
        _itemSelectType = ItemSelectType.Weapon;
        RefreshUI();
    }

    #endregion Events

    #region Tool Methods

    private void RefreshData()
    {
        _weaponData = STD.Instance.GetWeaponData(_idUpgrade);

        foreach (var tmpi in STD.Instance.consumableDict)
        {
            // Only consumables whose sub type is WeaponExp get a tile.
            if (tmpi.Value.propCfg.sub_type ==
                (Int32) ConsumableSubType.WeaponExp)
            {
                var tempItemObj = Instantiate(consumeItemSelectPrefab);
                var tempItemIdx = tempItemObj.GetComponent<ConsumeItemSelect>();
                tempItemIdx.Init(tmpi.Key);
                tempItemObj.transform.SetParent(contentConsume, false);
                _itemConsumeDict.Add(tmpi.Key, tempItemIdx);
            }
        }

        // Three consumable tiles per column, two weapon tiles below.
        CalcScrollContentSize(contentConsume,
            _itemConsumeDict.Count,
            3,
            contentGridConsume);

        var notUseWeapons = STD.Instance.GetNotUseWeapons();
        for (var i = 0; i < notUseWeapons.Count; i++)
        {
            // The weapon being upgraded is left out so it cannot be fed to itself.
            if (_idUpgrade == notUseWeapons[i].props.id)
                continue;
            var tempItemObj = Instantiate(weaponItemSelectPrefab);
            var tempItemIdx = tempItemObj.GetComponent<WeaponItemSelect>();
            tempItemIdx.Init(notUseWeapons[i].props.id);
            tempItemObj.transform.SetParent(contentWeapon, false);
            _itemWeaponDict.Add(notUseWeapons[i].props.id, tempItemIdx);
        }

        CalcScrollContentSize(contentWeapon,
            _itemWeaponDict.Count,
            2,
            contentGridWeapon);
    }

    private void RefreshUI()
    {
        var addExp = GetExpOfItems();
        // Cost is half the gained exp with integer division, e.g. 125 exp costs 62.
        var cost = addExp / 2;
        selectItemNum.Text =
            $"({_itemConsumeSelectCountDict.Count + _itemWeaponsSelected.Count}/{_maxCanBeSelected})";
        upgradeCost.Text = $"{cost}";
        expGot.Text = $"{addExp}";
        // Exp still needed for the current level: TotalExp minus Exp.
        expRequired.Text = $"{_weaponData.TotalExp - _weaponData.Exp}";

        selectConsumeItemsObj.SetActive(_itemSelectType == ItemSelectType.Consume);
        selectWeaponItemsObj.SetActive(_itemSelectType == ItemSelectType.Weapon);

        // True only when the combined count equals the cap. The same flag is also sent to
        // consumable tiles under UI_LLSIP_MaxItemSelected.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_WLSIP_MaxWeaponsSelected,
            _itemConsumeSelectCountDict.Count + _itemWeaponsSelected.Count ==
            _maxCanBeSelected);

        EventDispatcher.SendEvent(UIEventKeyDef.UI_LLSIP_MaxItemSelected,
            _itemConsumeSelectCountDict.Count + _itemWeaponsSelected.Count ==
            _maxCanBeSelected);
    }

    private void CalcScrollContentSize(RectTransform content,
        Int32 cellCount,
        Int32 cellPerCol,
        GridLayoutGroup grid)
    {
        // Width is the column count times cell width plus spacing, e.g. 7 cells at 3 per column
        // gives ceil(2.33) = 3 columns; at 100 + 10 that is 330. The height is kept as it is.
        var needWeight = Mathf.Ceil((Single) cellCount / cellPerCol) *
                         (grid.cellSize.x + grid.spacing.x);
        content.sizeDelta = new Vector2(needWeight, content.rect.height);
    }

    private Int32 GetExpOfItems()
    {
        Int32 totalExp = 0;

        // Per-unit exp is looked up once and then multiplied by the count, e.g. 50 exp times 3 =
        // 150.
        foreach (var consumePair in _itemConsumeSelectCountDict)
        {
            if (_itemConsumeExpDict.ContainsKey(consumePair.Key))
            {
                totalExp += _itemConsumeExpDict[consumePair.Key] * consumePair.Value;
            }
            else
            {
                _itemConsumeExpDict.Add(consumePair.Key, STD.Instance.GetProps(consumePair.Key).exp);
                totalExp += _itemConsumeExpDict[consumePair.Key] * consumePair.Value;
            }            
        }

        Int32 weaponId;
        for (Int32 i = 0; i < _itemWeaponsSelected.Count; ++i)
        {
            weaponId = _itemWeaponsSelected[i];
            if (_itemWeaponExpDict.ContainsKey(weaponId))
            {
                totalExp += _itemWeaponExpDict[weaponId];
            }
            else
            {
                // A weapon's exp comes from GetExpWithWeapon and is cached by id.
                _itemWeaponExpDict.Add(weaponId, STD.Instance.GetWeaponData(weaponId).GetExpWithWeapon(weaponId));
                totalExp += _itemWeaponExpDict[weaponId];
            }
        }

        return totalExp;
    }

    #endregion Tool Methods

    #region Implementation of EventDispatch

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_CIS_ItemSelected, OnItemSelected);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_WIS_ItemSelected, OnWeaponSelected);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_CIS_ItemSelected, OnItemSelected);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_WIS_ItemSelected, OnWeaponSelected);
    }

    private object[] OnItemSelected(Boolean hasCallback, object[] options)
    {
        var id = (Int32) options[0];
        var num = (Int32) options[1];

        // A positive count sets or overwrites the entry. Zero or a negative count removes it,
        // which also frees a slot under the cap.
        if (num > 0)
        {
            if (_itemConsumeSelectCountDict.ContainsKey(id))
            {
                _itemConsumeSelectCountDict[id] = num;
            }
            else
            {
                _itemConsumeSelectCountDict.Add(id, num);
            }
        }
        else
        {
            if (_itemConsumeSelectCountDict.ContainsKey(id))
            {
                _itemConsumeSelectCountDict.Remove(id);
            }
        }

        RefreshUI();

        return null;
    }

    private object[] OnWeaponSelected(Boolean hasCallback, object[] options)
    {
        Int32 weaponId = (Int32) options[0];
        Boolean isSelect = (Boolean) options[1];

        // Adds the id only if absent and removes it only if present, so repeated events leave the
        // list unchanged.
        if (isSelect)
        {
            if (!_itemWeaponsSelected.Contains(weaponId))
            {
                _itemWeaponsSelected.Add(weaponId);
            }
        }

        else
        {
            if (_itemWeaponsSelected.Contains(weaponId))
            {
                _itemWeaponsSelected.Remove(weaponId);
            }
        }
        RefreshUI();

        return null;
    }

    #endregion Implementation of EventDispatch
}
