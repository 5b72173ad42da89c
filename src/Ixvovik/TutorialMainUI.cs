/*
 * Walks the player through the main menu by highlighting one widget at a time with a mask, an
 * arrow, a pop-up tip and a voice clip. The path runs from the campaign button to the level list,
 * the battle-preparation page and the assist-friend page. Start builds the widgets and the opening
 * dialog only in the UI_Diamond_Usage phase, and registers for the menu's events only when that
 * mask exists. Each menu event hides the current hints and then either raises a flag that Update
 * turns into the next hint after a delay, or schedules that hint directly. Clicking the fire
 * button on the assist page moves the saved tutorial phase to UI_Diamond_Usage_end.
 */
using DG.Tweening;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

namespace Ixvovik
{
	public class TutorialMainUI :  TutorialPhaseBase
	{
		/// <summary>
		/// Event names sent through EventDispatcher. RegEvent uses each member's ToString, so a
		/// sender must raise the exact member name, such as "ChangePage".
		/// </summary>
		public enum EventType
		{
			ChangePage = 0,
			SelectLevel_Button_Clicked = 1,
			SelectLevel_Battle_Clicked = 2,
			Prepare_Battle_Clicked = 3,
			HireFriend_Fire_Clicked = 4,
			SelectFriend_Clicked = 5,
			ReStart_Tutorial = 6
		}
		
		private enum HireFriendUsagePhase
		{
			PHASE_START = 0,
			PHASE_SELECTFRIEND,
			PHASE_CLICKENTERGAME,
			PHASE_END
		}
		
		/// <summary>
		/// Countdowns in seconds for the delayed steps in Update. None is ever reset, so each one
		/// only delays the first time its flag is raised.
		/// </summary>
		private float _showDialogDelay = 0.2f;
		private float _showAssisterTime = 0.5f;
		private float _showSelectLevelDelay = 0.8f;
		private float _showPrepareDelay = 1.5f;
		private float _showHireFriendDelay = 1.5f;
		private TutorialUIArrow _arrow;
		private TutorialDialog _dialog;
		private TutorialMaskPanel _maskPanel;
		private TutorialMainUI.HireFriendUsagePhase _currentHireFriendsPhase;
		private float _hireFriendsTime = 0f;
		
		private bool _tutorialPhaseActive = false;
		/// <summary>
		/// Each flag arms one delayed step in Update, and the step clears its flag once it has run.
		/// </summary>
		private bool _showDialog;
		private bool _onShowAssister;
		private bool _onShowSelectLevel;
		private bool _onShowPrepare;
		private bool _onShowHireFriend;
		private GameObject _uiRoot;
		
		/// <summary>
		/// Set when MainUIRoot is missing at Start, after which Update does nothing.
		/// </summary>
		private bool _disable = false;
		
		/// <summary>
		/// Without MainUIRoot the phase returns before base.Start. Only UI_Diamond_Usage creates
		/// the widgets; in other phases _maskPanel stays null, so no handlers are registered and
		/// menu events never reach this phase.
		/// </summary>
		public override void Start (GameObject prefab, TutorialManager manager)
		{
			_uiRoot = GameObject.Find ("MainUIRoot");
			if (_uiRoot == null) {
				_disable = true;
				return;
			}
			base.Start (prefab, manager);
			switch (GlobalMiscData.TutorialPhase) {
				case TutorialPhase.UI_Enter_Usage:
					break;
				case TutorialPhase.UI_Diamond_Usage:
					EnterGameReady();
					break;
			}
			
			if (_maskPanel != null)
				RegEvent();
			_tutorialPhaseActive = true;
		}
		
		/// <summary>
		/// Only the first raised flag in the chain counts down each frame, so two armed steps run
		/// one after the other. Time.deltaTime keeps the delays in game-time seconds whatever the
		/// frame rate.
		/// </summary>
		public override void Update ()
		{
			if (_disable)
				return;
			
			base.Update ();
			
			if (_showDialog) {
				_showDialogDelay -= Time.deltaTime;
				if (_showDialogDelay <= 0) {
					ShowDialog();
					_showDialog = false;	
				}	
			} else if (_onShowAssister) {
				_showAssisterTime -= Time.deltaTime;
				if (_showAssisterTime <= 0) {
					ShowPVEButton ();
					_onShowAssister = false;
				}
			} else if (_onShowSelectLevel) {
				_showSelectLevelDelay -= Time.deltaTime;
				if (_showSelectLevelDelay <= 0) {
					ShowSelectLevelTutorial ();
					_onShowSelectLevel = false;
				}	
			} else if (_onShowPrepare) {
				_showPrepareDelay -= Time.deltaTime;
				if (_showPrepareDelay <= 0) {
					ShowPrepareTutorial();
					_onShowPrepare = false;
				}	
			} else if (_onShowHireFriend) {
				_showHireFriendDelay -= Time.deltaTime;
				if (_showHireFriendDelay <= 0) {
					ShowSelectFriendTutorial ();
					_onShowHireFriend = false;
				}	
			}
		}
		
