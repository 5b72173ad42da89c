/*
 * Runs the upgrade panel for one weapon or lansquenet. It fills slot buttons with materials,
 * totals their experience into a gold cost, checks requirements, sends the upgrade request and
 * afterwards shows a success popup. Refresh must run first: it sets the id and works out how many
 * star-up materials are needed, where zero means a level upgrade. RefreshInfo reruns when slots
 * change, including on the delete-item event. OnClickUpgrade passes through Check, and a confirm
 * tip for star-ups, before SendUprade. The request callback marks a pending popup, which
 * OnUpradeAniFinish shows when the animation-finish event arrives, comparing the old record with
 * the reloaded one.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class UpgradeWidget : MonoBehaviour
{
	public PageBase _owner;

	public Text _needGold;
	public Image _goldImg;
	public Button _addBtn;
	public GameObject _upgrade;
	public Button _upgradeBtn;
	public GameObject _promote;
	public Text _upgradeTxt;
	public UpgradeType _type;
	public UpgradeAddButton[] _addBtns;
	public GameObject[] _btnsBg;

	/// <summary>
	/// Total experience of all filled slots, recomputed by RefreshInfo.
	/// </summary>
	public int ExtValue {
		get { return _expValue; }
	}

	private int _expValue;

	private int _id;
	private int _needStar = 0;
	/// <summary>
	/// Number of materials a star-up needs. Zero selects the level-upgrade path in auto-fill,
	/// Check, the request choice and the owner notification.
	/// </summary>
	private int _needStarNum = 0;
	private bool _IsNeedStarUpgrade;

	/// <summary>
	/// Record fetched just before sending; the finish handler compares it with the record fetched
	/// after the upgrade.
	/// </summary>
	private object _oldData;

	/// <summary>
	/// Set only by a request callback and cleared after the popup, so an animation-finish event
	/// with no pending upgrade does nothing.
	/// </summary>
	private bool _bWaitPopView = false;
	/// <summary>
	/// Copy of _needStarNum at send time, so the finish handler picks the popup for the request
	/// actually sent even if Refresh has run since.
	/// </summary>
	private int _oldNeedStarNum = 0;
	/// <summary>
	/// 选中武器
	/// </summary>
	private List<int> _SelectWeapon = new List<int>();

	/// <summary>
	/// Handlers stay registered for the object's lifetime and are removed in OnDestroy.
	/// </summary>
	public void Awake ()
	{
		EventDispatcher.RegEvent (UIEventKeyDef.UI_UW_UpgradeAniFinish, OnAniFinish);
		EventDispatcher.RegEvent (UIEventKeyDef.UI_UW_DeleteItem, OnDeleteItem);
	}

	private void OnDestroy ()
	{
		EventDispatcher.UnRegEvent (UIEventKeyDef.UI_UW_UpgradeAniFinish, OnAniFinish);
		EventDispatcher.UnRegEvent (UIEventKeyDef.UI_UW_DeleteItem, OnDeleteItem);
	}

	private object[] OnAniFinish (bool hasCallback, object[] options)
	{
		OnUpradeAniFinish ();
		return null;
	}

	private object[] OnDeleteItem (bool hasCallback, object[] options)
	{
		RefreshInfo ();
		return null;
	}

	public void Refresh (int id, UpgradeItemData[] items = null, params object[] options)
	{
		_id = id;
		_needStar = 0;
		_needStarNum = 0;

		// The star flag changes only when options[0] is given and non-null; otherwise the previous
		// value stays. With no items, count stays -1 and every slot is emptied.
		if (options != null && options.Length > 0 && options[0] != null) {
			_IsNeedStarUpgrade = (bool)options [0];
		}
		int count = -1;
		if (items != null) {
			count = items.Length;
		}
		if (_type == UpgradeType.Weapon) {
			WeaponData data = StorageManager.Instance.GetWeaponData (_id);
			if (_IsNeedStarUpgrade) {
				if (data.GetStarStateUpgrade () != StarState.FullStar) {
					WeaponStar star = DAO<WeaponStar>.GetById (data.Star);
					WeaponAppraise app = DAO<WeaponAppraise>.GetById (data.props.appraise);
					// Needed count is the star exp scaled by the appraise ratio, truncated: 5 ×
					// 1.5 = 7.5 gives 7. At FullStar it stays 0.
					_needStarNum = (int)(star.star_exp * app.appraise_ratio);
				}
			}
		} else if (_type == UpgradeType.Lansquenet) {
			LansquenetRoleInfo data = StorageManager.Instance.GetLansquenetData (_id);
			if (data.GetStarState () == StarState.StarUpgrade) {
				_needStar = data.lansStarUpgrade.need_mat_star;
				_needStarNum = data.lansStarUpgrade.need_mat_num;
			}
		}
		bool SUpgrade;
		if (_needStarNum > 0) {
			SUpgrade = true;
		} else {
			SUpgrade = false;
		}
		// Each slot gets this id as both target and source and shares this widget's selection
		// list; slots past the item count are cleared here, and their visibility is set below.
		for (int i = 0; i < _addBtns.Length; i++) {
			_addBtns [i].Init (_id, _type, SUpgrade, _id);
			_addBtns [i].SaveSelectdeWeapon (_SelectWeapon);
			if (i < count) {
				_addBtns [i].gameObject.SetActive (true);
				_addBtns [i].Refresh (items [i]);
			} else {
				_addBtns [i].Refresh (null);
			}

		}

		// Weapon star-up shows every slot and the promote panel. Weapon level-up shows only the
		// first three slots and the upgrade panel. Lansquenets keep the visibility set above and
		// only show the add button.
		if (_needStarNum > 0 && _type == UpgradeType.Weapon) {

			for (int i = 0; i < _addBtns.Length; i++) {
				_addBtns [i].gameObject.SetActive (true);
			}
			_addBtn.gameObject.SetActive (false);
			_upgrade.SetActive (false);
			_promote.SetActive (true);
		} else if (_needStarNum <= 0 && _type == UpgradeType.Weapon) {
			for (int i = 0; i < _addBtns.Length; i++) {
				if (i < 3) {
					_addBtns [i].gameObject.SetActive (true);
				} else {
					_addBtns [i].gameObject.SetActive (false);
				}
			}
			_addBtn.gameObject.SetActive (true);
			_upgrade.SetActive (true);
			_promote.SetActive (false);
		} else {
			_addBtn.gameObject.SetActive (true);
		}
		RefreshInfo ();
	}

	public List<int> SaveSelectdeStarUpgradeWeapon (List<int> SaveList)
	{
		_SelectWeapon = SaveList;
		return SaveList;
	}

	/// <summary>
	/// 点击一键补齐
	/// </summary>
	public void OnClickAddFull ()
	{
		// Zero needed materials means level-up, which is filled with exp cards; otherwise star-up,
		// which is filled with copies.
		if (_needStarNum == 0) {
			AutoAddCard ();
		} else {
			AutoAddOther ();
		}
		EventDispatcher.SendEvent (TutorialUpgradeWeapon.EventType.Tutorial_Click_WeaponUpgrade_AutoAdd.ToString());
        RefreshInfo();
	}

	/// <summary>
	/// Fills the first _needStarNum slots with one copy each of the matching item (the item itself
	/// left out, as the pickers leave it), or warns when too few are owned.
	/// </summary>
	private void AutoAddOther ()
	{
		if (_type == UpgradeType.Lansquenet) {
			LansquenetRoleInfo info = StorageManager.Instance.GetLansquenetData (_id);
			List<LansquenetRoleInfo> sameInfos = StorageManager.Instance.GetLansquenetDataWithLansqId (info.srvData.lansq_id, -1, false);
			sameInfos.Remove (info);
			if (sameInfos.Count < _needStarNum) {
				HudManager.Instance.PopSimpleAlertView ("not enough");
				return;
			}
			// Takes the first _needStarNum copies in list order, one per slot, so _addBtns must
			// hold at least that many slots.
			for (int i = 0; i < _needStarNum; i++) {
				UpgradeItemData data = new UpgradeItemData (UpgradeItemType.lansquenet, sameInfos [i].srvData.id, 1);
				_addBtns [i].Refresh (data);
			}
		} else if (_type == UpgradeType.Weapon) {
			WeaponData info = StorageManager.Instance.GetWeaponData (_id);
			List<WeaponData> sameInfos = StorageManager.Instance.GetWeaponDataWithWeaponId (info.props.weapon_id, -1, false);
			sameInfos.Remove (info);
			if (sameInfos.Count < _needStarNum) {
				HudManager.Instance.PopSimpleAlertView ("not enough");
				return;
			}
			for (int i = 0; i < _needStarNum; i++) {
				// Weapon slots store the props id as the item id, which GetExp and the request
				// later use.
				UpgradeItemData data = new UpgradeItemData (UpgradeItemType.weapon, sameInfos [i].props.id, 1);
				_addBtns [i].Refresh (data);
			}
		}
	}

	/// <summary>
	/// Greedily fills slots with exp cards in config order. From each owned card type it takes
	/// copies one at a time until running exp reaches the target, then puts that type and count in
	/// the next slot. With a target of 250, card A (100 exp, 2 owned) takes 2 for 200, card B (100
	/// exp) takes 1 for 300, and the loop stops.
	/// </summary>
	private void AutoAddCard ()
	{
		int needExp = 0;
		List<Ixvovik.Props> propsCfg = null;
		if (_type == UpgradeType.Lansquenet) {
			propsCfg = DAO<Ixvovik.Props>.GetInfosWithCondition ("Props",
                "type", 3,
                "sub_type", 6);
			LansquenetRoleInfo data = StorageManager.Instance.GetLansquenetData (_id);
			needExp = data.GetCanUpgradeExp ();
			// When needExp is zero or less, the player is warned and nothing is filled; otherwise
			// needExp acts as a second cap beside totalExp.
			if (needExp <= 0) {
				HudManager.Instance.PopSimpleAlertView (Localization.Instance.GetText ("float010"));
				return;
			}
		} else if (_type == UpgradeType.Weapon) {
			propsCfg = DAO<Ixvovik.Props>.GetInfosWithCondition ("Props",
                "type", 3,
                "sub_type", 5);
		}
		// Remaining exp of the target: its TotalExp minus its Exp.
		int totalExp = GetStarUpTotalExp ();
		int exp = 0;
		int tyoeIndex = 0;
		for (int i = 0; i < propsCfg.Count; i++) {
			PropInfo info = StorageManager.Instance.GetPropInfoWithType (PropType.Consumable, propsCfg [i].id);
			if (info != null && info.count > 0) {
				int cardExp = info.propCfg.exp;
				int count = 0;
				for (int j = 0; j < info.count; j++) {
					exp += cardExp;
					count += 1;
					if (_type == UpgradeType.Lansquenet && exp >= needExp) {
						break;
					}
					if (exp >= totalExp) {
						break;
					}
				}
				UpgradeItemData data = new UpgradeItemData (UpgradeItemType.card, propsCfg [i].id, count);
				_addBtns [tyoeIndex].Refresh (data);
				tyoeIndex += 1;
			}
			// The stop checks repeat after the inner loop so no further card type is added once a
			// target is met; the slot count also caps how many types are used.
			if (_type == UpgradeType.Lansquenet && exp >= needExp) {
				break;
			}
			if (exp >= totalExp) {
				break;
			}
			if (tyoeIndex >= _addBtns.Length)
				break;
		}
		// When no card was added, lansquenets get the PopMessage dialog and weapons simply return.
		if (tyoeIndex <= 0) {
			if (_type == UpgradeType.Lansquenet) {
				PopMessage ();
			}
			return;
		}
	}

	/// <summary>
	/// The dialog's one button switches to challenge mode and opens SurvivalModePage.
	/// </summary>
	private void PopMessage ()
	{
		SimplePopPage.Options options = new SimplePopPage.Options ();
		options.style = SimplePopPage.Style.OneBtn;
		options.needX = true;
		options.title = Localization.Instance.GetText ("warn001");
		options.content = Localization.Instance.GetText ("warn013");
		options.tipMBtn = Localization.Instance.GetText ("mp001");
		options.actionMBtn = delegate() {
			GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.Challenge;
			PageManager.Instance.GoPage ("SurvivalModePage", new object[] { });
		};
		HudManager.Instance.PopSimplePopView (options);
	}

	/// <summary>
	/// The dialog's one button switches to challenge mode and opens PreparePage.
	/// </summary>
	private void PopStarMessage ()
	{
		SimplePopPage.Options options = new SimplePopPage.Options ();
		options.style = SimplePopPage.Style.OneBtn;
		options.title = Localization.Instance.GetText ("warn001");
		options.content = string.Format (Localization.Instance.GetText ("warn014"), "aa");
		options.tipMBtn = Localization.Instance.GetText ("mp103");
		options.actionMBtn = delegate() {
			GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.Challenge;
			PageManager.Instance.GoPage ("PreparePage", new object[] { });
		};
		HudManager.Instance.PopSimplePopView (options);
	}

	private int GetStarUpTotalExp ()
	{
		int exp = 0;
		if (_type == UpgradeType.Weapon) {
			WeaponData weapon = StorageManager.Instance.GetWeaponData (_id);
			exp = weapon.TotalExp - weapon.Exp;
		} else if (_type == UpgradeType.Lansquenet) {
			LansquenetRoleInfo weapon = StorageManager.Instance.GetLansquenetData (_id);
			exp = weapon.TotalExp - weapon.Exp;
		}
		return exp;
	}

	/// <summary>
	/// Gold is total exp divided by Constant.goldFactor with integer division: 300 exp with a
	/// factor of 100 gives 3. The icon follows the isDiamond left by the last slot's GetExp. The
	/// owner hears of exp changes only for level upgrades.
	/// </summary>
	private void RefreshInfo ()
	{
		int needGold = 0;
		_expValue = 0;
		_goldImg.overrideSprite = ResUtil.GetGoldIcon ();
		bool isDiamond = false;
		for (int i = 0; i < _addBtns.Length; i++) {
			_expValue += _addBtns [i].GetExp (out isDiamond);
		}
		if (_expValue > 0) {
			needGold = _expValue / Constant.goldFactor;
			if (isDiamond) {
				_goldImg.overrideSprite = ResUtil.GetDiamondIcon ();
			}
		}
		_needGold.text = needGold.ToString ();
		if (_owner != null && _needStarNum == 0) {
			_owner.OnEvent (new object[]{ "expChange", _expValue });
		}
	}

	/// <summary>
	/// Refuses when a lansquenet's level has reached the player's level, when no slot holds an item
	/// (the message depends on type and star mode), or when total exp divided by goldFactor exceeds
	/// the player's gold, which also opens GoldBugPopPage.
	/// </summary>
	private bool Check ()
	{
		int needGold = 0;
		bool isDiamond = false;

		if (_type == UpgradeType.Lansquenet) {
			LansquenetRoleInfo lansInfo = StorageManager.Instance.GetLansquenetData (_id);
			if (lansInfo.srvData.lv >= UserRoleManager.Instance.userRoleInfo.srvData.lv) {
				HudManager.Instance.PopSimpleAlertView (Localization.Instance.GetText ("float010"));
				return false;
			}
		}
		bool noChecked = false;
		for (int i = 0; i < _addBtns.Length; i++) {
			needGold += _addBtns [i].GetExp (out isDiamond);
			if (_addBtns [i].ItemData != null) {
				noChecked = true;
			}
		}
		if (noChecked == false) {
			if (_type == UpgradeType.Lansquenet) {
				if (_needStarNum == 0) {
					HudManager.Instance.PopSimpleAlertView (Localization.Instance.GetText ("float011"));
				} else {
					HudManager.Instance.PopSimpleAlertView (Localization.Instance.GetText ("float012"));
				}
			} else {
				if (_needStarNum == 0) {
					HudManager.Instance.PopSimpleAlertView (Localization.Instance.GetText ("float022"));
				} else {
					HudManager.Instance.PopSimpleAlertView (Localization.Instance.GetText ("float023"));
				}
			}
			return false;
		}
		if (needGold / Constant.goldFactor > UserRoleManager.Instance.userRoleInfo.srvData.gold) {
			HudManager.Instance.PopSimpleAlertView (Localization.Instance.GetText ("warn008"));
			PageManager.Instance.PopPage ("GoldBugPopPage", new object[] { });
			return false;
		}
		return true;
	}

	public void OnClickUpgrade ()
	{
		if (!Check ())
			return;

		EventDispatcher.SendEvent (TutorialUpgradeWeapon.EventType.Tutorial_Click_WeaponUpgrade_Upgrade.ToString());
		// Star-ups send only after the player confirms the warn tip; level-ups send at once.
		if (_needStarNum != 0) {
			HudManager.Instance.PopPromoteWarnTip (delegate() {
				SendUprade ();
			}, Localization.Instance.GetText ("warn015"));
			return;
		} else {
			SendUprade ();
		}
	}

    /// <summary>
    /// Builds two consume strings from filled slots: "id=value" pairs for level-ups, where value is
    /// a card count or item id, and "value=1" pairs for star-ups. For example, cards 101×2 and
    /// 102×1 in slots 0 and 1 give "101=2,102=1".
    /// </summary>
    private void SendUprade()
    {
        _oldData = null;
        _bWaitPopView = false;

        if (_type == UpgradeType.Weapon)
        {
            WeaponData data = StorageManager.Instance.GetWeaponData(_id);
            if (data != null)
            {
                _oldData = data;
            }
			EventDispatcher.SendEvent(UIEventKeyDef.UI_WIS_ItemSelectedClean);
        }
        else
        {
            LansquenetRoleInfo data = StorageManager.Instance.GetLansquenetData(_id);
            if (data != null)
            {
                _oldData = data;
            }
        }
        Dictionary<string, string> fields = new Dictionary<string, string>();
        fields.Add("id", _id.ToString());
        string consume = string.Empty;
        for (int i = 0; i < _addBtns.Length; i++)
        {
            if (_addBtns[i].ItemData != null)
            {
                if (i != 0)
                {
                    consume += ",";
                }
                consume += _addBtns[i].GetSendID().ToString();
                consume += "=";
                consume += _addBtns[i].GetSendValue().ToString();
            }
        }

        string consumeStar = string.Empty;
        for (int i = 0; i < _addBtns.Length; i++)
        {
            if (_addBtns[i].ItemData != null)
            {
                if (i != 0)
                {
                    consumeStar += ",";
                }
                consumeStar += _addBtns[i].GetSendValue().ToString();
                consumeStar += "=";
				consumeStar += "1";
            }
        }
        string requestUri = string.Empty;
        if (_type == UpgradeType.Lansquenet)
        {
            if (_needStarNum == 0)
            {
                requestUri = "/lansq/upgrade";
                fields.Add("consume", consume);
            }
            else
            {
                requestUri = "/lansq/star/upgrade";
                fields.Add("consume", consumeStar);
            }
        }
        else
        {
            if (_needStarNum == 0)
            {
                requestUri = "/weapon/upgrade";
                fields.Add("consume", consume);
            }
            else
            {
                requestUri = "/weapon/star/upgrade";
                fields.Add("consume", consumeStar);
            }
            // Weapon requests also carry the weapon type from the record fetched above.
            var info = _oldData as WeaponData;
            fields.Add("weapon_type", info.weaponType.ToString());
        }
        _oldNeedStarNum = _needStarNum;
        // With netStatVersion 1, every path goes through HttpManager; otherwise the request goes
        // to the service matching its path.
        if (GameRoot.netStatVersion == 1)
        {
            HttpManager.Instance.SendPopError(requestUri,"post", fields, delegate (JsonData data)
            {
                // On success, marks the popup as pending and reports the upgraded id to the owner.
                _bWaitPopView = true;
                _owner.OnEvent(new object[] { "Upgrade", _id });
            }, null, null);
        }
        else
        {
            if (requestUri == "/lansq/upgrade")
            {
                LansqUpgradeService.Instance.lansqUpgrade(fields, delegate (JsonData data)
                {
                    _bWaitPopView = true;
                    _owner.OnEvent(new object[] { "Upgrade", _id });
                });
            }
            else if (requestUri == "/weapon/upgrade")
            {
                WeaponUpgradeService.Instance.weaponUpgrade(fields, delegate (JsonData data)
                {
                    _bWaitPopView = true;
                    _owner.OnEvent(new object[] { "Upgrade", _id });
                });
            }
            else if (requestUri == "/weapon/star/upgrade")
            {
                WeaponStarUpgradeService.Instance.weaponStarUpgrade(fields, delegate (JsonData data)
                {
                    _bWaitPopView = true;
                    _owner.OnEvent(new object[] { "Upgrade", _id });
                });
            }
        }
    }

	/// <summary>
	/// Level upgrades show UpgradeSuccessPopPage only when the new level is above the old one.
	/// Lansquenet star-ups always show the star popup; weapon star-ups show it only when the star
	/// rose.
	/// </summary>
	private void OnUpradeAniFinish ()
	{
		if (!_bWaitPopView)
			return;

		if (_type == UpgradeType.Lansquenet) {
			if (_oldNeedStarNum == 0) {
				LansquenetRoleInfo oldData = _oldData as LansquenetRoleInfo;
				LansquenetRoleInfo newData = StorageManager.Instance.GetLansquenetData (_id);
				if (newData.srvData.lv > oldData.srvData.lv) {
					PageManager.Instance.PopPage ("UpgradeSuccessPopPage", new object[] { UpgradeSuccessPopPage.UpgradeSuccessType.lansquenet, _id, _oldData });
					UIAudioManager.Instance.PlayEffect (UIAudioDefs.Ef_Gun_LvUp);
				}
			} else {
				PageManager.Instance.PopPage ("UpgradeStarSuccessPopPage", new object[] { UpgradeStarSuccessPopPage.UpgradeStarSuccessType.lansquenet, _id, _oldData });
				UIAudioManager.Instance.PlayEffect (UIAudioDefs.Ef_Gun_LvUp);
			}
		} else {
			if (_oldNeedStarNum == 0) {
				WeaponData oldData = _oldData as WeaponData;
				WeaponData newData = StorageManager.Instance.GetWeaponData (_id);
				if (newData.props.lv > oldData.props.lv) {
					UIAudioManager.Instance.PlayEffect (UIAudioDefs.Ef_Gun_LvUp);
					PageManager.Instance.PopPage ("UpgradeSuccessPopPage", new object[] { UpgradeSuccessPopPage.UpgradeSuccessType.weapon, _id, _oldData });
				}
			} else {
				WeaponData oldData = _oldData as WeaponData;
				WeaponData newData = StorageManager.Instance.GetWeaponData (_id);
				if (newData.Star > oldData.Star) {
					UIAudioManager.Instance.PlayEffect (UIAudioDefs.Ef_Gun_StarUp);
					PageManager.Instance.PopPage ("UpgradeStarSuccessPopPage", new object[] { UpgradeStarSuccessPopPage.UpgradeStarSuccessType.weapon, _id, _oldData });
				}
			}
		}
		// Cleared so a later finish event does not show the popup again.
		_bWaitPopView = false;
	}
}
