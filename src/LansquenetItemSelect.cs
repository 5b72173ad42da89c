/*
 * A selectable lansquenet card for the star-up selection. Init loads the role info by id from
 * StorageManager's dictionary. RefreshUI shows power, name, level, stars and portrait. Clicks
 * toggle the selection and broadcast UI_LIS_LansSelected with the id and the new state. A
 * UI_LSSIP_MaxLansSelected flag blocks new selections once the cap is hit, but deselecting stays
 * allowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class LansquenetItemSelect : WidgetBase
{
	public Image icon;

	public Image typeSign;

	public Label fightingLabel;

	public Label name;

	public Label level;

	public StarLvWidget starLvWidget;

	public Sprite[] typeSprites;

	public Image selectSign;

	public Text slotTypeLabel;

	private bool _isSelected;

	private int _id;

	private LansquenetRoleInfo _lansInfo;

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
		if (_isMaxItemSelected
		    && !_isSelected)
		{
			HudManager.Instance.PopSimpleAlertView("Most Lans You Selected");
			return;
		}

		_isSelected = !_isSelected;

		EventDispatcher.SendEvent(UIEventKeyDef.UI_LIS_LansSelected, _id, _isSelected);

		RefreshUI();
	}

	private void RefreshData()
	{
		// TryGetValue leaves _lansInfo null for an unknown id, and RefreshUI then returns without
		// drawing.
		StorageManager.Instance.lansquenetDict.TryGetValue(_id, out _lansInfo);
	}

	private void RefreshUI()
	{
		if (_lansInfo == null)
		{
			return;
		}

		// Battle power is rounded up, e.g. 1234.2 shows as 1235.
		fightingLabel.Text = Ixvovik.Localization.Instance.GetText("info017") + " " + Mathf.CeilToInt(_lansInfo.roleAttr.battlePower) + string.Empty;
		name.Key = _lansInfo.GetName();
		level.Text = Ixvovik.Localization.Instance.GetText("info004") + " " + _lansInfo.srvData.lv;
		selectSign.gameObject.SetActive(_isSelected);
		starLvWidget.SetShowLv(_lansInfo.srvData.star);
		icon.overrideSprite = Ixvovik.ResUtil.GetLansLargeById(_lansInfo.lansProps.id);
		// The slot type label is always hidden on this card.
		slotTypeLabel.gameObject.SetActive(false);
        selectSign.gameObject.SetActive(_isSelected);
	}

	private void AttachEvent()
	{
		EventDispatcher.RegEvent(UIEventKeyDef.UI_LSSIP_MaxLansSelected, OnMaxItemSelected);
	}

	private void DetachEvent()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_LSSIP_MaxLansSelected, OnMaxItemSelected);
	}

	private object[] OnMaxItemSelected(bool hasCallback, object[] options)
	{
		// options[0] must be a boxed bool.
		_isMaxItemSelected = (bool)options[0];

		return null;
	}
}
