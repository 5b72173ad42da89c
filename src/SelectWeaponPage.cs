/*
 * Lets the player pick a replacement weapon for one slot of the player role or of a lansquenet,
 * then equip it. Init takes who (0 for the player, otherwise a 1-based slot index), the slot type
 * and the weapon type to list, works out the currently equipped weapon and fills the list widget.
 * List picks arrive as UI_SWP_WeaponSelected events that set _isSelected and _selectedId and
 * redraw both name/power pairs; compare and replace buttons show only while something is selected.
 * Replace asks StorageManager to equip the chosen id and goes back on success.
 */
using Ixvovik;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectWeaponPage : PageBase
{
	public Button compareBtn;

	public Button replaceBtn;

	public Label equipedName;

	public Label selectedName;

	public Text equipedPower;

	public Text selectedPower;

	public WeaponListWidget weaponListWidget;

	private GameObject[] objWeapon;

	public Button sniperTypeButton;

	public Button changeWeaponButton;

	/// <summary>
	/// -1 until Init; 0 means the player role, positive values index the role's slots from 1.
	/// </summary>
	private int _who = -1;

	private WeaponPosType _weaponPosType = WeaponPosType.Primary;

	private int _selectedId;

	private bool _isSelected;

	private WeaponData _equipedWeaponData;

	private WeaponData _selectedWeaponData;

	private UIWeaponType _showWeaponType;

	/// <summary>
	/// True when choosing for a lansquenet; handed to the list widget in Init.
	/// </summary>
	private bool _isLansSelectWeapon;

	private void Start()
	{
		// Subscribed in Start rather than Init and removed in OnDestroy, so the handler lives as
		// long as the object.
		this.AttachEvent();
	}

	private void OnDestroy()
	{
		this.DetachEvent();
	}

	public override void Init(params object[] options)
	{
		// Expects three options, all boxed ints: who, slot type and weapon type; a missing or
		// differently typed entry throws.
		this._who = (int)options[0];
		this._weaponPosType = (WeaponPosType)((int)options[1]);
		this._showWeaponType = (UIWeaponType)((int)options[2]);
		// RefreshData runs before the list Init because for lansquenets it replaces
		// _showWeaponType and sets _isLansSelectWeapon.
		this.RefreshData();
		this.weaponListWidget.Init(new object[]
		{
			this._showWeaponType,
			this._isLansSelectWeapon
		});
		this.RefreshUI();
	}

	public void CompareBtnClicked()
	{
		// Does nothing until a weapon is selected.
		bool flag = !this._isSelected;
		if (!flag)
		{
			PageManager.Instance.PopPage("WeaponComparePopPage", new object[]
			{
				this._who,
				this._weaponPosType,
				this._selectedId
			});
		}
	}

	public void ReplaceBtnClicked()
	{
		// On success: alert, go back, then send the tutorial equip event; any error code gives the
		// same alert.
		StorageManager.Instance.ReqEquipWeaponChange(this._who, this._weaponPosType, this._selectedId, delegate
		{
			HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float003"), false);
			PageManager.Instance.Back();
			bool flag = GameRoot.netStatVersion == 1;
			if (flag)
			{
				EventDispatcher.SendEvent(TutorialWeaponSelect.EventType.Tutorial_Click_EquipWeaponButton.ToString(), new object[0]);
			}
			else
			{
				EventDispatcher.SendEvent(TutorialWeaponSelect.EventType.Tutorial_Click_EquipWeaponButton.ToString(), new object[0]);
			}
		}, delegate(int ec, string em)
		{
			HudManager.Instance.PopSimpleAlertView("WeaponTypeError", false);
		});
	}

	public GameObject GetFirstSniper4Tutorial()
	{
		return this.weaponListWidget.GetFirstWeapon();
	}

	private void AttachEvent()
	{
		EventDispatcher.RegEvent(UIEventKeyDef.UI_SWP_WeaponSelected, new EventDispatcher.OnEvent(this.OnWeaponSelected));
	}

	private void DetachEvent()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SWP_WeaponSelected, new EventDispatcher.OnEvent(this.OnWeaponSelected));
	}

	private object[] OnWeaponSelected(bool hasCallback, object[] options)
	{
		// options[0] is the bool selected flag and options[1] the int weapon id; deselecting
		// clears the data but keeps the last id.
		this._isSelected = (bool)options[0];
		this._selectedId = (int)options[1];
		bool isSelected = this._isSelected;
		if (isSelected)
		{
			this._selectedWeaponData = StorageManager.Instance.GetWeaponData(this._selectedId);
		}
		else
		{
			this._selectedWeaponData = null;
		}
		this.RefreshUI();
		return null;
	}

	private void RefreshData()
	{
		bool flag = this._who == 0;
		if (flag)
		{
			// For the player, the requested slot is shown only when either widget index is 1;
			// otherwise the Secondary weapon is shown.
			bool flag2 = TeamWeaponWidget.index == 1 || WeaponReplaceWidget.index == 1;
			if (flag2)
			{
				this._equipedWeaponData = UserRoleManager.Instance.GetUserRoleWeapon(this._weaponPosType);
			}
			else
			{
				this._equipedWeaponData = UserRoleManager.Instance.GetUserRoleWeapon(WeaponPosType.Secondary);
			}
			this._isLansSelectWeapon = false;
		}
		else
		{
			int num = 0;
			bool flag3 = this._who != 0;
			if (flag3)
			{
				num = this._who;
			}
			// Slot who - 1 is read, e.g. who 2 reads slots[1]; the lansquenet's own weapon type
			// then replaces the requested one.
			int num2 = UserRoleManager.Instance.userRoleInfo.srvData.slots[num - 1];
			LansquenetRoleInfo lansquenetData = StorageManager.Instance.GetLansquenetData(num2);
			bool flag4 = lansquenetData != null;
			if (flag4)
			{
				this._equipedWeaponData = lansquenetData.GetWeapon();
				this._showWeaponType = (UIWeaponType)lansquenetData.GetWeaponType();
			}
			else
			{
				// With no lansquenet data, RefreshUI shows the "arm004" key and power 0.
				this._equipedWeaponData = null;
			}
			this._isLansSelectWeapon = true;
		}
	}

	private void RefreshUI()
	{
		bool isSelected = this._isSelected;
		if (isSelected)
		{
			this.compareBtn.gameObject.SetActive(true);
			this.replaceBtn.gameObject.SetActive(true);
		}
		else
		{
			this.compareBtn.gameObject.SetActive(false);
			this.replaceBtn.gameObject.SetActive(false);
		}
		bool flag = this._equipedWeaponData != null;
		if (flag)
		{
			this.equipedName.Key = this._equipedWeaponData.name;
			// The power value becomes text by concatenating it with an empty string.
			this.equipedPower.text = this._equipedWeaponData.power.Value + string.Empty;
		}
		else
		{
			this.equipedName.Key = "arm004";
			this.equipedPower.text = "0";
		}
		bool flag2 = this._selectedWeaponData != null;
		if (flag2)
		{
			this.selectedName.Key = this._selectedWeaponData.name;
			this.selectedPower.text = this._selectedWeaponData.power.Value + string.Empty;
		}
		else
		{
			this.selectedName.Key = "arm004";
			this.selectedPower.text = "0";
		}
	}

	public void HideHeavyWeapon()
	{
		Debug.Log(this.objWeapon.Length);
		// Shows the parents of entries whose sprite name matches the compared name and hides the
		// rest; HideWeapon below does the reverse.
		for (int i = 0; i < this.objWeapon.Length; i++)
		{
			bool flag = this.objWeapon[i].GetComponent<Image>().sprite.name != "physical Attribute";
			if (flag)
			{
				this.objWeapon[i].transform.parent.gameObject.SetActive(false);
			}
			else
			{
				this.objWeapon[i].transform.parent.gameObject.SetActive(true);
			}
		}
	}

	public void HideWeapon()
	{
		for (int i = 0; i < this.objWeapon.Length; i++)
		{
			bool flag = this.objWeapon[i].GetComponent<Image>().sprite.name == "physical Attribute";
			if (flag)
			{
				this.objWeapon[i].transform.parent.gameObject.SetActive(false);
			}
			else
			{
				this.objWeapon[i].transform.parent.gameObject.SetActive(true);
			}
		}
	}
}
