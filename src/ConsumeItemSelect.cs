/*
 * A selectable consumable-item tile. Init loads the item's PropInfo by id from storage. Clicking
 * the tile raises the chosen count up to the owned count, and the minus button lowers it. Every
 * change is broadcast as UI_CIS_ItemSelected with the id and the new count. A
 * UI_LLSIP_MaxItemSelected flag from the selection page stops tiles that are not yet selected from
 * joining once the cap is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsumeItemSelect : WidgetBase
{
	public Image triangle;

	public Image iconBg;

	public Image icon;

	public Label name;

	public Label num;

	public Image selectedIcon;

	public Button minusBtn;

	private int _id;

	private PropInfo _propInfo;

	private int _selectCount;

	private bool _isSelected;

	/// <summary>
	/// Set by OnMaxItemSelected. It blocks only tiles that aren't selected yet, so a tile that is
	/// already selected can still add to its count.
	/// </summary>
	private bool _isMaxItemSelected;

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
		_id = (int)options[0];
		RefreshData();
		RefreshUI();
	}

	public void ItemClicked()
	{
		if (_propInfo.count == 0)
			return;

		if (!_isSelected
		    && _isMaxItemSelected)
		{
			HudManager.Instance.PopSimpleAlertView("Max Items You Selected");
			return;
		}

		// The count is clamped to the owned count. For example, when 3 are owned a fourth click
		// leaves it at 3, but the event is still sent.
		if (_selectCount < _propInfo.count)
		{
			_selectCount++;
		}

		// The first selection needs a full RefreshUI to show the selected icon and the minus
		// button; later clicks only rewrite the count text.
		if (!_isSelected)
		{
			_isSelected = true;
			RefreshUI();
		}
		else
		{
			RefreshSelectNum();
		}

		EventDispatcher.SendEvent(UIEventKeyDef.UI_CIS_ItemSelected, _id, _selectCount);
	}

	public void MinusBtnClicked()
	{
		if (_selectCount == 0)
			return;

		_selectCount--;

		// Reaching zero deselects the tile and hides the selected icon and minus button. Listeners
		// get a count of 0, which the selection page treats as removal.
		if (_selectCount == 0)
		{
			_isSelected = false;
			RefreshUI();
		}
		else
		{
			RefreshSelectNum();
		}

		EventDispatcher.SendEvent(UIEventKeyDef.UI_CIS_ItemSelected, _id, _selectCount);
	}

	private void RefreshData()
	{
		_propInfo = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, _id);
	}

	private void RefreshUI()
	{
		// The lookup in RefreshData can return null; in that case nothing is drawn.
		if (_propInfo != null)
		{
			var color = Ixvovik.ResUtil.GetColorByPropColor(_propInfo.propCfg.color);
			iconBg.color = color;
			icon.overrideSprite = Ixvovik.ResUtil.GetPropIconByIconName(_propInfo.propCfg.icon);
			name.Key = _propInfo.propCfg.name;
			name.OriginalText.color = color;
			RefreshSelectNum();

			selectedIcon.gameObject.SetActive(_isSelected);
			minusBtn.gameObject.SetActive(_isSelected);
		}
	}

	/// <summary>
	/// A selected tile shows selected over owned, e.g. "2/5". An unselected tile shows only the
	/// owned count.
	/// </summary>
	private void RefreshSelectNum()
	{
		if (_isSelected)
		{
			num.Text = Ixvovik.Localization.Instance.GetText("p010") + "  <color=#09AB11>" + _selectCount + "/" + _propInfo.count + "</color>";
		}
		else
		{
			num.Text = Ixvovik.Localization.Instance.GetText("p010") + "  <color=#09AB11>" + _propInfo.count + "</color>";
		}
	}

	private void AttachEvent()
	{
		EventDispatcher.RegEvent(UIEventKeyDef.UI_LLSIP_MaxItemSelected, OnMaxItemSelected);
	}

	private void DetachEvent()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_LLSIP_MaxItemSelected, OnMaxItemSelected);
	}

	private object[] OnMaxItemSelected(bool hasCallback, object[] options)
	{
		// options[0] must be a boxed bool.
		_isMaxItemSelected = (bool)options[0];
		return null;
	}
}
