/*
 * Runs a guided walkthrough on the main UI, reacting to UI click and page-change events with the
 * next highlighted step. Start finds the MainUIRoot object, builds a hidden mask, pop tip, arrow
 * and dialog under it, and registers handlers with EventDispatcher. Each handler usually calls
 * RestoreWidget, hides the arrow and tip, then uses TimeoutFunction to run a Show* step after a
 * delay. A Show* step looks up a page component under the root, masks one of its widgets, points
 * the arrow at it, and may show a localized tip and play a clip. Branches read srvData.equips[0],
 * srvData.slots[0], the current page name and the current level id. EndTutorial closes everything,
 * unregisters every handler and returns to GameMainPage.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;

public class TutorialUpgradePlayer : TutorialPhaseBase
{
	/// <summary>
	/// Members are used only through ToString() as EventDispatcher keys, so Tutorial_Click_Hat
	/// listens on the string "Tutorial_Click_Hat"; renaming a member changes the key senders must
	/// use.
	/// </summary>
	public enum EventType
	{
		Tutorial_Click_UpgradePlayer_Upgrade,			//点击升级按钮
		Tutorial_Click_Hat,			//点击头盔
		Tutorial_Click_OneClick,			//点击一键升级
		Tutorial_Click_UpgradeClose,			//点击关闭按钮
		Tutorial_Click_BuyGrenade,			//购买雷
		Tutorial_Click_SelectGrenade,			//选择雷
		Tutorial_Click_LansquenetUpgrade,			//点击士官长升级
		Tutorial_Click_LansquenetChange,			//点击士官长更换
		Tutorial_Click_EndTutorial,			//结束引导
	}

	/// <summary>
	/// Root under which every step searches for page components with GetComponentInChildren; set in
	/// both Start and CreateWidget.
	/// </summary>
	GameObject _uiRoot;
	/// <summary>
	/// Arrow component from CreateArrow; most handlers null-check it before hiding.
	/// </summary>
	TutorialUIArrow _uiArrow;
	/// <summary>
	/// Dialog used for the opening, restart and ending messages; its callbacks drive
	/// OnClickDialogContinue and OnCloseTutorial.
	/// </summary>
	TutorialDialog _dlg;
	/// <summary>
	/// Set by OnShowLansqItemBtn to the first LansquenetItem it highlights; locals of the same name
	/// in that method and in ShowSelectAchievementTutorial shadow this field.
	/// </summary>
	LansquenetItem _WeaponWidget;

	public TutorialUpgradePlayer ()
	{

	}

	/// <summary>
	/// Each helper is hidden right after creation, so nothing shows until a step calls Show.
	/// _maskPanel and _popTips are not declared in this class and come from the base; the code
	/// checks _popTips after CreatePopTip rather than using a return value.
	/// </summary>
	void CreateWidget ()
	{
		_uiRoot = GameObject.Find ("MainUIRoot");

		GameObject obj = CreateMaskPanel (_uiRoot);
		_maskPanel = obj.GetComponent<TutorialMaskPanel> ();
		if (_maskPanel)
			_maskPanel.Hide ();

		CreatePopTip (_uiRoot);
		if (_popTips) {
			// Starting local position of the tip; later Show calls pass their own screen position.
			_popTips.transform.localPosition = new Vector3 (0, -100, 0);
			_popTips.Hide ();
		}

		GameObject arrow = CreateArrow (_uiRoot);
		_uiArrow = arrow.GetComponent<TutorialUIArrow> ();
		if (_uiArrow)
			_uiArrow.Hide ();

		GameObject obj2 = CreateTutorialDialog (_uiRoot, true);
		_dlg = obj2.GetComponent<TutorialDialog> ();
		if (_dlg)
			_dlg.CloseDialog ();
	}

	/// <summary>
	/// Returns before base.Start when MainUIRoot is missing, so in that case no widgets are built
	/// and no handler is registered.
	/// </summary>
	public override void Start (GameObject prefab, TutorialManager manager)
	{
		_uiRoot = GameObject.Find ("MainUIRoot");

		if (_uiRoot == null)
			return;

		base.Start (prefab, manager);

		// With 1 the format gives "MaskPanel_1(Clone)"; a direct child of the root with that name
		// is destroyed before this phase creates its own mask.
		Transform tempMask = _uiRoot.transform.FindChild (string.Format ("MaskPanel_{0}(Clone)", 1));
		if (tempMask != null)
		{
			GameObject.Destroy (tempMask.gameObject);
		}

		CreateWidget ();
		RegEvent ();
		// Traced cases: equips[0]=1 goes to Ready; equips[0]=3 with slots[0]=0 goes to Ready;
		// equips[0]=3 with slots[0]=5 skips the walkthrough start and sets the wait phase.
		if (UserRoleManager.Instance.userRoleInfo.srvData.equips [0] > 1) {
			if (UserRoleManager.Instance.userRoleInfo.srvData.slots [0] == 0) {
				Ready();
			} else {
				GlobalMiscData.TutorialPhase = TutorialPhase.Weapon_Upgrade_Wait;
				// With the forced flag, the mask covers the screen and ShowMainPagePVE runs after
				// 1 second.
				if (Booter._forceTT)// 强制弹出脚本
				{
					_maskPanel.Show (null);
					TimeoutFunction(1f, ShowMainPagePVE);
				}
				else
				{
					_maskPanel.Hide();
					// Removes only the listed handlers; the ChangePage, select-level, grenade,
					// prepare and hire-friend handlers added by RegEvent stay registered.
					EventDispatcher.UnRegEvent (EventType.Tutorial_Click_EndTutorial.ToString (), OnEndTutorial);
					EventDispatcher.UnRegEvent (EventType.Tutorial_Click_LansquenetUpgrade.ToString (), OnClickLansqDialog);

					EventDispatcher.UnRegEvent (TutorialUpgradeWeapon.EventType.Tutorial_Click_Commando.ToString (), OnClickCommandoButton);
					EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradePlayer_Upgrade.ToString (), OnClickUpgradeButton);
					EventDispatcher.UnRegEvent (EventType.Tutorial_Click_Hat.ToString (), OnClickHatButton);
					EventDispatcher.UnRegEvent (EventType.Tutorial_Click_OneClick.ToString (), OnClickOnClickButton);
					EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradeClose.ToString (), OnClickUpgradeEquipPageCloseButton);
					EventDispatcher.UnRegEvent (TutorialTask.EventType.ClickBack.ToString (), OnClickBackButton);
					EventDispatcher.UnRegEvent (TutorialTask.EventType.Tutorial_PVE_Clicked.ToString (), OnClickMainPve);
					EventDispatcher.UnRegEvent (EventType.Tutorial_Click_LansquenetChange.ToString (), OnClickChangeLansquenet);

					EventDispatcher.UnRegEvent (TutorialMainUI.EventType.ReStart_Tutorial.ToString (), OnReTutorial);
				}
			}
		} else {
			Ready ();
		}
	}

	public override void OnDestroy ()
	{
		// Handlers are removed before base teardown; Close removes them after base.Close.
		UnRegEvent ();
		base.OnDestroy ();
	}

	/// <summary>
	/// Registers 17 handlers, keyed by enum member names from this class and from
	/// TutorialUpgradeWeapon, TutorialTask and TutorialMainUI. UnRegEvent lists the same 17 pairs,
	/// so an entry added here needs its twin there. Every handler returns null and ignores options.
	/// </summary>
	void RegEvent ()
	{
		EventDispatcher.RegEvent (EventType.Tutorial_Click_EndTutorial.ToString (), OnEndTutorial);

		EventDispatcher.RegEvent (EventType.Tutorial_Click_LansquenetChange.ToString (), OnClickChangeLansquenet);
		EventDispatcher.RegEvent (EventType.Tutorial_Click_LansquenetUpgrade.ToString (), OnClickLansqDialog);
		EventDispatcher.RegEvent (TutorialMainUI.EventType.ChangePage.ToString (), OnChangePage);

		EventDispatcher.RegEvent (TutorialUpgradeWeapon.EventType.Tutorial_Click_Commando.ToString (), OnClickCommandoButton);
		EventDispatcher.RegEvent (EventType.Tutorial_Click_UpgradePlayer_Upgrade.ToString (), OnClickUpgradeButton);
		EventDispatcher.RegEvent (EventType.Tutorial_Click_Hat.ToString (), OnClickHatButton);
		EventDispatcher.RegEvent (EventType.Tutorial_Click_OneClick.ToString (), OnClickOnClickButton);
		EventDispatcher.RegEvent (EventType.Tutorial_Click_UpgradeClose.ToString (), OnClickUpgradeEquipPageCloseButton);
		EventDispatcher.RegEvent (TutorialTask.EventType.ClickBack.ToString (), OnClickBackButton);
		EventDispatcher.RegEvent (TutorialTask.EventType.Tutorial_PVE_Clicked.ToString (), OnClickMainPve);
		EventDispatcher.RegEvent (TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString (), OnClickSelectLevelGo);

		EventDispatcher.RegEvent (EventType.Tutorial_Click_BuyGrenade.ToString (), OnClickBuyGrenade);
		EventDispatcher.RegEvent (EventType.Tutorial_Click_SelectGrenade.ToString (), OnClickSelectGrenade);
		EventDispatcher.RegEvent (TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString (), OnClickPreparePageGo);

		EventDispatcher.RegEvent (TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString (), OnClickHireFriendGo);

		EventDispatcher.RegEvent (TutorialMainUI.EventType.ReStart_Tutorial.ToString (), OnReTutorial);
	}

	void UnRegEvent ()
	{
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_EndTutorial.ToString (), OnEndTutorial);
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_LansquenetChange.ToString (), OnClickChangeLansquenet);
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_LansquenetUpgrade.ToString (), OnClickLansqDialog);
		EventDispatcher.UnRegEvent (TutorialMainUI.EventType.ChangePage.ToString (), OnChangePage);
		EventDispatcher.UnRegEvent (TutorialUpgradeWeapon.EventType.Tutorial_Click_Commando.ToString (), OnClickCommandoButton);
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradePlayer_Upgrade.ToString (), OnClickUpgradeButton);
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_Hat.ToString (), OnClickHatButton);
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_OneClick.ToString (), OnClickOnClickButton);
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradeClose.ToString (), OnClickUpgradeEquipPageCloseButton);
		EventDispatcher.UnRegEvent (TutorialTask.EventType.ClickBack.ToString (), OnClickBackButton);
		EventDispatcher.UnRegEvent (TutorialTask.EventType.Tutorial_PVE_Clicked.ToString (), OnClickMainPve);
		EventDispatcher.UnRegEvent (TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString (), OnClickSelectLevelGo);

		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_BuyGrenade.ToString (), OnClickBuyGrenade);
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_SelectGrenade.ToString (), OnClickSelectGrenade);
		EventDispatcher.UnRegEvent (TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString (), OnClickPreparePageGo);

		EventDispatcher.UnRegEvent (TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString (), OnClickHireFriendGo);

		EventDispatcher.UnRegEvent (TutorialMainUI.EventType.ReStart_Tutorial.ToString (), OnReTutorial);
	}

	/// <summary>
	/// Runs on each page change. If the mask is active, it is brought back to the top of the
	/// sibling order so it draws over the new page. The page name is read again for each check, and
	/// a matched page schedules its step after 1 second.
	/// </summary>
	object[] OnChangePage (bool needCallBack, object[] options)
	{
		if (_maskPanel.gameObject.activeSelf) {
			_maskPanel.RestoreWidget ();
			_maskPanel.transform.SetAsLastSibling ();
		}

		if (PageManager.Instance.GetCurPageName () == "SelectLansquenetPage") {
			_maskPanel.transform.SetAsLastSibling ();
			TimeoutFunction (1f, OnShowLansqItemBtn);
		}

		if (PageManager.Instance.GetCurPageName () == "StoreGetAidePopPage") {
			_maskPanel.transform.SetAsLastSibling ();
			TimeoutFunction (1f, ShowAwardOkTutorial);
		}

		if (PageManager.Instance.GetCurPageName () == "AchievementPopPage") {
			_maskPanel.transform.SetAsLastSibling ();
			TimeoutFunction (1f, ShowSelectAchievementOkTutorial);
		}

		// Reaching TeamPage with slots[0] non-zero raises the end event, which OnEndTutorial in
		// this same object handles.
		if (PageManager.Instance.GetCurPageName () == "TeamPage"
		    && UserRoleManager.Instance.userRoleInfo.srvData.slots [0] != 0) {
			EventDispatcher.SendEvent (EventType.Tutorial_Click_EndTutorial.ToString ());
		}
		return null;
	}

	/// <summary>
	/// Continue callback of the dialogs opened by StartDialog and OnReTutorial: covers the screen
	/// without a target, then highlights the team button after 0.4 seconds.
	/// </summary>
	void OnClickDialogContinue ()
	{
		_dlg.CloseDialog ();

		_maskPanel.Show (null);
		TimeoutFunction (0.4f, ShowMainPagePVE);
	}

	/// <summary>
	/// equips[0]==1 leads to the upgrade-button step after 2 seconds. Any other equips value with
	/// slots[0]==0 leads to the Lansq-button step. With slots[0] non-zero, no step is scheduled.
	/// </summary>
	object[] OnClickCommandoButton (bool needCallBack, object[] options)
	{
		_maskPanel.RestoreWidget ();

		if (_uiArrow != null)
			_uiArrow.Hide ();

		_popTips.Hide ();

		if (UserRoleManager.Instance.userRoleInfo.srvData.equips [0] == 1) {
            TimeoutFunction(2f, ShowUpgradeButton);
		} else {
			if(UserRoleManager.Instance.userRoleInfo.srvData.slots [0] == 0)
                TimeoutFunction(2f, ShowLansqButton);
		}
		return null;
	}

	/// <summary>
	/// Second step of the equipment chain: after 1.5 seconds the helmet button on MainRolePage is
	/// highlighted.
	/// </summary>
	object[] OnClickUpgradeButton (bool needCallBack, object[] options)
	{
		if (_uiArrow != null)
			_uiArrow.Hide ();
		
		_popTips.Hide ();
		_maskPanel.RestoreWidget ();

		TimeoutFunction (1.5f, ShowHatButton);

		return null;
	}

    /// <summary>
    /// The button group disabled by ShowHatButton is enabled again before the one-click step is
    /// shown 0.4 seconds later.
    /// </summary>
    object[] OnClickHatButton(bool needCallBack, object[] options)
    {
        // 装备界面
        MainRolePage mainRolePage = _uiRoot.GetComponentInChildren<MainRolePage>();
        mainRolePage.buttonGroup.enabled = true;

        _maskPanel.RestoreWidget();

        if (_uiArrow != null)
            _uiArrow.Hide();

        _popTips.Hide();

        TimeoutFunction(0.4f, ShowOneClickButton);

        return null;
    }

    /// <summary>
    /// Reports Tutorial_08 through TalkingDataUtils, then highlights the equipment page's close
    /// button after 1 second.
    /// </summary>
    object[] OnClickOnClickButton(bool needCallBack, object[] options)
    {
        TalkingDataUtils.Tutorial_08();
        _maskPanel.RestoreWidget();

        if (_uiArrow != null)
            _uiArrow.Hide();

        _popTips.Hide();

        TimeoutFunction(1f, ShowUpgradeEquipPageCloseButton);
        return null;
    }

    /// <summary>
    /// After the equipment page closes, the MainRolePage back button is highlighted after 1 second.
    /// </summary>
    object[] OnClickUpgradeEquipPageCloseButton(bool needCallBack, object[] options)
	{
		_maskPanel.RestoreWidget ();

		if (_uiArrow != null)
			_uiArrow.Hide ();

		_popTips.Hide ();

		TimeoutFunction (1f, ShowMainRolePageBackButton);

		return null;
	}

	/// <summary>
	/// The next step depends on the page shown after going back. MainRolePage hides the mask and
	/// shows the Lansq button after 1 second. TeamPage shows the Lansq button without hiding the
	/// mask. SurvivalModePage shows the team button. Any other page schedules nothing.
	/// </summary>
	object[] OnClickBackButton (bool needCallBack, object[] options)
	{
		_maskPanel.RestoreWidget ();
		_popTips.Hide ();

		if (_uiArrow != null)
			_uiArrow.Hide ();

		string page = PageManager.Instance.GetCurPageName ();
		if (page == "MainRolePage")
        {
            _maskPanel.Hide();
            TimeoutFunction(1f, ShowLansqButton);
        }
        else if (page == "TeamPage")
		{
            TimeoutFunction(1f, ShowLansqButton);
		}
		else if (page == "SurvivalModePage")
		{
            TimeoutFunction(1f, ShowTeamButton);
		}

		return null;
	}

	/// <summary>
	/// After the PVE click, the select-level battle button is highlighted 1.5 seconds later.
	/// </summary>
	object[] OnClickMainPve (bool needCallBack, object[] options)
	{
		if (_uiArrow != null)
			_uiArrow.Hide ();
		
		_popTips.Hide ();
		_maskPanel.RestoreWidget ();

		TimeoutFunction (1.5f, ShowSelectLevelOKButton);

		return null;
	}

	/// <summary>
	/// Acts only when the current level id is 11040 and ignores other levels. The full mask is
	/// shown, then ShowMaskPanel runs after 0.6 seconds and the buy step after another 0.5, so
	/// about 1.1 seconds in total.
	/// </summary>
	object[] OnClickSelectLevelGo (bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == 11040) {
			if (_uiArrow != null)
				_uiArrow.Hide ();

			_popTips.Hide ();

			_maskPanel.Show (null);
			_maskPanel.RestoreWidget ();

			TimeoutFunction (0.6f, ShowMaskPanel);
		}
		return null;
	}

	/// <summary>
	/// The phase change and equip step apply only at level 11040. The PlayerPrefs flag is written
	/// on every level, keyed by role id: id 42 gives "Grenade42". ShowBuyGrenadeButton reads this
	/// flag to skip the buy step.
	/// </summary>
	object[] OnClickBuyGrenade (bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == 11040) {
			if (_uiArrow != null)
				_uiArrow.Hide ();

			_popTips.Hide ();

			GlobalMiscData.TutorialPhase = TutorialPhase.Grenades_Usage;

			TimeoutFunction (0.2f, ShowEquipGrenadeButton);
		}
		PlayerPrefs.SetInt ("Grenade" + UserRoleManager.Instance.userRoleInfo.srvData.id.ToString (), 1);
		return null;
	}

	/// <summary>
	/// At level 11040, choosing the grenade moves to the prepare-page battle button after 0.4
	/// seconds.
	/// </summary>
	object[] OnClickSelectGrenade (bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == 11040) {
			_maskPanel.RestoreWidget ();

			if (_uiArrow != null)
				_uiArrow.Hide ();

			_popTips.Hide ();
			TimeoutFunction (0.4f, ShowPreparePageGoButton);
		}
		return null;
	}

	/// <summary>
	/// At level 11040, the hire-friend fire button is highlighted 1.5 seconds later, and the phase
	/// is set again to Grenades_Usage.
	/// </summary>
	object[] OnClickPreparePageGo (bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == 11040) {
			if (_uiArrow != null)
				_uiArrow.Hide ();

			_popTips.Hide ();
			_maskPanel.RestoreWidget ();

			GlobalMiscData.TutorialPhase = TutorialPhase.Grenades_Usage;

			TimeoutFunction (1.5f, ShowHireFriendGoButton);
		}
		return null;
	}

	/// <summary>
	/// Sets the grenade phase at level 11040 but schedules no further step from this class.
	/// </summary>
	object[] OnClickHireFriendGo (bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == 11040) {
			_maskPanel.RestoreWidget ();
			GlobalMiscData.TutorialPhase = TutorialPhase.Grenades_Usage;
		}
		return null;
	}


	/// <summary>
	/// Unlike most handlers, this one runs its next step at once, with no timeout.
	/// OnShowAddLansqBtn plays "guide120" before this method plays "guide043".
	/// </summary>
	object[] OnClickLansqDialog (bool needCallBack, object[] options)
	{
		_popTips.Hide ();
		_uiArrow.Hide ();
		_maskPanel.Hide ();
		OnShowAddLansqBtn ();
		PlayAudioClip ("guide043");
		return null;
	}

	//	结束引导
	object[] OnEndTutorial (bool needCallBack, object[] options)
	{
		_popTips.Hide ();
		if (_uiArrow != null)
			_uiArrow.Hide ();
		_maskPanel.Hide ();
		_dlg.Show (Localization.Instance.GetText ("guide123"), OnCloseTutorial, null);

		PlayAudioClip ("guide043");
		return null;
	}

	/// <summary>
	/// Restart path: shows the "guide122" dialog, whose continue button leads back through
	/// OnClickDialogContinue to the team-button step.
	/// </summary>
	object[] OnReTutorial (bool needCallBack, object[] options)
	{
		_maskPanel.RestoreWidget ();
		_maskPanel.Hide ();
		_dlg.Show (Localization.Instance.GetText ("guide122"), OnClickDialogContinue, null);
		return null;
	}

	/// <summary>
	/// Closes any open dialog, then masks and points at the UpLansq widget on the
	/// RoleOrWeaponUpgrade page.
	/// </summary>
	void OnShowAddLansqBtn ()
	{
		_dlg.CloseDialog ();
		RoleOrWeaponUpgrade upgradePage = _uiRoot.GetComponentInChildren<RoleOrWeaponUpgrade> ();
		_maskPanel.Show (upgradePage.UpLansq.transform);
		Camera cam = Camera.main;
		RectTransform rt = upgradePage.UpLansq.gameObject.GetComponent<RectTransform> ();
		Vector3 vecTL = GetTransformScreenOrigin (cam, upgradePage.UpLansq.gameObject.transform, rt);
		Vector3 vecBR = GetTransformScreenCenter (cam, upgradePage.UpLansq.gameObject.transform, rt);
		ShowArrowOnGameObject (_uiRoot, upgradePage.UpLansq.gameObject);

		PlayAudioClip ("guide120");
	}

	/// <summary>
	/// After 1 second, the replace button on SelectLansquenetPage is highlighted.
	/// </summary>
	object[] OnClickChangeLansquenet (bool needCallBack, object[] options)
	{
		if (_uiArrow != null)
			_uiArrow.Hide ();
		_popTips.Hide ();
		_maskPanel.RestoreWidget ();

		TimeoutFunction (1f, OnShowLansqItemChangeBtn);

		return null;
	}

	/// <summary>
	/// Second half of the select-level delay chain: the mask is shown again, then the buy-grenade
	/// step runs 0.5 seconds later.
	/// </summary>
	void ShowMaskPanel ()
	{
		_maskPanel.Show (null);
		TimeoutFunction (0.5f, ShowBuyGrenadeButton);
	}

	/// <summary>
	/// Covers the screen for 1 second before StartDialog, so no input reaches the page while it
	/// settles.
	/// </summary>
	void Ready ()
	{
		_maskPanel.Show (null);
		TimeoutFunction (1f, StartDialog);
	}

	/// <summary>
	/// Rows with status 1 or 2 are sorted status descending, so any status-2 row comes first.
	/// Traced cases: statuses [2,1] take the first row and go to the achievement step without a
	/// dialog or audio. Statuses [1,1] or no rows finish the loop and open a dialog. The status
	/// value must be boxed as int, because an unboxing cast to int throws on other types.
	/// </summary>
	void StartDialog ()
	{
		_maskPanel.Hide();
		var aRecords = DataStore.Instance.Query ("select * from player_achivement where player_id=?and (status=1 or status=2) order by status desc",
		                                         UserRoleManager.Instance.userRoleInfo.srvData.id);

		for (int i = 0; i < aRecords.Count; i++) {
			Dictionary<string, object> achievementData = aRecords [i];
			
			int status = (int)achievementData ["status"];
            if (status == 2)
            {
				ShowSelectAchievementTutorial ();
				return;
			}
		}
		// Message choice: "guide122" only when slots[0]==0 and equips[0]==1, otherwise "guide121".
		// Both dialogs continue the same way.
		if (UserRoleManager.Instance.userRoleInfo.srvData.slots [0] == 0 && UserRoleManager.Instance.userRoleInfo.srvData.equips [0] == 1)
        {
            _dlg.Show(Localization.Instance.GetText ("guide122"), OnClickDialogContinue, null);
		} else {
            _dlg.Show(Localization.Instance.GetText ("guide121"), OnClickDialogContinue, null);
		}
        PlayAudioClip("guide043");
    }

	/// <summary>
	/// When no GameMainPage exists under the root, the mask is hidden so the screen is not left
	/// blocked without a target.
	/// </summary>
	void ShowTeamButton ()
	{
		GameMainPage mainpage = _uiRoot.GetComponentInChildren<GameMainPage> ();
		if (mainpage == null) {
			_maskPanel.Hide ();
			return;
		}

		GameObject btn = (mainpage.teamButton).gameObject;

		_maskPanel.Show (btn.transform);
		ShowArrowOnGameObject (_uiRoot, btn);
        PlayAudioClip("guide034");
    }

	//PVE下鉴定按钮引导
	void ShowSelectAchievementTutorial ()
	{
		AchievementsItem[] widgets = _uiRoot.GetComponentsInChildren<AchievementsItem> ();
		AchievementsItem _WeaponWidget = null;
		for (int i = 0; i < widgets.Length; i++) {
			_WeaponWidget = widgets [0];
			break;
		}
		GameObject uiAnchor = _WeaponWidget.gameObject;
		
		_maskPanel.Show (uiAnchor.transform);
		
		Vector3 vecOutSide = GetRectformScreenCenter2 (Camera.main, uiAnchor.transform, uiAnchor.GetComponent<RectTransform> ());
		ShowArrowOnGameObject (_uiRoot, uiAnchor);
	}

	//	鉴定界面ok提示
	void ShowSelectAchievementOkTutorial ()
	{
		AchievementsPopPage aachievementsPopPage = _uiRoot.GetComponentInChildren<AchievementsPopPage> ();
		Transform transOk = aachievementsPopPage.gameObject.transform.FindChild ("btn_ok");
		GameObject uiAnchor = transOk.gameObject;
		_maskPanel.Show (uiAnchor.transform);
		
		Vector3 vecOutSide = GetRectformScreenCenter2 (Camera.main, uiAnchor.transform, uiAnchor.GetComponent<RectTransform> ());
		ShowArrowOnGameObject (_uiRoot, uiAnchor);
	}

	//	领取界面ok提示
	void ShowAwardOkTutorial ()
	{
		StoreGetAidePopPage astoreGetAidePopPage = _uiRoot.GetComponentInChildren<StoreGetAidePopPage> ();
		Transform transOk = astoreGetAidePopPage.gameObject.transform.FindChild ("btn_ok");
		GameObject uiAnchor = transOk.gameObject;
		_maskPanel.Show (uiAnchor.transform);
		
		Vector3 vecOutSide = GetRectformScreenCenter2 (Camera.main, uiAnchor.transform, uiAnchor.GetComponent<RectTransform> ());
		ShowArrowOnGameObject (_uiRoot, uiAnchor);
	}

	/// <summary>
	/// First step of the equipment chain: masks the player upgrade button and points the arrow at
	/// it.
	/// </summary>
	void ShowUpgradeButton ()
	{
		RoleOrWeaponUpgrade upgradePage = _uiRoot.GetComponentInChildren<RoleOrWeaponUpgrade> ();
		_maskPanel.Show (upgradePage.updatePlayerButton.transform);
		ShowArrowOnGameObject (_uiRoot, upgradePage.updatePlayerButton.gameObject);

		RectTransform rt = upgradePage.updatePlayerButton.gameObject.GetComponent<RectTransform> ();
		Vector3 vec = GetTransformScreenCenter (Camera.main, upgradePage.updatePlayerButton.gameObject.transform, rt);
		vec.y += 40;
		vec.x += 40;

		PlayAudioClip("guide044");
	}

	/// <summary>
	/// buttonGroup stays disabled while the helmet is highlighted and is re-enabled in
	/// OnClickHatButton. The tip moves from the helmet's screen center 10 up and 10 left, so a
	/// center of (400,300) gives (390,310), with a 360x140 bottom-left pivot.
	/// </summary>
	void ShowHatButton ()
	{
		MainRolePage mainRolePage = _uiRoot.GetComponentInChildren<MainRolePage>();
		mainRolePage.buttonGroup.enabled = false;
		_maskPanel.Show (mainRolePage.HelmetButton.transform);
		ShowArrowOnGameObject (_uiRoot, mainRolePage.HelmetButton.gameObject);
		
		RectTransform rt = mainRolePage.HelmetButton.gameObject.GetComponent<RectTransform> ();
		Vector3 vec = GetTransformScreenCenter (Camera.main, mainRolePage.HelmetButton.gameObject.transform, rt);
		vec.y += 10;
		vec.x -= 10;
		_popTips.Show (Camera.main, Localization.Instance.GetText ("guide044"), TutorialPopTip.Pivot.BottomLeft, vec, 360, 140);
        PlayAudioClip("guide044");
    }

    /// <summary>
    /// Tip offset from the button center is +55 x and +26 y: a center of (500,200) gives (555,226),
    /// with a bottom-right pivot and a 360x100 size.
    /// </summary>
    void ShowOneClickButton()
    {
        EquipmentUpgradePage equipmentUpgradePage = _uiRoot.GetComponentInChildren<EquipmentUpgradePage>();
        _maskPanel.Show(equipmentUpgradePage.oneClickButton.transform);
        ShowArrowOnGameObject(_uiRoot, equipmentUpgradePage.oneClickButton.gameObject);

        RectTransform rt = equipmentUpgradePage.oneClickButton.gameObject.GetComponent<RectTransform>();
        Vector3 vec = GetTransformScreenCenter(Camera.main, equipmentUpgradePage.oneClickButton.gameObject.transform, rt);
        vec.x += 55;
        vec.y += 26;
        _popTips.Show(Camera.main, Localization.Instance.GetText("guide045"), TutorialPopTip.Pivot.BottomRight, vec, 360, 100);
        PlayAudioClip("guide045");
    }

    /// <summary>
    /// Only the mask and arrow are shown for the close button; no tip or clip is used.
    /// </summary>
    void ShowUpgradeEquipPageCloseButton()
    {
        EquipmentUpgradePage equipmentUpgradePage = _uiRoot.GetComponentInChildren<EquipmentUpgradePage>();
        _maskPanel.Show(equipmentUpgradePage.closeButton.transform);
        ShowArrowOnGameObject(_uiRoot, equipmentUpgradePage.closeButton.gameObject);
    }

    /// <summary>
    /// Masks the MainRolePage back button; ShowBackButtonHint receives that button and handles the
    /// hint.
    /// </summary>
    void ShowMainRolePageBackButton()
    {
        MainRolePage mainRolePage = _uiRoot.GetComponentInChildren<MainRolePage>();
        _maskPanel.Show (mainRolePage.BackButton.transform);

		if( null == _uiArrow )
		{
			CreateArrow(_uiRoot);
		}
		ShowBackButtonHint (mainRolePage.BackButton) ;
    }

	/// <summary>
	/// Same back-button pattern as ShowMainRolePageBackButton, applied to the RoleOrWeaponUpgrade
	/// page's back widget.
	/// </summary>
	void ShowCommandoPageBackButton ()
	{
		RoleOrWeaponUpgrade upgradePage = _uiRoot.GetComponentInChildren<RoleOrWeaponUpgrade> ();
		_maskPanel.Show (upgradePage.back.transform);
		
		if( null == _uiArrow )
		{
			CreateArrow(_uiRoot);
		}
		ShowBackButtonHint (upgradePage.back) ;
	}

	/// <summary>
	/// Same back-button pattern, applied to SurvivalModePage's back widget.
	/// </summary>
	void ShowSurvivalModePage ()
	{
		SurvivalModePage survivalModePage = _uiRoot.GetComponentInChildren<SurvivalModePage> ();
		_maskPanel.Show (survivalModePage.back.transform);
		
		if( null == _uiArrow )
		{
			CreateArrow(_uiRoot);
		}
		ShowBackButtonHint (survivalModePage.back) ;

	}

    /// <summary>
    /// Despite its name, this step highlights GameMainPage.teamButton. The "guide115" tip is
    /// anchored at the button's screen center with a bottom-left pivot. It is reached from the
    /// dialog continue path and from Start's forced path.
    /// </summary>
    void ShowMainPagePVE()
    {
        GameMainPage mainpage = _uiRoot.GetComponentInChildren<GameMainPage>();

        _maskPanel.Show(mainpage.teamButton.gameObject.transform);

        Camera cam = Camera.main;
        RectTransform rt = (mainpage.teamButton).gameObject.GetComponent<RectTransform>();
        Vector3 vecTL = TutorialPhaseBase.GetTransformScreenOrigin(cam, mainpage.teamButton.gameObject.transform, rt);
        Vector3 vecBR = TutorialPhaseBase.GetTransformScreenCenter(cam, mainpage.teamButton.gameObject.transform, rt);

        ShowArrowOnGameObject(_uiRoot, mainpage.teamButton.gameObject);

        _popTips.Show(Camera.main, Localization.Instance.GetText("guide115"), TutorialPopTip.Pivot.BottomLeft, vecBR, 350, 150);
        PlayAudioClip("guide020");
    }

	/// <summary>
	/// Highlights the first LansquenetItem found and stores it in the _WeaponWidget field. This
	/// step uses ShowArrawOnGameObject with the camera instead of the root. The tip sits 50 px
	/// right of the item's center with a left pivot.
	/// </summary>
	void OnShowLansqItemBtn () 
	{
		LansquenetItem[] widgets = _uiRoot.GetComponentsInChildren <LansquenetItem> ();
		LansquenetItem _WeaponWidget = null;
		for (int i = 0; i < widgets.Length; i++) {
			_WeaponWidget = widgets [i];
			break;
		}
		this._WeaponWidget = _WeaponWidget;
		GameObject uiAnchor = _WeaponWidget.gameObject;

		_maskPanel.Show (uiAnchor.transform);

		ShowArrawOnGameObject (Camera.main, uiAnchor);

		RectTransform rt = uiAnchor.GetComponent<RectTransform> ();
		Vector3 vec = GetTransformScreenCenter (Camera.main, uiAnchor.transform, rt);
		vec.x += 50;
		
		_popTips.Show (Camera.main, Localization.Instance.GetText ("guide119"), TutorialPopTip.Pivot.Left, vec, 350, 100);
		PlayAudioClip ("guide054");
	}

	/// <summary>
	/// Base cleanup runs first, then every handler registered by RegEvent is removed.
	/// </summary>
	public override void Close ()
	{
		base.Close ();
		UnRegEvent ();
	}

	/// <summary>
	/// Clears the mask, arrow and tip before masking the battle button. The tip point is the
	/// button's left-edge screen point moved 53 px down, with a right-bottom pivot and a 210x100
	/// size.
	/// </summary>
	void ShowSelectLevelOKButton ()
	{
		SelectLevelPage selectLevelPage = _uiRoot.GetComponentInChildren<SelectLevelPage> ();

		_maskPanel.Hide ();
		_uiArrow.Hide ();
		_popTips.Hide ();
		_maskPanel.Show (selectLevelPage.battleButton.gameObject.transform);

		ShowArrowOnGameObject (_uiRoot, selectLevelPage.battleButton.gameObject);

		RectTransform rt = selectLevelPage.battleButton.gameObject.GetComponent<RectTransform> ();
		Vector3 vec = GetTransformScreentLeft (Camera.main, selectLevelPage.battleButton.gameObject.transform, rt);
        vec.y -= 53;

        _popTips.Show (Camera.main, Localization.Instance.GetText ("guide022"), TutorialPopTip.Pivot.RightBottom, vec, 210, 100);
        PlayAudioClip("guide022");
    }

    /// <summary>
    /// Checks are ordered: an unbuyable cell jumps to the go button. A stored "Grenade&lt;id&gt;"
    /// flag masks the cell and goes to the equip step; PlayerPrefs.GetInt returns 0 for a missing
    /// key. An already selected cell jumps to the go button. Only otherwise is the buy step shown.
    /// A bought and selected cell therefore still gets the equip step.
    /// </summary>
    void ShowBuyGrenadeButton()
    {
        PreparePage preparePage = _uiRoot.GetComponentInChildren<PreparePage>();

        PropCellWidget cell = preparePage.GetGrenadeCell4Tutorial();
 
        if (!CheckCouldBuy(cell))
        {
            ShowPreparePageGoButton();
            return;
        }

        if (PlayerPrefs.GetInt("Grenade" + UserRoleManager.Instance.userRoleInfo.srvData.id.ToString()) > 0)
        {
            _maskPanel.Show(cell.transform);
            ShowEquipGrenadeButton();
            return;
        }

        if (cell.IsSelected)
        {
            ShowPreparePageGoButton();
            return;
        }

        _maskPanel.Show(cell.transform);
        // selectButton is disabled so only buy can be pressed; ShowEquipGrenadeButton enables it
        // again.
        cell.selectButton.enabled = false;
        ShowArrowOnGameObject(_uiRoot, cell.buyButton.gameObject);

        // The tip starts at the buy button's screen position moved 30 left and 51 down: (600,400)
        // gives (570,349).
        Vector3 vec = Camera.main.WorldToScreenPoint(cell.buyButton.gameObject.transform.position);
        vec.x -= 30;
        vec.y -= 51;

        _popTips.Show(Camera.main, Localization.Instance.GetText("guide047"), TutorialPopTip.Pivot.TopRight, vec, 360, 100);
        PlayAudioClip("guide047");
    }

    /// <summary>
    /// Swaps the cell's buttons: select is enabled and buy is disabled. The mask is left as set
    /// earlier, either on the cell by the buy step or by ShowBuyGrenadeButton's stored-flag branch.
    /// </summary>
    void ShowEquipGrenadeButton()
    {
        PreparePage preparePage = _uiRoot.GetComponentInChildren<PreparePage>();
        PropCellWidget cell = preparePage.GetGrenadeCell4Tutorial();

        cell.selectButton.enabled = true;
        cell.buyButton.enabled = false;

        ShowArrowOnGameObject(_uiRoot, cell.selectButton.gameObject);

        Vector3 vec = Camera.main.WorldToScreenPoint(cell.selectButton.gameObject.transform.position);
        vec.x += 277;
        vec.y -= 51;

        _popTips.Show(Camera.main, Localization.Instance.GetText("guide048"), TutorialPopTip.Pivot.TopRight, vec, 310, 100);
        PlayAudioClip("guide048");
    }

    /// <summary>
    /// Masks the prepare page's battle button. The "guide024" tip is placed with the same
    /// left-edge, 53-px-down rule as the select-level step, but at a 360x100 size.
    /// </summary>
    void ShowPreparePageGoButton()
    {
        PreparePage preparePage = _uiRoot.GetComponentInChildren<PreparePage>();

        _maskPanel.Show(preparePage.battleButton.transform);

        ShowArrowOnGameObject(_uiRoot, preparePage.battleButton.gameObject);
        RectTransform rt = preparePage.battleButton.gameObject.GetComponent<RectTransform>();
        Vector3 vec = GetTransformScreentLeft(Camera.main, preparePage.battleButton.transform, rt);
        vec.y -= 53;
        _popTips.Show(Camera.main, Localization.Instance.GetText("guide024"), TutorialPopTip.Pivot.RightBottom, vec, 360, 100);
    }

    /// <summary>
    /// Uses the same tip text and placement rule as the prepare step, but for SelectAssistPage's
    /// fire button, and also plays "guide024".
    /// </summary>
    void ShowHireFriendGoButton()
    {
        SelectAssistPage selectAssistPage = _uiRoot.GetComponentInChildren<SelectAssistPage>();

        _maskPanel.Show(selectAssistPage.fireButton.transform);

        ShowArrowOnGameObject(_uiRoot, selectAssistPage.fireButton.gameObject);
        RectTransform rt = selectAssistPage.fireButton.gameObject.GetComponent<RectTransform>();
        Vector3 vec = GetTransformScreentLeft(Camera.main, selectAssistPage.fireButton.transform, rt);
        vec.y -= 53;
        _popTips.Show(Camera.main, Localization.Instance.GetText("guide024"), TutorialPopTip.Pivot.RightBottom, vec, 360, 100);
        PlayAudioClip("guide024");
    }

    /// <summary>
    /// The tip is placed 10 px above the Lansq button's screen center: a center y of 300 gives 310.
    /// </summary>
    void ShowLansqButton()
	{
		RoleOrWeaponUpgrade upgradePage = _uiRoot.GetComponentInChildren<RoleOrWeaponUpgrade> ();
		_maskPanel.Show (upgradePage.LansqBtn.transform);

		Camera cam = Camera.main;
		RectTransform rt = upgradePage.LansqBtn.gameObject.GetComponent<RectTransform> ();
		Vector3 vecTL = TutorialPhaseBase.GetTransformScreenOrigin (cam, upgradePage.LansqBtn.gameObject.transform, rt);
		Vector3 vecBR = TutorialPhaseBase.GetTransformScreenCenter (cam, upgradePage.LansqBtn.gameObject.transform, rt);
		
		ShowArrowOnGameObject (_uiRoot, upgradePage.LansqBtn.gameObject);
		
		_popTips.Show (Camera.main, Localization.Instance.GetText ("guide117"), TutorialPopTip.Pivot.BottomLeft, new Vector3 (vecBR.x, vecBR.y + 10, vecBR.z), 350, 150);
        PlayAudioClip("guide020");
	}

	/// <summary>
	/// Masks and points at SelectLansquenetPage's replace button, with audio but no tip.
	/// </summary>
	void OnShowLansqItemChangeBtn ()
	{
		SelectLansquenetPage instance = _uiRoot.GetComponentInChildren<SelectLansquenetPage>();
		_maskPanel.Show (instance.replaceBtn.transform);
		
		Camera cam = Camera.main;
		RectTransform rt = instance.replaceBtn.gameObject.GetComponent<RectTransform> ();
		Vector3 vecTL = TutorialPhaseBase.GetTransformScreenOrigin (cam, instance.replaceBtn.gameObject.transform, rt);
		Vector3 vecBR = TutorialPhaseBase.GetTransformScreenCenter (cam, instance.replaceBtn.gameObject.transform, rt);
		ShowArrowOnGameObject (_uiRoot, instance.replaceBtn.gameObject);
		
		PlayAudioClip ("guide020");
	}

	/// <summary>
	/// Dialog close callback for the ending message; it only forwards to EndTutorial.
	/// </summary>
	void OnCloseTutorial ()
	{
        EndTutorial();
    }

    /// <summary>
    /// Sets the same wait phase as Start's finished branch, closes the dialog and mask, and removes
    /// all handlers before going to GameMainPage, so later events no longer schedule steps from
    /// this object.
    /// </summary>
    void EndTutorial()
    {
        GlobalMiscData.TutorialPhase = TutorialPhase.Weapon_Upgrade_Wait;
        _dlg.CloseDialog();
        _maskPanel.Hide();
        UnRegEvent();
        PageManager.Instance.GoPage("GameMainPage");
    }
}
