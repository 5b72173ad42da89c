/*
 * Shows the stored lansquenet roles in a table view, filtered by a type tab. Init sets the
 * starting tab from options[0]. Start then copies every role from StorageManager into _lansList
 * once and draws. A tab click records the previous tab, so RefreshUI can restore that button's
 * normal sprite before it highlights the new one. RefreshUI then rebuilds the filtered list and
 * reloads the table. The counter always shows the total number of roles out of 300, whatever the
 * filter.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class LansListWidget : WidgetBase
{
    public Sprite AllBtnNormal;
    public Sprite AllBtnLight;
    public Sprite OtherBtnNormal;
    public Sprite OtherBtnLight;
    public Button[] SelectBtns;
    public RectTransform content;
    public Label num;


    private UILansquenetType _curSelectType;
    /// <summary>
    /// None means no tab was highlighted before, so the first draw has nothing to reset.
    /// </summary>
    private UILansquenetType _preSelectType = UILansquenetType.None;
    private Dictionary<LansquenetItem, UILansquenetType> _itemDict = new Dictionary<LansquenetItem, UILansquenetType>();
    private List<LansquenetRoleInfo> _lansList = new List<LansquenetRoleInfo>();
    private List<LansquenetRoleInfo> _curTypeLansList = new List<LansquenetRoleInfo>();

    public UITableView aideTableView;

    #region MonoBehaviour
    private void Start()
    {
        RefreshData();
        RefreshUI();
    }
    #endregion

    #region Public
    public override void Init(params object[] options)
    {
        // Must run before Start, because Start draws using this tab; options[0] must be a boxed
        // int.
        _curSelectType = (UILansquenetType)(int)options[0];
    }

    public void LansTypeSelectBtnClicked(int type)
    {
        // The tab value is also used as an index into SelectBtns, so the array needs a button for
        // every value from 0 to 4.
        Assert.Be(type >= 0 && type <= 4,
                    "[StorageWeaponWidget] Select WeaponSelectType Error: type = " + type);
        Debug.Log("WeaponSelectType = " + type);
        _preSelectType = _curSelectType;
        _curSelectType = (UILansquenetType)type;
        //刷新界面
        RefreshUI();
    }
    #endregion


    #region Private
    /// <summary>
    /// Appends without clearing and is only called from Start, so the list is built once per
    /// widget.
    /// </summary>
    private void RefreshData()
    {
        foreach (var VARIABLE in StorageManager.Instance.lansquenetDict)
        {
            LansquenetRoleInfo info = VARIABLE.Value;
            _lansList.Add(info);
        }
    }

    private void RefreshAideTableView()
    {
        _curTypeLansList.Clear();

        if (_curSelectType == UILansquenetType.All)
        {
            _curTypeLansList.AddRange(_lansList);
        }
        else
        {
            // A tab other than All keeps roles whose weapon_type equals the tab's integer value,
            // e.g. tab 2 keeps only roles with weapon_type 2.
            for (int i = 0; i < _lansList.Count; i++)
            {
                if ((int) _curSelectType == _lansList[i].lansBaseInfo.weapon_type)
                {
                    _curTypeLansList.Add(_lansList[i]);
                }
            }
        }

        // The delegates read the field on every call, so each Reload sees the list just rebuilt
        // above.
        aideTableView.CellTotalOfTable = () => { return _curTypeLansList.Count; };
        aideTableView.CellRefreshWithIndex = (UITableCell cell, int tag) =>
        {
            LansquenetItem item = cell as LansquenetItem;
          
            //lansInfo 要用id
            item.Refresh(_curTypeLansList[tag].srvData.id);
            item.SetMode(LansquenetItem.Mode.Commando);

        };
        aideTableView.Reload();
    }

    #endregion

    #region UI
    private void RefreshUI()
    {
        // Previous tab gets its normal sprite back; All uses its own sprite pair, the other tabs
        // share one pair.
        if (_preSelectType != UILansquenetType.None)
        {
            if (_preSelectType == UILansquenetType.All)
            {
                SelectBtns[(int)_preSelectType].image.overrideSprite = AllBtnNormal;
            }
            else
            {
                SelectBtns[(int)_preSelectType].image.overrideSprite = OtherBtnNormal;
            }
        }
        if (_curSelectType == UILansquenetType.All)
        {
            SelectBtns[(int)_curSelectType].image.overrideSprite = AllBtnLight;
        }
        else
        {
            SelectBtns[(int)_curSelectType].image.overrideSprite = OtherBtnLight;
        }

        RefreshAideTableView();

        // Counts all roles, not the filtered ones, e.g. 12 stored roles show "12/300".
        num.Text = _lansList.Count + "/" + 300;
    }
    #endregion

}