		/// <summary>
		/// Unregisters the handlers before the base teardown, so the dispatcher keeps no callbacks
		/// into this phase.
		/// </summary>
		public override void OnDestroy()
		{
			UnRegEvent();
			base.OnDestroy ();
		}
		
		/// <summary>
		/// Every handler returns null, whatever needCallBack is.
		/// </summary>
		private void RegEvent()
		{
			EventDispatcher.RegEvent(EventType.ChangePage.ToString(),new EventDispatcher.OnEvent(OnPageChange));
			EventDispatcher.RegEvent(EventType.SelectLevel_Button_Clicked.ToString(),new EventDispatcher.OnEvent(OnLevelSelected));
			EventDispatcher.RegEvent(EventType.SelectLevel_Battle_Clicked.ToString(),new EventDispatcher.OnEvent(OnBattleButtonClicked));
			EventDispatcher.RegEvent(EventType.Prepare_Battle_Clicked.ToString(),new EventDispatcher.OnEvent(OnPrepareBattleClicked));
			EventDispatcher.RegEvent(EventType.HireFriend_Fire_Clicked.ToString(),new EventDispatcher.OnEvent(OnHireFriendFireClicked));
			EventDispatcher.RegEvent(EventType.SelectFriend_Clicked.ToString(),new EventDispatcher.OnEvent(OnSelectFriend));
		}
		
		private void UnRegEvent()
		{
			EventDispatcher.UnRegEvent(EventType.ChangePage.ToString(),new EventDispatcher.OnEvent(OnPageChange));
			EventDispatcher.UnRegEvent(EventType.SelectLevel_Button_Clicked.ToString(),new EventDispatcher.OnEvent(OnLevelSelected));
			EventDispatcher.UnRegEvent(EventType.SelectLevel_Battle_Clicked.ToString(),new EventDispatcher.OnEvent(OnBattleButtonClicked));
			EventDispatcher.UnRegEvent(EventType.Prepare_Battle_Clicked.ToString(),new EventDispatcher.OnEvent(OnPrepareBattleClicked));
			EventDispatcher.UnRegEvent(EventType.HireFriend_Fire_Clicked.ToString(),new EventDispatcher.OnEvent(OnHireFriendFireClicked));
			EventDispatcher.UnRegEvent(EventType.SelectFriend_Clicked.ToString(),new EventDispatcher.OnEvent(OnSelectFriend));
		}
		
		/// <summary>
		/// options[0] must be the name of the page being opened. Any value other than a string or
		/// null throws on the cast. SetAsLastSibling moves the mask after its siblings, so Unity UI
		/// draws it over the page just opened.
		/// </summary>
		private object[] OnPageChange(bool needCallBack, object[] options)
		{
			_maskPanel.RestoreWidget();
			_maskPanel.Show(null);
			
			_maskPanel.transform.SetAsLastSibling();
			string nextPage = (string)options[0];
			
			OnPageChange(nextPage);
			return null;
		}
		
		private LevelPartWidget _levelWidget;
		
		/// <summary>
		/// Moves the highlight from the level entry to the page's raid button. The tip is anchored
		/// 40 units below the point GetTransformScreentLeft returns for the button.
		/// </summary>
		private object[] OnLevelSelected(bool needCallBack, object[] options)
		{
			SurvivalModePage page = _uiRoot.GetComponentInChildren<SurvivalModePage>();
			_maskPanel.Hide();
			if (_arrow != null)
				_arrow.Hide();
			_popTips.Hide();
			
			// _levelWidget is the entry chosen in ShowSelectLevelTutorial. Moving it to the first
			// sibling slot makes it draw beneath its siblings.
			_levelWidget.transform.SetAsFirstSibling();
			
			_maskPanel.Show(page.raidButton.gameObject.transform);
			ShowArrowOnGameObject(_uiRoot,page.raidButton.gameObject,0);
			RectTransform rectTran = page.raidButton.gameObject.GetComponent<RectTransform>();
			
