/*
 * A selectable avatar entry. Init takes an avatar id, loads its props, ownership state and large
 * sprite, then draws the icon, the name key, the state tip, the colour background and the
 * selection sign. A click toggles the selection and broadcasts UI_AIS_AvatarSelected with the id
 * and the new flag. Every instance listens to that event, so switching one on switches the others
 * off.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class AvatarItemSelect : WidgetBase
{
	#region Interface
	public Image icon;
	public Label name;
	public Label equipTip;
	public Image selectSign;
	public PropColorBgWidget colorBg;
	#endregion

	private int _avatarId;
	private Props _props;
	private AvatarState _avatarState;

	private Sprite _avatarSprite;
	private bool _isSelected;

	#region MonoBehaviour
	private void Start()
	{
		AttachEvent();
	}

	private void OnDestroy()
	{
		DetachEvent();
	}
	#endregion

	public override void Init(params object[] options)
	{
		// options[0] must be a boxed int, or the cast throws; the other fields are filled before
		// the first draw.
		_avatarId = (int)options[0];
		RefreshData();
		RefreshUI();
	}

	public void ItemClicked()
	{
		// Toggles before sending so listeners get the new state; this item's own handler gets the
		// event too but ignores it because the id matches.
		_isSelected = !_isSelected;
		EventDispatcher.SendEvent(UIEventKeyDef.UI_AIS_AvatarSelected, new object[] {_avatarId, _isSelected});
		RefreshUI();
	}

	private void RefreshData()
	{
		_props = StorageManager.Instance.GetProps(_avatarId);
		_avatarState = StorageManager.Instance.GetStateByAvatarId(_avatarId);
		_avatarSprite = ResUtil.GetAvatarLargeById(_avatarId);
	}

	private void RefreshUI()
	{
		icon.overrideSprite = _avatarSprite;
		name.Key = _props.name;
		equipTip.Key = GetStateKey(_avatarState);
		colorBg.SetColor((PropColor)_props.color);
		selectSign.gameObject.SetActive(_isSelected);
	}

	/// <summary>
	/// Any state other than the three listed gives an empty key.
	/// </summary>
	private string GetStateKey(AvatarState state)
	{
		string key = string.Empty;
		switch (state)
		{
			case AvatarState.NotOwn:
				key = "p019";
				break;
			case AvatarState.Own:
				key = "p018";
				break;
			case AvatarState.InUse:
				key = "p017";
				break;
			default:
				break;
		}
		return key;
	}

	private void AttachEvent()
	{
		EventDispatcher.RegEvent(UIEventKeyDef.UI_AIS_AvatarSelected, OnAvatarSelected);
	}

	private void DetachEvent()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_AIS_AvatarSelected, OnAvatarSelected);
	}

	private object[] OnAvatarSelected(bool hasCallback, object[] options)
	{
		int avatarId = (int)options[0];
		bool isOn = (bool)options[1];
		// Only another avatar being switched on clears this one; an off event from elsewhere
		// leaves it as it is.
		if (_avatarId != avatarId && isOn)
		{
			_isSelected = false;
			RefreshUI();
		}

		return null;
	}
}
