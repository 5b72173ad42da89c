/*
 * Walks the player through a fixed sequence of screens under the object named MainUIRoot: each
 * step shows the mask around one control, points the arrow at it and opens a localized pop tip,
 * then waits for the matching dispatcher event. RegEvent wires those events to handlers that hide
 * the current hints and use TimeoutFunction to schedule the next Show method. The order is PVE
 * button, level battle button, buying the RPG prop, selecting it, prepare-page battle button and
 * assist-page fire button. OnDestroy removes the handlers again through UnRegEvent.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;

public class TutorialRPG : TutorialPhaseBase
{
	/// <summary>
	/// Found by name; when it is missing Start returns before base.Start, so no widgets, events or
	/// manager are set up.
	/// </summary>
	GameObject _uiRoot;

	public override void Start (GameObject prefab, TutorialManager manager){
		_uiRoot = GameObject.Find("MainUIRoot");
		if(_uiRoot == null)
			return;
		
		base.Start (prefab, manager);
		
		CreateWidget ();
		RegEvent ();
		
		// With a forced tutorial, the mask is shown without a highlighted widget and the main-page
		// step runs after 1 s. Otherwise the PVE click handler just registered is removed again,
		// so that click does not advance this flow while the other handlers stay registered.
		if ( Booter._forceTT ) {
			_maskPanel.Show (null);
			TimeoutFunction (1.0f, ShowMainPagePVE);
		}
		else {
			EventDispatcher.UnRegEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString(), OnClickMainPve);
		}
	}

	public override void OnDestroy(){
		UnRegEvent ();
		base.OnDestroy ();
	}

	private void RegEvent(){
		EventDispatcher.RegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
		EventDispatcher.RegEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString(), OnClickMainPve);
		EventDispatcher.RegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), OnClickSelectLevelGo);
		EventDispatcher.RegEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_BuyGrenade.ToString(), OnBuyRPG);
		EventDispatcher.RegEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_SelectGrenade.ToString(), OnSelectRPG);
		EventDispatcher.RegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), OnClickPreparePageGo);
		EventDispatcher.RegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), OnClickHireFriendGo);
	}
	
	private void UnRegEvent(){
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
		EventDispatcher.UnRegEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString(), OnClickMainPve);
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), OnClickSelectLevelGo);
		EventDispatcher.UnRegEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_BuyGrenade.ToString(), OnBuyRPG);
		EventDispatcher.UnRegEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_SelectGrenade.ToString(), OnSelectRPG);
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), OnClickPreparePageGo);
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), OnClickHireFriendGo);
	}
	
	/// <summary>
	/// Creates mask, pop tip and arrow under the UI root and hides each; the pop tip starts at
	/// local (0, -100).
	/// </summary>
	private void CreateWidget(){
		//======================
		GameObject goMask = CreateMaskPanel(_uiRoot);
		_maskPanel = goMask.GetComponent<TutorialMaskPanel>();
		if(_maskPanel)
			_maskPanel.Hide();
		//=======================
		CreatePopTip(_uiRoot);
		if(_popTips)
		{
			_popTips.transform.localPosition = new Vector3(0, -100, 0);
			_popTips.Hide();
		}
		
		//=======================
		GameObject goArrow = CreateArrow(_uiRoot);
		_arrow = goArrow.GetComponent<TutorialUIArrow>();
		if(_arrow)
			_arrow.Hide();
	}

	/// <summary>
	/// When the mask is visible it restores the highlighted widget and becomes the last sibling, so
	/// it renders above the page that was just opened.
	/// </summary>
	object[] OnChangePage(bool needCallBack, object[] options){
		if(_maskPanel.gameObject.activeSelf){
			_maskPanel.RestoreWidget();
			_maskPanel.transform.SetAsLastSibling();
		}
		
		return null;
	}

	/// <summary>
	/// Unlike the later handlers this one has no level check; the select-level step follows 1.5 s
	/// later.
	/// </summary>
	object[] OnClickMainPve(bool needCallBack, object[] options){
		if(_arrow != null)
		{
			_arrow.Hide();
		}
		_maskPanel.RestoreWidget();
		TimeoutFunction(1.5f, ShowSelectLevelOKButton);
		return null;
	}

	object[] OnClickSelectLevelGo(bool needCallBack, object[] options){
		// This and the following step handlers act only while the current level id is 11080;
		// otherwise the event is ignored and the tutorial does not advance.
		if(SectionManager.Instance.CurLevelId == 11080){
			_maskPanel.Show(null);

			_maskPanel.RestoreWidget();	
			_popTips.Hide();
			if(_arrow != null){
				_arrow.Hide();
			}
			TimeoutFunction(1.5f, ShowBuyRPG);
		}

		return null;
	}

	object[] OnBuyRPG(bool needCallBack, object[] options){
		if(SectionManager.Instance.CurLevelId == 11080){
			_popTips.Hide();
			if(_arrow != null){
				_arrow.Hide();
			}

			TimeoutFunction(0.2f, ShowSelectRPG);
			
			// The tutorial phase is set to RPG as soon as the buy event arrives, the same value
			// EndTutorial sets at the last step.
			GlobalMiscData.TutorialPhase = TutorialPhase.RPG;
		}
		return null;
	}

	object[] OnSelectRPG(bool needCallBack, object[] options){
		if(SectionManager.Instance.CurLevelId == 11080){
			TalkingDataUtils.Tutorial_18();
			_maskPanel.RestoreWidget();
			_popTips.Hide();
			if(_arrow != null){
				_arrow.Hide();
			}
			TimeoutFunction(0.2f, ShowPreparePageGoButton);
		}
		return null;
	}

	object[] OnClickPreparePageGo(bool needCallBack, object[] options){
		if(SectionManager.Instance.CurLevelId == 11080){
			_maskPanel.RestoreWidget();
			_popTips.Hide();
			if(_arrow != null){
				_arrow.Hide();
			}
			TimeoutFunction(1.5f, ShowHireFriendGoButton);
		}
		return null;
	}

	object[] OnClickHireFriendGo(bool needCallBack, object[] options){
		if(SectionManager.Instance.CurLevelId == 11080){
			EndTutorial();
		}
		return null;
	}
	
	private void EndTutorial(){
		GlobalMiscData.TutorialPhase = TutorialPhase.RPG;
	}
	
	/// <summary>
	/// Highlights the MainPage campaign button and points the arrow at it.
	/// </summary>
	private void ShowMainPagePVE(){
		MainPage mainPage =  _uiRoot.GetComponentInChildren<MainPage>();
		_maskPanel.Show(mainPage.campaign.gameObject.transform);
		
		ShowArrowOnGameObject(_uiRoot, mainPage.campaign.gameObject);
	}
	private void ShowSelectLevelOKButton(){
		SelectLevelPage selectLevelPage = _uiRoot.GetComponentInChildren<SelectLevelPage>();
		// The mask is hidden and shown again on the battle button, moving it off whatever it
		// highlighted before.
		_maskPanel.Hide();

		if(_arrow != null) _arrow.Hide();
		_popTips.Hide();
		
		_maskPanel.Show(selectLevelPage.battleButton.gameObject.transform);
		
		ShowArrowOnGameObject(_uiRoot, selectLevelPage.battleButton.gameObject);

		RectTransform r = selectLevelPage.battleButton.gameObject.GetComponent<RectTransform>();
		Vector3 targetPos = GetTransformScreentLeft(Camera.main, selectLevelPage.battleButton.gameObject.transform, r);
		// The tip anchor is the button's left-middle screen point moved 53 px down, so a
		// left-middle of (500, 300) gives (500, 247) with a RightBottom pivot.
		targetPos.y -= 53;
		_popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide022"), TutorialPopTip.Pivot.RightBottom, targetPos, 210f, 100f);
		PlayAudioClip("guide022");
	}

	private void ShowBuyRPG(){
		SelectPropsWidget sw = _uiRoot.GetComponentInChildren<SelectPropsWidget>();
		if(sw != null){
			sw.CancleSelectedProp(50005);
		}
		PreparePage page = _uiRoot.GetComponentInChildren<PreparePage>();

		PropCellWidget pCellWidget = page.GetRPG4Tutorial();
		// If the player cannot afford the RPG or already has it selected, the buy and select steps
		// are skipped and the prepare-page battle button is shown at once.
		if(! CheckCouldBuy(pCellWidget) ){
			ShowPreparePageGoButton();
			return;
		}
		
		if(pCellWidget.IsSelected == true){
			ShowPreparePageGoButton();
			return;
		}
		_maskPanel.Show( pCellWidget.transform );
		// The select button is turned off while buying is highlighted; ShowSelectRPG turns it back
		// on and turns buy off.
		pCellWidget.selectButton.enabled = false;
		
		ShowArrowOnGameObject(_uiRoot, pCellWidget.buyButton.gameObject);
		Vector3 targetPos = Camera.main.WorldToScreenPoint(pCellWidget.buyButton.gameObject.transform.position);
		targetPos.x -= 30;
		targetPos.y += 63;
		_popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide074"), TutorialPopTip.Pivot.BottomRight, targetPos, 360f, 100f);
		PlayAudioClip("guide074");
	}

	private void ShowSelectRPG(){
		PreparePage page = _uiRoot.GetComponentInChildren<PreparePage>();
		PropCellWidget pCellWidget = page.GetRPG4Tutorial();
		pCellWidget.selectButton.enabled = true;
		pCellWidget.buyButton.enabled = false;
		// The mask is not moved here, so the highlight on the whole cell from ShowBuyRPG still
		// applies.
		ShowArrowOnGameObject(_uiRoot, pCellWidget.selectButton.gameObject);
		Vector3 targetPos = Camera.main.WorldToScreenPoint(pCellWidget.selectButton.gameObject.transform.position);
		targetPos.x += 277;
		targetPos.y += 63;
		_popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide075"), TutorialPopTip.Pivot.BottomRight, targetPos, 310, 100f);
		PlayAudioClip("guide075");
	}
	/// <summary>
	/// Reached from the select step or directly from ShowBuyRPG; it plays no voice line, unlike the
	/// assist-page step that shows the same guide024 text.
	/// </summary>
	private void ShowPreparePageGoButton(){
		PreparePage page = _uiRoot.GetComponentInChildren<PreparePage>();
		_maskPanel.Show(page.battleButton.transform);
		ShowArrowOnGameObject(_uiRoot, page.battleButton.gameObject);

		RectTransform r = page.battleButton.gameObject.GetComponent<RectTransform>();
		Vector3 targetPos = GetTransformScreentLeft(Camera.main, page.battleButton.transform, r);
		targetPos.y -= 53;
		_popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide024"), TutorialPopTip.Pivot.RightBottom, targetPos, 360f, 100f);
	}
	/// <summary>
	/// Last highlighted step; the fire click event ends the tutorial through OnClickHireFriendGo
	/// when on level 11080.
	/// </summary>
	private void ShowHireFriendGoButton(){
		SelectAssistPage page = _uiRoot.GetComponentInChildren<SelectAssistPage>();
		_maskPanel.Show(page.fireButton.transform);
		
		ShowArrowOnGameObject(_uiRoot, page.fireButton);
		
		RectTransform r = page.fireButton.gameObject.GetComponent<RectTransform>();
		Vector3 targetPos = GetTransformScreentLeft(Camera.main, page.fireButton.transform, r);
		targetPos.y -= 53;
		_popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide024"), TutorialPopTip.Pivot.RightBottom, targetPos, 360f, 100f);
		PlayAudioClip("guide024");
	}
}