			Vector3 pos = GetTransformScreentLeft(Camera.main, page.raidButton.gameObject.transform, rectTran);
			pos.y -= 40;
			
			if (StageManager.Instance.GetMaxStageLevelIdWinnedInNormalMode() == 0)
			{
			_popTips.Show(Camera.main, Localization.Instance.GetText("guide022"), TutorialPopTip.Pivot.RightBottom, pos, 310, 140);
			}
				
			return null;	
		}
		
		/// <summary>
		/// The preparation hint is not shown here. Raising _onShowPrepare makes Update show it
		/// after _showPrepareDelay, and until then the mask is shown with no target.
		/// </summary>
		private object[] OnBattleButtonClicked(bool needCallBack, object[] options)
		{
			_maskPanel.Hide();
			if (_arrow != null)
				_arrow.Hide();
			_popTips.Hide();
			
			_onShowPrepare = true;
			_maskPanel.Show(null);
			
			return null;
		}
		
		/// <summary>
		/// Same pattern as the battle click: the friend hint waits for Update to count down
		/// _showHireFriendDelay.
		/// </summary>
		private object[] OnPrepareBattleClicked(bool needCallBack, object[] options)
		{
			_maskPanel.Hide();
			if (_arrow != null)
				_arrow.Hide();
			_popTips.Hide();
			
			_onShowHireFriend = true;
			_maskPanel.Show(null);
			
			return null;
		}
		
		/// <summary>
		/// Restores the highlighted friend entry, then waits 0.4 s before ShowHireFriendTutorial
		/// points at the fire button.
		/// </summary>
		private object[] OnSelectFriend(bool needCallBack, object[] options)
		{
			_maskPanel.RestoreWidget();
			if (_arrow != null)
				_arrow.Hide();
			_popTips.Hide();
			
			TimeoutFunction(0.4f, ShowHireFriendTutorial);
			return null;
		}
		
		/// <summary>
		/// Records the step with TalkingDataUtils. Unless Booter._forceTT is set, it advances the
		/// saved phase from UI_Diamond_Usage to UI_Diamond_Usage_end; in any other phase the saved
		/// phase is left alone.
		/// </summary>
		private object[] OnHireFriendFireClicked(bool needCallBack, object[] options)
		{
			TalkingDataUtils.Tutorial_02();
			if (!Booter._forceTT && GlobalMiscData.TutorialPhase == TutorialPhase.UI_Diamond_Usage)
				GlobalMiscData.TutorialPhase = TutorialPhase.UI_Diamond_Usage_end;
			return null;	
		}
		
		/// <summary>
		/// Only SurvivalModePage starts a step. Any other page name leaves the mask shown with
		/// nothing highlighted.
		/// </summary>
		private void OnPageChange(string nextPage)
		{
			switch (nextPage)
			{
				case "SurvivalModePage":
				{
					OnSelectLevel();
					_onShowSelectLevel = true;
					break;
				}
			}
		}
		
		/// <summary>
		/// Closing the dialog leads on to the campaign-button hint only in UI_Diamond_Usage.
		/// </summary>
		private void OnDialogClickContinue()
		{
			_dialog.CloseDialog();
			if (GlobalMiscData.TutorialPhase == TutorialPhase.UI_Diamond_Usage)
			{
				ShowAssisterAddTeam();
			}
			
		}
		
		private void ShowAssisterAddTeam()
		{
			OnShowAssister();
		}
		
		
		private void OnShowAssister()
		{
			_maskPanel.Show(null);
			_onShowAssister = true;
		}
		
		/// <summary>
		/// Called from Start. The dialog itself waits for Update to count down _showDialogDelay
		/// (0.2 s).
		/// </summary>
		private void EnterGameReady()
		{
			CreateWidget();
			
			_maskPanel.Show(null);
			_showDialog = true;
		}
		
		/// <summary>
		/// The dialog text depends on whether any normal-mode stage has been won; the voice clip is
		/// the same either way.
		/// </summary>
		private void ShowDialog()
		{
			if (StageManager.Instance.GetMaxStageLevelIdWinnedInNormalMode() == 0)
			{
				_dialog.Show(Localization.Instance.GetText("guide113"), OnDialogClickContinue, null);
			}	
			else
			{
				_dialog.Show(Localization.Instance.GetText("guide076"), OnDialogClickContinue, null);
			}
			PlayAudioClip("guide018",false);
		}
		
