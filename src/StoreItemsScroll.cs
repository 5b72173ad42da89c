/*
 * Lists one category of mall goods as a single-row horizontal scroll of prefab tiles. Init and
 * Refresh only set the dirty flag. The next LateUpdate destroys the current tiles, maps scrollType
 * to a SubStoreType and requests the goods list from StoreManager. The reply callback then creates
 * tiles for the entries that pass a purchase-limit filter and widens the content to fit them. A
 * sold-out event received while the scroll is enabled removes the matching tile and shrinks the
 * width.
 */
using Ixvovik;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商品列表。
/// </summary>
public class StoreItemsScroll : WidgetBase
{
    /// <summary>
    /// Each value maps to a SubStoreType in GetSubStoreType. The discount value switches
    /// RefreshData to the discount request.
    /// </summary>
    public enum ScrollType
    {
        Weapon,
        SubWeapon,
        Aide,
        Skin,
        Consumale,
        discount
    }

    #region Inspector

    public ScrollType scrollType;

    public ScrollRect scrollRect;
    public RectTransform content;
    public GridLayoutGroup contentGrid;
    public GameObject itemPrefab;

    #endregion

    /// <summary>
    /// Each goods id is paired with its tile widget; the key lets RemoveItem find a tile by goods
    /// id.
    /// </summary>
    private List<KeyValuePair<int, WidgetBase>> _scrollItems = new List<KeyValuePair<int, WidgetBase>>();

    #region MonoBehaviour Functions

    void OnEnable()
    {
        AttachEvent();

        // 若 content 不为 null，说明已经被 Init 过，这里重置 scrollView 的位置。
        if (content != null)
        {
            scrollRect.StopMovement();
            content.anchoredPosition = Vector2.zero;
        }
    }

    void OnDisable()
    {
        DetachEvent();
    }

    void OnDestroy()
    {
        DetachEvent();
    }

    void LateUpdate()
    {
        if (_isDirty)
        {
            Log.D("LateUpdate >> isDirty");
            // The flag is cleared before fetching, so a Refresh that arrives during the frame
            // marks the scroll dirty again and is not lost.
            _isDirty = false;

            // 若 _dirty 状态为 true，则刷新数据和界面。
            RefreshData();
        }
    }

    #endregion

    public override void Init(params object[] options)
    {
        // 设 _isDirty 为 true，在 LateUpdate 中做数据和界面刷新。
        _isDirty = true;
    }

    public override void Refresh(params object[] options)
    {
        // 设 _isDirty 为 true，在 LateUpdate 中做数据和界面刷新。
        _isDirty = true;
    }

    #region Private Functions

    private void RefreshData()
    {
        for (int i = _scrollItems.Count - 1; i >= 0; --i)
        {
            Destroy(_scrollItems[i].Value.gameObject);
        }

        _scrollItems.Clear();

        SubStoreType subStoreType = GetSubStoreType(scrollType);

        if (subStoreType == SubStoreType.Discount)
        {
            // The discount tab asks for the Mall Weapon and SubWeapon categories in one request
            // and filters the reply with AddDiscountItems.
            StoreManager.Instance.ReqShopGoodsListDiscount(StoreType.Mall, SubStoreType.Weapon, SubStoreType.SubWeapon, (goodsList) =>
            {
                AddDiscountItems(goodsList);
            }, (ec, em) =>
            {
            });
        }
        else
        {
            StoreManager.Instance.ReqShopGoodsList(StoreType.Mall, subStoreType, (goodsList) =>
            {
                AddItems(goodsList);
            }, (ec, em) =>
            {
            });
        }
    }

    private SubStoreType GetSubStoreType(ScrollType sType)
    {
        // Weapon is also the fallback for any value the switch does not list.
        SubStoreType subStoreType = SubStoreType.Weapon;

        switch (sType)
        {
            case ScrollType.Weapon:
                subStoreType = SubStoreType.Weapon;
                break;
            case ScrollType.Aide:
                subStoreType = SubStoreType.Aide;
                break;
            case ScrollType.Skin:
                subStoreType = SubStoreType.Skin;
                break;
            case ScrollType.Consumale:
                subStoreType = SubStoreType.Consumable;
                break;
            case ScrollType.SubWeapon:
                subStoreType = SubStoreType.SubWeapon;
                break;
            case ScrollType.discount:
                subStoreType = SubStoreType.Discount;
                break;
            default:
                break;
        }
        return subStoreType;
    }

