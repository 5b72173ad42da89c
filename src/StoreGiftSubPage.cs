/*
 * Shows the mall's gift goods as a grid of StoreGiftItem tiles. Init only marks the page dirty.
 * The next LateUpdate then destroys the old tiles and requests the Mall/Gift goods list from
 * StoreManager; when the reply arrives, it builds one tile per entry and resizes the content. The
 * same fetch repeats about every 60 seconds while the page is enabled, and a sold-out event
 * removes the tile with the matching goods id.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商城-礼包。
/// </summary>
public class StoreGiftSubPage : WidgetBase
{
    #region Inspector

    public ScrollRect scrollRect;
    public RectTransform content;
    public GridLayoutGroup contentGrid;
    public GameObject itemPrefab;

    #endregion

    /// <summary>
    /// Each tile is paired with its goods id so that RemoveItem can find it. AddItems fills this
    /// list and ClearItems empties it.
    /// </summary>
    private List<KeyValuePair<int, StoreGiftItem>> _giftItems = new List<KeyValuePair<int, StoreGiftItem>>();

    private float _elapse;
    // 自动更新的时长。
    private float _autoRefreshDuration = 60;

    #region MonoBehaviour Functions

    void OnEnable()
    {
        AttachEvent();

        // 若 content 不为 null，说明已经被 Init 过，这里重置 scrollView 的位置。
        if (content != null)
        {
            // Stopping inertia first keeps a fling that is still moving from shifting the content
            // again after it is snapped back to the start.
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
            _isDirty = false;

            // 若 _dirty 状态为 true，则刷新数据和界面。
            RefreshData();
            RefreshUI();
        }

        AutoRefresh();
    }

    #endregion

    public override void Init(params object[] options)
    {
        // 设 _isDirty 为 true，在 LateUpdate 中做数据和界面刷新。
        _isDirty = true;
    }

    private void RefreshData()
    {
        ClearItems();

        // The old tiles are destroyed before the request is sent, so the grid stays empty until
        // the callback runs AddItems.
        StoreManager.Instance.ReqShopGoodsList(StoreType.Mall, SubStoreType.Gift, (goodsList) =>
        {
            AddItems(goodsList);
        }, (ec, em) =>
        {
        });
    }

    private void RefreshUI()
    {

    }

    private void AddItems(List<int[]> goodsList)
    {
        for (int i = 0; i < goodsList.Count; ++i)
        {
            GameObject itemObj = (GameObject)Instantiate(itemPrefab);
            itemObj.transform.SetParent(content, false);

            StoreGiftItem giftItem = itemObj.GetComponent<StoreGiftItem>();
            // Index 0 of each entry is the goods id used as the key, and both values are passed to
            // the tile.
            giftItem.Init(goodsList[i][0], goodsList[i][1]);
            Debug.Log("Gift ID = "+goodsList[i][0]);

            KeyValuePair<int, StoreGiftItem> item = new KeyValuePair<int, StoreGiftItem>(goodsList[i][0], giftItem);
            _giftItems.Add(item);
        }


        // The width assumes two rows. Columns = (count+1)/2 with integer division, so 5 tiles give
        // 3 columns and a width of padding.left + 3*(cellSize.x+spacing.x).
        float width = (contentGrid.padding.left + (contentGrid.cellSize.x + contentGrid.spacing.x) *((_giftItems.Count+1)/2));
        content.sizeDelta = new Vector2(width, content.sizeDelta.y);
    }

    private void RemoveItem(int goodsId)
    {
        for (int i = _giftItems.Count - 1; i >= 0; --i)
        {
            if (_giftItems[i].Key == goodsId)
            {
                Destroy(_giftItems[i].Value.gameObject);
                _giftItems.RemoveAt(i);
                break;
            }
        }
    }

    private void ClearItems()
    {
        for (int i = _giftItems.Count - 1; i >= 0; --i)
        {
            Destroy(_giftItems[i].Value.gameObject);
        }

        _giftItems.Clear();
    }

    /// <summary>
    /// 自动刷新数据。
    /// </summary>
    private void AutoRefresh()
    {
        _elapse += Time.deltaTime;
        // This fires once _elapse passes the duration, then restarts the count. LateUpdate runs
        // only while the page is enabled, so a hidden page does not poll.
        if (_elapse > _autoRefreshDuration)
        {
            _elapse = 0;
            RefreshData();
            RefreshUI();
        }
    }

    #region Event

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, OnGiftItemSoldOut);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, OnGiftItemSoldOut);
    }

    private object[] OnGiftItemSoldOut(bool hasCallback, object[] options)
    {
        // options[0] must be a boxed int goods id, which is how StoreSubWeapon sends it.
        // RemoveItem ignores ids that have no tile.
        int goodsId = (int)options[0];
        RemoveItem(goodsId);

        return null;
    }

    #endregion
}