		/// <summary>
		/// Builds the mask, pop tip, arrow and dialog under MainUIRoot and hides each one as soon
		/// as it is created. Every later step reads these fields.
		/// </summary>
		private void CreateWidget()
		{
			_uiRoot = GameObject.Find("MainUIRoot");
			GameObject maskPanelObject = CreateMaskPanel(_uiRoot);
			
			_maskPanel = maskPanelObject.GetComponent<TutorialMaskPanel>();
			if (_maskPanel)
			{
				_maskPanel.Hide();
			}
			
			CreatePopTip(_uiRoot);
			if (_popTips)
			{
				_popTips.transform.localPosition = new Vector3(0f,-100f,0f);
				_popTips.Hide();
			}
			
			GameObject arrowObj = CreateArrow(_uiRoot);
			
			_arrow = arrowObj.GetComponent<TutorialUIArrow>();
			if (_arrow)
			{
				_arrow.Hide();
			}
			
			GameObject dialog = CreateTutorialDialog(_uiRoot,true);
			_dialog = dialog.GetComponent<TutorialDialog>();
			if (_dialog)
			{
				_dialog.CloseDialog();
			}
		}
		
		/// <summary>
		/// Highlights the campaign button. The tip's anchor is 150 left of and 30 below the
		/// button's screen centre, so a centre at (600, 400) puts the tip's right-bottom pivot at
		/// (450, 370).
		/// </summary>
		private void ShowPVEButton()
		{
			GameMainPage mainPage = _uiRoot.GetComponentInChildren<GameMainPage>();
			_maskPanel.Show(mainPage.Camepaign.gameObject.transform);
			Camera cam = Camera.main;
			RectTransform pveRect = mainPage.Camepaign.gameObject.GetComponent<RectTransform>();
			Vector3 pveOriginPos = GetTransformScreenOrigin(cam, mainPage.Camepaign.gameObject.transform, pveRect);
			Vector3 pveCenterPos = GetTransformScreenCenter(cam, mainPage.Camepaign.gameObject.transform, pveRect);
			pveCenterPos.x -= 150;
			pveCenterPos.y -= 30;
			ShowArrowOnGameObject(_uiRoot,mainPage.Camepaign.gameObject,0);
			// Tips appear only while no normal-mode stage has been won. The mask, arrow and voice
			// clip appear in any case.
			if (StageManager.Instance.GetMaxStageLevelIdWinnedInNormalMode() == 0)
			{
				_popTips.Show(Camera.main, Localization.Instance.GetText("guide020"), TutorialPopTip.Pivot.RightBottom, pveCenterPos,350,150);
			}	
			PlayAudioClip("guide020",false);
		}
		
		/// <summary>
		/// Shows the mask with no target and hides the previous tip while the level list waits for
		/// its delayed hint.
		/// </summary>
		private void OnSelectLevel()
		{
			_maskPanel.Show(null);
			_popTips.Hide();
		}
		
