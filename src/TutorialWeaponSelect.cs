/*
 * Walks the player through a chain of UI steps on the main UI root. Each step listens for a named
 * EventDispatcher event; its handler hides the arrow and tip, restores the masked widget, and
 * after a TimeoutFunction delay the next step highlights its widget with the mask, arrow, pop tip
 * and voice clip. The main chain goes from the opening dialog to the team button, change weapon,
 * sniper type, a sniper entry and the equip button, and then ends the tutorial. The store chain
 * goes from a cheap weapon's buy button to the confirm popup and the store back button, then to a
 * dialog that rejoins the team button step. The mask, pop tip, arrow and dialog are created once
 * in CreateWidget and shared by every step.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

public class TutorialWeaponSelect : TutorialPhaseBase
{
	/// <summary>
	/// Each member's ToString() is the dispatcher event key, so renaming a member changes the event
	/// name the UI has to fire.
	/// </summary>
	public enum EventType
	{
		Tutorial_Click_Shop,
		Tutorial_Click_BuyExpButton,
		Tutorial_Show_GetWeaponPage,
		Tutorial_Click_Confirm_GetWeapon,
		Tutorial_Click_ChangeWeapon,
		Tutorial_Click_WeaponType,
		Tutorial_Click_SelectWeapon,
		Tutorial_Click_EquipWeaponButton
	}
	
	GameObject _uiRoot;
    StoreWeaponItem _WeaponWidget;
	
	/// <summary>
	/// Also listens to events declared by other tutorial phases. Every registration needs its
	/// matching entry in UnRegEvent, or the handler keeps firing after this phase ends.
	/// </summary>
	void RegEvent()
	{
		EventDispatcher.RegEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_Commando.ToString(), OnClickCommando);
		EventDispatcher.RegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
		EventDispatcher.RegEvent(TutorialTask.EventType.ClickBack.ToString(), OnClickBackButton);
		
		EventDispatcher.RegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_Shop.ToString(), OnClickShopButton);
		EventDispatcher.RegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_BuyExpButton.ToString(), OnClickBuyExpButton);
		EventDispatcher.RegEvent(TutorialWeaponSelect.EventType.Tutorial_Show_GetWeaponPage.ToString(), OnGetWeaponPageShow);
		EventDispatcher.RegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_Confirm_GetWeapon.ToString(), OnClickConfirmGetWeapon);
		EventDispatcher.RegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_ChangeWeapon.ToString(), OnClickChangeWeapon);
		EventDispatcher.RegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_WeaponType.ToString(), OnClickChangeWeaponType);
		EventDispatcher.RegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_SelectWeapon.ToString(), OnClickSelectWeapon);
		EventDispatcher.RegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_EquipWeaponButton.ToString(), OnClickEquipWeapon);
		EventDispatcher.RegEvent(TutorialMainUI.EventType.ReStart_Tutorial.ToString(), OnReTutorial);
	}
	
	void UnRegEvent()
	{
		EventDispatcher.UnRegEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_Commando.ToString(), OnClickCommando);
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
		EventDispatcher.UnRegEvent(TutorialTask.EventType.ClickBack.ToString(), OnClickBackButton);
		
		EventDispatcher.UnRegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_Shop.ToString(), OnClickShopButton);
		EventDispatcher.UnRegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_BuyExpButton.ToString(), OnClickBuyExpButton);
		EventDispatcher.UnRegEvent(TutorialWeaponSelect.EventType.Tutorial_Show_GetWeaponPage.ToString(), OnGetWeaponPageShow);
		EventDispatcher.UnRegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_Confirm_GetWeapon.ToString(), OnClickConfirmGetWeapon);
		EventDispatcher.UnRegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_ChangeWeapon.ToString(), OnClickChangeWeapon);
		EventDispatcher.UnRegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_WeaponType.ToString(), OnClickChangeWeaponType);
		EventDispatcher.UnRegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_SelectWeapon.ToString(), OnClickSelectWeapon);
		EventDispatcher.UnRegEvent(TutorialWeaponSelect.EventType.Tutorial_Click_EquipWeaponButton.ToString(), OnClickEquipWeapon);
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ReStart_Tutorial.ToString(), OnReTutorial);
	}
	
	/// <summary>
	/// When no active object named MainUIRoot exists, the phase returns before base.Start and
	/// registers nothing. Widgets are created before Ready because Ready uses the mask panel at
	/// once.
	/// </summary>
	public override void Start(GameObject prefab, TutorialManager manager)
	{
		_uiRoot = GameObject.Find("MainUIRoot");
		if(_uiRoot == null)
		{
			return;
		}
		base.Start(prefab, manager);
		
		RegEvent();
		CreateWidget();
		Ready();
	}

	public override void OnDestroy()
	{
		UnRegEvent();
		_maskPanel = null;
		base.OnDestroy();
	}
	
	/// <summary>
	/// Every shared widget starts hidden. Most handlers call _maskPanel, _popTips and _dialog
	/// without null checks, so all of them must be created here. The pop tip is moved 100 units
	/// down.
	/// </summary>
	void CreateWidget()
	{
		_uiRoot = GameObject.Find("MainUIRoot");
		
		GameObject maskPanelObject = CreateMaskPanel(_uiRoot);
		_maskPanel = maskPanelObject.GetComponent<TutorialMaskPanel>();
		if(_maskPanel)
		{
			_maskPanel.Hide();
		}
		
		CreatePopTip(_uiRoot);
		if(_popTips)
		{
			_popTips.transform.localPosition = new Vector3(0,-100,0);
			_popTips.Hide();
		}
		GameObject arrowObject = CreateArrow(_uiRoot);
		_arrow = arrowObject.GetComponent<TutorialUIArrow>();
		if(_arrow)
		{
			_arrow.Hide();
		}
		
		GameObject dialogObject = CreateTutorialDialog(_uiRoot, true);
		_dialog = dialogObject.GetComponent<TutorialDialog>();
		if(_dialog)
		{
			_dialog.CloseDialog();
		}
	}

	/// <summary>
	/// On a page change, a visible mask first restores the widget it was showing. SetAsLastSibling
	/// then makes the mask render above the page that just opened.
	/// </summary>
	object[] OnChangePage(bool needCallBack, params object[] options)
	{
		if(_maskPanel != null && _maskPanel.gameObject.activeSelf)
		{
			_maskPanel.RestoreWidget();
			_maskPanel.transform.SetAsLastSibling();
		}
		
		return null;
	}
	
	/// <summary>
	/// The three dialog continue callbacks differ only in delay and next step: 0.5 s or 1.0 s to
	/// the team button, and 0.2 s to EndTutorial.
	/// </summary>
	void OnClickDialogContinue()
	{
		_dialog.CloseDialog();
		_maskPanel.Show(null);
		TimeoutFunction(0.5f, ShowMainPageCommandoButton);
	}
	
	void OnClickGetWeaponDialogContinue()
	{
		_dialog.CloseDialog();
		_maskPanel.Show(null);
		TimeoutFunction(1.0f, ShowMainPageCommandoButton);
	}
	
	void OnClickUseWeaponDialogContinue()
	{
		_maskPanel.Show(null);
		_dialog.CloseDialog();
		TimeoutFunction(0.2f, EndTutorial);
	}
	
	/// <summary>
	/// The arrow and tip are cleared on any back press. The next step is scheduled only when the
	/// page still current after the press is StorePage.
	/// </summary>
	object[] OnClickBackButton(bool needCallBack, params object[] options)
	{
		if(_arrow != null)
		{
			_arrow.Hide();
		}
		_popTips.Hide();
		_maskPanel.RestoreWidget();

		string pageName = PageManager.Instance.GetCurPageName();
		if (pageName == "StorePage")//商城教学 返回直接挖孔
        {
			_arrow.Hide();
			TimeoutFunction(1.0f, ShowGetWeaponDialog);
		}
		
		return null;
	}
	
	/// <summary>
	/// The buy button of a cheap weapon is highlighted 1.5 s after the shop opens.
	/// </summary>
	object[] OnClickShopButton(bool needCallBack, params object[] options)
	{
		if(_arrow != null)
		{
			_arrow.Hide();
		}
		_maskPanel.RestoreWidget();
		TimeoutFunction(1.5f, ShowBuyWeaponButton);
		
		return null;
	}
	
	/// <summary>
	/// Reports the analytics step and clears the hints. No further step is scheduled from here.
	/// </summary>
	object[] OnClickBuyExpButton(bool needCallBack, params object[] options)
	{
        TalkingDataUtils.Tutorial_10();
        if (_arrow != null)
        {
            _arrow.Hide();
        }
        _popTips.Hide();
        _maskPanel.RestoreWidget();
        return null;
	}
	
	/// <summary>
	/// The popup's confirm button is highlighted 0.4 s after the popup is shown.
	/// </summary>
	object[] OnGetWeaponPageShow(bool needCallBack, params object[] options)
	{
		TimeoutFunction(0.4f, ShowGetWeaponConfirmButton);
		
		return null;
	}
	
	object[] OnClickConfirmGetWeapon(bool needCallBack, params object[] options)
	{
		_arrow.Hide();
		_popTips.Hide();
		_maskPanel.RestoreWidget();
		TimeoutFunction(1.0f, ShowShopBackButton);
		return null;
	}
	
	/// <summary>
	/// Entering the team page leads to the change weapon button after 1.5 s.
	/// </summary>
	object[] OnClickCommando(bool needCallBack, params object[] options)
	{
		_arrow.Hide();
		_popTips.Hide();
		_maskPanel.RestoreWidget();

        TimeoutFunction(1.5f, ShowChangeWeaponButton);
		return null;
	}
	
	/// <summary>
	/// GetComponentInChildren skips inactive objects, so the CommandoPage must be active under the
	/// UI root when this fires.
	/// </summary>
	object[] OnClickChangeWeapon(bool needCallBack, params object[] options)
	{
		_arrow.Hide();
		_popTips.Hide();
		_maskPanel.RestoreWidget();

		CommandoPage page = _uiRoot.GetComponentInChildren<CommandoPage>();
		page.leftPanelAnimator.enabled = true;

		TimeoutFunction(1.5f, ShowChangeWeaponTypeButton);
		return null;
	}
	
	object[] OnClickChangeWeaponType(bool needCallBack, params object[] options)
	{
		if(_arrow != null)
		{
			_arrow.Hide();
		}
		_popTips.Hide();
		_maskPanel.RestoreWidget();

		TimeoutFunction(1.4f, ShowSelectWeapon);
		return null;
	}
	
	/// <summary>
	/// Selecting the sniper leads to the equip button after 0.4 s.
	/// </summary>
	object[] OnClickSelectWeapon(bool needCallBack, params object[] options)
	{
		if(_arrow != null)
		{
			_arrow.Hide();
		}
		_popTips.Hide();
		_maskPanel.RestoreWidget();

		TimeoutFunction(0.4f, ShowEquipWeaponButton);
		return null;
	}
	
	object[] OnClickEquipWeapon(bool needCallBack, params object[] options)
	{
        TalkingDataUtils.Tutorial_11();
        if (_arrow != null)
        {
            _arrow.Hide();
        }
        _popTips.Hide();
        _maskPanel.RestoreWidget();

        TimeoutFunction(1f, ShowUseWeaponDialog);

		return null;
	}
	
	/// <summary>
	/// Restarting shows the same opening dialog as StartDialog, so the chain resumes at the team
	/// button.
	/// </summary>
	object[] OnReTutorial(bool needCallBack, params object[] options)
	{
		_maskPanel.RestoreWidget();
		_maskPanel.Hide();
		
		_dialog.Show(Localization.Instance.GetText("guide053"), OnClickDialogContinue, null);
		
		return null;
	}
	
	/// <summary>
	/// The mask is shown with no target for 1 s before StartDialog runs.
	/// </summary>
	void Ready()
	{
		_maskPanel.Show(null);
		TimeoutFunction(1.0f, StartDialog);
	}

    /// <summary>
    /// The query returns this player's achievements with status 1 or 2, ordered by status
    /// descending, so any status 2 row comes first. The first status 2 row switches to the
    /// achievement highlight and skips the opening dialog. Example: rows with statuses 2 and 1 take
    /// the achievement branch; rows with only status 1 fall through to the dialog.
    /// </summary>
    void StartDialog()
    {
        _maskPanel.Hide();
        //获得服务器达成成就
        List<Dictionary<string, object>> list = DataStore.Instance.Query("select * from player_achivement where player_id=?and (status=1 or status=2) order by status desc", UserRoleManager.Instance.userRoleInfo.srvData.id);
        for (int i = 0; i < list.Count; i++)
        {
            var dic = list[i];
            if ((int)dic["status"] == 2)
            {
                ShowSelectAchievementTutorial();
                return;
            }
        }
	    
	    _dialog.Show(Localization.Instance.GetText("guide053"), OnClickDialogContinue, null);
        PlayAudioClip("guide053", false);
	}

    /// <summary>
    /// The loop only ever takes element 0 when at least one AchievementsItem exists. With none,
    /// achievement stays null and the access below throws.
    /// </summary>
    void ShowSelectAchievementTutorial()
    {
        var widget = _uiRoot.GetComponentsInChildren<AchievementsItem>();
        AchievementsItem achievement = null;
		
		for(int i = 0; i < widget.Length; ++i)
		{
            achievement = widget[0];
            break;
		}
		
		var obj = achievement.gameObject;
		_maskPanel.Show(obj.transform);
        
        Camera camera = Camera.main;
        Vector3 center = GetRectformScreenCenter2(camera, obj.transform, obj.GetComponent<RectTransform>());

        ShowArrowOnGameObject(_uiRoot, obj, 0f);
    }
	
	void ShowShopButton()
	{
		GameMainPage page = _uiRoot.GetComponentInChildren<GameMainPage>();
		_maskPanel.Show(page.shopButton.transform);
		
		ShowArrawOnGameObject(Camera.main, page.shopButton.gameObject, 0.0f);
		
		Vector3 scale = _arrow.transform.localPosition;
		scale.y -= 12f;
		_arrow.transform.localPosition = scale;
	}
	
	void ShowBuyExpButton()
	{
		StorePage page = _uiRoot.GetComponentInChildren<StorePage>();
		_maskPanel.Show(page.buyDiamondExp.transform);
		
		ShowArrawOnGameObject(Camera.main, page.buyDiamondExp.gameObject, 0.0f);
		
		RectTransform rectTransform = page.buyDiamondExp.gameObject.GetComponent<RectTransform>();
		Vector3 center = GetTransformScreenCenter(Camera.main, page.buyDiamondExp.gameObject.transform, rectTransform);
		center.x -= 58;
		center.y += 75;
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide054"), TutorialPopTip.Pivot.BottomLeft, center, 350, 100);
		PlayAudioClip("guide054", false);
	}

    /// <summary>
    /// Picks the first StoreWeaponItem in hierarchy order whose Price is below 100 and keeps it in
    /// _WeaponWidget. With no such item, temp stays null and temp.buyBtn throws. The tip is
    /// anchored 50 units right of the button's center.
    /// </summary>
    void ShowBuyWeaponButton()
    {
        StoreWeaponItem[] list = _uiRoot.GetComponentsInChildren<StoreWeaponItem>();
        StoreWeaponItem temp = null;
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].Price < 100)
            {
                temp = list[i];
                break;
            }

        }
        _WeaponWidget = temp;


        GameObject weaponBtnObj = temp.buyBtn.gameObject;


        _maskPanel.Show(weaponBtnObj.transform);

        ShowArrawOnGameObject(Camera.main, weaponBtnObj, 0.0f);
        RectTransform rectTransform = weaponBtnObj.GetComponent<RectTransform>();
        Vector3 center = GetTransformScreenCenter(Camera.main, weaponBtnObj.transform, rectTransform);
        center.x += 50;
        _popTips.Show(Camera.main, Localization.Instance.GetText("guide054"), TutorialPopTip.Pivot.BottomLeft, center, 350, 100);


        PlayAudioClip("guide054", false);
    }
	
	/// <summary>
	/// Highlights the confirm button of the get-award popup with the mask and arrow.
	/// </summary>
	void ShowGetWeaponConfirmButton()
	{
		StoreGetAwardPopPage page = _uiRoot.GetComponentInChildren<StoreGetAwardPopPage>();
		_maskPanel.Show(page.confirmButton.transform);
		
		ShowArrawOnGameObject(Camera.main, page.confirmButton.gameObject, 0.0f);
	}

	/// <summary>
	/// The back hint goes through ShowBackButtonHint instead of a pop tip. The click is handled by
	/// OnClickBackButton.
	/// </summary>
	void ShowShopBackButton()
	{
		StorePage page = _uiRoot.GetComponentInChildren<StorePage>();
		_maskPanel.Show(page.backButton.transform);
	
		ShowBackButtonHint(page.backButton);
	}

	void ShowGetWeaponDialog()
	{
		_maskPanel.Hide();
		_dialog.Show(Localization.Instance.GetText("guide055"), OnClickGetWeaponDialogContinue, null);
		PlayAudioClip("guide055", false);
	}
	
	/// <summary>
	/// Both dialog paths lead here. The team button gets the mask, arrow and voice clip guide034.
	/// With no GameMainPage found, only the mask is hidden and the chain stops until another event
	/// arrives.
	/// </summary>
	void ShowMainPageCommandoButton()
	{
		GameMainPage page = _uiRoot.GetComponentInChildren<GameMainPage>();
        if (page == null)//当进行新手引导的时候 返回到主页 会出现 page == null
        {
			_maskPanel.Hide();
			return;
		}
        
        GameObject obj = page.teamButton.gameObject;
		_maskPanel.Show(obj.transform);
		
		ShowArrowOnGameObject(_uiRoot, obj, 0.0f);
		PlayAudioClip("guide034", false);
	}
	
	/// <summary>
	/// The upgrade weapon button is disabled so only change weapon is highlighted. Example: for a
	/// button center at (x, y) the tip is anchored at (x+110, y+27) with a Left pivot and a 370 by
	/// 100 size.
	/// </summary>
	void ShowChangeWeaponButton()
	{
		RoleOrWeaponUpgrade page = _uiRoot.GetComponentInChildren<RoleOrWeaponUpgrade>();
		page.updateWeaponButton.enabled = false;
		_maskPanel.Show(page.changeWeaponButton.transform);
		ShowArrowOnGameObject(_uiRoot, page.changeWeaponButton.gameObject, 0.0f);
		RectTransform rectTransform = page.changeWeaponButton.gameObject.GetComponent<RectTransform>();
		Vector3 center = GetTransformScreenCenter(Camera.main, page.changeWeaponButton.gameObject.transform, rectTransform);
		center.x += 110;
		center.y += 27;
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide056"), TutorialPopTip.Pivot.Left, center, 370, 100);
		PlayAudioClip("guide056", false);
	}
	
	void ShowChangeWeaponTypeButton()
	{
		SelectWeaponPage page = _uiRoot.GetComponentInChildren<SelectWeaponPage>();
		_maskPanel.Show(page.sniperTypeButton.transform);
		ShowArrowOnGameObject(_uiRoot, page.sniperTypeButton.gameObject, 0.0f);
		RectTransform rectTransform = page.sniperTypeButton.gameObject.GetComponent<RectTransform>();
		Vector3 center = GetTransformScreenCenter(Camera.main, page.sniperTypeButton.gameObject.transform, rectTransform);
		center.x -= 91;
		center.y += 60;
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide057"), TutorialPopTip.Pivot.Left, center, 450, 100);
		PlayAudioClip("guide057", false);
	}
	
	/// <summary>
	/// When the page has no sniper entry, all hints are cleared and nothing is scheduled, so the
	/// chain waits. Otherwise the tip is placed from the entry's right-edge point, moved 150 left
	/// and 85 up.
	/// </summary>
	void ShowSelectWeapon()
    {
        SelectWeaponPage page = _uiRoot.GetComponentInChildren<SelectWeaponPage>();

		GameObject wdObject = page.GetFirstSniper4Tutorial();
		if(wdObject == null)
		{
			_maskPanel.Hide();
			if(_arrow != null)
			{
				_arrow.Hide();
			}
			_popTips.Hide();
			return;
		}
		
		_maskPanel.Show(wdObject.transform);
		
		ShowArrowOnGameObject(_uiRoot, wdObject, 0.0f);
		
		RectTransform rectTransform = wdObject.GetComponent<RectTransform>();
		Vector3 center = GetTransformScreentRight(Camera.main, wdObject.transform, rectTransform);
		center.x -= 150;
		center.y += 85;
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide058"), TutorialPopTip.Pivot.Left, center, 320, 100);
		PlayAudioClip("guide058", false);
	}

	/// <summary>
	/// The equip button tip uses a BottomRight pivot at the button center plus (80, 29).
	/// </summary>
	void ShowEquipWeaponButton()
	{
		SelectWeaponPage page = _uiRoot.GetComponentInChildren<SelectWeaponPage>();
		_maskPanel.Show(page.changeWeaponButton.transform);
		ShowArrowOnGameObject(_uiRoot, page.changeWeaponButton.gameObject, 0.0f);
		RectTransform rectTransform = page.changeWeaponButton.gameObject.GetComponent<RectTransform>();
		Vector3 center = GetTransformScreenCenter(Camera.main, page.changeWeaponButton.gameObject.transform, rectTransform);
		center.x += 80;
		center.y += 29;
		_popTips.Show(Camera.main, Localization.Instance.GetText("guide059"), TutorialPopTip.Pivot.BottomRight, center, 360, 100);
		PlayAudioClip("guide059", false);
	}
	
	/// <summary>
	/// No dialog is opened here. The mask is hidden, and the continue callback then shows it with
	/// no target and schedules EndTutorial in 0.2 s while guide061 plays.
	/// </summary>
	void ShowUseWeaponDialog()
	{
		_maskPanel.Hide();
		OnClickUseWeaponDialogContinue();
		PlayAudioClip("guide061", false);
	}
	
	/// <summary>
	/// Handlers are unregistered before Close so no late event reaches this phase. The global phase
	/// is set to Weapon_Upgrade before the refresh and InitTutorial calls, and TeamPage is opened
	/// last.
	/// </summary>
	void EndTutorial()
	{
		UnRegEvent();
		
		Close();
		GlobalMiscData.TutorialPhase = TutorialPhase.Weapon_Upgrade;

        GlobalMiscData.Instance.RefreshTutorialPhaseAtLevelEnd();
        TutorialManager.UIInstance.InitTutorial();

        PageManager.Instance.GoPage("TeamPage", new object[] { });

    }
}
