/*
 * Runs the sniper tutorial as a state machine over SniperUsagePhase. Without a PVE UI and with
 * Booter._forceTT set, it uses the main UI root to walk the player through menu pages. Each click
 * event hides the current guidance, and a delayed TimeoutFunction callback then highlights the
 * next button. Inside a battle, Update moves from the weapon-switch prompt through four spawned
 * targets, then a crouch prompt, then a closing dialog. TaskLevel callbacks (OnUnitSpawn,
 * OnUnitDead) and OnCrouchDown drive the phase changes, while _timer and _currentPhase are shared
 * state across all of them.
 */
using System;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class TutorialSniper : TutorialPhaseBase
{
	private void RegEvent()
	{
		// These six events cover the menu walk-through and the weapon-switch click in battle;
		// Start registers them on every branch.
		EventDispatcher.RegEvent(TutorialMainUI.EventType.ChangePage.ToString(), new EventDispatcher.OnEvent(this.OnChangePage));
		EventDispatcher.RegEvent(TutorialSniper.EventType.Tutorial_Click_SwitchWeapon.ToString(), new EventDispatcher.OnEvent(this.OnClickSwitchWeapon));
		EventDispatcher.RegEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickMainPve));
		EventDispatcher.RegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickSelectLevelGo));
		EventDispatcher.RegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickPreparePageGo));
		EventDispatcher.RegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickHireFriendGo));
	}

	private void UnRegEvent()
	{
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ChangePage.ToString(), new EventDispatcher.OnEvent(this.OnChangePage));
		EventDispatcher.UnRegEvent(TutorialSniper.EventType.Tutorial_Click_SwitchWeapon.ToString(), new EventDispatcher.OnEvent(this.OnClickSwitchWeapon));
		EventDispatcher.UnRegEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickMainPve));
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickSelectLevelGo));
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickPreparePageGo));
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), new EventDispatcher.OnEvent(this.OnClickHireFriendGo));
	}

	public override void Start(GameObject prefab, TutorialManager manager)
	{
		base.Start(prefab, manager);
		// A null PVE UI manager means this phase started outside a battle.
		this._ui = PVEUIManager.Instance;
		if (this._ui == null)
		{
			// Menu walk-through: the mask is shown with no highlighted target, and one second
			// later OnMainPageShow highlights the campaign button.
			if (Booter._forceTT)
			{
				this._uiRoot = GameObject.Find("MainUIRoot");
				this.CreateWidget();
				this.vz.Show(null);
				this.TimeoutFunction(1f, new TutorialPhaseBase.VoidDelegate(this.OnMainPageShow));
			}
			else
			{
				if (this.vz != null)
				{
					this.vz.Hide();
				}
				this.UnRegEvent();
			}
		}
		else
		{
			// Battle branch: the movement, pause, time and HP controls are hidden so only the
			// weapon controls stay visible. PHASE_START makes the next Update call ReadyTutorial.
			this._uiRoot = this._ui.gameObject;
			this.CreateWidget();
			BattleControl control = PVEUIManager.Instance.control;
			control.MoveLeft.gameObject.SetActive(false);
			control.MoveRight.gameObject.SetActive(false);
			control.Pause.gameObject.SetActive(false);
			control.TimePanel.SetActive(false);
			control.HPPanel.SetActive(false);
			control.TimePanel.SetActive(false);
			TaskLevel.Instance.AddEventListener(this);
			this._currentPhase = TutorialSniper.SniperUsagePhase.PHASE_START;
			Booter._isUnderMask = true;
		}
		this.RegEvent();
	}

	public override void OnDestroy()
	{
		this.UnRegEvent();
		// Unity's bool conversion guards against a TaskLevel that was already destroyed.
		if (TaskLevel.Instance)
		{
			TaskLevel.Instance.ClearEventListener();
		}
		base.OnDestroy();
	}

	public override void Update()
	{
		base.Update();
		switch (this._currentPhase)
		{
		case TutorialSniper.SniperUsagePhase.PHASE_START:
			// ReadyTutorial sets the status to PROCESSING, so this branch runs only once.
			if (this._currentPhaseStatus == UsagePhaseStatus.POREINIT)
			{
				this.ReadyTutorial();
				Booter._isUnderMask = true;
			}
			break;
		case TutorialSniper.SniperUsagePhase.USE_CROSSHAIR_SCOPE:
			// _timer is set to 2 by OnUnitDead. It counts unscaled time, so it keeps running while
			// the game is paused. When it reaches zero or below, the next target spawns and the
			// phase changes, and the timer is not re-armed.
			if (this._timer > 0f)
			{
				this._timer -= Time.unscaledDeltaTime;
				if (this._timer <= 0f)
				{
					this.SecondPawn();
				}
				Booter._isUnderMask = true;
			}
			break;
		case TutorialSniper.SniperUsagePhase.SHOOT_SECOND_TARGET:
			if (this._timer > 0f)
			{
				this._timer -= Time.unscaledDeltaTime;
				if (this._timer <= 0f)
				{
					this.ThirdPawn();
				}
				Booter._isUnderMask = true;
			}
			break;
		case TutorialSniper.SniperUsagePhase.SHOOT_THIRD_TARGET:
			if (this._timer > 0f)
			{
				this._timer -= Time.unscaledDeltaTime;
				if (this._timer <= 0f)
				{
					this.FourthPawn();
				}
				Booter._isUnderMask = true;
			}
			break;
		case TutorialSniper.SniperUsagePhase.SHOOT_FOURTH_TARGET:
			// Waits until the player is standing with a target. It then locks the camera and
			// controls and starts a 0.5 second wait.
			if (this._player.IsStand())
			{
				if (this._player.Target)
				{
					this.LockScene();
					this._timer = 0.5f;
					this._currentPhase = TutorialSniper.SniperUsagePhase.PHASE_FOURTH_MOVE_WAIT;
				}
				Booter._isUnderMask = true;
			}
			break;
		case TutorialSniper.SniperUsagePhase.PHASE_FOURTH_MOVE_WAIT:
			if (this._timer > 0f)
			{
				this._timer -= Time.unscaledDeltaTime;
				if (this._timer <= 0f)
				{
					// After the wait, the target is sent 10 units along x. If the player is no
					// longer standing, the crouch prompt is skipped: the game resumes and the
					// phase jumps to PHASE_MOVE_AMING.
					TargetController component = this._player.Target.GetComponent<TargetController>();
					if (component != null)
					{
						component.MoveToTarget(new Vector3(component.transform.position.x + 10f, component.transform.position.y, component.transform.position.z), -5f, 3f);
					}
					this._currentPhase = TutorialSniper.SniperUsagePhase.USE_CORUNTDOWN;
					if (!this._player.IsStand())
					{
						if (this.wa != null)
						{
							this.wa.Hide();
						}
						this.UnLockScene();
						GameRoot.Instance.ResumeGame();
						this._currentPhase = TutorialSniper.SniperUsagePhase.PHASE_MOVE_AMING;
					}
				}
				Booter._isUnderMask = true;
			}
			break;
		case TutorialSniper.SniperUsagePhase.USE_CORUNTDOWN:
			// This case takes one frame and always ends in USE_CORUNTDOWN_WAITING, which only
			// OnCrouchDown leaves. When the player is standing, it pauses the game, enables
			// Crouch, and masks and points at that button.
			if (this._player.IsStand())
			{
				GameRoot.Instance.PauseGame();
				this._topTips.CloseTips();
				this._ui.control.Crouch.enabled = true;
				this.vz.Show(this._ui.control.Crouch.transform);
				RectTransform component2 = this._ui.control.Crouch.gameObject.GetComponent<RectTransform>();
				Vector3 transformScreenCenter = GetTransformScreenCenter(PVECameraController.Instance.UICamera, this._ui.control.Crouch.transform, component2);
				this._popTips.Show(PVECameraController.Instance.UICamera, Localization.Instance.GetText("guide009"), TutorialPopTip.Pivot.BottomRight, transformScreenCenter, 400f, 200f);
				this.PlayAudioClip("guide009", false);
				// The pop tip is first placed at the Crouch button's screen centre, then shifted
				// by (55, 73) in local units.
				Vector3 localPosition = this._popTips.transform.localPosition;
				localPosition.x += 55f;
				localPosition.y += 73f;
				this._popTips.transform.localPosition = localPosition;
				this.ShowArrawOnGameObject(PVECameraController.Instance.UICamera, this._ui.control.Crouch.gameObject, 0f);
				this._currentPhase = TutorialSniper.SniperUsagePhase.USE_CORUNTDOWN_WAITING;
			}
			else
			{
				if (this.wa != null)
				{
					this.wa.Hide();
				}
				this.UnLockScene();
				this._currentPhase = TutorialSniper.SniperUsagePhase.USE_CORUNTDOWN_WAITING;
			}
			Booter._isUnderMask = true;
			break;
		case TutorialSniper.SniperUsagePhase.PHASE_END:
			// _endTimer only grows in this phase, so the 1.5 second delay is counted from the
			// target's death.
			this._endTimer += Time.unscaledDeltaTime;
			// After 1.5 unscaled seconds the closing dialog is shown once; it then waits
			// for OnClickDialogContinue to set _end.
			if (this._endTimer > 1.5f && !this._end && !this._endDialogShown)
			{
				this._endDialogShown = true;
				this.vy.Show(Localization.Instance.GetText("guide066"), new TutorialDialog.VoidDelegate(this.OnClickDialogContinue), null);
				this.PlayAudioClip("guide066", false);
			}
			break;
		}
		if (this._currentPhase != TutorialSniper.SniperUsagePhase.PHASE_START)
		{
			// The indicator follows the live target. The point 1.75 units above the target is
			// projected to the screen by the core camera, then back to world space through the UI
			// camera.
			if (this._targetObject != null && this._targetObject.activeSelf && this._indicator != null)
			{
				if (!this._indicator.activeSelf)
				{
					this._indicator.SetActive(true);
				}
				Vector3 vector = PVECameraController.Instance.Core.WorldToScreenPoint(this._targetObject.transform.position + new Vector3(0f, 1.75f, 0f));
				vector = PVECameraController.Instance.UICamera.ScreenToWorldPoint(vector);
				this._indicator.transform.position = vector;
			}
			// This relies on the enum's declaration order. The range is USE_CROSSHAIR_SCOPE
			// through PHASE_MOVE_AMING, so it excludes the weapon-switch prompt and the end.
			if (this._currentPhase > TutorialSniper.SniperUsagePhase.SWITCH_WEAPON && this._currentPhase < TutorialSniper.SniperUsagePhase.PHASE_END)
			{
				Pawn target = this._player.Target;
				if (target != null && target.IsAlived)
				{
					// With a live target and the player not standing, the arrow points at Fire and
					// the tip shows guide064. _playFireAudio makes its voice line play only once.
					if (!this._player.IsStand() && !this.wa.gameObject.activeSelf)
					{
						this.ShowArrawOnGameObject(PVECameraController.Instance.UICamera, this._ui.control.Fire.gameObject, 0f);
					}
					if (this._topTips.gameObject.activeSelf)
					{
						this._topTips.ShowTips(Localization.Instance.GetText("guide064"), 320f, 160f);
						if (!this._playFireAudio)
						{
							this.PlayAudioClip("guide064", false);
							this._playFireAudio = true;
						}
					}
				}
				else if (this._player.IsStand())
				{
					// During the crouch wait, the arrow stays on Crouch and is not hidden.
					if (this._currentPhase != TutorialSniper.SniperUsagePhase.USE_CORUNTDOWN_WAITING)
					{
						this.wa.Hide();
					}
				}
				else if (target == null)
				{
					if (this._topTips.gameObject.activeSelf)
					{
						// With no target, the aim tip (guide063) is shown again, but only if the
						// tip is already visible.
						this._topTips.ShowTips(Localization.Instance.GetText("guide063"), 320f, 160f);
					}
					if (this._currentPhase != TutorialSniper.SniperUsagePhase.USE_CORUNTDOWN_WAITING)
					{
						this.wa.Hide();
					}
				}
			}
		}
	}

	public override void OnUnitSpawn(EventArgs args)
	{
		SpawnEventArgs spawnEventArgs = args as SpawnEventArgs;
		// The spawned object is stored so Update can place the indicator above it. The aim tip is
		// shown on every spawn, but its audio plays only on the first.
		this._targetObject = spawnEventArgs.spawn;
		this._topTips.ShowTips(Localization.Instance.GetText("guide063"), 320f, 160f);
		if (!this._playAimAudio)
		{
			this.PlayAudioClip("guide063", false);
			this._playAimAudio = true;
		}
	}

	public override void OnUnitDead(EventArgs args)
	{
		this._indicator.SetActive(false);
		TutorialSniper.SniperUsagePhase currentPhase = this._currentPhase;
		// A death in any of the first three target phases arms a 2 second timer, which Update
		// counts down to spawn the next target.
		if (currentPhase != TutorialSniper.SniperUsagePhase.USE_CROSSHAIR_SCOPE)
		{
			if (currentPhase != TutorialSniper.SniperUsagePhase.SHOOT_SECOND_TARGET)
			{
				if (currentPhase == TutorialSniper.SniperUsagePhase.SHOOT_THIRD_TARGET)
				{
					this._timer = 2f;
				}
			}
			else
			{
				this._timer = 2f;
			}
		}
		else
		{
			this._timer = 2f;
		}
		// A death from SHOOT_FOURTH_TARGET through PHASE_MOVE_AMING ends the battle part,
		// including the move wait and crouch wait. For example, a kill during
		// USE_CORUNTDOWN_WAITING leads to PHASE_END.
		if (this._currentPhase >= TutorialSniper.SniperUsagePhase.SHOOT_FOURTH_TARGET && this._currentPhase <= TutorialSniper.SniperUsagePhase.PHASE_MOVE_AMING)
		{
			this._currentPhase = TutorialSniper.SniperUsagePhase.PHASE_END;
			this.wa.Hide();
			this._popTips.Hide();
		}
		// On every death the tip closes and the stored target is cleared, so the indicator stops
		// following.
		this._topTips.CloseTips();
		Booter._isUnderMask = true;
		this._targetObject = null;
	}

	public override void OnCrouchDown()
	{
		// Only the crouch wait reacts to a crouch. This resumes the game that USE_CORUNTDOWN
		// paused, restores the controls and moves on to aiming.
		if (this._currentPhase == TutorialSniper.SniperUsagePhase.USE_CORUNTDOWN_WAITING)
		{
			this.wa.Hide();
			this.vz.Hide();
			this._popTips.Hide();
			this.UnLockScene();
			this._topTips.ShowTips(Localization.Instance.GetText("guide063"), 320f, 160f);
			this.PlayAudioClip("guide063", false);
			GameRoot.Instance.ResumeGame();
			Booter._isUnderMask = true;
			this._currentPhase = TutorialSniper.SniperUsagePhase.PHASE_MOVE_AMING;
		}
	}

	/// <summary>
	/// Every widget is created hidden. The indicator prefab is loaded only in battle and parented
	/// to the UI root without keeping its world position.
	/// </summary>
	private void CreateWidget()
	{
		this.CreateTopTips();
		if (this._topTips)
		{
			this._topTips.gameObject.SetActive(false);
		}
		GameObject gameObject = this.CreateMaskPanel(this._uiRoot);
		this.vz = gameObject.GetComponent<TutorialMaskPanel>();
		if (this.vz)
		{
			this.vz.Hide();
		}
		this.CreatePopTip(this._uiRoot);
		if (this._popTips)
		{
			this._popTips.transform.localPosition = new Vector3(0f, -100f, 0f);
			this._popTips.Hide();
		}
		GameObject gameObject2 = this.CreateArrow(this._uiRoot);
		this.wa = gameObject2.GetComponent<TutorialUIArrow>();
		if (this.wa)
		{
			this.wa.Hide();
		}
		GameObject gameObject3 = this.CreateTutorialDialog(this._uiRoot, true);
		this.vy = gameObject3.GetComponent<TutorialDialog>();
		if (this.vy)
		{
			this.vy.CloseDialog();
		}
		if (this._ui != null)
		{
			this._indicator = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Tutorial/indicate")) as GameObject);
			this._indicator.transform.SetParent(this._uiRoot.transform, false);
			this._indicator.SetActive(false);
		}
	}

	private object[] OnChangePage(bool needCallBack, object[] options)
	{
		// After a page change, the mask is re-applied and moved to the last sibling, so it draws
		// above the newly opened page.
		if (this.vz.gameObject.activeSelf)
		{
			this.vz.RestoreWidget();
			this.vz.transform.SetAsLastSibling();
		}
		return null;
	}

	private object[] OnClickSwitchWeapon(bool needCallBack, object[] options)
	{
		// The weapon-switch button is disabled so it cannot be pressed again, and the first target
		// is spawned. USE_CROSSHAIR_SCOPE then waits for OnUnitDead to arm the timer.
		this._currentPhase = TutorialSniper.SniperUsagePhase.USE_CROSSHAIR_SCOPE;
		this.vz.Hide();
		this._popTips.Hide();
		if (this.wa != null)
		{
			this.wa.Hide();
		}
		this._ui.control.SwitchWeaponButton.GetComponent<Button>().enabled = false;
		this.SpawnTargetPawn();
		Booter._isUnderMask = true;
		return null;
	}

	private void OnClickDialogContinue()
	{
		// Marks the sniper tutorial as finished and loads UIScene with GameMainPage as its
		// argument.
		this._topTips.CloseTips();
		this.EndBattleTutorial();
		Booter._isUnderMask = true;
		GlobalMiscData.TutorialPhase = TutorialPhase.Sniper_Usage_end;
		PageManager.Instance.GoScene("UIScene", new object[]
		{
			"GameMainPage"
		});
	}

	private void OnMainPageShow()
	{
		// Menu pages are aimed through Camera.main, because there is no PVE UI camera outside
		// battle.
		MainPage componentInChildren = this._uiRoot.GetComponentInChildren<MainPage>();
		this.vz.Show(componentInChildren.campaign.transform);
		this.ShowArrawOnGameObject(Camera.main, componentInChildren.campaign.gameObject, 0f);
	}

	private object[] OnClickMainPve(bool needCallBack, object[] options)
	{
		if (this.wa != null)
		{
			this.wa.Hide();
		}
		this._popTips.Hide();
		this.vz.RestoreWidget();
		this.TimeoutFunction(1.5f, new TutorialPhaseBase.VoidDelegate(this.ShowSelectLevelOKButton));
		return null;
	}

	private object[] OnClickSelectLevelGo(bool needCallBack, object[] options)
	{
		this.vz.Show(null);
		if (this.wa != null)
		{
			this.wa.Hide();
		}
		this._popTips.Hide();
		this.vz.RestoreWidget();
		this.TimeoutFunction(1.5f, new TutorialPhaseBase.VoidDelegate(this.ShowPreparePageGoButton));
		return null;
	}

	private object[] OnClickPreparePageGo(bool needCallBack, object[] options)
	{
		if (this.wa != null)
		{
			this.wa.Hide();
		}
		this._popTips.Hide();
		this.vz.RestoreWidget();
		this.TimeoutFunction(1.5f, new TutorialPhaseBase.VoidDelegate(this.ShowHireFriendGoButton));
		return null;
	}

	private object[] OnClickHireFriendGo(bool needCallBack, object[] options)
	{
		// The last menu click hands the flow to the Buy_Focus_Wait phase and highlights nothing
		// further.
		GlobalMiscData.TutorialPhase = TutorialPhase.Buy_Focus_Wait;
		return null;
	}

	private void SpawnTargetPawn()
	{
		// Each call asks TaskLevel for the next tutorial wave. It is called from the weapon-switch
		// click and from SecondPawn, ThirdPawn and FourthPawn.
		TaskLevel.Instance.NotifySpawnNextTutorialWave();
	}

	private void LockScene()
	{
		// Locks the camera and disables fire, crouch, reload and weapon switching. UnLockScene
		// re-enables the first three but keeps the weapon-switch button disabled.
		PVECameraController.Instance.LockCamera();
		this._ui.control.Fire.enabled = false;
		this._ui.control.Crouch.enabled = false;
		this._ui.control.Reload.enabled = false;
		this._ui.control.SwitchWeaponButton.GetComponent<Button>().enabled = false;
	}

	private void UnLockScene()
	{
		PVECameraController.Instance.UnLockCamera();
		this._ui.control.Fire.enabled = true;
		this._ui.control.Crouch.enabled = true;
		this._ui.control.Reload.enabled = true;
		this._ui.control.SwitchWeaponButton.GetComponent<Button>().enabled = false;
	}

	private void ReadyTutorial()
	{
		this._currentPhaseStatus = UsagePhaseStatus.PROCESSING;
		// Hands this tutorial to the local player's AI agent, which must be an AIPlayer for the
		// later _player calls to work.
		this._player = (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayer);
		this._player.tutorial = this;
		this.StartTutorial();
	}

	private void StartTutorial()
	{
		// The pop tip uses a top-right pivot at the button centre, shifted by (50, -30). The
		// SWITCH_WEAPON phase then waits for the Tutorial_Click_SwitchWeapon event.
		this.vz.Show(this._ui.control.SwitchWeaponButton.transform);
		this.ShowArrawOnGameObject(PVECameraController.Instance.UICamera, this._ui.control.SwitchWeaponButton.gameObject, 0f);
		RectTransform component = this._ui.control.SwitchWeaponButton.GetComponent<RectTransform>();
		Vector3 transformScreenCenter = GetTransformScreenCenter(PVECameraController.Instance.UICamera, this._ui.control.SwitchWeaponButton.transform, component);
		this._popTips.Show(PVECameraController.Instance.UICamera, Localization.Instance.GetText("guide062"), TutorialPopTip.Pivot.TopRight, transformScreenCenter, 400f, 100f);
		this.PlayAudioClip("guide062", false);
		Vector3 localPosition = this._popTips.transform.localPosition;
		localPosition.x += 50f;
		localPosition.y -= 30f;
		this._popTips.transform.localPosition = localPosition;
		this._currentPhase = TutorialSniper.SniperUsagePhase.SWITCH_WEAPON;
	}

	private void SecondPawn()
	{
		// SecondPawn, ThirdPawn and FourthPawn each spawn one target and advance the phase by one,
		// and Update calls them in that order.
		this.SpawnTargetPawn();
		this._currentPhase = TutorialSniper.SniperUsagePhase.SHOOT_SECOND_TARGET;
	}

	private void ThirdPawn()
	{
		this.SpawnTargetPawn();
		this._currentPhase = TutorialSniper.SniperUsagePhase.SHOOT_THIRD_TARGET;
	}

	private void FourthPawn()
	{
		this.SpawnTargetPawn();
		this._currentPhase = TutorialSniper.SniperUsagePhase.SHOOT_FOURTH_TARGET;
	}

	private void ShowSelectLevelOKButton()
	{
		SelectLevelPage componentInChildren = this._uiRoot.GetComponentInChildren<SelectLevelPage>();
		this.vz.Hide();
		if (this.wa != null)
		{
			this.wa.Hide();
		}
		this._popTips.Hide();
		this.vz.Show(componentInChildren.battleButton.gameObject.transform);
		this.ShowArrowOnGameObject(this._uiRoot, componentInChildren.battleButton.gameObject, 0f);
		RectTransform component = componentInChildren.battleButton.gameObject.GetComponent<RectTransform>();
		// The pop tip anchors to the button's left edge, 53 units lower, with a right-bottom
		// pivot.
		Vector3 transformScreentLeft = this.GetTransformScreentLeft(Camera.main, componentInChildren.battleButton.gameObject.transform, component);
		transformScreentLeft.y -= 53f;
		this._popTips.Show(Camera.main, Localization.Instance.GetText("guide022"), TutorialPopTip.Pivot.RightBottom, transformScreentLeft, 210f, 100f);
		this.PlayAudioClip("guide022", false);
	}

	private void ShowPreparePageGoButton()
	{
		PreparePage componentInChildren = this._uiRoot.GetComponentInChildren<PreparePage>();
		this.vz.Show(componentInChildren.battleButton.transform);
		this.ShowArrowOnGameObject(this._uiRoot, componentInChildren.battleButton.gameObject, 0f);
		RectTransform component = componentInChildren.battleButton.gameObject.GetComponent<RectTransform>();
		Vector3 transformScreentLeft = this.GetTransformScreentLeft(Camera.main, componentInChildren.battleButton.transform, component);
		transformScreentLeft.y -= 53f;
		this._popTips.Show(Camera.main, Localization.Instance.GetText("guide024"), TutorialPopTip.Pivot.RightBottom, transformScreentLeft, 360f, 100f);
	}

	private void ShowHireFriendGoButton()
	{
		SelectAssistPage componentInChildren = this._uiRoot.GetComponentInChildren<SelectAssistPage>();
		this.vz.Show(componentInChildren.fireButton.transform);
		this.ShowArrowOnGameObject(this._uiRoot, componentInChildren.fireButton.gameObject, 0f);
		RectTransform component = componentInChildren.fireButton.gameObject.GetComponent<RectTransform>();
		Vector3 transformScreentLeft = this.GetTransformScreentLeft(Camera.main, componentInChildren.fireButton.transform, component);
		transformScreentLeft.y -= 53f;
		this._popTips.Show(Camera.main, Localization.Instance.GetText("guide024"), TutorialPopTip.Pivot.RightBottom, transformScreentLeft, 360f, 100f);
		this.PlayAudioClip("guide024", false);
	}

	private void EndBattleTutorial()
	{
		// Setting _end stops the PHASE_END branch from showing the dialog again; task state and
		// PVE events are then cleared.
		TalkingDataUtils.Tutorial_12();
		this._end = true;
		TaskManager.Instance.Clear();
		PVEGameEvents.ClearEvents();
	}

	private AIPlayer _player;

	private PVEUIManager _ui;

	private TaskLevel _taskLevel;

	private TutorialSniper.SniperTipsState _currentTipsState;

	/// <summary>
	/// Compared with &lt; and &gt;, so the enum's declaration order matters.
	/// </summary>
	private TutorialSniper.SniperUsagePhase _currentPhase;

	private UsagePhaseStatus _currentPhaseStatus;

	private GameObject _targetObject;

	private GameObject _indicator;

	/// <summary>
	/// Countdown in unscaled seconds; a value above zero means a spawn or a move is pending.
	/// </summary>
	private float _timer;

	private float _endTimer;

	private bool _end;

	private bool _endDialogShown;

	private GameObject _uiRoot;

	/// <summary>
	/// Makes the fire voice line play only once per tutorial.
	/// </summary>
	private bool _playFireAudio;

	/// <summary>
	/// Makes the aim voice line play only on the first spawn.
	/// </summary>
	private bool _playAimAudio;

	/// <summary>
	/// The declaration order defines the ranges tested in Update and OnUnitDead.
	/// </summary>
	private enum SniperUsagePhase
	{
		NONE,
		PHASE_START,
		SWITCH_WEAPON,
		USE_CROSSHAIR_SCOPE,
		SHOOT_SECOND_TARGET,
		SHOOT_THIRD_TARGET,
		SHOOT_FOURTH_TARGET,
		PHASE_FOURTH_MOVE_WAIT,
		PHASE_FOURTH_MOVE_END,
		USE_CORUNTDOWN,
		USE_CORUNTDOWN_WAITING,
		PHASE_MOVE_AMING,
		PHASE_END
	}

	/// <summary>
	/// The member name, turned into a string, is the EventDispatcher key.
	/// </summary>
	public enum EventType
	{
		Tutorial_Click_SwitchWeapon
	}

	private enum SniperTipsState
	{
		STATE_NONE,
		STATE_SWITCHWEPON,
		STATE_AMITARGET,
		STATE_CLICKFIRE,
		STATE_CROUCHTDOWN
	}
}
