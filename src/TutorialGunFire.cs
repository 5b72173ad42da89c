/*
 * Runs a scripted firing lesson as a phase machine. Update advances _currentPhase, and so do the
 * dispatcher events, the TaskLevel spawn and death notices, and delayed calls made through
 * TimeoutFunction. Start hides most battle controls and registers the handlers, and the first
 * Update calls Ready to build the tip, mask, dialog and pop-tip widgets hidden. The lesson goes
 * from aiming at the first melee target, to a camera-locked fire prompt, to a free kill, to a
 * paused reload prompt. The reload click enters PHASE_END, whose timer calls EndTutorial to switch
 * to the sub-weapon phase and request the next wave.
 */
using System;
using Ixvovik;
using UnityEngine;

public class TutorialGunFire : TutorialPhaseBase
{
    /// <summary>
    /// Ready runs only while the status is NA and sets PROCESSING; EndTutorial sets DONE.
    /// </summary>
    public enum UsagePhaseStatus
    {
        NA,
        PROCESSING,
        DONE
    }

    /// <summary>
    /// EndTutorial parks the machine at Shoot_Breastplate, and OnShootBreastplate later moves it
    /// back to PHASE_END.
    /// </summary>
    public enum GunUsagePhase
    {
        PHASE_START,
        CROSSHAIR_TIPS,
        MOVE_CROSSHAIR,
        CROSSHAIR_FIND,
		Shoot_Breastplate,
        GUN_FIRE,
        RELOAD_TIPS,
        FREE_FIRESTEP,
        PHASE_END
    }

    private GunUsagePhase _currentPhase;
    private UsagePhaseStatus _curPhaseStatus;
    private GameObject _indicator;
    private GameObject _newPlayerGuid;
    private GameObject _targetObject;
    /// <summary>
    /// Holds the first melee unit spawned; it is set once and never replaced.
    /// </summary>
    private GameObject _targetObject1;
    /// <summary>
    /// Holds the most recent melee spawn, which becomes the indicator target after the first kill.
    /// </summary>
    private GameObject _targetObject2;
    /// <summary>
    /// Counts every death TaskLevel reports, melee or not.
    /// </summary>
    private int _targetDeadCount;
    /// <summary>
    /// Grows only while in PHASE_END and is never reset, so a later return to PHASE_END passes the
    /// 1.5 check at once.
    /// </summary>
    private float _tutorialEndTime;
    private bool _curLockScene;
    private TutorialCrosshairTips _crosshairTips;
    /// <summary>
    /// Seconds left before the fire prompt; it is set when aiming succeeds and counted down in
    /// CROSSHAIR_FIND.
    /// </summary>
    private float _autoMoveCameraTime;
    private GameObject _targetArrowPrefab;
    private bool _skipGunTutorialBtnClicked;
    private bool _onFireTutorial;
    private bool _completed;
    public float mutiKillInterval = 7f;

    /// <summary>
    /// Subscribes each handler under the string form of its TutorialEventType; UnRegEvent must pass
    /// the same names and delegates to remove them.
    /// </summary>
    private void RegEvent()
    {
        EventDispatcher.RegEvent(TutorialEventType.ClOSE_MOVE.ToString(), OnCloseTouch);
        EventDispatcher.RegEvent(TutorialEventType.NewPlayer_Guild.ToString(), ShowNewPlayerGuildPanel);
        EventDispatcher.RegEvent(TutorialEventType.Begin_Tutorial.ToString(), OnStartTutorial);
        EventDispatcher.RegEvent(TutorialEventType.Click_Reload.ToString(), OnClickReload);
		EventDispatcher.RegEvent (TutorialEventType.Shoot_Breastplate.ToString (), OnShootBreastplate);
    }

    private void UnRegEvent()
    {
        EventDispatcher.UnRegEvent(TutorialEventType.ClOSE_MOVE.ToString(), OnCloseTouch);
        EventDispatcher.UnRegEvent(TutorialEventType.NewPlayer_Guild.ToString(), ShowNewPlayerGuildPanel);
        EventDispatcher.UnRegEvent(TutorialEventType.Begin_Tutorial.ToString(), OnStartTutorial);
        EventDispatcher.UnRegEvent(TutorialEventType.Click_Reload.ToString(), OnClickReload);
		EventDispatcher.UnRegEvent (TutorialEventType.Shoot_Breastplate.ToString (), OnShootBreastplate);
    }

