/*
 * Lists the player's stored weapons in a table view, filtered by a weapon type chosen with a row
 * of select buttons. Init and the type buttons set the current type and remember the previous one,
 * so RefreshUI can unhighlight the old button. Init only marks the widget dirty, and LateUpdate
 * later rebuilds the weapon list and the UI in one pass. RefreshData fills _weaponList,
 * RefreshWeaponTableView filters it into _curTypeWeaponList, and the table callbacks read from
 * that filtered list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StorageWeaponWidget : WidgetBase {
    public Sprite AllBtnNormal;
    public Sprite AllBtnLight;
    public Sprite OtherBtnNormal;
    public Sprite OtherBtnLight;

    public Button[] SelectBtns;
    public GameObject weaponItemPrefab;
    public ScrollRect scrollRect;
    public RectTransform content;
    public GridLayoutGroup contentGrid;

    public Text weaponNum;

    public UITableView weaponTableView;

    private UIWeaponType _curSelectType;
    /// <summary>
    /// None means no button has been lit yet, so RefreshUI skips the unhighlight step on the first
    /// show.
    /// </summary>
    private UIWeaponType _preSelectType = UIWeaponType.None;
    private List<WeaponData> _weaponList = new List<WeaponData>();
    private List<WeaponData> _curTypeWeaponList = new List<WeaponData>();

    /// <summary>
    /// Each enable rejoins the storage event and scrolls the list back to its start.
    /// </summary>
    private void OnEnable() {
        AttachEvent();

        if(content != null) {
            scrollRect.StopMovement();
            content.anchoredPosition = Vector2.zero;
        }
    }

    private void OnDisable() {
        DetachEvent();
    }

    private void OnDestroy() {
        DetachEvent();
    }

    /// <summary>
    /// Init only sets the dirty flag, so the storage read and redraw run here once, after the type
    /// has been set.
    /// </summary>
    private void LateUpdate() {
        if(_isDirty) {
            _isDirty = false;
            RefreshData();
            RefreshUI();
        }
    }

    /// <summary>
    /// options[0] is the weapon type as an int. It is cast straight to UIWeaponType and later used
    /// as an index into SelectBtns.
    /// </summary>
    public override void Init(params object[] options) {
        _preSelectType = _curSelectType;
        _curSelectType = (UIWeaponType)((int)options[0]);
        _isDirty = true;
    }

    public void GetWeapon() {
        PageManager.Instance.GoPage("StorePage", StoragePage.SubPageType.Weapon, 1);
    }

    /// <summary>
    /// Type values 0 to 4 index SelectBtns and match UIWeaponType. Only RefreshUI runs here,
    /// because filtering reuses the cached _weaponList and needs no new storage read.
    /// </summary>
    public void WeaponTypeSelectBtnClicked(int type) {
        Assert.Be(type >= 0 && type <= 4, "[StorageWeaponWidget] Select WeaponSelectType Error: type = " + type);
        Debug.Log("WeaponSelectType = " + type);

        _preSelectType = _curSelectType;
        _curSelectType = (UIWeaponType)type;

        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_SubPageSubIndexSelected, _curSelectType);

        if(content != null) {
            scrollRect.StopMovement();
            content.anchoredPosition = Vector2.zero;
        }

        RefreshUI();
    }

    /// <summary>
    /// Keeps weapons that are not expired, except the one whose id equals
    /// Constant.defultLansqWeapon, then sorts them by WeaponData's own ordering.
    /// </summary>
    private void RefreshData() {
        _weaponList.Clear();
        foreach(var data in StorageManager.Instance.weaponDict) {
            if(!data.Value.IsWeaponExpireNow()) {
                if(data.Value.props.id == Constant.defultLansqWeapon)
                    continue;
                _weaponList.Add(data.Value);
            }
        }
        _weaponList.Sort();
    }

    /// <summary>
    /// The old button is reset before the new one is lit, so when both are the same type the button
    /// ends up lit. The count shows every kept weapon, not only the filtered type, against a fixed
    /// 300.
    /// </summary>
    private void RefreshUI() {
        // Weapon Select Btn
        if(_preSelectType != UIWeaponType.None) {
            if(_preSelectType == UIWeaponType.All) {
                SelectBtns[(int)_preSelectType].image.overrideSprite = AllBtnNormal;
            } else {
                SelectBtns[(int)_preSelectType].image.overrideSprite = OtherBtnNormal;
            }
        }
        if(_curSelectType == UIWeaponType.All) {
            SelectBtns[(int)_curSelectType].image.overrideSprite = AllBtnLight;
        } else {
            SelectBtns[(int)_curSelectType].image.overrideSprite = OtherBtnLight;
        }

        // Weapon List
        RefreshWeaponTableView();

        // Weapon Num
        weaponNum.text = string.Format("({0}/{1})", _weaponList.Count, 300);
    }

    /// <summary>
    /// All copies the full list. Any other type keeps weapons whose int type equals the enum value.
    /// The callbacks read the field, so each Reload sees the current filter. Cells must be
    /// WeaponItem instances.
    /// </summary>
    private void RefreshWeaponTableView() {
        _curTypeWeaponList.Clear();
        if(_curSelectType == UIWeaponType.All) {
            _curTypeWeaponList.AddRange(_weaponList);
        } else {
            for(int i = 0; i < _weaponList.Count; ++i) {
                if((int)_curSelectType == _weaponList[i].type) {
                    _curTypeWeaponList.Add(_weaponList[i]);
                }
            }
        }

        weaponTableView.CellTotalOfTable = () => {
            return _curTypeWeaponList.Count;
        };

        weaponTableView.CellRefreshWithIndex = (cell, tag) => {
            WeaponItem item = cell as WeaponItem;
            item.Refresh(_curTypeWeaponList[tag].props.id);
            item.SetMode(WeaponItem.Mode.Storage);
        };

        weaponTableView.Reload();
    }

    private void AttachEvent() {
        EventDispatcher.RegEvent(DataEventDef.Data_Storage_Prop_CountChanged, OnPropCountChanged);
    }

    private void DetachEvent() {
        EventDispatcher.UnRegEvent(DataEventDef.Data_Storage_Prop_CountChanged, OnPropCountChanged);
    }

    /// <summary>
    /// options[0] is a PropType as an int. Only weapon changes trigger a rebuild, and the return
    /// value is always null.
    /// </summary>
    private object[] OnPropCountChanged(bool hasCallback, object[] options) {
        PropType type = (PropType)((int)options[0]);
        if(type == PropType.Weapon) {
            RefreshData();
            RefreshUI();
        }

        return null;
    }
}
