/*
 * Lists held consumables in a table view. Init marks the widget dirty for a deferred rebuild in
 * LateUpdate, while a prop-count event of the consumable type rebuilds at once. The handler is
 * registered while the widget is enabled and removed on disable or destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StorageConsumableWidget : WidgetBase
{
    public ScrollRect scrollRect;
    public RectTransform content;
    public UITableView consumableTableView;

    private List<PropInfo> _consumableList = new List<PropInfo>();

    void OnDisable()
    {
        DetachEvent();
    }

    void OnEnable()
    {
        AttachEvent();

        if (content != null)
        {
            scrollRect.StopMovement();
            content.anchoredPosition = Vector2.zero;
        }
    }

    void OnDestroy()
    {
        DetachEvent();
    }

    void LateUpdate()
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
        _isDirty = true;
    }

    void RefreshData()
    {
        _consumableList.Clear();
        foreach (var @object in StorageManager.Instance.consumableDict)
        {
            // Consumables with ids 3011 and 3032 are left out of the list.
            if (@object.Value.propCfg.id != 3011 && @object.Value.propCfg.id != 3032)
            {
                _consumableList.Add(@object.Value);
            }
        }
    }

    void RefreshUI()
    {
        RefreshConsumableTableView();
    }

    private void RefreshConsumableTableView()
    {
        consumableTableView.CellTotalOfTable = () =>
        {
            return _consumableList.Count;
        };
        consumableTableView.CellRefreshWithIndex = (cell, tag) =>
        {
            // The cell prefab's type field must be Consumable, because StorageNormalItem picks the
            // dictionary it searches for this id by that field.
            StorageNormalItem storageNormalItem = (StorageNormalItem)cell;
            storageNormalItem.Refresh(_consumableList[tag].id);
        };
        consumableTableView.Reload();
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(DataEventDef.Data_Storage_Prop_CountChanged, OnPropCountChanged);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(DataEventDef.Data_Storage_Prop_CountChanged, OnPropCountChanged);
    }

    private object[] OnPropCountChanged(bool hasCallback, object[] options)
    {
        // options[0] carries the changed prop type as an int; events for other types are ignored.
        PropType type = (PropType)(int)options[0];
        if (type == PropType.Consumable)
        {
            RefreshData();
            RefreshUI();
        }

        return null;
    }
}
