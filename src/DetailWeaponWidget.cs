/*
 * Lists weapons whose WeaponInfo status is 1, filtered by weapon type. Init reads the starting
 * type and the detail data, loads the list once, and then draws it. The type buttons call
 * WeaponTypeSelectBtnClicked, which remembers the previous type so its button can be reset,
 * scrolls to the top and redraws without reloading. Each cell is a DetailWeaponItem refreshed with
 * the shared detail data and one weapon.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class DetailWeaponWidget : WidgetBase
{
    #region Field

    //Btns
    public Sprite AllBtnNormal;
    public Sprite AllBtnLight;
    public Sprite OtherBtnNormal;
    public Sprite OtherBtnLight;
    public Button[] SelectBtns;

    //Origins
    public GameObject weaponItemPrefab;
    public ScrollRect scrollRect;
    public RectTransform content;
    public GridLayoutGroup contentGrid;
    public Text weaponNum;
    public UITableView weaponTableView;

    //DataField
    private UIWeaponType _curSelectType;
    /// <summary>
    /// Starts as None, so the first RefreshUI has no earlier button to restore.
    /// </summary>
    private UIWeaponType _preSelectType = UIWeaponType.None;
    private List<WeaponData> _weaponList = new List<WeaponData>();
    private List<WeaponData> _curTypeWeaponList = new List<WeaponData>();
    private Ixvovik.DetailInfoData _detailData;
    #endregion

    #region Unity API

    /// <summary>
    /// Each time the widget is shown, scrolling stops and the list returns to its start.
    /// </summary>
    private void OnEnable()
    {
        if (content != null)
        {
            scrollRect.StopMovement();
            content.anchoredPosition = Vector2.zero;
        }
    }

    #endregion

    #region WidgetBase API

    public override void Init(params object[] options)
    {
        _curSelectType = (UIWeaponType) (int) options[0];
        _detailData = (DetailInfoData) options[1];
        RefreshData();
        RefreshUI();
    }

    #endregion

    #region Btn Clicked

    public void WeaponTypeSelectBtnClicked(int type)
    {
        // The buttons pass 0 to 4, and the value serves both as the enum value and as the index
        // into SelectBtns.
        Assert.Be(0 <= type && type <= 4, $"[StorageWeaponWidget] Select WeaponSelectType Error: type = {type}");
        Debug.Log($"WeaponSelectType = {type}");

        _preSelectType = _curSelectType;
        _curSelectType = (UIWeaponType) type;
        if (content != null)
        {
            scrollRect.StopMovement();
            content.anchoredPosition = Vector2.zero;
        }
        RefreshUI();
    }

    #endregion

    #region Tool Method

    void RefreshData()
    {
        _weaponList.Clear();
        var weaponList = DAO<WeaponInfo>.GetInfosWithSqlPrepare("select * from WeaponInfo where status=1 order by appraise");
        for (int i = 0; i < weaponList.Count; i++)
        {
            var wp = StorageManager.Instance.GetLocalWeaponData(weaponList[i].id);
            _weaponList.Add(wp);
        }

        // Re-sorts with WeaponData's default comparison, replacing the appraise order from the
        // query.
        _weaponList.Sort();
    }
    
    void RefreshUI()
    {
        // The All button has its own normal and light sprites; every other type shares one pair.
        if (_preSelectType != UIWeaponType.None)
        {
            if (_preSelectType == UIWeaponType.All)
            {
                SelectBtns[(int) _preSelectType].image.overrideSprite = AllBtnNormal;
            }
            else
            {
                SelectBtns[(int) _preSelectType].image.overrideSprite = OtherBtnNormal;
            }
        }

        if (_curSelectType == UIWeaponType.All)
        {
            SelectBtns[(int) _curSelectType].image.overrideSprite = AllBtnLight;
        }
        else
        {
            SelectBtns[(int) _curSelectType].image.overrideSprite = OtherBtnLight;
        }

        RefreshWeaponTableView();
        // The counter shows all loaded weapons, not just the filtered ones, out of a fixed 300.
        weaponNum.text = $"({_weaponList.Count}/{300})";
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
                // The enum's integer is compared with WeaponData.type, so enum values must equal
                // the data's type codes.
                if ((int) _curSelectType == _weaponList[i].type)
                {
                    _curTypeWeaponList.Add(_weaponList[i]);
                }
            }
        }

        // Both delegates read _curTypeWeaponList when Reload asks for cells, so the list must be
        // filled before Reload. The cell index tag is the position in that list.
        weaponTableView.CellTotalOfTable = () => _curTypeWeaponList.Count;
        weaponTableView.CellRefreshWithIndex = (cell, tag) =>
        {
            DetailWeaponItem weaponWidget = (DetailWeaponItem) cell;
            weaponWidget.Refresh(_detailData, _curTypeWeaponList[tag]);
        };
        weaponTableView.Reload();
    }

    #endregion
}
