/*
 * Drives a menu tutorial that points the player first at a reward mail or the campaign entry on
 * the main page, then through level selection, an item buy and select on the prepare page, and the
 * battle and fire buttons. Start finds the UI root, builds hidden mask, pop-tip and arrow widgets,
 * registers dispatcher handlers and schedules the first highlight. Each handler hides the current
 * arrow and tip and uses TimeoutFunction to schedule the Show method for the next step, so steps
 * advance only on player clicks. Most steps act only while SectionManager's current level id is
 * 11060, and they set GlobalMiscData.TutorialPhase to Focus_Attack.
 */
using UnityEngine;
using Ixvovik;

public class TutorialFocusFire : TutorialPhaseBase
{
	/// <summary>
	/// Object named MainUIRoot; widgets are created under it and each page is found among its
	/// children, so a Show method needs its page loaded under this root.
	/// </summary>
	private GameObject _uiRoot;
	/// <summary>
	/// Copy of the highlighted mail button or mail cell, inserted at the original's sibling index;
	/// a mail click or a mail item click destroys it.
	/// </summary>
	private GameObject tmp;

	public override void Start(GameObject prefab, TutorialManager manager)
	{
		_uiRoot = GameObject.Find("MainUIRoot");
		if (_uiRoot == null)
		{
			return;
		}

		base.Start(prefab, manager);
		CreateWidget();
		RegEvent();
		vz.Show(null);

		// Three cases pick the first step. A pending register-reward mail highlights the mail
		// button after 1 second. Failing that, Booter._forceTT highlights the campaign entry after
		// 1 second. Otherwise the mask is hidden and the PVE click handler is removed, so a
		// campaign click never schedules the level-select step.
		if (MailManager.Instance.HasRegisterRewardMail)
		{
			TimeoutFunction(1f, ShowMailButton);
		}
		else if (Booter._forceTT)
		{
			TimeoutFunction(1f, ShowMainPagePVE);
		}
		else
		{
			vz.Hide();
			EventDispatcher.UnRegEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString(), OnClickMainPve);
		}
	}

	public override void OnDestroy()
	{
		UnRegEvent();
		base.OnDestroy();
	}

	/// <summary>
	/// Each registration has a twin in UnRegEvent with the same key and handler, so keep both lists
	/// in step. Most keys are enum member names turned into strings.
	/// </summary>
	private void RegEvent()
	{
		EventDispatcher.RegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
		EventDispatcher.RegEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString(), OnClickMainPve);
		EventDispatcher.RegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), OnClickSelectLevelGo);
		EventDispatcher.RegEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_BuyGrenade.ToString(), OnBuyFocus);
		EventDispatcher.RegEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_SelectGrenade.ToString(), OnSelectFocus);
		EventDispatcher.RegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), OnClickPreparePageGo);
		EventDispatcher.RegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), OnClickHireFriendGo);
		EventDispatcher.RegEvent(EventType.Tutorial_Click_Mail.ToString(), OnClickMail);
		EventDispatcher.RegEvent("SystemMailLoadComplete", OnSystemMailLoadComplete);
		EventDispatcher.RegEvent("ClickMailItemWidget", OnClickMailItemWidget);
		EventDispatcher.RegEvent("StoreGetWeaponPopPageShow", OnGetWeaponPageShow);
	}

	private void UnRegEvent()
	{
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
		EventDispatcher.UnRegEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString(), OnClickMainPve);
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), OnClickSelectLevelGo);
		EventDispatcher.UnRegEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_BuyGrenade.ToString(), OnBuyFocus);
		EventDispatcher.UnRegEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_SelectGrenade.ToString(), OnSelectFocus);
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), OnClickPreparePageGo);
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), OnClickHireFriendGo);
		EventDispatcher.UnRegEvent(EventType.Tutorial_Click_Mail.ToString(), OnClickMail);
		EventDispatcher.UnRegEvent("SystemMailLoadComplete", OnSystemMailLoadComplete);
		EventDispatcher.UnRegEvent("ClickMailItemWidget", OnClickMailItemWidget);
		EventDispatcher.UnRegEvent("StoreGetWeaponPopPageShow", OnGetWeaponPageShow);
	}

	/// <summary>
	/// All three widgets start hidden under the root; the pop tip gets a default local position of
	/// 0, -100, 0, which later Show calls replace with their own position.
	/// </summary>
	private void CreateWidget()
	{
		GameObject maskObject = CreateMaskPanel(_uiRoot);
		vz = maskObject.GetComponent<TutorialMaskPanel>();
		if (vz)
		{
			vz.Hide();
		}

		CreatePopTip(_uiRoot);
		if (_popTips)
		{
			_popTips.transform.localPosition = new Vector3(0f, -100f, 0f);
			_popTips.Hide();
		}

		GameObject arrowObject = CreateArrow(_uiRoot);
		wa = arrowObject.GetComponent<TutorialUIArrow>();
		if (wa)
		{
			wa.Hide();
		}
	}

	private object[] OnGetWeaponPageShow(bool needCallBack, object[] options)
	{
		// A direct cast, so options[0] must be a StoreGetWeaponPopPage or null; the page's _ok
		// object is hidden and _equip is shown.
		StoreGetWeaponPopPage page = (StoreGetWeaponPopPage)options[0];
		if (page != null)
		{
			page._ok.gameObject.SetActive(false);
			page._equip.gameObject.SetActive(true);
		}
		return null;
	}

	private object[] OnClickMailItemWidget(bool needCallBack, object[] options)
	{
		Object.Destroy(tmp);
		tmp = null;
		vz.RestoreWidget();
		if (wa != null)
		{
			wa.Hide();
		}
		return null;
	}

	private object[] OnSystemMailLoadComplete(bool needCallBack, object[] options)
	{
		TimeoutFunction(0.1f, ShowMailCell);
		// Unregistering itself means only the first mail load schedules ShowMailCell, 0.1 seconds
		// later.
		EventDispatcher.UnRegEvent("SystemMailLoadComplete", OnSystemMailLoadComplete);
		return null;
	}

	private object[] OnClickMail(bool needCallBack, object[] options)
	{
		// Only while the mask panel is active: its widget is restored and it moves to the last
		// sibling, which Unity UI draws above its siblings.
		if (vz.gameObject.activeSelf)
		{
			vz.RestoreWidget();
			vz.transform.SetAsLastSibling();
		}
		if (tmp != null)
		{
			Object.Destroy(tmp);
		}
		if (wa != null)
		{
			wa.Hide();
		}
		return null;
	}

	private object[] OnChangePage(bool needCallBack, object[] options)
	{
		if (vz.gameObject.activeSelf)
		{
			vz.RestoreWidget();
			vz.transform.SetAsLastSibling();
			// Returning to GameMainPage while the mask is active repeats the three-way first-step
			// choice made in Start.
			if (PageManager.Instance.GetCurPageName() == "GameMainPage")
			{
				if (MailManager.Instance.HasRegisterRewardMail)
				{
					TimeoutFunction(1f, ShowMailButton);
				}
				else if (Booter._forceTT)
				{
					TimeoutFunction(1f, ShowMainPagePVE);
				}
				else
				{
					vz.Hide();
					EventDispatcher.UnRegEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString(), OnClickMainPve);
				}
			}
		}
		return null;
	}

	public override void Close()
	{
		base.Close();
		UnRegEvent();
	}

	private object[] OnClickMainPve(bool needCallBack, object[] options)
	{
		vz.RestoreWidget();
		if (wa != null)
		{
			wa.Hide();
		}
		TimeoutFunction(1.5f, ShowSelectLevelOKButton);
		return null;
	}

	private object[] OnClickSelectLevelGo(bool needCallBack, object[] options)
	{
		// For any other level id the click is ignored and no further step is scheduled.
		if (SectionManager.Instance.CurLevelId == 11060)
		{
			vz.Show(null);
			vz.RestoreWidget();
			_popTips.Hide();
			if (wa != null)
			{
				wa.Hide();
			}
			TimeoutFunction(1.5f, ShowBuyFocusFire);
		}
		return null;
	}

	private object[] OnBuyFocus(bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == 11060)
		{
			_popTips.Hide();
			if (wa != null)
			{
				wa.Hide();
			}
			TimeoutFunction(0.2f, ShowSelectFocusFire);
			GlobalMiscData.TutorialPhase = TutorialPhase.Focus_Attack;
		}
		return null;
	}

	private object[] OnSelectFocus(bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == 11060)
		{
			TalkingDataUtils.Tutorial_14();
			vz.RestoreWidget();
			_popTips.Hide();
			if (wa != null)
			{
				wa.Hide();
			}
			TimeoutFunction(0.2f, ShowPreparePageGoButton);
			GlobalMiscData.TutorialPhase = TutorialPhase.Focus_Attack;
		}
		return null;
	}

	private object[] OnClickPreparePageGo(bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == 11060)
		{
			vz.RestoreWidget();
			_popTips.Hide();
			if (wa != null)
			{
				wa.Hide();
			}
			// The fire button on the assist page comes 1 second after the prepare-page battle
			// click; OnClickHireFriendGo then only sets the phase and schedules nothing more.
			TimeoutFunction(1f, ShowHireFriendGoButton);
			GlobalMiscData.TutorialPhase = TutorialPhase.Focus_Attack;
		}
		return null;
	}

	private object[] OnClickHireFriendGo(bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == 11060)
		{
			GlobalMiscData.TutorialPhase = TutorialPhase.Focus_Attack;
		}
		return null;
	}

	private object[] OnClickBuyFocusFire(bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == 11060)
		{
			if (wa != null)
			{
				wa.Hide();
			}
			_popTips.Hide();
			TimeoutFunction(0.2f, ShowSelectFocusFire);
			GlobalMiscData.TutorialPhase = TutorialPhase.Focus_Attack;
		}
		return null;
	}

	private void ShowMailButton()
	{
		MainPage mainPage = _uiRoot.GetComponentInChildren<MainPage>();
		GameObject mailButton = mainPage.mailButton.gameObject;
		// The copy is inserted at the original's index, which moves the original one index later;
		// the arrow and mask are then aimed at the original, not the copy.
		tmp = Object.Instantiate(mailButton);
		tmp.transform.SetParent(mailButton.transform.parent);
		tmp.transform.SetSiblingIndex(mailButton.transform.GetSiblingIndex());
		ShowArrowOnGameObject(_uiRoot, mailButton, 180f);
		vz.Show(mailButton.transform);
	}

	private void ShowMailCell()
	{
		MailPage mailPage = _uiRoot.GetComponentInChildren<MailPage>();
		GameObject mailCell = mailPage.GetRegisterRewardMail();
		// If the mail page has no register-reward cell, the step is dropped and the game goes back
		// to GameMainPage.
		if (mailCell == null)
		{
			PageManager.Instance.GoPage("GameMainPage", new object[0]);
			return;
		}

		tmp = Object.Instantiate(mailCell);
		tmp.transform.SetParent(mailCell.transform.parent);
		tmp.transform.SetSiblingIndex(mailCell.transform.GetSiblingIndex());
		ShowArrowOnGameObject(_uiRoot, mailCell, 0f);
		vz.Show(mailCell.transform);
	}

	private void ShowMainPagePVE()
	{
		MainPage mainPage = _uiRoot.GetComponentInChildren<MainPage>();
		vz.Show(mainPage.campaign.gameObject.transform);
		ShowArrowOnGameObject(_uiRoot, mainPage.campaign.gameObject, 0f);
	}

	private void ShowSelectLevelOKButton()
	{
		SurvivalModePage modePage = _uiRoot.GetComponentInChildren<SurvivalModePage>();
		vz.Hide();
		if (wa != null)
		{
			wa.Hide();
		}
		_popTips.Hide();

		GameObject raidButton = modePage.raidButton.gameObject;
		vz.Show(raidButton.transform);
		ShowArrowOnGameObject(_uiRoot, raidButton, 0f);
		RectTransform rect = raidButton.GetComponent<RectTransform>();
		// The tip is anchored at the button's left edge in screen space, from
		// GetTransformScreentLeft, then moved 53 units down; the same key guide022 picks both the
		// localized text and the audio clip.
		Vector3 tipPos = GetTransformScreentLeft(Camera.main, raidButton.transform, rect);
		tipPos.y -= 53f;
		_popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide022"), TutorialPopTip.Pivot.RightBottom, tipPos, 210f, 100f);
		PlayAudioClip("guide022", false);
	}

	private void ShowBuyFocusFire()
	{
		PreparePage preparePage = _uiRoot.GetComponentInChildren<PreparePage>();
		PropCellWidget cell = preparePage.GetFocusFire4Tutorial();
		// Skip case: a goods count below 0 or above 5, or a cell already selected, jumps straight
		// to the battle button. For example, a count of 3 on an unselected cell shows the buy
		// step, while a count of 6 skips it.
		if (cell.GoodsCount < 0 || cell.IsSelected || cell.GoodsCount > 5)
		{
			ShowPreparePageGoButton();
			return;
		}

		vz.Show(cell.transform);
		// Disabling select leaves only the buy button usable; ShowSelectFocusFire turns select
		// back on.
		cell.selectButton.enabled = false;
		ShowArrowOnGameObject(_uiRoot, cell.buyButton.gameObject, 0f);
		Vector3 tipPos = Camera.main.WorldToScreenPoint(cell.buyButton.gameObject.transform.position);
		tipPos.x -= 30f;
		tipPos.y += 63f;
		_popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide068"), TutorialPopTip.Pivot.BottomRight, tipPos, 360f, 100f);
		PlayAudioClip("guide068", false);
	}

	private void ShowSelectFocusFire()
	{
		PreparePage preparePage = _uiRoot.GetComponentInChildren<PreparePage>();
		PropCellWidget cell = preparePage.GetFocusFire4Tutorial();
		cell.selectButton.enabled = true;
		// The enabled flags swap here: select on, buy off, for the select step.
		cell.buyButton.enabled = false;
		ShowArrowOnGameObject(_uiRoot, cell.selectButton.gameObject, 0f);
		Vector3 tipPos = Camera.main.WorldToScreenPoint(cell.selectButton.gameObject.transform.position);
		tipPos.x += 277f;
		tipPos.y += 63f;
		_popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide069"), TutorialPopTip.Pivot.BottomRight, tipPos, 310f, 100f);
		PlayAudioClip("guide069", false);
	}

	private void ShowPreparePageGoButton()
	{
		PreparePage preparePage = _uiRoot.GetComponentInChildren<PreparePage>();
		vz.Show(preparePage.battleButton.transform);
		ShowArrowOnGameObject(_uiRoot, preparePage.battleButton.gameObject, 0f);
		RectTransform rect = preparePage.battleButton.gameObject.GetComponent<RectTransform>();
		Vector3 tipPos = GetTransformScreentLeft(Camera.main, preparePage.battleButton.transform, rect);
		tipPos.y -= 53f;
		_popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide024"), TutorialPopTip.Pivot.RightBottom, tipPos, 360f, 100f);
		PlayAudioClip("guide024", false);
	}

	private void ShowHireFriendGoButton()
	{
		SelectAssistPage assistPage = _uiRoot.GetComponentInChildren<SelectAssistPage>();
		vz.Show(assistPage.fireButton.transform);
		ShowArrowOnGameObject(_uiRoot, assistPage.fireButton, 0f);
		RectTransform rect = assistPage.fireButton.gameObject.GetComponent<RectTransform>();
		Vector3 tipPos = GetTransformScreentLeft(Camera.main, assistPage.fireButton.transform, rect);
		tipPos.y -= 53f;
		_popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide024"), TutorialPopTip.Pivot.RightBottom, tipPos, 360f, 100f);
		PlayAudioClip("guide024", false);
	}

	/// <summary>
	/// Its only member's name is the dispatcher key that OnClickMail is registered under.
	/// </summary>
	public enum EventType
	{
		Tutorial_Click_Mail,
	}
}
