/*
 * The selection page for level-up consumables. Init stores the target lansquenet id. RefreshData
 * spawns a ConsumeItemSelect for each consumable whose sub_type is 6, and RefreshUI shows the
 * counts, exp and cost. Each UI_CIS_ItemSelected updates the id-to-count map, broadcasts whether
 * the cap is reached, and redraws. Confirming and going back both send the map as
 * UI_LLSIP_SelectedItemsData and return to the previous page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LansquenetLvUpSelectItemPage : PageBase
{
	public GameObject selectConsumeItemPrefab;

	public RectTransform content;

	public UnityEngine.UI.GridLayoutGroup contentGrid;

	public Label selectItemNum;

	public Label upgradeCost;

	public Label expGot;

	public Label expRequired;

	/// <summary>
	/// The cap counts distinct item ids, not total units.
	/// </summary>
	private const int _maxCanBeSelected = 6;

	private int _idUpgrade;

	private LansquenetRoleInfo _lansInfo;

	private Dictionary<int, ConsumeItemSelect> _itemDict = new Dictionary<int, ConsumeItemSelect>();

	private Dictionary<int, int> _itemSelectCountDict = new Dictionary<int, int>();

	private Dictionary<int, int> _itemExpCfgDict = new Dictionary<int, int>();

	private void Start()
	{
		AttachEvent();
	}

	private void OnDestroy()
	{
		DetachEvent();
	}

	public override void Init(params object[] options)
	{
		_idUpgrade = (int)options[0];

		RefreshData();

		RefreshUI();
	}

	public void SureBtnClicked()
	{
		EventDispatcher.SendEvent(UIEventKeyDef.UI_LLSIP_SelectedItemsData, _itemSelectCountDict);
		PageManager.Instance.Back();
	}

	public void BackBtnClicked()
	{
		// Back submits the current selection just as confirm does.
		SureBtnClicked();
	}

	private void RefreshData()
	{
		_lansInfo = StorageManager.Instance.GetLansquenetData(_idUpgrade);

		foreach (var kv in StorageManager.Instance.consumableDict)
		{
			if (kv.Value.propCfg.sub_type == 6)
			{
				GameObject go = GameObject.Instantiate(selectConsumeItemPrefab);
				ConsumeItemSelect cis = go.GetComponent<ConsumeItemSelect>();
				cis.Init(kv.Key);
				go.transform.SetParent(content, false);

				_itemDict.Add(kv.Key, cis);
			}
		}
	}

	private void RefreshUI()
	{
		int expOfItems = this.GetExpOfItems();
		// The cost is half the exp, using integer division: 25 exp costs 12.
		int upgradeCostNum = expOfItems / 2;


		selectItemNum.Text = string.Format("({0}/{1})", _itemSelectCountDict.Count, _maxCanBeSelected);
		upgradeCost.Text = upgradeCostNum + string.Empty;
		expGot.Text = expOfItems + string.Empty;
		// Shows the exp still needed, TotalExp minus Exp.
		expRequired.Text = _lansInfo.TotalExp - _lansInfo.Exp + string.Empty;

		// The grid places three items per column, so 7 items give ceil(7/3) = 3 columns times cell
		// width plus spacing.
		float ww = Mathf.Ceil(_itemDict.Count / 3f) * (contentGrid.cellSize.x + contentGrid.spacing.x);
		content.sizeDelta = new Vector2(ww, content.rect.height);
	}

	/// <summary>
	/// Each item's exp is cached in _itemExpCfgDict on first lookup. For example, 2 of an item
	/// worth 50 plus 1 worth 100 gives 200.
	/// </summary>
	private int GetExpOfItems()
	{
		int result = 0;

		foreach (var kv in _itemSelectCountDict)
        {
			if (_itemExpCfgDict.ContainsKey(kv.Key))
			{
				result += _itemExpCfgDict[kv.Key] * kv.Value;
			}
			else
			{
				_itemExpCfgDict.Add(kv.Key, StorageManager.Instance.GetProps(kv.Key).exp);

				result += _itemExpCfgDict[kv.Key] * kv.Value;
			}
		}

		return result;
	}

	private void AttachEvent()
	{
		EventDispatcher.RegEvent(UIEventKeyDef.UI_CIS_ItemSelected, OnItemSelected);
	}

	private void DetachEvent()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_CIS_ItemSelected, OnItemSelected);
	}

	private object[] OnItemSelected(bool hasCallback, object[] options)
	{
		int id = (int)options[0];
		int selectNum = (int)options[1];
		// A count of zero removes the entry, so the map's Count stays the number of distinct items
		// selected.
		if (selectNum > 0)
		{
			if (_itemSelectCountDict.ContainsKey(id))
			{
				_itemSelectCountDict[id] = selectNum;
			}
			else
			{
				_itemSelectCountDict.Add(id, selectNum);
			}
		}
		else
		{
			if (_itemSelectCountDict.ContainsKey(id))
			{
				_itemSelectCountDict.Remove(id);
			}
		}

		// This sends true only while exactly 6 distinct items are selected; tiles then refuse new
		// selections.
		EventDispatcher.SendEvent(UIEventKeyDef.UI_LLSIP_MaxItemSelected, _itemSelectCountDict.Count == _maxCanBeSelected);
		RefreshUI();
		return null;
	}
}
