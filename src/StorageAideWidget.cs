/*
 * Lists owned aides filtered by weapon type. Init records the selected type and marks the widget
 * dirty, and the next LateUpdate copies every entry of lansquenetDict and redraws, so several Init
 * calls in one frame cost one rebuild. The type buttons redraw from the cached list without
 * refetching, and they broadcast the new type so the owning page can remember it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Ixvovik;

public class StorageAideWidget : WidgetBase
{
    public Sprite AllBtnNormal;
    public Sprite AllBtnLight;
    public Sprite OtherBtnNormal;
    public Sprite OtherBtnLight;
    public Button[] SelectBtns;

    public ScrollRect scrollRect;
    public RectTransform content;
    public Text weaponNum;
    public UITableView aideTableView;

    private UILansquenetType _curSelectType;
    private UILansquenetType _preSelectType = UILansquenetType.None;

    private List<LansquenetRoleInfo> _lansList = new List<LansquenetRoleInfo>();
    private List<LansquenetRoleInfo> _curTypeLansList = new List<LansquenetRoleInfo>();

    private void OnEnable()
    {
        // Resets the scroll position to its origin each time the widget is shown.
        if (content != null)
        {
            scrollRect.StopMovement();
            content.anchoredPosition = Vector2.zero;
        }
    }

    private void LateUpdate()
    {
        if (_isDirty)
        {
            _isDirty = false;
            RefreshData();
            RefreshUI();
        }
    }

    public override void Init(params object[] options)
    {
        _curSelectType = (UILansquenetType)(int)options[0];
        _isDirty = true;
    }

    public void WeaponTypeSelectBtnClicked(int type)
    {
        Assert.Be(type >= 0 && type <= 4, "[StorageWeaponWidget] Select UILansquenetType Error: type = " + type);

        Debug.Log("UILansquenetType = " + type);
        // The previous type is kept only so RefreshUI can return its button to the normal sprite.
        _preSelectType = _curSelectType;
        _curSelectType = (UILansquenetType)type;

        // StoragePage stores this value as the current sub-page's sub-index and passes it back
        // through Init later.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_SubPageSubIndexSelected, _curSelectType);
        RefreshUI();
    }

    private void RefreshData()
    {
        _lansList.Clear();
        foreach (var lans in StorageManager.Instance.lansquenetDict)
        {
            _lansList.Add(lans.Value);
        }
    }

    private void RefreshAideTableView()
    {
        _curTypeLansList.Clear();
        // All keeps every aide; any other type keeps the aides whose weapon_type equals the enum's
        // integer value.
        if (_curSelectType == UILansquenetType.All)
        {
            _curTypeLansList.AddRange(_lansList);
        }
        else
        {
            for (int i = 0; i < _lansList.Count; i++)
            {
                if ((int)_curSelectType == _lansList[i].lansBaseInfo.weapon_type)
                {
                    _curTypeLansList.Add(_lansList[i]);
                }
            }
        }

        // The callbacks read _curTypeLansList when the table calls them, so they see the list as
        // it was filtered just above.
        aideTableView.CellTotalOfTable = () =>
        {
            return
                _curTypeLansList.Count;
        };
        aideTableView.CellRefreshWithIndex = (cell, tag) =>
        {
            LansquenetItem lansquenetItem = (LansquenetItem)cell;
            lansquenetItem.Refresh(_curTypeLansList[tag].srvData.id);
            lansquenetItem.SetMode(LansquenetItem.Mode.Storage);
        };
        aideTableView.Reload();
    }

    private void RefreshUI()
    {
        if (_preSelectType != UILansquenetType.None)
        {
            if (_preSelectType == UILansquenetType.All)
            {
                // Buttons are indexed by the enum's integer value, so the SelectBtns order must
                // follow UILansquenetType.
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
        // This counts all owned aides, not the filtered ones, against a fixed 300; 12 aides read
        // "(12/300)".
        weaponNum.text = string.Format("({0}/{1})", _lansList.Count ,300);
    }
}
