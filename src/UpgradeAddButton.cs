/*
 * Drives one material slot of an upgrade screen. It holds the chosen item (weapon, card or
 * lansquenet) and its count, shows the item's icon and count, and reports the experience and
 * request values that the owning widget sums. Callers run Init first, then Refresh with an item or
 * null. Refresh loads the item's record through InitCfg, and GetProps, GetExp and GetSendID read
 * that record. The selection list is shared by reference with the widget.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;
using System.Collections.Generic;

public class UpgradeAddButton : MonoBehaviour
{

	public Image _iconImg;
	public RectTransform _iconRt;
	public Text _conutTxt;
	public Image _countTxtBg;
	public Sprite _iconNormal;
	public Button _delBtn;
	public int _srcId;

	private UpgradeItemData _itemData;
	/// <summary>
	/// Record loaded by InitCfg for the current item: a WeaponData, PropInfo or LansquenetRoleInfo
	/// depending on the item type; GetProps casts it back the same way.
	/// </summary>
	private object _data;

	private bool _isSUpgrade = false;
	private int _idUpgrade;

	/// <summary>
	/// Replaced by SaveSelectdeWeapon with the widget's own list, so removals in OnDelClick show up
	/// in the widget and in the star-up picker.
	/// </summary>
	private List<int> _SelectWeapon = new List<int> ();

	private UpgradeType _type = UpgradeType.Weapon;

	public UpgradeItemData ItemData {
		get { return _itemData; }
	}

	public void OnClick (int idx)
	{
		if (_type == UpgradeType.Weapon) {
			if (_isSUpgrade) {
				// Only the weapon star-up picker receives the shared selection list along with the
				// id.
				PageManager.Instance.AddPage ("WeaponStarUpSelectItemPage", new object[] { _idUpgrade, _SelectWeapon });
				EventDispatcher.SendEvent (TutorialUpgradeWeapon.EventType.Tutorial_Click_AddMaterial.ToString ());
			} else {
				PageManager.Instance.AddPage ("WeaponLvUpSelectItemPage", new object[] { _idUpgrade });
			}
		} else if (_type == UpgradeType.Lansquenet) {
			if (_isSUpgrade) {
				PageManager.Instance.AddPage ("LansquenetStarUpSelectItemPage", new object[] { _idUpgrade });
			} else {
				PageManager.Instance.AddPage ("LansquenetLvUpSelectItemPage", new object[] { _idUpgrade });
			}
		}
	}


	public void OnDelClick ()
	{
		if (_itemData != null) {
			if (_SelectWeapon.Contains (_itemData._id)) {
				_SelectWeapon.Remove (_itemData._id);
			}
			// Removes one copy. A card slot with count 3 drops to 2 and stays shown; count 1 drops
			// to 0 and the slot is emptied through Refresh(null).
			_itemData._count -= 1;
			if (_itemData._count <= 0) {
				Refresh (null);
			} else {
				Refresh (_itemData);
			}

			// Makes UpgradeWidget recompute experience and gold over all slots.
			EventDispatcher.SendEvent (UIEventKeyDef.UI_UW_DeleteItem, new object[]{ });
		}
	}

	public void Init (int idUpgrade, UpgradeType type, bool SUpgrade, int srcId)
	{
		_idUpgrade = idUpgrade;
		_type = type;
		_isSUpgrade = SUpgrade;
		_srcId = srcId;
	}

	public List<int> SaveSelectdeWeapon (List<int> SaveList)
	{
		_SelectWeapon = SaveList;
		return _SelectWeapon;
	}


	public void Refresh (UpgradeItemData item)
	{
		// Squares the icon by setting its height to its width, whether or not an item is set.
		_iconImg.rectTransform.sizeDelta = new Vector2 (_iconImg.rectTransform.sizeDelta.x, _iconImg.rectTransform.sizeDelta.x);
		_itemData = item;
		if (_itemData != null) {
			InitCfg ();
			_countTxtBg.gameObject.SetActive (true);
			_conutTxt.text = GetCount ().ToString ();
			if (_delBtn != null) {
				_delBtn.gameObject.SetActive (true);
			}

			Sprite iconSprite;
			// Weapons use the special icon, lansquenets a small portrait found by config id, and
			// other items the plain icon; the sprite is only replaced when one is found.
			if (_itemData._type == UpgradeItemType.weapon) {
                iconSprite = ResUtil.GetPropIconByIconName (GetProps ().icon_special, true);
				_iconImg.rectTransform.sizeDelta = new Vector2 (_iconImg.rectTransform.sizeDelta.x, _iconImg.rectTransform.sizeDelta.x);
			} else if (_itemData._type == UpgradeItemType.lansquenet) {
				iconSprite = ResUtil.GetLansSmallById (GetProps ().id);
			} else {
                iconSprite = ResUtil.GetPropIconByIconName (GetProps ().icon, false);
			}
			if (iconSprite != null) {
				_iconImg.overrideSprite = iconSprite;
			}
		} else {
			_countTxtBg.gameObject.SetActive (false);
			if (_delBtn != null) {
				_delBtn.gameObject.SetActive (false);
				_iconImg.overrideSprite = _iconNormal;
			}
			if (_iconNormal != null) {
				_iconImg.overrideSprite = _iconNormal;
			}
		}
	}

	/// <summary>
	/// Cards give config exp times count, e.g. 100 × 3 = 300. A weapon gives what the upgraded
	/// weapon (_srcId) reports for it, or 0 if that weapon is missing or in StarUpgrade state. A
	/// lansquenet gives ten times its star-up diamond cost when that cost is positive, setting
	/// isDiamond; otherwise it gives ten times its gold cost.
	/// </summary>
	public int GetExp (out bool isDiamond)
	{
		isDiamond = false;
		if (_itemData != null) {
			if (_itemData._type == UpgradeItemType.card) {
				return GetProps ().exp * GetCount ();
			} else if (_itemData._type == UpgradeItemType.weapon) {
				WeaponData weapon = StorageManager.Instance.GetWeaponData (_srcId);
				if (weapon == null)
					return 0;
				if (weapon.GetStarState () == StarState.StarUpgrade)
					return 0;
				return weapon.GetExpWithWeapon (_itemData._id);
			} else if (_itemData._type == UpgradeItemType.lansquenet) {
				LansquenetRoleInfo info = _data as LansquenetRoleInfo;
				if (info.lansStarUpgrade.cost_diamond > 0) {
					isDiamond = true;
					return info.lansStarUpgrade.cost_diamond * 10;
				} else {
					return info.lansStarUpgrade.cost_gold * 10;
				}
			}
		}
		return 0;
	}

	public int GetSendID ()
	{
		return GetProps ().id;
	}

	/// <summary>
	/// Cards send their count; weapons and lansquenets send their own item id.
	/// </summary>
	public int GetSendValue ()
	{
		if (_itemData._type == UpgradeItemType.card) {
			return GetCount ();
		}
		return _itemData._id;
	}


	private void InitCfg ()
	{
		if (_itemData._type == UpgradeItemType.weapon) {
			_data = StorageManager.Instance.GetWeaponData (_itemData._id);
		} else if (_itemData._type == UpgradeItemType.card) {
			_data = StorageManager.Instance.GetPropInfoWithType (PropType.Consumable, _itemData._id);
		} else if (_itemData._type == UpgradeItemType.lansquenet) {
			_data = StorageManager.Instance.GetLansquenetData (_itemData._id);
		}
	}

	/// <summary>
	/// Chooses the config by item type; any other type is logged and gives null.
	/// </summary>
	private Ixvovik.Props GetProps ()
	{
		if (_itemData._type == UpgradeItemType.weapon) {
			WeaponData data = _data as WeaponData;
			return data.propsCfg;
		} else if (_itemData._type == UpgradeItemType.card) {
			PropInfo data = _data as PropInfo;
			return data.propCfg;
		} else if (_itemData._type == UpgradeItemType.lansquenet) {
			LansquenetRoleInfo data = _data as LansquenetRoleInfo;
			return data.lansProps;
		}
		Debug.Log (string.Format ("UpgradeAddButton GetProps err {0}", _itemData._type));
		return null;
	}

	private int GetCount ()
	{
		return _itemData._count;
	}
}