    /// <summary>
    /// Returns early when there is no PVEUIManager, so no control is hidden, no widget is created
    /// and no handler is registered in that case.
    /// </summary>
    public override void Start(GameObject prefab, TutorialManager manager)
    {
        base.Start(prefab, manager);
        if (PVEUIManager.Instance == null)
        {
            return;
        }

        // Hides the action controls; FireTutorial later reveals Fire and ReloadTutorial reveals
        // Reload, one at a time.
        BattleControl playerStatusUI = PVEUIManager.Instance.control;
        playerStatusUI.MoveLeft.gameObject.SetActive(false);
        playerStatusUI.MoveRight.gameObject.SetActive(false);
        playerStatusUI.Crouch.gameObject.SetActive(false);
        playerStatusUI.Reload.gameObject.SetActive(false);
        playerStatusUI.Fire.gameObject.SetActive(false);
        playerStatusUI.Pause.gameObject.SetActive(false);

        playerStatusUI.TimePanel.SetActive(false);
        playerStatusUI.TouchIndicator.SetActive(false);
        playerStatusUI.CrossHair_Default.SetActive(false);
        playerStatusUI.NewWeaponSwitch.gameObject.SetActive(false);
        playerStatusUI.positions[0].gameObject.SetActive(false);
        playerStatusUI.positions[1].gameObject.SetActive(false);
        PVEUIManager.Instance.indicator.spProgress.gameObject.SetActive(false);
        PVEUIManager.Instance.indicator.spText.gameObject.SetActive(false);

        // The indicator is created hidden; Update shows it and positions it once a live target
        // exists.
        _indicator = Instantiate(Resources.Load("Prefabs/Tutorial/indicate")) as GameObject;
        _indicator.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);
        _indicator.SetActive(false);

