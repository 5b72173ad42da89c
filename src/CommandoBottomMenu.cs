/*
 * Drives a bottom bar of team-member buttons (player, three lansquenet slots, vehicle) that shows
 * each slot's icon, lock and red upgrade dot, highlights the selected one and shows the action
 * buttons that fit it. Init and Refresh run a fixed chain: unlock flags from config and player
 * level/VIP, then a menu state from the selected tag and its slot, then the UI drawn from both.
 * Clicks change the selected tag or open other pages. While enabled it listens for a
 * lansquenet-down event and reruns that chain.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Ixvovik;

public class CommandoBottomMenu : MonoBehaviour {
	public enum MenuState
	{
		None = 0,
		Exist,
		Add,
		Lock,
	}

	public Image[] memberIcons;
	public Image[] buttonFrames;
	public Image[] memberLocks;
	public Image[] buttonReds;
	public Sprite normalFrame;
	public Sprite lightFrame;
	public Sprite defaultIcon;

	public Text infoLabel;

	public Button replaceBtn;
	public Button upgradeBtn;
	public Image upgradeBtnRed;
	public Image PlayerUpBtnRed;
	public Button upBtn;
	public Button unlockBtn;

	private TeamMemberType _preTag;
	private TeamMemberType _curTag;

	/// <summary>
	/// Unlock flag per button, indexed by tag value minus one. The first two start unlocked;
	/// indices 2 and 3 are set by UpdateButtonLockState and no code here sets any flag back to
	/// false.
	/// </summary>
	private bool[] _lockStates = new bool[5] {
		true,
		true,
		false,
		false,
		false,
	};

	/// <summary>
	/// Unlock config rows keyed by id, loaded once on first use; ids 2 and 3 must exist or the
	/// lookups throw.
	/// </summary>
	public Dictionary<int, LansquenetUnlock> _unlockCondDict;

	private MenuState _curMenuState;

	#region External Call Interface

	public void Init(TeamMemberType tag) {
		_preTag = _curTag;
		_curTag = tag;
		Refresh();
	}

	/// <summary>
	/// Order matters: UpdateMenuState reads _lockStates and RefreshUI reads _curMenuState.
	/// </summary>
	public void Refresh() {
		UpdateButtonLockState();
		UpdateMenuState();
		RefreshUI();
		SelectButton(_curTag);
	}

	#endregion

	private void OnEnable() {
		AttachUIEvent();
	}

	private void OnDisable() {
		DetachUIEvent();
	}

	private void OnDestroy() {
		DetachUIEvent();
	}


	#region Button Clicked
	/// <summary>
	/// Uses the cached unlock flags instead of recomputing them; clicking the current button
	/// returns early, so nothing refreshes and no event is sent.
	/// </summary>
	public void TeamMemberBtnClicked(int index) {
		TeamMemberType teamType = (TeamMemberType)index;
		Assert.Be((int)teamType >= 1 && (int)teamType <= 5, string.Format("[CommandoBottomMenu] SelectButton Btn Index [{0}] error", teamType));

		if (teamType == _curTag) {
			Debug.Log("[CommandoBottomMenu] You Selected The Same Button.");
			return;
		}

		_preTag = _curTag;
		_curTag = teamType;
		UpdateMenuState();
		RefreshUI();

		EventDispatcher.SendEvent(UIEventKeyDef.UI_CP_TeamMemberSelect, _curTag);
	}

	public void UpgradeBtnClicked() {
		// Player and the first slot are gated by Booter unlock flags, while the other slots open
		// the role page directly with the id stored in that slot.
		switch (_curTag) {
			case TeamMemberType.Player:
				if (!Booter.IsMCArmorUnlocked) {
					Booter.OnLockClick("lansUpgrade");
				}
				else {
					//Tutorial
					EventDispatcher.SendEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_UpgradePlayer_Upgrade.ToString());
					PageManager.Instance.GoPage("MainRolePage");
				}
				break;
			case TeamMemberType.Lans_1:
				if (!Booter.IsLansUpgradeUnlocked) {
					Booter.OnLockClick("lansUpgrade");
				}
				else {
					PageManager.Instance.GoPage("LansquenetRolePage", UserRoleManager.Instance.userRoleInfo.srvData.slots[0]);
				}
				break;
			case TeamMemberType.Lans_2:
				PageManager.Instance.GoPage("LansquenetRolePage", UserRoleManager.Instance.userRoleInfo.srvData.slots[1]);
				break;
			case TeamMemberType.Lans_3:
				PageManager.Instance.GoPage("LansquenetRolePage", UserRoleManager.Instance.userRoleInfo.srvData.slots[2]);
				break;
			case TeamMemberType.vehicle:
				break;
			default:
				Debug.Log("[CommandoButtomMenu] UpgradeBtnClicked Error");
				break;
		}
	}

	public void ReplaceBtnClicked() {
		switch (_curTag) {
			case TeamMemberType.Player:
				PageManager.Instance.GoPage("SelectAvatarPage");
				break;
			case TeamMemberType.Lans_1:
			case TeamMemberType.Lans_2:
			case TeamMemberType.Lans_3:
				if (StorageManager.Instance.HasLansquenetCanJoinUp()) {
					// The slot index (tag minus 2, as used for srvData.slots) plus one, so the
					// first lansquenet tag maps to SlotType value 1.
					PageManager.Instance.GoPage("SelectLansquenetPage", (SlotType)((int)_curTag - 2 + 1));
				}
				else {
					PopNoLansJoinUpView();
				}
				break;
			case TeamMemberType.vehicle:
				break;
			default:
				Debug.LogError("[CommandoBottomMenu ReplaceBtnClicked] Error TeamMemberType = " + _curTag);
				break;
		}
	}

	/// <summary>
	/// upBtn is shown only in the Add state, meaning an unlocked, empty lansquenet slot, so the tag
	/// here is a lansquenet one.
	/// </summary>
	public void UpBtnClicked() {
		if (StorageManager.Instance.HasLansquenetCanJoinUp()) {
			PageManager.Instance.GoPage("SelectLansquenetPage", (SlotType)((int)_curTag - 2 + 1));
		}
		else {
			PopNoLansJoinUpView();
		}
	}

	public void UnlockBtnClicked() {
		
	}
	#endregion

	#region Private Functions

	void SelectButton(TeamMemberType tag) {

	}


	/// <summary>
	/// One-button popup with a close button; its main button opens StorePage with arguments 1 and
	/// 1.
	/// </summary>
	void PopNoLansJoinUpView() {
		SimplePopPage.Options opt = new SimplePopPage.Options();
		opt.style = SimplePopPage.Style.OneBtn;
		opt.needX = true;
		opt.title = Localization.Instance.GetText("warn001");
		opt.content = Localization.Instance.GetText("warn012");
		opt.tipMBtn = Localization.Instance.GetText("button103");
		opt.actionMBtn = () => {
			PageManager.Instance.GoPage("StorePage", 1, 1);
		};
		HudManager.Instance.PopSimplePopView(opt);
	}
	#endregion

	#region Event Handle
	private void AttachUIEvent() {
		EventDispatcher.RegEvent(UIEventKeyDef.UI_CP_LansquenetDown, OnLansquenetDown);
	}

	/// <summary>
	/// Called from both OnDisable and OnDestroy, so the handler is removed whichever runs.
	/// </summary>
	private void DetachUIEvent() {
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_CP_LansquenetDown, OnLansquenetDown);
	}

	/// <summary>
	/// Reruns the Refresh chain without SelectButton and returns null to the dispatcher.
	/// </summary>
	private object[] OnLansquenetDown(bool hasCallback, params object[] options) {
		UpdateButtonLockState();
		UpdateMenuState();
		RefreshUI();
		return null;
	}

	#endregion

	#region Refresh UI
	void RefreshUI() {
		UserRoleInfo userRoleInfo = UserRoleManager.Instance.userRoleInfo;
		if (userRoleInfo.IsUpgrade()) {
			buttonReds[0].gameObject.SetActive(true);
		}
		else {
			buttonReds[0].gameObject.SetActive(false);
		}

		// The player button always shows the current avatar; no lock applies to it.
		memberIcons[0].overrideSprite = UserRoleManager.Instance.GetAvatarIcon();

		//菜单项 Icon 解锁等
		for (int i = 0; i < userRoleInfo.srvData.slots.Length; i++) {
			// Loop index i drives button i+1 and stops before i reaches 4, so at most four slots
			// are drawn whatever the slot array's length.
			if (i >= _lockStates.Length - 1) break;

			if (_lockStates[i+1]) {
				memberLocks[i+1].gameObject.SetActive(false);
				buttonReds[i+1].gameObject.SetActive(false);

				if (userRoleInfo.srvData.slots[i] != 0) {
					// Slot index 3 (button 4) keeps its current icon when occupied; only the
					// lansquenet slots get their small icon.
					if (i == 3) {
					}
					else {
						LansquenetRoleInfo lansquenetRoleInfo = 
							StorageManager.Instance.GetLansquenetData(userRoleInfo.srvData.slots[i]);
						memberIcons[i+1].overrideSprite = ResUtil.GetLansSmallById(lansquenetRoleInfo.srvData.lansq_id);
					}		
				}
				else {
					memberIcons[i+1].overrideSprite = defaultIcon;
				}

				// Looked up again even for an empty slot (id 0); the red dot is set only when data
				// comes back non-null.
				LansquenetRoleInfo lansRoleInfo = StorageManager.Instance.GetLansquenetData(userRoleInfo.srvData.slots[i]);
				if (lansRoleInfo != null && lansRoleInfo.IsUpgrade()) {
					buttonReds[i+1].gameObject.SetActive(true);
				}
			}
			else {
				memberLocks[i+1].gameObject.SetActive(true);
				buttonReds[i+1].gameObject.SetActive(false);
			}
		}

		//高亮
		if (_preTag != TeamMemberType.None) {
			// Frames are indexed by tag minus one; _preTag is None before the first selection, so
			// only the new frame is lit.
			buttonFrames[(int)_preTag - 1].overrideSprite = normalFrame;
		}
		buttonFrames[(int)_curTag - 1].overrideSprite = lightFrame;

		//菜单状态
		switch (_curMenuState) {
			case MenuState.Exist:
				replaceBtn.gameObject.SetActive(true);
				upgradeBtn.gameObject.SetActive(true);
				upgradeBtn.enabled = true;
				upgradeBtn.image.color = new Color(255f, 255f, 255f);
				upBtn.gameObject.SetActive(false);
				break;
			case MenuState.Add:
				replaceBtn.gameObject.SetActive(false);
				upgradeBtn.gameObject.SetActive(false);
				upBtn.gameObject.SetActive(true);
				break;
			case MenuState.Lock:
				replaceBtn.gameObject.SetActive(false);
				upgradeBtn.gameObject.SetActive(false);
				upBtn.gameObject.SetActive(false);
				break;
			default:
				break;
		}

		RefreshUpgradeButtonRed();
	}

	void RefreshUpgradeButtonRed() {
		// Both dots are cleared first so only the current tag can relight them. The player lights
		// both; a lansquenet lights only upgradeBtnRed, and only if unlocked, occupied and its
		// equipment can upgrade.
		upgradeBtnRed.gameObject.SetActive(false);
		PlayerUpBtnRed.gameObject.SetActive(false);
		switch (_curTag) {
			case TeamMemberType.Player:
				UserRoleInfo userRoleInfo = UserRoleManager.Instance.userRoleInfo;
				if (userRoleInfo.EquipmentIsUpgrade()) {
					upgradeBtnRed.gameObject.SetActive(true);
					PlayerUpBtnRed.gameObject.SetActive(true);
				}
				break;
			case TeamMemberType.Lans_1:
			case TeamMemberType.Lans_2:
			case TeamMemberType.Lans_3:
				if (_lockStates[(int)_curTag - 1]) {
					int lansquenetId = UserRoleManager.Instance.userRoleInfo.srvData.slots[(int)_curTag - 2];
					if (lansquenetId != 0) {
						LansquenetRoleInfo lansInfo = StorageManager.Instance.GetLansquenetData(lansquenetId);
						if (lansInfo != null && lansInfo.EquipmentIsUpgrade()) {
							upgradeBtnRed.gameObject.SetActive(true);
						}
					}
				}
				break;
			case TeamMemberType.vehicle:
				break;
			default:
				Debug.LogError("[CommandoBottomMenu] CheckMenuState Error _curTag = " + _curTag);
				break;
		}
	}

	void UpdateButtonLockState() {
		if (_unlockCondDict == null) {
			List<LansquenetUnlock> infos = DAO<LansquenetUnlock>.GetAllInfos("LansquenetUnlock");
			_unlockCondDict = new Dictionary<int, LansquenetUnlock>();

			for (int i = 0; i < infos.Count; i++) {
				_unlockCondDict.Add(infos[i].id, infos[i]);
			}
		}

		int playerLv =  UserRoleManager.Instance.userRoleInfo.srvData.lv;
		int playerVip = UserRoleManager.Instance.userRoleInfo.srvData.vip;

		// Slot flag 2 unlocks when level OR VIP reaches its threshold, flag 3 only when both do.
		// With thresholds level 20 and VIP 3, a level 25, VIP 0 player unlocks flag 2 but not flag
		// 3.
		if (playerLv >= _unlockCondDict[2].unlock_lv || playerVip >= _unlockCondDict[2].unlock_vip) {
			_lockStates[2] = true;
		}

		if (playerLv >= _unlockCondDict[3].unlock_lv && playerVip >= _unlockCondDict[3].unlock_vip) {
			_lockStates[3] = true;
		}
	}

	void UpdateMenuState() {
		switch (_curTag) {
			case TeamMemberType.Player:
				_curMenuState = MenuState.Exist;
				break;
			case TeamMemberType.Lans_1:
			case TeamMemberType.Lans_2:
			case TeamMemberType.Lans_3:
				// Unlocked and occupied gives Exist, unlocked and empty gives Add, locked gives
				// Lock; an unknown tag logs and keeps the previous state.
				if (_lockStates[(int)_curTag - 1]) {
					if (UserRoleManager.Instance.userRoleInfo.srvData.slots[(int)_curTag - 2] != 0) {
						_curMenuState = MenuState.Exist;
					}
					else {
						_curMenuState = MenuState.Add;
					}
				}
				else {
					_curMenuState = MenuState.Lock;
				}
				break;
			case TeamMemberType.vehicle:
				_curMenuState = MenuState.Lock;
				break;
			default:
				Debug.LogError("[CommandoBottomMenu] CheckMenuState Error _curTag = " + _curTag);
				break;
		}
	}

	/// <summary>
	/// Shouldn't do it in MenuState, better to be placed in LansUnlockConfig
	/// </summary>
	/// <returns>The condition desc.</returns>
	string GetConditionDesc() {
		// Reads _unlockCondDict directly, so UpdateButtonLockState must have loaded it first; the
		// second and third slots get a localized text filled with their level and VIP thresholds,
		// any other tag gets one fixed text.
		string conditionDesc = string.Empty;
		if (_curTag == TeamMemberType.Lans_2) {
			conditionDesc = string.Format(Localization.Instance.GetText("float001"), _unlockCondDict[2].unlock_lv, _unlockCondDict[2].unlock_vip);
		}
		else if (_curTag == TeamMemberType.Lans_3) {
			conditionDesc = string.Format(Localization.Instance.GetText("float002"), _unlockCondDict[3].unlock_lv, _unlockCondDict[3].unlock_vip);
		}
		else {
			conditionDesc = Localization.Instance.GetText("team011");
		}

		return conditionDesc;
	}

	#endregion
}