    private void AddItems(List<int[]> goodsList)
    {
        for (int i = 0; i < goodsList.Count; ++i)
        {
            var purchaseItem = DAO<PurchaseItem>.GetById(goodsList[i][0]);
            // An item is shown when limit is 0 (no limit) or when the bought count in element 1 is
            // below the limit. For example, limit 3 with 2 bought is shown, while limit 3 with 3
            // bought is hidden.
            if (purchaseItem.limit > goodsList[i][1] || purchaseItem.limit == 0)
            {
                GameObject itemObj = (GameObject)Instantiate(itemPrefab);
                itemObj.transform.SetParent(content, false);

                WidgetBase widget = itemObj.GetComponent<WidgetBase>();
                // Tiles receive the goods id and the bought count; StoreSubWeapon reads these as
                // options[0] and options[1].
                widget.Init(goodsList[i][0], goodsList[i][1]);

                KeyValuePair<int, WidgetBase> item = new KeyValuePair<int, WidgetBase>(goodsList[i][0], widget);
                _scrollItems.Add(item);
            }
            else
            {
                //该道具的购买次数已经满了，不添加
            }

        }

        // Width for a single row is padding.left plus one cell and gap per tile. For example, four
        // tiles give 10 + 4*(200+20) = 890, and zero tiles leave just the padding.
        float width = (contentGrid.padding.left + (contentGrid.cellSize.x + contentGrid.spacing.x) * _scrollItems.Count);
        content.sizeDelta = new Vector2(width, content.sizeDelta.y);
    }

    private void AddDiscountItems(List<int[]> goodsList)
    {
        for (int i = 0; i < goodsList.Count; ++i)
        {
            var purchaseItem = DAO<PurchaseItem>.GetById(goodsList[i][0]);
            // An item needs a nonzero discount and a bought count below its limit. Because a limit
            // of 0 fails the second test, only discounted goods that have a purchase limit are
            // listed here.
            if (purchaseItem.discount != 0 && purchaseItem.limit > goodsList[i][1])
            {
                GameObject itemObj = (GameObject)Instantiate(itemPrefab);
                itemObj.transform.SetParent(content, false);

                WidgetBase widget = itemObj.GetComponent<WidgetBase>();
                widget.Init(goodsList[i][0], goodsList[i][1]);

                KeyValuePair<int, WidgetBase> item = new KeyValuePair<int, WidgetBase>(goodsList[i][0], widget);
                _scrollItems.Add(item);
            }
            else
            {
                //该道具的购买次数已经满了，不添加
            }

        }

        float width = (contentGrid.padding.left + (contentGrid.cellSize.x + contentGrid.spacing.x) * _scrollItems.Count);
        content.sizeDelta = new Vector2(width, content.sizeDelta.y);
    }


    private void RemoveItem(int goodsId)
    {
        // Only the first match found from the end is removed. The width is recomputed afterwards
        // whether or not a tile was found.
        for (int i = _scrollItems.Count - 1; i >= 0; --i)
        {
            if (_scrollItems[i].Key == goodsId)
            {
                Destroy(_scrollItems[i].Value.gameObject);
                _scrollItems.RemoveAt(i);
                break;
            }
        }
        float width = (contentGrid.padding.left + (contentGrid.cellSize.x + contentGrid.spacing.x) * _scrollItems.Count);
        content.sizeDelta = new Vector2(width, content.sizeDelta.y);

    }

    public void RefreshUI()
    {
    }
    public void RefreshWeaponTableView()
    {
    }
    #endregion

    #region Event

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, OnItemSoldOut);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, OnItemSoldOut);
    }

    private object[] OnItemSoldOut(bool hasCallback, object[] options)
    {
        // options[0] must be a boxed int goods id, which is how StoreSubWeapon sends it with the
        // sold-out event.
        int goodsId = (int)options[0];
        RemoveItem(goodsId);

        return null;
    }

    #endregion
}