		/// <summary>
		/// Takes the first LevelPartWidget that reports Selected and clears its selection. It then
		/// disables the list's ScrollRect and GridLayoutGroup, so scrolling and layout no longer
		/// move the highlighted entry.
		/// </summary>
		private void ShowSelectLevelTutorial()
		{
			LevelPartWidget[] allWidgets = _uiRoot.GetComponentsInChildren<LevelPartWidget>();
			LevelPartWidget instance = null;
			for (int i = 0; i < allWidgets.Length; i++)
			{
				if (allWidgets[i].Selected)
				{
					instance = allWidgets[i];
					break;
				}
			}
			_levelWidget = instance;
			
			
			GameObject firstChild = instance.gameObject;
			instance.CancleSelected();
			
			SurvivalModePage page = _uiRoot.GetComponentInChildren<SurvivalModePage>();
			
			page.LevelSelection.GetComponent<ScrollRect>().enabled = false;
			page._content.GetComponent<GridLayoutGroup>().enabled = false;
			
			
			_maskPanel.Show(firstChild.transform);
			// With no stage won, the list scrolls to its top. When the highest won level id is
			// 11010, it is offset by half an entry's height; any other value keeps the current
			// scroll.
			if (StageManager.Instance.GetMaxStageLevelIdWinnedInNormalMode() == 0)
			{
				page._content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f,0f);
			}
			else if (StageManager.Instance.GetMaxStageLevelIdWinnedInNormalMode() == 11010)
			{
				page._content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f,firstChild.GetComponent<RectTransform>().sizeDelta.y/2);
			}
			Camera cam = Camera.main;
			Vector3 pos = GetRectformScreenCenter2(cam, firstChild.transform, firstChild.GetComponent<RectTransform>());
			ShowArrowOnGameObject(_uiRoot,firstChild,0);
			if (StageManager.Instance.GetMaxStageLevelIdWinnedInNormalMode() == 0)
			{
				// The tip's top-left pivot sits 35 left of and 50 below the entry centre returned
				// by GetRectformScreenCenter2.
				_popTips.Show(Camera.main, Localization.Instance.GetText("guide021"), TutorialPopTip.Pivot.TopLeft, new Vector3(pos.x - 35,pos.y - 50,pos.z), 320, 150);
			}	
			PlayAudioClip("guide021",false);
		}
		
		/// <summary>
		/// Highlights the battle button on the weapon page, with the tip anchored 44 units below
		/// the button's left point.
		/// </summary>
		private void ShowPrepareTutorial()
		{
			WeaponReplace weaponReplacePage = _uiRoot.GetComponentInChildren<WeaponReplace>();
			
			_maskPanel.Show(weaponReplacePage._goBattlebtn.transform);
			ShowArrowOnGameObject(_uiRoot,weaponReplacePage._goBattlebtn.gameObject,0);
			RectTransform rect = weaponReplacePage._goBattlebtn.gameObject.GetComponent<RectTransform>();
			
			Vector3 pos = GetTransformScreentLeft(Camera.main, weaponReplacePage._goBattlebtn.transform,rect);
			pos.y -= 44;
			if (StageManager.Instance.GetMaxStageLevelIdWinnedInNormalMode() == 0)
			{
			_popTips.Show(Camera.main, Localization.Instance.GetText("guide024"), TutorialPopTip.Pivot.RightBottom, pos,310, 140);
			}
			PlayAudioClip("guide024",false);
		}
		
		/// <summary>
		/// Falls back to the fire-button hint when there is no assist page or no first friend, or
		/// when that friend's gemsCount is above zero. Only a friend with zero gems gets its own
		/// highlight, which then waits for SelectFriend_Clicked.
		/// </summary>
		private void ShowSelectFriendTutorial()
		{
			SelectAssistPage assistPage = _uiRoot.GetComponentInChildren<SelectAssistPage>();
			if (assistPage == null)
			{
				ShowHireFriendTutorial();
				return;
			}
			GameObject firstFriend = assistPage.GetFirstFriend4Tutorial();
			
			if (firstFriend == null)
			{
				ShowHireFriendTutorial();
				return;
			}
			FriendAssistWidget assist =firstFriend.GetComponent<FriendAssistWidget>();
			if (assist.gemsCount > 0)
			{
				ShowHireFriendTutorial();
				return;
			}
			
			_maskPanel.Show(firstFriend.transform);
			ShowArrowOnGameObject(_uiRoot,firstFriend,0);
			RectTransform rect = firstFriend.GetComponent<RectTransform>();
			
			// The anchor moves from the left point to 50 short of the horizontal middle, and down
			// by half the height. For a 400 by 120 entry that is 150 right and 60 down.
			Vector3 pos = GetTransformScreentLeft(Camera.main, firstFriend.transform,rect);
			pos.x += ((rect.sizeDelta.x/2) - 50);
			pos.y -= rect.sizeDelta.y/2;
			if (StageManager.Instance.GetMaxStageLevelIdWinnedInNormalMode() == 0)
			{
			_popTips.Show(Camera.main, Localization.Instance.GetText("guide025"), TutorialPopTip.Pivot.TopLeft, pos,310, 140);
			}
			PlayAudioClip("guide025",false);
		}
		
		private void ShowHireFriendTutorial()
		{
			// The mask is hidden first so the highlight can move off the friend entry. This step
			// shows nothing more when the assist page is missing.
			_maskPanel.Hide();
			SelectAssistPage assistPage = _uiRoot.GetComponentInChildren<SelectAssistPage>();
			if (assistPage == null)
				return;

			_maskPanel.Show(assistPage.fireButton.transform);
			ShowArrowOnGameObject(_uiRoot,assistPage.fireButton.gameObject,0);
			RectTransform rect = assistPage.fireButton.gameObject.GetComponent<RectTransform>();
			
			Vector3 pos = GetTransformScreentLeft(Camera.main, assistPage.fireButton.transform,rect);
			pos.y -= 44;
			// Unlike the other steps, this tip is shown whether or not a stage has been won. It
			// reuses the guide024 text and clip of the preparation step.
			_popTips.Show(Camera.main, Localization.Instance.GetText("guide024"), TutorialPopTip.Pivot.RightBottom, pos,310, 140);
			PlayAudioClip("guide024",false);
		}
	}
}
