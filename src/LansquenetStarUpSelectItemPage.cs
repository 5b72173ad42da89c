using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picker of spare mercenaries to feed a mercenary star-up: unused copies of the same mercenary
/// at the star its LansquenetStarUpgrade row asks for, up to need_mat_num of them.
/// </summary>
public class LansquenetStarUpSelectItemPage : PageBase
{
	public GameObject lansItemSelectPrefab;
	public RectTransform content;
	public GridLayoutGroup contentGrid;
	public Label selectItemNum;

	private int _idUpgrade;
	private int _maxSelect;
	private List<int> _selectIds = new List<int>();

	void Start()
	{
		EventDispatcher.RegEvent(UIEventKeyDef.UI_LIS_LansSelected, OnLansSelected);
	}

	void OnDestroy()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_LIS_LansSelected, OnLansSelected);
	}

	/// <summary>
	/// options[0] is the id of the mercenary being upgraded.
	/// </summary>
	public override void Init(params object[] options)
	{
		_idUpgrade = (int)options[0];
		LansquenetRoleInfo info = StorageManager.Instance.GetLansquenetData(_idUpgrade);
		_maxSelect = info.lansStarUpgrade.need_mat_num;
		int count = 0;
		foreach (LansquenetRoleInfo same in StorageManager.Instance.GetLansquenetDataWithLansqId(info.srvData.lansq_id, info.lansStarUpgrade.need_mat_star, false))
		{
			if (same.srvData.id == _idUpgrade)
			{
				continue;
			}
			GameObject node = Instantiate(lansItemSelectPrefab) as GameObject;
			node.GetComponent<LansquenetItemSelect>().Init(same.srvData.id);
			node.transform.SetParent(content, false);
			count++;
		}
		// Two tiles a column, so the content widens by one cell per two tiles.
		content.sizeDelta = new Vector2(Mathf.Ceil(count / 2f) * (contentGrid.cellSize.x + contentGrid.spacing.x), content.rect.height);
		RefreshUI();
	}

	public void SureBtnClicked()
	{
		EventDispatcher.SendEvent(UIEventKeyDef.UI_LSSIP_SelectedLansData, new List<int>(_selectIds));
		PageManager.Instance.Back();
	}

	public void BackBtnClicked()
	{
		SureBtnClicked();
	}

	private void RefreshUI()
	{
		selectItemNum.Text = string.Format("({0}/{1})", _selectIds.Count, _maxSelect);
	}

	private object[] OnLansSelected(bool hasCallback, object[] options)
	{
		int id = (int)options[0];
		if ((bool)options[1])
		{
			if (!_selectIds.Contains(id))
			{
				_selectIds.Add(id);
			}
		}
		else
		{
			_selectIds.Remove(id);
		}
		EventDispatcher.SendEvent(UIEventKeyDef.UI_LSSIP_MaxLansSelected, _selectIds.Count >= _maxSelect);
		RefreshUI();
		return null;
	}
}
