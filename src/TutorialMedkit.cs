/*
 * Runs the medkit tutorial as a chain of event handlers and delayed Show steps. Each handler hides
 * the current hints and schedules the next step with TimeoutFunction. Each Show step finds its
 * button by searching under MainUIRoot, lifts it above the mask and points the arrow and tip at
 * it. Handlers act only while SectionManager's current level is the tutorial level, and every
 * handler registered in Start is removed in OnDestroy.
 */
using UnityEngine;
using Ixvovik;

/// <summary>
/// Tutorial phase of stage 1-7 (11070): main menu, level select, buy and take the medkit (prop
/// 50003) on the prepare page, hire a helper, battle. Each click schedules the next highlight.
/// </summary>
public class TutorialMedkit : TutorialPhaseBase
{
	private const int LevelId = 11070;
	private const int MedkitPropId = 50003;

	GameObject _uiRoot;

	public override void Start(GameObject prefab, TutorialManager manager)
	{
		// Without MainUIRoot nothing is created or registered, and base.Start is skipped too.
		_uiRoot = GameObject.Find("MainUIRoot");
		if (_uiRoot == null)
			return;

		base.Start(prefab, manager);
		CreateWidget();
		RegEvent();
		// With Booter._forceTT the phase begins at the main page. Otherwise the PVE-click handler
		// registered just above is removed again, so the chain starts at the level-select click.
		if (Booter._forceTT)
		{
			_maskPanel.Show(null);
			TimeoutFunction(1.0f, ShowMainPagePVE);
		}
		else
		{
			EventDispatcher.UnRegEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString(), OnClickMainPve);
		}
	}

	public override void OnDestroy()
	{
		UnRegEvent();
		base.OnDestroy();
	}

	private void RegEvent()
	{
		EventDispatcher.RegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
		EventDispatcher.RegEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString(), OnClickMainPve);
		EventDispatcher.RegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), OnClickSelectLevelGo);
		EventDispatcher.RegEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_BuyGrenade.ToString(), OnBuyMedkit);
		EventDispatcher.RegEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_SelectGrenade.ToString(), OnSelectMedkit);
		EventDispatcher.RegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), OnClickPreparePageGo);
		EventDispatcher.RegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), OnClickHireFriendGo);
	}

	private void UnRegEvent()
	{
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
		EventDispatcher.UnRegEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString(), OnClickMainPve);
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), OnClickSelectLevelGo);
		EventDispatcher.UnRegEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_BuyGrenade.ToString(), OnBuyMedkit);
		EventDispatcher.UnRegEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_SelectGrenade.ToString(), OnSelectMedkit);
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), OnClickPreparePageGo);
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), OnClickHireFriendGo);
	}

	private void CreateWidget()
	{
		// Each widget is created hidden and is only shown by a later step.
		_maskPanel = CreateMaskPanel(_uiRoot).GetComponent<TutorialMaskPanel>();
		if (_maskPanel)
			_maskPanel.Hide();
		CreatePopTip(_uiRoot);
		if (_popTips)
		{
			_popTips.transform.localPosition = new Vector3(0, -100, 0);
			_popTips.Hide();
		}
		_arrow = CreateArrow(_uiRoot).GetComponent<TutorialUIArrow>();
		if (_arrow)
			_arrow.Hide();
	}

	private void HideHints()
	{
		_maskPanel.RestoreWidget();
		_popTips.Hide();
		if (_arrow != null)
			_arrow.Hide();
	}

	object[] OnChangePage(bool needCallBack, object[] options)
	{
		// On a page change while the mask is up, it calls RestoreWidget and moves the mask to the
		// end of its siblings, which Unity UI draws last, on top of the new page.
		if (_maskPanel.gameObject.activeSelf)
		{
			_maskPanel.RestoreWidget();
			_maskPanel.transform.SetAsLastSibling();
		}
		return null;
	}

	object[] OnClickMainPve(bool needCallBack, object[] options)
	{
		HideHints();
		// The level-select button is looked up 1.5 s later with GetComponentInChildren, so the
		// select page must exist by then.
		TimeoutFunction(1.5f, ShowSelectLevelOKButton);
		return null;
	}

	object[] OnClickSelectLevelGo(bool needCallBack, object[] options)
	{
		// Clicks made on any other level are ignored, and the hints stay as they are.
		if (SectionManager.Instance.CurLevelId == LevelId)
		{
			_maskPanel.Show(null);
			HideHints();
			TimeoutFunction(1.5f, ShowBuyMedkit);
		}
		return null;
	}

	object[] OnBuyMedkit(bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == LevelId)
		{
			_popTips.Hide();
			if (_arrow != null)
				_arrow.Hide();
			TimeoutFunction(0.2f, ShowSelectMedkit);
			// The phase moves to Buy_Medkit_end as soon as the buy click arrives, before the
			// select hint appears 0.2 s later.
			GlobalMiscData.TutorialPhase = TutorialPhase.Buy_Medkit_end;
		}
		return null;
	}

	object[] OnSelectMedkit(bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == LevelId)
		{
			HideHints();
			TimeoutFunction(0.2f, ShowPreparePageGoButton);
		}
		return null;
	}

	object[] OnClickPreparePageGo(bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == LevelId)
		{
			HideHints();
			TimeoutFunction(1.5f, ShowHireFriendGoButton);
		}
		return null;
	}

	/// <summary>
	/// Going into the battle hands over to the medkit usage phase.
	/// </summary>
	object[] OnClickHireFriendGo(bool needCallBack, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == LevelId)
		{
			GlobalMiscData.TutorialPhase = TutorialPhase.Medkit;
		}
		return null;
	}

	private void ShowTip(GameObject target, string key, TutorialPopTip.Pivot pivot, Vector3 pos, float width)
	{
		// The key both picks the localized tip text and names the audio clip that is played.
		ShowArrowOnGameObject(_uiRoot, target);
		_popTips.Show(Camera.main, Localization.Instance.GetText(key), pivot, pos, width, 100f);
		PlayAudioClip(key);
	}

	private Vector3 LeftOf(GameObject target)
	{
		Vector3 pos = GetTransformScreentLeft(Camera.main, target.transform, target.GetComponent<RectTransform>());
		// Moves the tip 53 pixels below the target's left edge in screen space.
		pos.y -= 53;
		return pos;
	}

	private void ShowMainPagePVE()
	{
		MainPage mainPage = _uiRoot.GetComponentInChildren<MainPage>();
		_maskPanel.Show(mainPage.campaign.gameObject.transform);
		ShowArrowOnGameObject(_uiRoot, mainPage.campaign.gameObject);
	}

	private void ShowSelectLevelOKButton()
	{
		GameObject button = _uiRoot.GetComponentInChildren<SelectLevelPage>().battleButton.gameObject;
		// The mask is hidden and shown again so that it targets the battle button, whatever it was
		// showing before.
		_maskPanel.Hide();
		_maskPanel.Show(button.transform);
		ShowTip(button, "guide022", TutorialPopTip.Pivot.RightBottom, LeftOf(button), 210f);
	}

	private void ShowBuyMedkit()
	{
		SelectPropsWidget sw = _uiRoot.GetComponentInChildren<SelectPropsWidget>();
		if (sw != null)
		{
			// Clears any existing selection of the medkit first.
			sw.CancleSelectedProp(MedkitPropId);
		}
		PropCellWidget cell = _uiRoot.GetComponentInChildren<PreparePage>().GetMedkit4Tutorial();
		// Nothing to buy when it can't be paid or is already taken: straight to the battle button.
		if (!CheckCouldBuy(cell) || cell.IsSelected)
		{
			ShowPreparePageGoButton();
			return;
		}
		_maskPanel.Show(cell.transform);
		// Turns off the select button so only buy responds in this step. ShowSelectMedkit turns
		// select back on and turns buy off.
		cell.selectButton.enabled = false;
		Vector3 pos = Camera.main.WorldToScreenPoint(cell.buyButton.gameObject.transform.position);
		// Puts the tip 30 pixels left of and 63 pixels above the buy button's screen point, so
		// (500, 200) gives (470, 263).
		pos.x -= 30;
		pos.y += 63;
		ShowTip(cell.buyButton.gameObject, "guide071", TutorialPopTip.Pivot.BottomRight, pos, 360f);
	}

	private void ShowSelectMedkit()
	{
		PropCellWidget cell = _uiRoot.GetComponentInChildren<PreparePage>().GetMedkit4Tutorial();
		cell.selectButton.enabled = true;
		cell.buyButton.enabled = false;
		Vector3 pos = Camera.main.WorldToScreenPoint(cell.selectButton.gameObject.transform.position);
		// Puts the tip 277 pixels right of and 63 pixels above the select button, so (500, 200)
		// becomes (777, 263).
		pos.x += 277;
		pos.y += 63;
		ShowTip(cell.selectButton.gameObject, "guide072", TutorialPopTip.Pivot.BottomRight, pos, 310f);
	}

	private void ShowPreparePageGoButton()
	{
		GameObject button = _uiRoot.GetComponentInChildren<PreparePage>().battleButton.gameObject;
		_maskPanel.Show(button.transform);
		ShowTip(button, "guide024", TutorialPopTip.Pivot.RightBottom, LeftOf(button), 360f);
	}

	private void ShowHireFriendGoButton()
	{
		GameObject button = _uiRoot.GetComponentInChildren<SelectAssistPage>().fireButton;
		_maskPanel.Show(button.transform);
		// Reuses the guide024 text and audio of the prepare-page step for the hire button.
		ShowTip(button, "guide024", TutorialPopTip.Pivot.RightBottom, LeftOf(button), 360f);
	}
}
