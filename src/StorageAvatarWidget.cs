/*
 * Shows the avatars offered in the store as a horizontal row. Init marks the widget dirty, and the
 * next LateUpdate rebuilds the items from the PurchaseItem table; RefreshUI has nothing to do.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;

public class StorageAvatarWidget : WidgetBase
{
    public GameObject avatarItemPrefab;
    public ScrollRect scrollRect;
    public RectTransform content;
    public GridLayoutGroup contentGrid;

    private List<KeyValuePair<int, AvatarItem>> _avatarItems = new List<KeyValuePair<int, AvatarItem>>();

    private void OnEnable()
    {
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
        _isDirty = true;
    }

    private void RefreshData()
    {
        // Of the rows with store_type 1 and shop_type 4, only the first whose item1_id is 205001
        // is kept, so the row holds at most one avatar.
        List<PurchaseItem> list = DAO<PurchaseItem>.GetInfosWithCondition("PurchaseItem", "store_type", 1, "shop_type", 4) ;
        List<int> itemIds = new List<int>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].item1_id == 205001)
            {
                itemIds.Add(list[i].item1_id);
                break;
            }
        }

        AddItems(itemIds);
    }

    private void RefreshUI()
    {
    }

    private void AddItems(List<int> avatars)
    {
        // Old items are destroyed before new ones are made, so repeated refreshes do not stack
        // duplicates.
        for (int i = _avatarItems.Count - 1; i >= 0; i--)
        {
            Destroy(_avatarItems[i].Value.gameObject);
        }

        _avatarItems.Clear();

        for (int i = 0; i < avatars.Count; i++)
        {
            GameObject obj = Instantiate(avatarItemPrefab);
            // Passing false keeps the prefab's local layout under the grid.
            obj.transform.SetParent(content, false);
            AvatarItem comp = obj.GetComponent<AvatarItem>();
            comp.Init(avatars[i]);
            _avatarItems.Add(new KeyValuePair<int, AvatarItem>(avatars[i], comp));
        }

        // The width fits all the items in one row: padding 10, cell 200, spacing 20 and one item
        // give 10 + 220 = 230.
        float width = contentGrid.padding.left + (contentGrid.cellSize.x + contentGrid.spacing.x) * _avatarItems.Count;
        content.sizeDelta = new Vector2(width, content.sizeDelta.y);
    }
}
