/*
 * Lists the mall's box goods as a horizontally scrolling grid of StoreBoxItem cards. Init only
 * marks the page dirty; the next LateUpdate clears the cards, requests the goods list from
 * StoreManager and builds one card per entry when the reply arrives. While the page is active the
 * list is also re-requested every 60 seconds, and a sold-out event removes the matching card.
 * _giftItems keeps each card with its goods id so cards can be found and destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;

public class StoreBoxSubPage : WidgetBase
{
	public ScrollRect scrollRect;
	public RectTransform content;
	public GridLayoutGroup contentGrid;
	public GameObject itemPrefab;

	private List<KeyValuePair<int, StoreBoxItem>> _giftItems = new List<KeyValuePair<int, StoreBoxItem>>();
	private float _autoRefreshDuration = 60f;
	private float _elapse;

    /// <summary>
    /// Enabling resets the scroll to its start and re-attaches the sold-out listener; disabling
    /// detaches it again.
    /// </summary>
    void OnEnable()
    {
        AttachEvent();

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
        // Deferring the reload to LateUpdate makes repeated Init calls within one frame cost a
        // single request.
        if (_isDirty)
        {
            Log.D("LateUpdate >> isDirty");
            _isDirty = false;
            RefreshData();
            RefreshUI();
        }

		AutoRefresh();
    }

    public override void Init(params object[] options)
    {
        _isDirty = true;
    }

    private void RefreshData()
    {
		// Old cards are destroyed before the request goes out, so the grid stays empty until the
		// reply arrives.
		ClearItems();

        StoreManager.Instance.ReqShopGoodsList(StoreType.Mall, SubStoreType.Box,

            delegate (List<int[]> goodsList)
            {
                AddItems(goodsList);
            },

            delegate (int ec, string em)
            {

            });
    }

    private void RefreshUI()
    {
        
    }

	private void AddItems(List<int[]> goodsList)
	{
		for (int i = 0; i < goodsList.Count; i++)
		{
			GameObject itemObj = GameObject.Instantiate(this.itemPrefab);
			itemObj.transform.SetParent(this.content, false);
			StoreBoxItem item = itemObj.GetComponent<StoreBoxItem>();
			// Each entry is an int pair: [0] the goods id, [1] the bought count.
			item.Init(goodsList[i][0], goodsList[i][1]);

            Debug.Log("Gift ID = " + goodsList[i][0]);

            _giftItems.Add(new KeyValuePair<int, StoreBoxItem>(goodsList[i][0], item));
		}

		// The width treats cards as filling columns of two and uses the total card count: 5 cards
		// give (5 + 1) / 2 = 3 columns, so the width is padding.left plus three cell widths with
		// their spacing.
		float cellWidth = this.contentGrid.padding.left + (this.contentGrid.cellSize.x + this.contentGrid.spacing.x) * ((this._giftItems.Count + 1) / 2);
		this.content.sizeDelta = new Vector2(cellWidth, this.content.sizeDelta.y);
	}

	private void RemoveItem(int goodsId)
	{
		// Only the first match found from the end is removed.
		for (int i = this._giftItems.Count - 1; i >= 0; i--)
		{
            if (this._giftItems[i].Key == goodsId)
			{
                GameObject.Destroy(this._giftItems[i].Value.gameObject);
				this._giftItems.RemoveAt(i);
				break;
			}
		}
	}

	private void ClearItems()
	{
		for (int i = this._giftItems.Count - 1; i >= 0; i--)
		{
            GameObject.Destroy(this._giftItems[i].Value.gameObject);
		}

		this._giftItems.Clear();
	}

	private void AutoRefresh()
	{
		// _elapse accumulates frame time. Once it passes 60 seconds it resets to 0 and a full
		// reload runs.
		this._elapse += Time.deltaTime;

		if (this._elapse > this._autoRefreshDuration)
		{
			this._elapse = 0f;
            RefreshData();
            RefreshUI();
		}
	}

    private void AttachEvent()
    {
		EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, OnGiftItemSoldOut);
    }

    private void DetachEvent()
    {
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_StoreItemSoldOut, OnGiftItemSoldOut);
    }

	private object[] OnGiftItemSoldOut(bool hasCallback, params object[] options)
	{
		int goodId = (int)options[0];

		RemoveItem(goodId);

		return null;
	}
}
