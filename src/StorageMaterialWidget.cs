/*
 * Lists every held material in a table view. Init marks the widget dirty for a rebuild in the next
 * LateUpdate, and a prop-count event of the material type rebuilds at once. The handler is
 * registered in OnEnable and removed in OnDisable and OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StorageMaterialWidget : WidgetBase
{
    public ScrollRect scrollRect;
    public RectTransform content;
    public GridLayoutGroup contentGrid;
    public UITableView materialTableView;

    private List<PropInfo> _materials = new List<PropInfo>();

    void OnDisable()
    {
        DetachEvent();
    }

    void OnDestroy()
    {
        DetachEvent();
    }

    void OnEnable()
    {
        AttachEvent();

        // Each showing starts with the content back at its origin position.
        if (content != null)
        {
            scrollRect.StopMovement();
            content.anchoredPosition = Vector2.zero;
        }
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
        // Cleared first so the list mirrors materialDict with no stale entries.
        _materials.Clear();
        foreach (var @object in StorageManager.Instance.materialDict)
        {
            _materials.Add(@object.Value);
        }
    }

    void RefreshUI()
    {
        RefreshMaterialTableView();
    }

    private void RefreshMaterialTableView()
    {
        materialTableView.CellTotalOfTable = () =>
        {
            return _materials.Count;
        };
        materialTableView.CellRefreshWithIndex = (cell, tag) =>
        {
            // Cells are StorageNormalItem, and their type field must be Material for the id lookup
            // to reach materialDict.
            StorageNormalItem storageNormalItem = (StorageNormalItem)cell;
            storageNormalItem.Refresh(_materials[tag].id);
        };
        materialTableView.Reload();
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
        // Only material changes trigger a rebuild; other prop types are ignored.
        PropType type = (PropType)(int)options[0];
        if (type == PropType.Material)
        {
            RefreshData();
            RefreshUI();
        }

        return null;
    }
}