        // This panel stays hidden until the NewPlayer_Guild event shows it after a 2.0 delay.
        _newPlayerGuid = Instantiate(Resources.Load("Prefabs/Tutorial/NewPlayerGuildPanel")) as GameObject;
        _newPlayerGuid.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);
        _newPlayerGuid.SetActive(false);

        // Handlers and the TaskLevel listener are added last, after the widgets they touch exist.
        RegEvent();
        TaskLevel.Instance.AddEventListener(this);
    }

    public override void Update()
    {
        base.Update();

        switch (_currentPhase)
        {
            case GunUsagePhase.PHASE_START:
                // Ready sets the status to PROCESSING, so later frames in PHASE_START skip it.
                if (_curPhaseStatus == UsagePhaseStatus.NA) Ready();
                break;
            case GunUsagePhase.MOVE_CROSSHAIR:

                // Aiming succeeds only when the local player's AI targets the first melee spawn;
                // any other target leaves the phase unchanged.
                AIPlayerBase tmpAI = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
                Pawn target = tmpAI.Target;
                if (target && target.gameObject == _targetObject)
                {
                    // Turn time assumes 60 degrees per second: a 90 degree gap gives 1.5 seconds,
                    // and a 30 degree gap gives 0.5.
                    _autoMoveCameraTime = Mathf.Abs(Vector3.Angle(PVECameraController.Instance.transform.forward, target.transform.position - PVECameraController.Instance.transform.position)) / 60f;
                    _currentPhase = GunUsagePhase.CROSSHAIR_FIND;
                }
                break;
            case GunUsagePhase.CROSSHAIR_FIND:

                // _onFireTutorial stays true after FireTutorial, so the prompt can open only once.
                _autoMoveCameraTime -= Time.deltaTime;

                if (_autoMoveCameraTime < 0.001f && !_onFireTutorial)
                {
                    FireTutorial();
                }
                break;
            case GunUsagePhase.PHASE_END:
                _tutorialEndTime += Time.deltaTime;
                // Waits 1.5 seconds of PHASE_END; EndTutorial then moves the phase to
                // Shoot_Breastplate, which stops further calls from here.
                if (!_completed && _tutorialEndTime > 1.5f)
                {
                    EndTutorial();
                }
                break;
        }

        // The indicator tracks the current target in every middle phase while that target is
        // alive. OnUnitDead hides it on a death, and the switch to the second target shows it
        // again here.
        if (_currentPhase != GunUsagePhase.PHASE_START && _currentPhase != TutorialGunFire.GunUsagePhase.PHASE_END && _targetObject != null && _targetObject.GetComponent<Pawn>().IsAlived && _indicator != null)
        {
            if (!_indicator.activeSelf) _indicator.SetActive(true);

            // Projects a point 1.8 units above the target to the screen with the scene camera,
            // then back through the UI camera so the UI object sits over the target.
            Vector3 indicatorWorldPos = PVECameraController.Instance.Core.WorldToScreenPoint(_targetObject.transform.position + new Vector3(0f, 1.8f, 0f));
            indicatorWorldPos = PVECameraController.Instance.UICamera.ScreenToWorldPoint(indicatorWorldPos);
            _indicator.transform.position = indicatorWorldPos;
        }
    }

    public override void OnUnitSpawn(EventArgs args)
    {
        // Only melee spawns are kept. If A then B spawn, target 1 is A, target 2 is B, and the
        // indicator target stays A.
        SpawnEventArgs unitSpawnArgs = args as SpawnEventArgs;
        if (unitSpawnArgs.spawn.GetComponent<AIAgent>() is MeleeAgent)
        {
            if (_targetObject1 == null)
            {
                _targetObject1 = unitSpawnArgs.spawn;
            }
			
            _targetObject2 = unitSpawnArgs.spawn;	
			_targetObject = _targetObject1;
        }
    }

    public override void OnUnitDead(EventArgs args)
    {
        // Each death closes the top tip and hides the indicator before the phase logic runs.
        if (_topTips)
        {
            _topTips.CloseTips();
        }
        _targetDeadCount++;
        _indicator.gameObject.SetActive(false);
		// On the second death it calls PlayBalu with 0.
		if (_targetDeadCount == 2) {
			PVELevelManager.Instance.PlayBalu (0f);
		}
        switch (_currentPhase)
        {
            // The first kill at the fire prompt retargets the indicator to the second melee spawn
            // and starts free fire.
            case GunUsagePhase.GUN_FIRE:
                if (_targetDeadCount == 1)
                {
                    _targetObject = _targetObject2;
                }
                FreeFireTutorial();
                break;
            case GunUsagePhase.FREE_FIRESTEP:
                // A kill during free fire opens the reload prompt after a 1.0 delay.
                TimeoutFunction(1.0f, ReloadTutorial);
                break;
        }
    }
    #region REGISTER_TOUCH

    private object[] OnClickReload(bool needCallBack, object[] options)
    {
        // Acts only at the reload prompt. It undoes the pause and camera lock that ReloadTutorial
        // set, and PHASE_END starts the end timer in Update.
        if (_currentPhase == GunUsagePhase.RELOAD_TIPS)
        {
            GameRoot.Instance.ResumeGame();
            PVECameraController.Instance.UnLockCamera();
            vz.Hide();
            wa.Hide();
            _popTips.Hide();
            _currentPhase = GunUsagePhase.PHASE_END;
        }
        return null;
    }

	private object[] OnShootBreastplate(bool needCallBack, object[] options)
	{
		// Shows the text for key miaolu, then returns to PHASE_END after a 1.5 delay through
		// HideShootBreastplate.
		_topTips.ShowTips(Ixvovik.Localization.Instance.GetText ("miaolu"), 320f, 160f);
		TimeoutFunction (1.5f, HideShootBreastplate);
		return null;
	}

	void HideShootBreastplate()
	{
		_currentPhase = GunUsagePhase.PHASE_END;
	}

    #endregion

    #region START_FIRE

    public override void OnStartFire(HWeapon weapon)
    {
        // Firing at the prompt clears its overlays and frees the camera that FireTutorial locked;
        // the phase itself advances only on a kill.
        if (_currentPhase == GunUsagePhase.GUN_FIRE)
        {
            wa.Hide();
            vz.Hide();
            _popTips.Hide();
            PVECameraController.Instance.UnLockCamera();
        }
    }
    #endregion

    #region UnRegisterTouchEvent

    /// <summary>
    /// Destroys the objects the lesson created, detaches from TaskLevel and the dispatcher, and
    /// then runs the base cleanup.
    /// </summary>
    public override void OnDestroy()
    {
        if (wa)
        {
            Destroy(wa);
            wa = null;
        }

        if (_indicator)
        {
            Destroy(_indicator);
            _indicator = null;
        }

        if (vz)
        {
            Destroy(vz);
            vz = null;
        }

        if (_crosshairTips)
        {
            Destroy(_crosshairTips);
            _crosshairTips = null;
        }

        if (TaskLevel.Instance)
        {
            TaskLevel.Instance.ClearEventListener();
        }

        UnRegEvent();
        base.OnDestroy();
    }
    #endregion

    private void Ready()
    {
        _curPhaseStatus = UsagePhaseStatus.PROCESSING;

        (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayer).tutorial = this;
        // Each widget is created and then hidden at once, so the later steps can show them one at
        // a time.
        CreateTopTips();
        if (_topTips)
        {
            _topTips.gameObject.SetActive(false);
        }

        CreateMaskPanel(PVEUIManager.Instance.gameObject);
        if (vz)
        {
            vz.Hide();
        }

        CreateTutorialDialog(PVEUIManager.Instance.gameObject, true);
        if (vy)
        {
            vy.CloseDialog();
        }

        CreatePopTip(PVEUIManager.Instance.gameObject);
        if (_popTips)
        {
            _popTips.transform.localPosition = new Vector3(0f, -100f, 0f);
            _popTips.Hide();
        }
    }

    private object[] ShowNewPlayerGuildPanel(bool needCallBack, object[] options)
    {
        // The guild panel appears 2.0 after the event.
        TimeoutFunction(2.0f, ActiveNewPlayerGuild);
        return null;
    }

    private void ActiveNewPlayerGuild()
    {
        _newPlayerGuid.SetActive(true);
    }

    private object[] OnStartTutorial(bool needCallBack, object[] options)
    {
        // The lesson itself begins 0.6 after the Begin_Tutorial event.
        TimeoutFunction(0.6f, ShowAssistantTips);
        return null;
    }

    private void ShowAssistantTips()
    {
        // In PHASE_START this starts aiming; in any other phase it takes the skip path after
        // another 0.6.
        if (_currentPhase == GunUsagePhase.PHASE_START)
        {
            OnNewTutorialClickContinue();
        }
        else
        {
            TimeoutFunction(0.6f, OnSkipGunTutorial);
        }
    }

    private void FireTutorial()
    {
		// Locks the camera on the target while the fire button, arrow and overlays are shown;
		// OnStartFire unlocks it.
		PVECameraController.Instance.LockCamera();
        _topTips.CloseTips();

        PVEUIManager.Instance.control.Fire.gameObject.SetActive(true);
        var firePos = PVEUIManager.Instance.control.Fire.transform.position;
        CreateArrow(PVEUIManager.Instance.gameObject);
        Vector3 screenPos = PVECameraController.Instance.UICamera.WorldToScreenPoint(firePos);

        vz.Show(PVEUIManager.Instance.control.Fire.transform);
        wa.Show(firePos, 0f);
        PlayAudioClip("guide008");
        // Setting this flag keeps CROSSHAIR_FIND from calling this method again.
        _onFireTutorial = true;
        _currentPhase = GunUsagePhase.GUN_FIRE;
    }

    private void ReloadTutorial()
    {
        if (_topTips)
        {
            _topTips.CloseTips();
        }
        // Stops firing and pauses the game, so the reload prompt holds until OnClickReload resumes
        // it.
        ActorManager.Instance.LocalPlayer.AIAgent.StopFire();
        GameRoot.Instance.PauseGame();
        PVECameraController.Instance.LockCamera();

        PVEUIManager.Instance.control.Reload.gameObject.SetActive(true);
        PVEUIManager.Instance.control.SwitchWeaponPanel.SetActive(true);
        PVEUIManager.Instance.RefreshAmmo();

        vz.Show(PVEUIManager.Instance.control.Reload.transform);
        wa.Show(PVEUIManager.Instance.control.Reload.transform.position, 0f);

        Vector3 screenPos = PVECameraController.Instance.UICamera.WorldToScreenPoint(PVEUIManager.Instance.control.Reload.transform.position);
        // Places the pop tip 20 right of and 50 above the Reload button's screen point, anchored
        // at its bottom-right pivot.
        _popTips.Show(PVECameraController.Instance.UICamera, Localization.Instance.GetText("guide013"), TutorialPopTip.Pivot.BottomRight, new Vector3(screenPos.x + 20f, screenPos.y + 50f, screenPos.z), 400f, 200f);

        PlayAudioClip("guide013");
        _currentPhase = GunUsagePhase.RELOAD_TIPS;
    }

    private void EndTutorial()
    {
        if (_topTips)
        {
            _topTips.CloseTips();
        }
        // Hands over through OnSkipGunTutorial first, then leaves PHASE_END so Update does not
        // call this every frame.
        OnSkipGunTutorial();
        _curPhaseStatus = UsagePhaseStatus.DONE;
		_currentPhase = GunUsagePhase.Shoot_Breastplate;
		GlobalMiscData.TutorialPhase = TutorialPhase.Switch_SubWeapon;
        TalkingDataUtils.Tutorial_sp();
    }

    private void OnDialogClickContinue()
    {
        vy.CloseDialog();

        // Routes a dialog continue by phase: PHASE_START starts aiming, PHASE_END takes the skip
        // path, and other phases only close the dialog.
        if (_currentPhase == GunUsagePhase.PHASE_START)
        {
            OnNewTutorialClickContinue();
        }
        else if (_currentPhase == GunUsagePhase.PHASE_END)
        {
            OnSkipGunTutorial();
        }
    }

    private void OnNewTutorialClickContinue()
    {
        PVEUIManager.Instance.control.CrossHair_Default.SetActive(true);
        // StartTutorial hides the touch indicator, so it is turned back on after that call.
        StartTutorial();
        PVEUIManager.Instance.control.TouchIndicator.SetActive(true);
        var firePos = PVEUIManager.Instance.control.TouchIndicator.transform.position;
        CreateArrow(PVEUIManager.Instance.gameObject);
        Vector3 screenPos = PVECameraController.Instance.UICamera.WorldToScreenPoint(firePos);

        PlayAudioClip("guide008");
        // From here Update waits for the player to aim at the first melee spawn.
        _currentPhase = GunUsagePhase.MOVE_CROSSHAIR;
    }

    private void OnSkipGunTutorial()
    {
        // Clears tasks and game events, frees the camera, sets the next tutorial phase, requests
        // the next wave and reinitialises the tutorial UI.
        vy.CloseDialog();
        TaskManager.Instance.Clear();
        PVEGameEvents.ClearEvents();
        PVECameraController.Instance.UnLockCamera();
		GlobalMiscData.TutorialPhase = TutorialPhase.Switch_SubWeapon;
		SpawnTargetPawn();
		TutorialManager.UIInstance.InitTutorial();
    }

    private void SpawnTargetPawn()
    {
		TaskLevel.Instance.NotifySpawnNextTutorialWave();
    }

    private void NewStartTutorial()
    {
        PVEUIManager.Instance.control.TouchIndicator.SetActive(false);
        PVEUIManager.Instance.control.CrossHair_Default.SetActive(true);

        // Shows a crosshair tip prefab whose continue callback is OnNewTutorialClickContinue.
        GameObject go = Instantiate(Resources.Load("Prefabs/Tutorial/crosshairTips")) as GameObject;
        _crosshairTips = go.GetComponent<TutorialCrosshairTips>();
        _crosshairTips.onContinue = OnNewTutorialClickContinue;
        go.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);
        go.transform.localPosition = Vector3.zero;

        string tips = Localization.Instance.GetText("guide005");
        _topTips.ShowTips(tips, 320f, 160f);
        PlayAudioClip("guide005");
    }

    private void StartTutorial()
    {
        string targetTips = Localization.Instance.GetText("guide007");
        _topTips.ShowTips(targetTips, 320f, 160f);
        PlayAudioClip("guide007");
        PVEUIManager.Instance.control.TouchIndicator.SetActive(false);
    }

    #region Finished TutorialPhase

    private void FreeFireTutorial()
    {
        // After the first kill this repeats guide007 and enters FREE_FIRESTEP, where the next
        // death schedules the reload prompt.
        _topTips.ShowTips(Localization.Instance.GetText("guide007"), 320f, 160f);
        PlayAudioClip("guide007");
        _currentPhase = GunUsagePhase.FREE_FIRESTEP;
    }

    #endregion

    private object[] OnCloseTouch(bool needCallBack, object[] options)
    {
        vz.Hide();
        wa.Hide();
        _popTips.Hide();
        // Removes itself from the dispatcher, so only the first ClOSE_MOVE is handled.
        EventDispatcher.UnRegEvent(TutorialEventType.ClOSE_MOVE.ToString(), OnCloseTouch);
        return null;
    }
}
