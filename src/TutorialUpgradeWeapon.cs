/*
 * Runs a step-by-step weapon-upgrade tutorial over the main UI. Each step highlights one widget
 * through the mask panel, points the arrow at it, and may show a pop tip and a voice clip, then
 * waits for a named UI event before a timer starts the next step. Start reads the primary weapon's
 * level and star, registers the handlers and builds the hidden mask, tip, arrow and dialog under
 * MainUIRoot. It then either ends at once or opens the first dialog. The main chain runs team
 * page, weapon info, upgrade page, materials, star-up selection and star success, and ends in a
 * dialog that sets TutorialPhase.End. A back-button chain and a PVE chain (level select, prepare,
 * assist) share the same widgets, and Close, OnDestroy and EndDialog remove the handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

/// <summary>
/// Uses _maskPanel, _popTips and _dialog from TutorialPhaseBase, which CreateWidget assigns; the
/// handlers and Show methods below all assume they exist.
/// </summary>
public class TutorialUpgradeWeapon : TutorialPhaseBase
{
	/// <summary>
	/// Member names become dispatcher keys through ToString(), so renaming a member changes the
	/// string the UI must raise for that step; numeric values are not used in this class.
	/// </summary>
	public enum EventType
	{
		Tutorial_Click_Commando,
		Tutorial_Click_UpgradeWeapon,
		Tutorial_Click_WeaponInfo_Upgrade,
		Tutorial_Click_WeaponUpgrade_AutoAdd,
		Tutorial_Click_WeaponUpgrade_Upgrade,
		Tutorial_Close_UpgradeWindow,
		Tutorial_Click_UpgradeStarPromote,
		Tutorial_Click_UpgradeWeaponEquip,
		Tutorial_Click_UpgradeEquipOK,
		Tutorial_Click_UpgradeEquipClose,
		Tutorial_Click_AddMaterial,
		Tutorial_Click_SelectWeapon,
		Tutorial_Click_SelectWeapon_OK,
		Tutorial_Show_UpgradeStarSuccess,
		Tutorial_Click_UpgradeStarSuccess,
		Tutorial_PopView_Show,
	}

	/// <summary>
	/// Set in Start and again in CreateWidget; every page lookup searches its children with
	/// GetComponentInChildren, so a page outside this root is never found.
	/// </summary>
	private GameObject _uiRoot = null;
	/// <summary>
	/// Several handlers reparent the arrow to _uiRoot before hiding it, then the next Show step
	/// places it on a new target through ShowArrowOnGameObject.
	/// </summary>
	private TutorialUIArrow _uiArrow;
	/// <summary>
	/// Read once in Start and not refreshed as the player upgrades during the tutorial: a level
	/// above 1 picks the guide127 opening text instead of guide033, and a star above 1 ends the
	/// phase immediately.
	/// </summary>
	int _weaponLevel = 0;
	int _weaponStar = 0;

	public TutorialUpgradeWeapon()
	{
	}

	//setup
	public override void Start(GameObject prefab, TutorialManager manager)
	{
		// Without the root nothing can be built, so Start returns before base.Start and RegEvent
		// and the phase does nothing.
		_uiRoot = GameObject.Find ("MainUIRoot");
		if (_uiRoot == null)
		{
			return;
		}

		// For example, Level 3 and Star 1 run the tutorial with the guide127 opening, while Star 2
		// takes the early-finish branch below.
		var weaponData = UserRoleManager.Instance.userRoleInfo.GetPrimaryWeapon ();
		_weaponLevel = weaponData.Level;
		_weaponStar = weaponData.Star;


		base.Start (prefab, manager);

		// Handlers are registered even on the early-finish path; the non-forced branch below
		// removes them again straight away.
		RegEvent ();

		// Must run before the star check because both of its branches touch _maskPanel.
		CreateWidget();

		// A star count above 1 ends the phase here and reports completion. With Booter._forceTT
		// the player is still guided to the campaign entry after 1.5 s; otherwise the mask is
		// hidden and all handlers are removed.
		if (_weaponStar > 1) {
			GlobalMiscData.TutorialPhase = TutorialPhase.End;
			kochavaManager.Instance.KochavaUseTutorialComplete(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), 120.0f, "all end for tutorial");
			if(Booter._forceTT){
				_maskPanel.Show();
				TimeoutFunction(1.5f, ShowMainPagePVE);
			}else{
				_maskPanel.Hide();
				UnRegEvent();
				return;
			}
		} else {
			// Normal path: the mask goes up now and StartDialog runs 1 s later.
			Ready();
		}
	}

	//shut down
	public override void Close()
	{
		// Also called from ShowMainPagePVE when Booter._forceTT is off; the handlers are removed
		// after the base close.
		base.Close();
		UnRegEvent ();

	}

	public override void OnDestroy()
	{
		// The handlers are removed first, then the base teardown runs.
		UnRegEvent ();
		base.OnDestroy();
	}

	private void RegEvent()
	{
		// Registers one handler per step event, using this class's own EventType keys plus keys
		// defined by TutorialMainUI and TutorialTask.
		EventDispatcher.RegEvent(TutorialMainUI.EventType.ChangePage.ToString(), new EventDispatcher.OnEvent(this.OnChangePage));
		EventDispatcher.RegEvent(EventType.Tutorial_Click_Commando.ToString(), new EventDispatcher.OnEvent(this.OnClickTeamButton));
		EventDispatcher.RegEvent(EventType.Tutorial_Click_UpgradeWeapon.ToString(), new EventDispatcher.OnEvent(this.OnClickUpgradeWeapon));
		EventDispatcher.RegEvent (EventType.Tutorial_Click_WeaponInfo_Upgrade.ToString (), new EventDispatcher.OnEvent (this.OnClickWeaponInfoUpgrade));
		EventDispatcher.RegEvent (EventType.Tutorial_Click_WeaponUpgrade_AutoAdd.ToString (), new EventDispatcher.OnEvent (this.OnClickWeaponUpgradeAutoAdd));
		EventDispatcher.RegEvent (EventType.Tutorial_Click_WeaponUpgrade_Upgrade.ToString (), new EventDispatcher.OnEvent (this.OnClickWeaponUpgradePageUpgradeButton));
		EventDispatcher.RegEvent (EventType.Tutorial_Close_UpgradeWindow.ToString (), new EventDispatcher.OnEvent (this.OnCloseUpgradeWindow));
		EventDispatcher.RegEvent (EventType.Tutorial_Click_UpgradeStarPromote.ToString (), new EventDispatcher.OnEvent (this.OnEnterUpgreadeStarPage));
		EventDispatcher.RegEvent (EventType.Tutorial_Click_UpgradeWeaponEquip.ToString (), new EventDispatcher.OnEvent (this.OnEenterUpgradeEquipment));
		EventDispatcher.RegEvent (EventType.Tutorial_Click_UpgradeEquipOK.ToString (), new EventDispatcher.OnEvent (this.OnClickUpgradeEquipment));
		EventDispatcher.RegEvent (EventType.Tutorial_Click_UpgradeEquipClose.ToString (), new EventDispatcher.OnEvent (this.OnClickUpgradeEquipmentClose));
		EventDispatcher.RegEvent (EventType.Tutorial_Click_AddMaterial.ToString (), new EventDispatcher.OnEvent (this.OnClickAddMaterialButton));
		EventDispatcher.RegEvent (EventType.Tutorial_Click_SelectWeapon.ToString (), new EventDispatcher.OnEvent (this.OnClickSelectWeapon));
		EventDispatcher.RegEvent (EventType.Tutorial_Click_SelectWeapon_OK.ToString (), new EventDispatcher.OnEvent (this.OnClickSelectWeaponOK));
		EventDispatcher.RegEvent (EventType.Tutorial_Show_UpgradeStarSuccess.ToString (), new EventDispatcher.OnEvent (this.OnUpgradeStarSuccessShow));
		EventDispatcher.RegEvent (EventType.Tutorial_Click_UpgradeStarSuccess.ToString (), new EventDispatcher.OnEvent (this.OnUpgradeStarSuccessClick));
		EventDispatcher.RegEvent (TutorialTask.EventType.ClickBack.ToString (), new EventDispatcher.OnEvent (this.OnClickBack));
		EventDispatcher.RegEvent (TutorialTask.EventType.Tutorial_PVE_Clicked.ToString (), new EventDispatcher.OnEvent (this.OnClickPVE));
		EventDispatcher.RegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickSelectLevelGo));
		EventDispatcher.RegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickPreparePageGo));
		EventDispatcher.RegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickHireFriendGo));
		EventDispatcher.RegEvent (EventType.Tutorial_PopView_Show.ToString (), new EventDispatcher.OnEvent (this.OnSimplePopViewShow));
		EventDispatcher.RegEvent (TutorialMainUI.EventType.ReStart_Tutorial.ToString (), new EventDispatcher.OnEvent (this.OnReTutorial));
	}

	private void UnRegEvent()
	{
		// Mirrors RegEvent entry for entry. The delegates here are new instances, which C#
		// compares equal to the registered ones because they share target and method.
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ChangePage.ToString(), new EventDispatcher.OnEvent(this.OnChangePage));
		EventDispatcher.UnRegEvent(EventType.Tutorial_Click_Commando.ToString(), new EventDispatcher.OnEvent(this.OnClickTeamButton));
		EventDispatcher.UnRegEvent(EventType.Tutorial_Click_UpgradeWeapon.ToString(), new EventDispatcher.OnEvent(this.OnClickUpgradeWeapon));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_WeaponInfo_Upgrade.ToString (), new EventDispatcher.OnEvent (this.OnClickWeaponInfoUpgrade));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_WeaponUpgrade_AutoAdd.ToString (), new EventDispatcher.OnEvent (this.OnClickWeaponUpgradeAutoAdd));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_WeaponUpgrade_Upgrade.ToString (), new EventDispatcher.OnEvent (this.OnClickWeaponUpgradePageUpgradeButton));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Close_UpgradeWindow.ToString (), new EventDispatcher.OnEvent (this.OnCloseUpgradeWindow));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradeStarPromote.ToString (), new EventDispatcher.OnEvent (this.OnEnterUpgreadeStarPage));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradeWeaponEquip.ToString (), new EventDispatcher.OnEvent (this.OnEenterUpgradeEquipment));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradeEquipOK.ToString (), new EventDispatcher.OnEvent (this.OnClickUpgradeEquipment));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradeEquipClose.ToString (), new EventDispatcher.OnEvent (this.OnClickUpgradeEquipmentClose));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_AddMaterial.ToString (), new EventDispatcher.OnEvent (this.OnClickAddMaterialButton));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_SelectWeapon.ToString (), new EventDispatcher.OnEvent (this.OnClickSelectWeapon));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_SelectWeapon_OK.ToString (), new EventDispatcher.OnEvent (this.OnClickSelectWeaponOK));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Show_UpgradeStarSuccess.ToString (), new EventDispatcher.OnEvent (this.OnUpgradeStarSuccessShow));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradeStarSuccess.ToString (), new EventDispatcher.OnEvent (this.OnUpgradeStarSuccessClick));
		EventDispatcher.UnRegEvent (TutorialTask.EventType.ClickBack.ToString (), new EventDispatcher.OnEvent (this.OnClickBack));
		EventDispatcher.UnRegEvent (TutorialTask.EventType.Tutorial_PVE_Clicked.ToString (), new EventDispatcher.OnEvent (this.OnClickPVE));
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickSelectLevelGo));
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickPreparePageGo));
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickHireFriendGo));
		EventDispatcher.UnRegEvent (EventType.Tutorial_PopView_Show.ToString (), new EventDispatcher.OnEvent (this.OnSimplePopViewShow));
		EventDispatcher.UnRegEvent (TutorialMainUI.EventType.ReStart_Tutorial.ToString (), new EventDispatcher.OnEvent (this.OnReTutorial));

	}

	private void UnSubRegEvent()
	{
		// Same as UnRegEvent except that Tutorial_Click_UpgradeStarSuccess stays registered. Once
		// the star-success popup shows, only that click can still move the tutorial on to
		// EndDialog.
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ChangePage.ToString(), new EventDispatcher.OnEvent(this.OnChangePage));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_Commando.ToString (), new EventDispatcher.OnEvent (this.OnClickTeamButton));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradeWeapon.ToString (), new EventDispatcher.OnEvent (this.OnClickUpgradeWeapon));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_WeaponInfo_Upgrade.ToString (), new EventDispatcher.OnEvent (this.OnClickWeaponInfoUpgrade));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_WeaponUpgrade_AutoAdd.ToString (), new EventDispatcher.OnEvent (this.OnClickWeaponUpgradeAutoAdd));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_WeaponUpgrade_Upgrade.ToString (), new EventDispatcher.OnEvent (this.OnClickWeaponUpgradePageUpgradeButton));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Close_UpgradeWindow.ToString (), new EventDispatcher.OnEvent (this.OnCloseUpgradeWindow));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradeStarPromote.ToString (), new EventDispatcher.OnEvent (this.OnEnterUpgreadeStarPage));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradeWeaponEquip.ToString (), new EventDispatcher.OnEvent (this.OnEenterUpgradeEquipment));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradeEquipOK.ToString (), new EventDispatcher.OnEvent (this.OnClickUpgradeEquipment));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_UpgradeEquipClose.ToString (), new EventDispatcher.OnEvent (this.OnClickUpgradeEquipmentClose));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_AddMaterial.ToString (), new EventDispatcher.OnEvent (this.OnClickAddMaterialButton));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_SelectWeapon.ToString (), new EventDispatcher.OnEvent (this.OnClickSelectWeapon));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Click_SelectWeapon_OK.ToString (), new EventDispatcher.OnEvent (this.OnClickSelectWeaponOK));
		EventDispatcher.UnRegEvent (EventType.Tutorial_Show_UpgradeStarSuccess.ToString (), new EventDispatcher.OnEvent (this.OnUpgradeStarSuccessShow));
		EventDispatcher.UnRegEvent (TutorialTask.EventType.ClickBack.ToString (), new EventDispatcher.OnEvent (this.OnClickBack));
		EventDispatcher.UnRegEvent (TutorialTask.EventType.Tutorial_PVE_Clicked.ToString (), new EventDispatcher.OnEvent (this.OnClickPVE));
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickSelectLevelGo));
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickPreparePageGo));
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickHireFriendGo));
		EventDispatcher.UnRegEvent (EventType.Tutorial_PopView_Show.ToString (), new EventDispatcher.OnEvent (this.OnSimplePopViewShow));
		EventDispatcher.UnRegEvent (TutorialMainUI.EventType.ReStart_Tutorial.ToString (), new EventDispatcher.OnEvent (this.OnReTutorial));
	}

	private void Ready()
	{
		
		// The mask covers the UI for 1 s, then StartDialog hides it and opens the first dialog.
		_maskPanel.Show ();
		TimeoutFunction (1f, StartDialog);
	}

	private void CreateWidget()
	{
	    // Builds the four shared widgets under the UI root and leaves each one hidden; later steps
	    // only show, move or hide them.
	    _uiRoot = GameObject.Find("MainUIRoot");

	    // ------ create panel ------
	    GameObject panel = CreateMaskPanel(_uiRoot);
		_maskPanel = panel.GetComponent<TutorialMaskPanel>();
	    if (_maskPanel)
	    {
			_maskPanel.Hide();
	    }

        CreatePopTip(_uiRoot);
        if (_popTips)
        {
            // The tip starts at local (0, -100, 0) until a step anchors it with _popTips.Show.
            _popTips.transform.localPosition = new Vector3(0, -100, 0);
            _popTips.Hide();
        }

	    GameObject arrow = CreateArrow(_uiRoot);
	    _uiArrow = arrow.GetComponent<TutorialUIArrow>();
	    if (_uiArrow)
	    {
	        _uiArrow.Hide();
	    }

	    // ------ create dialog
	    GameObject dialogPanel = CreateTutorialDialog(_uiRoot, true);
	    _dialog = dialogPanel.GetComponent<TutorialDialog>();
	    if (_dialog)
	    {
	        _dialog.CloseDialog();
	    }
	}

	private System.Object[] OnChangePage(bool needCallBack, System.Object[] options)
	{
		// When the mask is visible, it is restored and moved to last sibling so it draws over the
		// page that just loaded; a hidden mask is left alone.
		if(_maskPanel.gameObject.activeSelf)
		{
			_maskPanel.RestoreWidget();
			_maskPanel.transform.SetAsLastSibling();
		}

		return null;
	}

	private void OnClickDialogContinue()
	{
	    // Continue target for the opening and restart dialogs, where the current page picks the
	    // first step. GameMainPage leads to the team button after 0.4 s, and TeamPage goes
	    // straight to the team page step after 0.8 s. Any other page leaves the mask shown with no
	    // next step scheduled.
	    _dialog.CloseDialog();
		_maskPanel.Show();

		if(PageManager.Instance.GetCurPageName()== "GameMainPage")
		{
			TimeoutFunction(0.4f, ShowTeamButton);
		}
		else if(PageManager.Instance.GetCurPageName() == "TeamPage")
		{
			TimeoutFunction(0.8f, ShowTeamPageTutorial);
		}
		
	}

	private System.Object[] OnClickTeamButton(bool needCallBack, System.Object[] options)
	{
		// Team button pressed: the current highlight is cleared, and 1.2 s later
		// ShowTeamPageTutorial looks up RoleOrWeaponUpgrade, which must be under the root by then.
		_maskPanel.RestoreWidget ();
		if (_uiArrow != null)
		{
			_uiArrow.Hide();
		}

		_popTips.Hide ();

		TimeoutFunction (1.2f, ShowTeamPageTutorial);

		return null;
	}

	private System.Object[] OnClickUpgradeWeapon(bool needCallBack, System.Object[] options)
	{		
		_maskPanel.RestoreWidget ();		

		RoleOrWeaponUpgrade page = _uiRoot.GetComponentInChildren<RoleOrWeaponUpgrade>();
		// Re-enables the switch and change-weapon buttons that ShowTeamPageTutorial turned off,
		// before the weapon info step is scheduled 1.8 s later.
		page.switchButton.SetActive(true);
		page.changeWeaponButton.enabled = true;
		
		_uiArrow.transform.SetParent(_uiRoot.transform);
		if (_uiArrow != null)
		{
			_uiArrow.Hide();
		}

		TimeoutFunction (1.8f, ShowWeaponInfoTutorial);
		return null;
	}

	private System.Object[] OnClickWeaponInfoUpgrade(bool needCallBack, System.Object[] options)
	{
		_maskPanel.RestoreWidget ();
		
		_uiArrow.transform.SetParent(_uiRoot.transform);
		if (_uiArrow != null)
		{
			_uiArrow.Hide();
		}
		
		_popTips.Hide ();
		// 1.5 s later, ShowWeaponUpgradeAutoAdd chooses between the auto-add step and the
		// add-material step.
		TimeoutFunction (1.5f, ShowWeaponUpgradeAutoAdd);
		return null;
	}

	private System.Object[] OnClickWeaponUpgradeAutoAdd(bool needCallBack, System.Object[] options)
	{
		_maskPanel.RestoreWidget ();
		
		_uiArrow.transform.SetParent(_uiRoot.transform);
		if (_uiArrow != null)
		{
			_uiArrow.Hide();
		}
		
		_popTips.Hide ();
		
		// Auto-add pressed: the next highlight is the upgrade button on the same page.
		TimeoutFunction (1.5f, ShowWeaponUpgradeUpgradeButton);

		return null;
	}

	private System.Object[] OnClickWeaponUpgradePageUpgradeButton(bool needCallBack, System.Object[] options)
	{
		// Ends the level-upgrade part and schedules nothing; the chain resumes only when
		// Tutorial_Close_UpgradeWindow arrives.
		_maskPanel.RestoreWidget ();

		_uiArrow.transform.SetParent(_uiRoot.transform);
		if (_uiArrow != null)
		{
			_uiArrow.Hide();
		}
		
		_popTips.Hide ();
		
		return null;
	}

	private System.Object[] OnCloseUpgradeWindow(bool needCallBack, System.Object[] options)
	{
		// Upgrade window closed: the add-material dialog opens 1 s later and starts the star-up
		// part.
		TimeoutFunction(1f, ShowAddMaterialDialog);

		return null;
	}

	private object[] OnEnterUpgreadeStarPage(bool needCallBack, object[] options)
	{
		// Side branch: ShowStarPromoteBtn highlights the promote button on WeaponInfoPage after
		// 1.7 s.
		_maskPanel.RestoreWidget ();
		if (_uiArrow != null)
		{	
			_uiArrow.Hide();
		}

		_popTips.Hide();

		TimeoutFunction (1.7f, ShowStarPromoteBtn);

		return null;
	}

	private object[] OnEenterUpgradeEquipment(bool needCallBack, object[] options){
		// Unlike its neighbours, this handler neither restores the mask nor hides the arrow; it
		// only schedules the equipment button step after 1 s.
		TimeoutFunction (1f, ShowEquipmentBtn);

		return null;
	}

	private object[] OnClickUpgradeEquipment(bool needCallBack, object[] options){
		// Schedules the one-click upgrade highlight on WeaponEquipUpgradePage after 1 s.
		_maskPanel.RestoreWidget ();
		if (_uiArrow != null)
		{	
			_uiArrow.Hide();
		}
		
		_popTips.Hide();
		
		TimeoutFunction (1f, ShowUpgradeEquipBtn);
		
		return null;
	}

	private object[] OnClickUpgradeEquipmentClose(bool needCallBack, object[] options){
		// Schedules the close button highlight on WeaponEquipUpgradePage after 1.5 s.
		_maskPanel.RestoreWidget ();
		if (_uiArrow != null)
		{	
			_uiArrow.Hide();
		}
		
		_popTips.Hide();
		
		TimeoutFunction (1.5f, ShowUpgradeEquipCloseBtn);
		
		return null;
	}

	private System.Object[] OnReTutorial(bool needCallBack, object[] options)
	{
		// Restart request: any highlight is dropped, the mask is hidden and the start dialog
		// reopens with guide122, continuing through OnClickDialogContinue just as on the first
		// run.
		_maskPanel.RestoreWidget ();
		_maskPanel.Hide ();
		_dialog.Show (

			Localization.Instance.GetText("guide122"),
			OnClickDialogContinue,
			null);

		return null;
	}

	private void OnClickMaterialDialogContinue()
	{
		// Continue on the material dialog: the add-material button is highlighted 1 s after the
		// dialog closes.
		_dialog.CloseDialog();
		TimeoutFunction(1f, ShowAddMaterialButton);
	}

	private object[] OnClickAddMaterialButton(bool needCallBack, object[] options)
	{
		// Add material pressed: the selection page's tutorial item is highlighted after 0.6 s.
		_uiArrow.transform.SetParent(_uiRoot.transform);
		_maskPanel.RestoreWidget();

		if (_uiArrow != null)
		{
			_uiArrow.Hide();
		}

		_popTips.Hide();

		TimeoutFunction(0.6f, ShowWeaponStarUpSelectItemPageSelectWeapon);
		return null;
	}

	private object[] OnClickSelectWeapon(bool needCallBack, object[] options)
	{
		// Weapon picked: the selection page's OK button is highlighted after 1 s.
		_uiArrow.transform.SetParent(_uiRoot.transform);
		_maskPanel.RestoreWidget();

		if (_uiArrow != null)
		{
			_uiArrow.Hide();
		}

		_popTips.Hide();

		TimeoutFunction(1f, ShowWeaponStarUpSelectItemPageOKButton);
		return null;
	}

	private object[] OnClickSelectWeaponOK(bool needCallBack, object[] options)
	{
		// OK on the selection pressed: the star-up button on the upgrade page is highlighted after
		// 1 s.
		_uiArrow.transform.SetParent(_uiRoot.transform);
		_maskPanel.RestoreWidget();

		if (_uiArrow != null)
		{
			_uiArrow.Hide();
		}

		TimeoutFunction(1f, ShowWeaponUpgradeStarButton);

		return null;
	}

	private object[] OnSimplePopViewShow(bool needCallback, object[] options)
	{
		// Expects the popup as options[0]; any other object type makes the handler return without
		// changes.
		SimplePopPage popPage = options [0] as SimplePopPage;
		if (popPage == null)
		{
			return null;
		}

		if (_uiArrow != null)
		{
			_uiArrow.Hide();
		}

		// Keeps this popup's left button from being used while the tutorial runs.
		popPage.btnLeft.enabled = false;

		return null;
	}

	private object[] OnUpgradeStarSuccessShow(bool needCallBack, object[] options)
	{
		// Star-success popup shown: all handlers except the success click are removed first, then
		// the highlight and tip are cleared and the arrow is pointed at the popup's continue area.
		TalkingDataUtils.Tutorial_06 ();
		UnSubRegEvent ();

		_uiArrow.transform.SetParent(_uiRoot.transform);
		if (_uiArrow != null)
		{
			_uiArrow.Hide();
		}
		_maskPanel.RestoreWidget();
		_popTips.Hide();

		ShowUpgradeStarSuccessTutorial();

		return null;
	}

	private object[] OnUpgradeStarSuccessClick(bool needCallBack, object[] options)
	{
		// By this point it is the only handler still registered; the closing dialog opens 1 s
		// after the click.
		_uiArrow.transform.SetParent(_uiRoot.transform);
		if (_uiArrow != null)
		{
			_uiArrow.Hide();
		}

		TimeoutFunction (1f, EndDialog);

		return null;
	}

	//end dialog
	private void EndDialog()
	{
		// Shows the closing dialog and removes every remaining handler, so after this only the
		// dialog's continue callback can act.
		_dialog.Show(
			
			Localization.Instance.GetText("guide126"),
			this.OnClickDialogContinueEnd,
			null);
		PlayAudioClip ("guide033");
		UnRegEvent ();
	}

	private void OnClickDialogContinueEnd()
	{
		// The mask is hidden, the tutorial phase is marked End, and the player returns to
		// GameMainPage with an empty argument list.
		_dialog.CloseDialog();
		
		_maskPanel.Hide ();

		GlobalMiscData.TutorialPhase = TutorialPhase.End;

		PageManager.Instance.GoPage("GameMainPage", new object[]{});
	}

	private System.Object[] OnClickBack(bool needCallBack, System.Object[] options)
	{
		// Back pressed: the page name when the event arrives picks the next hint, one level up
		// each time.
		_maskPanel.RestoreWidget ();
		
		_uiArrow.transform.SetParent (_uiRoot.transform);
		if (_uiArrow != null)
		{
			_uiArrow.Hide ();
		}
		
		_popTips.Hide ();
		
		// WeaponUpgradePage leads to WeaponInfoPage's back button, WeaponInfoPage to the team
		// page's back button, and TeamPage to the campaign entry on the main page; any other page
		// gets no follow-up.
		if (PageManager.Instance.GetCurPageName () == "WeaponUpgradePage")
		{
			TimeoutFunction (1.5f, ShowWeaponInfoPageBack);
		}
		else if(PageManager.Instance.GetCurPageName () == "WeaponInfoPage")
		{
			TimeoutFunction (1.5f, ShowCommandoPageBack);
		}
		else if(PageManager.Instance.GetCurPageName () == "TeamPage")
		{
			TimeoutFunction (1.5f, ShowMainPagePVE);
		}
		
		return null;
	}

	private System.Object[] OnClickPVE(bool needCallBack, System.Object[] options)
	{
		
		// Campaign entry pressed: the level select page's battle button is highlighted after 1.5
		// s.
		_maskPanel.RestoreWidget ();
		if (_uiArrow != null) {
			_uiArrow.Hide();
		}

		_popTips.Hide ();

		TimeoutFunction (1.5f, ShowSelectLevel);

		return null;
	}

	private System.Object[] OnClickSelectLevelGo(bool needCallBack, System.Object[] options)
	{
		// The mask is shown again before it is restored, so the prepare page step starts from a
		// visible mask.
		_maskPanel.Show();
		_maskPanel.RestoreWidget();
		if (_uiArrow != null) {
			_uiArrow.Hide();
		}
		
		_popTips.Hide ();
		
		TimeoutFunction (1.5f, ShowPreparePage);
		
		return null;
	}

	private System.Object[] OnClickPreparePageGo(bool needCallBack, System.Object[] options)
	{
		// Prepare page battle pressed: the assist page's fire button is highlighted after 1.5 s.
		_maskPanel.RestoreWidget();
		if (_uiArrow != null) {
			_uiArrow.Hide();
		}
		
		_popTips.Hide ();
		
		TimeoutFunction (1.5f, ShowHireFriendPage);
		
		return null;
	}

	private System.Object[] OnClickHireFriendGo(bool needCallBack, System.Object[] options)
	{
		_maskPanel.RestoreWidget();
		if (_uiArrow != null) {
			_uiArrow.Hide();
		}
		
		_popTips.Hide ();
		// End of the PVE chain: no further step is scheduled, and the tutorial phase moves to
		// Player_Upgrade.
		GlobalMiscData.TutorialPhase = TutorialPhase.Player_Upgrade;
		return null;
	}

	private void StartDialog()
	{
		_maskPanel.Hide();
		// Fetches this player's achievements with status 1 or 2, highest status first, with the
		// player id bound to the ? parameter.
		var list = DataStore.Instance.Query ("select * from player_achivement where player_id=?and (status=1 or status=2) order by status desc",UserRoleManager.Instance.userRoleInfo.srvData.id);
		for (int i = 0; i < list.Count; i++) {
			Dictionary<string, object> item = list [i];
			// Status is read as a boxed int. Any row with status 2 sends the player to the
			// achievement step instead of the upgrade dialog; for example, rows with status 2 and
			// 1 return the status-2 row first and hit the early return.
			if ((int)item ["status"] == 2) {
				ShowSelectAchievementTutorial();
				return;
			}
		}
		// Otherwise the weapon level read in Start picks the dialog text.
		if (_weaponLevel > 1)
		{
			_dialog.Show(
				
				Localization.Instance.GetText("guide127"),
				this.OnClickDialogContinue,
				null);
		}
		else
		{
			_dialog.Show(
				
				Localization.Instance.GetText("guide033"),
				this.OnClickDialogContinue,
				null);
		}

		
		// The same voice clip plays for both dialog texts.
		PlayAudioClip ("guide033");
	}

	private void ShowTeamButton()
	{
		GameMainPage gamePage =  _uiRoot.GetComponentInChildren<GameMainPage>();
		// If the main page is not under the root, the mask is hidden and the step ends without a
		// highlight.
		if (gamePage == null)
		{
			_maskPanel.Hide();
			return;
		}
		
		GameObject targetButton =  gamePage.teamButton.gameObject;
		_maskPanel.Show(targetButton.transform);

		this.ShowArrowOnGameObject(_uiRoot, targetButton);
		PlayAudioClip ("guide034");
	}

	private void ShowTeamPageTutorial()
	{
		RoleOrWeaponUpgrade page = _uiRoot.GetComponentInChildren<RoleOrWeaponUpgrade>();
		// The mask highlights the master weapon area while the arrow points at the update weapon
		// button.
		_maskPanel.Show(page.masterWeapon.transform);

		// These stay off until OnClickUpgradeWeapon turns them back on.
		page.switchButton.SetActive (false);
		page.changeWeaponButton.enabled = false;
		
		RectTransform rectTrans = page.updateWeaponButton.GetComponent<RectTransform> ();
		
		// The update button is forced on so the arrow's target can be pressed.
		if (!page.updateWeaponButton.enabled)
		{
			page.updateWeaponButton.enabled = true;
		}

		this.ShowArrowOnGameObject(_uiRoot, page.updateWeaponButton.gameObject);
	}

	private void ShowWeaponInfoTutorial()
	{
		WeaponInfoPage page = _uiRoot.GetComponentInChildren<WeaponInfoPage>();
		_maskPanel.Show(page._upgradeButton.transform);
		
		RectTransform rectTrans = page._upgradeButton.gameObject.GetComponent<RectTransform> ();

		this.ShowArrowOnGameObject(_uiRoot, page._upgradeButton.gameObject);

		Vector3 center = GetTransformScreenCenter(Camera.main, page._upgradeButton.gameObject.transform, rectTrans);

		// The tip anchor is the button's screen centre moved 50 right and 60 up, with a
		// BottomRight pivot; for example, a centre of (500, 200) becomes (550, 260).
		center.y += 60;
		center.x += 50;

		_popTips.Show(Camera.main, Localization.Instance.GetText("guide035"), TutorialPopTip.Pivot.BottomRight, center, 360, 140);

		
		PlayAudioClip ("guide035");
	}

	private void ShowSurvivalModePage()
	{
		SurvivalModePage page = _uiRoot.GetComponentInChildren<SurvivalModePage>();
		_maskPanel.Show (page.back.transform);

		if (null == _uiArrow) {
			CreateArrow(_uiRoot);
		}

		ShowBackButtonHint (page.back);
	}
	
	private void ShowWeaponUpgradeAutoAdd()
	{
		WeaponUpgradePage page = _uiRoot.GetComponentInChildren<WeaponUpgradePage>();

		// If the auto-add button is inactive, the auto-add and upgrade-button steps are skipped
		// and the add-material step runs directly.
		if (!page.autoAddButton.gameObject.activeSelf)
		{
			ShowAddMaterialButton();
			return;
		}

		_maskPanel.Show(page.autoAddButton.gameObject.transform);
		
		RectTransform rectTrans = page.autoAddButton.gameObject.GetComponent<RectTransform> ();		
		this.ShowArrowOnGameObject(_uiRoot, page.autoAddButton.gameObject);
		
		Vector3 center = GetTransformScreenCenter(Camera.main, page.autoAddButton.gameObject.transform, rectTrans);
		// Offset of 58 on both axes from the button centre, so (300, 120) becomes (358, 178).
		center.x += 58;
		center.y += 58;
		
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide036"), TutorialPopTip.Pivot.BottomRight, center, 360, 190);
		PlayAudioClip ("guide036");
	}
	
	private void ShowWeaponUpgradeUpgradeButton()
	{
		WeaponUpgradePage page = _uiRoot.GetComponentInChildren<WeaponUpgradePage>();
		// Same layout as the weapon info step, with offsets 54 and 53 and the guide035 text.
		_maskPanel.Show (page.upgradeButton.gameObject.transform);
		
		this.ShowArrowOnGameObject(_uiRoot, page.upgradeButton.gameObject);

		RectTransform rectTrans = page.upgradeButton.gameObject.GetComponent<RectTransform> ();
		Vector3 center = GetTransformScreenCenter(Camera.main, page.upgradeButton.gameObject.transform, rectTrans);
		center.x += 54;
		center.y += 53;

		_popTips.Show(Camera.main, Localization.Instance.GetText("guide035"), TutorialPopTip.Pivot.BottomRight, center, 360, 140);

		PlayAudioClip ("guide035");
	}

	private void ShowWeaponUpgradeStarButton()
	{
		WeaponUpgradePage page = _uiRoot.GetComponentInChildren<WeaponUpgradePage>();
		// This step uses only the mask, the arrow and the voice clip; no pop tip is shown.
		_maskPanel.Show (page.upgradeStarButton.gameObject.transform);
		
		this.ShowArrowOnGameObject(_uiRoot, page.upgradeStarButton.gameObject);
		
		RectTransform rectTrans = page.upgradeStarButton.gameObject.GetComponent<RectTransform> ();
		Vector3 center = GetTransformScreenCenter(Camera.main, page.upgradeStarButton.gameObject.transform, rectTrans);
		center.x += 54;
		center.y += 53;
		
		PlayAudioClip ("guide040");
	}

	private void ShowStarPromoteBtn()
	{
		WeaponInfoPage page = _uiRoot.GetComponentInChildren<WeaponInfoPage>();
		// The promote button on WeaponInfoPage gets a tip 50 right and 54 up in a 240 by 240 box.
		_maskPanel.Show (page._promoteButton.transform);
		
		this.ShowArrowOnGameObject(_uiRoot, page._promoteButton.gameObject);
		
		RectTransform rectTrans = page._promoteButton.gameObject.GetComponent<RectTransform> ();
		Vector3 center = GetTransformScreenCenter(Camera.main, page._promoteButton.gameObject.transform, rectTrans);
		center.y += 54;
		center.x += 50;
		
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide124"), TutorialPopTip.Pivot.BottomRight, center, 240, 240);
		
		PlayAudioClip ("guide038");		
	}

	private void ShowEquipmentBtn(){
		WeaponInfoPage page = _uiRoot.GetComponentInChildren<WeaponInfoPage>();
		_maskPanel.Show (page._equipementButton.transform);
		
		this.ShowArrowOnGameObject(_uiRoot, page._equipementButton.gameObject);
		
		RectTransform rectTrans = page._equipementButton.gameObject.GetComponent<RectTransform> ();
		Vector3 center = GetTransformScreenCenter(Camera.main, page._equipementButton.gameObject.transform, rectTrans);
		center.y += 54;
		// The tip sits left of the button: x minus 93, y plus 54, with a BottomLeft pivot; the
		// next two steps use the same placement.
		center.x -= 93;
		
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide038"), TutorialPopTip.Pivot.BottomLeft, center, 240, 240);
		
		PlayAudioClip ("guide038");
	}

	private void ShowUpgradeEquipBtn(){
		WeaponEquipUpgradePage page = _uiRoot.GetComponentInChildren<WeaponEquipUpgradePage>();
		// Targets the one-click upgrade on the equipment upgrade page.
		_maskPanel.Show (page.OneClickUpgrade.transform);
		
		this.ShowArrowOnGameObject(_uiRoot, page.OneClickUpgrade.gameObject);
		
		RectTransform rectTrans = page.OneClickUpgrade.gameObject.GetComponent<RectTransform> ();
		Vector3 center = GetTransformScreenCenter(Camera.main, page.OneClickUpgrade.gameObject.transform, rectTrans);
		center.y += 54;
		center.x -= 93;
		
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide038"), TutorialPopTip.Pivot.BottomLeft, center, 240, 240);
		
		PlayAudioClip ("guide038");
	}

	private void ShowUpgradeEquipCloseBtn(){
		WeaponEquipUpgradePage page = _uiRoot.GetComponentInChildren<WeaponEquipUpgradePage>();
		// Targets the close button on the equipment upgrade page.
		_maskPanel.Show (page.CloseBtn.transform);
		
		this.ShowArrowOnGameObject(_uiRoot, page.CloseBtn.gameObject);
		
		RectTransform rectTrans = page.CloseBtn.gameObject.GetComponent<RectTransform> ();
		Vector3 center = GetTransformScreenCenter(Camera.main, page.CloseBtn.gameObject.transform, rectTrans);
		center.y += 54;
		center.x -= 93;
		
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide038"), TutorialPopTip.Pivot.BottomLeft, center, 240, 240);
		
		PlayAudioClip ("guide038");
	}

	private void ShowSelectAchievementTutorial()
	{
		AchievementsItem[] list = _uiRoot.GetComponentsInChildren<AchievementsItem>();
		AchievementsItem achievement = null;
		// Takes the first AchievementsItem under the root, because the loop exits on its first
		// pass.
		for (int i = 0; i < list.Length; i++) {
			achievement = list[0];
			break;
		}
		GameObject target = achievement.gameObject;
		_maskPanel.Show (target.transform);
		
		Camera cam = Camera.main;
		Vector3 offset = GetRectformScreenCenter2(cam, target.transform, target.GetComponent<RectTransform>());
		this.ShowArrowOnGameObject(_uiRoot, target);

	}
	
	private void ShowAddMaterialDialog()
	{
		_dialog.Show(
			
			Localization.Instance.GetText("guide037"),
			this.OnClickMaterialDialogContinue,
			null);
		// The dialog is moved to last sibling after being shown so it draws above the mask and the
		// page.
		_dialog.transform.SetAsLastSibling();
		PlayAudioClip ("guide037");
	}
	
	private void ShowAddMaterialButton()
	{
		WeaponUpgradePage page = _uiRoot.GetComponentInChildren<WeaponUpgradePage>();
		// Reached either from the material dialog or from ShowWeaponUpgradeAutoAdd when auto-add
		// is hidden; the tip is anchored at the button centre with no offset.
		_maskPanel.Show (page.AddMaterialButton.transform);
		
		this.ShowArrowOnGameObject(_uiRoot, page.AddMaterialButton.gameObject);
		
		RectTransform rectTrans = page.AddMaterialButton.gameObject.GetComponent<RectTransform> ();		
		Vector3 center = GetTransformScreenCenter(Camera.main, page.AddMaterialButton.gameObject.transform, rectTrans);
		
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide038"), TutorialPopTip.Pivot.BottomLeft, center, 380, 140);
		
		PlayAudioClip ("guide038");
	}

	private void ShowWeaponStarUpSelectItemPageSelectWeapon()
	{
		
		WeaponStarUpSelectItemPage page = _uiRoot.GetComponentInChildren<WeaponStarUpSelectItemPage>();
		// The target comes from the page's GetGameObjectForTutorial.
		GameObject gameObjectToShow = page.GetGameObjectForTutorial();
		_maskPanel.Show(gameObjectToShow.transform);

		this.ShowArrowOnGameObject(_uiRoot, gameObjectToShow);

		RectTransform trans = gameObjectToShow.GetComponent<RectTransform>();
		Vector3 rightScreenPos = GetTransformScreentRight(Camera.main, gameObjectToShow.transform, trans);

		// The tip is anchored to the target's right edge, 20 left and 81 up, with a Left pivot.
		rightScreenPos.x -= 20;
		rightScreenPos.y += 81;

		_popTips.Show(Camera.main, Localization.Instance.GetText("guide125"), TutorialPopTip.Pivot.Left, rightScreenPos, 310, 140);

		PlayAudioClip ("guide125");
	}

	private void ShowWeaponStarUpSelectItemPageOKButton()
	{
		WeaponStarUpSelectItemPage page = _uiRoot.GetComponentInChildren<WeaponStarUpSelectItemPage>();
		// Mask and arrow only; OnClickSelectWeaponOK handles the click.
		_maskPanel.Show(page.okButton.transform);
		
		this.ShowArrowOnGameObject(_uiRoot, page.okButton.gameObject);
	}

	private void ShowUpgradeStarSuccessTutorial()
	{
		UpgradeStarSuccessPopPage page = _uiRoot.GetComponentInChildren<UpgradeStarSuccessPopPage>();
		// Only the arrow is placed here, because the caller has already restored the mask and
		// hidden the tip.
		this.ShowArrowOnGameObject(_uiRoot, page._click2Continue.gameObject);
	}
	
	private void ShowWeaponUpgradePageBack()
	{
		WeaponUpgradePage page = _uiRoot.GetComponentInChildren<WeaponUpgradePage>();
		// Highlights WeaponUpgradePage's back button with the shared back hint.
		_maskPanel.Show (page.back.transform);
		
		ShowBackButtonHint (page.back);
	}
	
	private void ShowWeaponInfoPageBack()
	{
		WeaponInfoPage page = _uiRoot.GetComponentInChildren<WeaponInfoPage>();
		// Target that OnClickBack picks when the event arrives on WeaponUpgradePage.
		_maskPanel.Show (page.back.transform);
		
		ShowBackButtonHint (page.back);
	}
	
	private void ShowCommandoPageBack()
	{
		RoleOrWeaponUpgrade page = _uiRoot.GetComponentInChildren<RoleOrWeaponUpgrade>();
		// Target that OnClickBack picks when the event arrives on WeaponInfoPage.
		_maskPanel.Show (page.back.transform);
		
		ShowBackButtonHint (page.back);
	}

	private void ShowMainPagePVE()
	{
		// With Booter._forceTT, the campaign entry is highlighted and the tip is anchored at its
		// screen origin, 15 lower, with a RightBottom pivot.
		if (Booter._forceTT) {
			GameMainPage gamePage =  _uiRoot.GetComponentInChildren<GameMainPage>();
			_maskPanel.Show(gamePage.Camepaign.gameObject.transform);

			Camera cam = Camera.main;
			RectTransform trans = gamePage.Camepaign.gameObject.GetComponent<RectTransform>();
			Vector3 offset = GetTransformScreenOrigin(cam, gamePage.Camepaign.gameObject.transform, trans);

			this.ShowArrowOnGameObject(_uiRoot, gamePage.Camepaign.gameObject);
			
			offset.y -= 15f;
			_popTips.Show(Camera.main, Localization.Instance.GetText("guide020"), TutorialPopTip.Pivot.RightBottom, offset, 350, 160);
			PlayAudioClip ("guide020");
		}
		else
		{
			// Otherwise Booter._isUnderMask is cleared and the phase closes, which also
			// unregisters the handlers.
			Booter._isUnderMask = false;
			Close ();
		}
	}
	
	private void ShowSelectLevel()
	{
		SelectLevelPage page = _uiRoot.GetComponentInChildren<SelectLevelPage>();

		// Mask, arrow and tip are cleared first, then the level select battle button is
		// highlighted.
		_maskPanel.Hide ();
		_uiArrow.Hide ();
		
		_popTips.Hide ();
		
		_maskPanel.Show (page.battleButton.gameObject.transform);
		
		this.ShowArrowOnGameObject(_uiRoot, page.battleButton.gameObject);

		RectTransform rectTrans = page.battleButton.gameObject.GetComponent<RectTransform> ();
		Vector3 center = GetTransformScreentLeft(Camera.main, page.battleButton.gameObject.transform, rectTrans);
		// The tip hangs off the button's left edge, 53 lower, with a RightBottom pivot.
		center.y -= 53;
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide022"), TutorialPopTip.Pivot.RightBottom, center, 310, 100);
		
		PlayAudioClip ("guide022");
	}
	
	private void ShowPreparePage()
	{
		PreparePage page = _uiRoot.GetComponentInChildren<PreparePage>();
		// Same placement as ShowSelectLevel but with a wider 360 tip.
		_maskPanel.Show (page.battleButton.gameObject.transform);
		
		this.ShowArrowOnGameObject(_uiRoot, page.battleButton.gameObject);
		
		RectTransform rectTrans = page.battleButton.gameObject.GetComponent<RectTransform> ();
		Vector3 center = GetTransformScreentLeft(Camera.main, page.battleButton.gameObject.transform, rectTrans);
		center.y -= 53;

		_popTips.Show(Camera.main, Localization.Instance.GetText("guide024"), TutorialPopTip.Pivot.RightBottom, center, 360, 100);
		
		PlayAudioClip ("guide024");
	}
	
	private void ShowHireFriendPage()
	{
		SelectAssistPage page = _uiRoot.GetComponentInChildren<SelectAssistPage>();
		// Reuses the guide024 text and clip from the prepare step for the assist page's fire
		// button.
		_maskPanel.Show (page.fireButton.transform);
		
		this.ShowArrowOnGameObject(_uiRoot, page.fireButton.gameObject);
		
		RectTransform rectTrans = page.fireButton.gameObject.GetComponent<RectTransform> ();
		Vector3 center = GetTransformScreentLeft(Camera.main, page.fireButton.transform, rectTrans);
		center.y -= 53;
		
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide024"), TutorialPopTip.Pivot.RightBottom, center, 360, 100);
		PlayAudioClip ("guide024");
	}

}
