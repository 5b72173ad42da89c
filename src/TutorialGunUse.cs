/*
 * Runs a shorter firing lesson as a phase machine, driven by Update, TaskLevel spawn and death
 * notices, and delays through TimeoutFunction. It registers no dispatcher events. The first Update
 * calls Ready to build the widgets and, 0.6 later, show a crosshair tip whose continue callback
 * requests the first target wave and begins aiming. Each kill advances the phase and requests
 * another wave until the fourth death sets PHASE_END. After 1.5 seconds in that phase, EndTutorial
 * schedules the skip path, which sets the Gun_Combat_Usage tutorial phase and restarts the
 * tutorial UI.
 */
using System;
using Ixvovik;
using UnityEngine;

public class TutorialGunUse : TutorialPhaseBase
{
    /// <summary>
    /// Ready runs only while the status is NA; EndTutorial sets DONE.
    /// </summary>
    public enum UsagePhaseStatus
    {
        NA,
        PROCESSING,
        DONE
    }

    public enum GunUsagePhase
    {
        PHASE_START,
        CROSSHAIR_TIPS,
        MOVE_CROSSHAIR,
        CROSSHAIR_FIND,
        GUN_FIRE,
        FREE_FIRESTEP,
        FREE_FIRESTEP2,
        PHASE_END
    }

    private GunUsagePhase _currentPhase;
    private UsagePhaseStatus _curPhaseStatus;
    private GameObject _indicator;
    private GameObject _targetObject;
    /// <summary>
    /// Counts every reported death; OnUnitDead uses it to decide each phase change.
    /// </summary>
    private int _targetDeadCount;
    private float _tutorialEndTime;
    private bool _curLockScene;
    private TutorialCrosshairTips _crosshairTips;
    private float _autoMoveCameraTime;
    private GameObject _targetArrowPrefab;
    private bool _skipGunTutorialBtnClicked;
    private bool _onFireTutorial;
    /// <summary>
    /// EndTutorial sets this so the PHASE_END timer calls it only once.
    /// </summary>
    private bool _completed;
    public float mutiKillInterval = 7f;

    /// <summary>
    /// Besides the fire lesson's controls, this also hides the HP and weapon switch panels. It
    /// returns early when there is no PVEUIManager.
    /// </summary>
    public override void Start(GameObject prefab, TutorialManager manager)
    {
        base.Start(prefab, manager);
        if (PVEUIManager.Instance == null)
        {
            return;
        }

        BattleControl playerStatusUI = PVEUIManager.Instance.control;
        playerStatusUI.MoveLeft.gameObject.SetActive(false);
        playerStatusUI.MoveRight.gameObject.SetActive(false);
        playerStatusUI.Crouch.gameObject.SetActive(false);
        playerStatusUI.Reload.gameObject.SetActive(false);
        playerStatusUI.Fire.gameObject.SetActive(false);
        playerStatusUI.Pause.gameObject.SetActive(false);

        playerStatusUI.TimePanel.SetActive(false);
        playerStatusUI.HPPanel.SetActive(false);
        playerStatusUI.TimePanel.SetActive(false);
        playerStatusUI.SwitchWeaponPanel.SetActive(false);
        playerStatusUI.TouchIndicator.SetActive(false);
        playerStatusUI.CrossHair_Default.SetActive(false);
        playerStatusUI.NewWeaponSwitch.gameObject.SetActive(false);
        playerStatusUI.positions[0].gameObject.SetActive(false);
        playerStatusUI.positions[1].gameObject.SetActive(false);

        PVEUIManager.Instance.indicator.spProgress.gameObject.SetActive(false);
        PVEUIManager.Instance.indicator.spText.gameObject.SetActive(false);

        _indicator = Instantiate(Resources.Load("Prefabs/Tutorial/indicate")) as GameObject;
        _indicator.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);
        _indicator.SetActive(false);

        TaskLevel.Instance.AddEventListener(this);
    }

    public override void Update()
    {
        base.Update();

        switch (_currentPhase)
        {
            case GunUsagePhase.PHASE_START:
                if (_curPhaseStatus == UsagePhaseStatus.NA) Ready();
                break;
            case GunUsagePhase.MOVE_CROSSHAIR:

                AIPlayerBase tmpAI = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
                Pawn target = tmpAI.Target;
                // Any target the player's AI acquires ends the aiming step, not only a particular
                // spawn.
                if (target != null)
                {
                    // Turn time assumes 60 degrees per second, so a 45 degree gap gives a 0.75
                    // second countdown.
                    _autoMoveCameraTime = Mathf.Abs(Vector3.Angle(PVECameraController.Instance.transform.forward, target.transform.position - PVECameraController.Instance.transform.position)) / 60f;
                    _currentPhase = GunUsagePhase.CROSSHAIR_FIND;
                }
                break;
            case GunUsagePhase.CROSSHAIR_FIND:

                _autoMoveCameraTime -= Time.deltaTime;

                if (_autoMoveCameraTime < 0.001f && !_onFireTutorial)
                {
                    FireTutorial();
                }
                break;
            case GunUsagePhase.PHASE_END:
                _tutorialEndTime += Time.deltaTime;
                if (!_completed && _tutorialEndTime > 1.5f)
                {
                    EndTutorial();
                }
                break;
        }

        // Unlike the fire lesson, the indicator keeps tracking in PHASE_END while the target
        // lives.
        if (_currentPhase != GunUsagePhase.PHASE_START && _targetObject != null && _targetObject.GetComponent<Pawn>().IsAlived && _indicator != null)
        {
            if (!_indicator.activeSelf) _indicator.SetActive(true);

            Vector3 indicatorWorldPos = PVECameraController.Instance.Core.WorldToScreenPoint(_targetObject.transform.position + new Vector3(0f, 1.8f, 0f));
            indicatorWorldPos = PVECameraController.Instance.UICamera.ScreenToWorldPoint(indicatorWorldPos);
            _indicator.transform.position = indicatorWorldPos;
        }
    }

    public override void OnUnitSpawn(EventArgs args)
    {
        SpawnEventArgs unitSpawnArgs = args as SpawnEventArgs;
        // Every spawn of any kind becomes the indicator target, so the latest spawn wins.
        _targetObject = unitSpawnArgs.spawn;
    }

    public override void OnUnitDead(EventArgs args)
    {
        _targetDeadCount++;
        _indicator.gameObject.SetActive(false);
        // Death 1 moves GUN_FIRE to FREE_FIRESTEP, death 2 moves it to FREE_FIRESTEP2, death 3
        // requests one more wave, and death 4 sets PHASE_END.
        switch (_currentPhase)
        {
            case GunUsagePhase.GUN_FIRE:
                FreeFireTutorial();
                break;
            case GunUsagePhase.FREE_FIRESTEP:
                if (_targetDeadCount < 2) return;

                FreeFireTutorial_2();
                break;
            case GunUsagePhase.FREE_FIRESTEP2:
                if (_targetDeadCount == 3)
                {
                    SpawnTargetPawn();
                }
                else if (_targetDeadCount == 4)
                {
                    _currentPhase = GunUsagePhase.PHASE_END;
                }
                break;
        }
    }

    #region REGISTER_TOUCH

    public override void OnStartFire(HWeapon weapon)
    {
            // Firing hides the overlays in every phase, not only at the fire prompt.
            wa.Hide();
            vz.Hide();
            _popTips.Hide();

    }
    #endregion


    #region UnRegisterTouchEvent

    /// <summary>
    /// Frees the created objects and the TaskLevel listener before the base cleanup.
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

        base.OnDestroy();
    }
    #endregion

    private void Ready()
    {
        _curPhaseStatus = UsagePhaseStatus.PROCESSING;

        (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayer).tutorial = this;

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
        if(vy)
        {
            vy.CloseDialog();
        }

        CreatePopTip(PVEUIManager.Instance.gameObject);
        if(_popTips)
        {
            _popTips.transform.localPosition = new Vector3(0f, -100f, 0f);
            _popTips.Hide();
        }
        // Starts the lesson 0.6 after the widgets exist.
        TimeoutFunction(0.6f, ShowAssistantTips);
    }

    private void ShowAssistantTips()
    {
        // EndTutorial reuses this: in PHASE_END it schedules OnSkipGunTutorial 0.6 later.
        if (_currentPhase == GunUsagePhase.PHASE_START)
        {
            NewStartTutorial();
        }
        else
        {
            TimeoutFunction(0.6f, OnSkipGunTutorial);
        }
    }

    private void FireTutorial()
    {
        // Shows the fire button with its arrow, overlays and a pop tip 93 left of and 92 below the
        // button's screen point. The camera is not locked here.
        _topTips.CloseTips();

        PVEUIManager.Instance.control.Fire.gameObject.SetActive(true);
        var firePos = PVEUIManager.Instance.control.Fire.transform.position;
        CreateArrow(PVEUIManager.Instance.gameObject);
        Vector3 screenPos = PVECameraController.Instance.UICamera.WorldToScreenPoint(firePos);

        vz.Show(PVEUIManager.Instance.control.Fire.transform);
        wa.Show(firePos, 0f);
        _popTips.Show(PVECameraController.Instance.UICamera, Localization.Instance.GetText("guide008"), TutorialPopTip.Pivot.RightBottom, new Vector3(screenPos.x - 93f, screenPos.y - 92f, screenPos.z), 400f, 200f);

        PlayAudioClip("guide008");
        _onFireTutorial = true;
        _currentPhase = GunUsagePhase.GUN_FIRE;
    }

  
    private void EndTutorial()
    {
        if (_topTips)
        {
            _topTips.CloseTips();
        }
        // Because the phase is PHASE_END here, this schedules the skip path.
        ShowAssistantTips();
        _completed = true;
        _curPhaseStatus = UsagePhaseStatus.DONE;
        TalkingDataUtils.Tutorial_sp();
    }

    private void OnDialogClickContinue()
    {
        vy.CloseDialog();

        // A dialog continue re-shows the crosshair tip in PHASE_START and takes the skip path in
        // PHASE_END.
        if (_currentPhase == GunUsagePhase.PHASE_START)
        {
            NewStartTutorial();
        }
        else if (_currentPhase == GunUsagePhase.PHASE_END)
        {
            OnSkipGunTutorial();
        }
    }

    private void OnNewTutorialClickContinue()
    {
        // Hides the crosshair tip, shows the aim hints and requests the first target wave, then
        // waits in MOVE_CROSSHAIR.
        _crosshairTips.Hide();
        StartTutorial();
        SpawnTargetPawn();
        _currentPhase = GunUsagePhase.MOVE_CROSSHAIR;
    }

    private void OnSkipGunTutorial()
    {
        vy.CloseDialog();
        TaskManager.Instance.Clear();
        PVEGameEvents.ClearEvents();
        // Clears tasks and events, then sets the Gun_Combat_Usage tutorial phase and reinitialises
        // the tutorial UI.
        GlobalMiscData.TutorialPhase = TutorialPhase.Gun_Combat_Usage;
        TutorialManager.UIInstance.InitTutorial();
    }

    private void SpawnTargetPawn()
    {
		 TaskLevel.Instance.NotifySpawnNextTutorialWave();
    }

    private void NewStartTutorial()
    {
        PVEUIManager.Instance.control.CrossHair_Default.SetActive(true);

        GameObject go = Instantiate(Resources.Load("Prefabs/Tutorial/crosshairTips")) as GameObject;
        _crosshairTips = go.GetComponent<TutorialCrosshairTips>();
        // Continuing from this tip is what starts the aiming step and the first spawn.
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
        // Here the touch indicator is shown, while the fire lesson's version hides it.
        PVEUIManager.Instance.control.TouchIndicator.SetActive(true);
    }

    #region Finished TutorialPhase

    private void FreeFireTutorial()
    {
        _topTips.ShowTips(Localization.Instance.GetText("guide007"), 320f, 160f);
        PlayAudioClip("guide007");
        // Each free-fire step requests another wave through TaskLevel before changing phase.
        SpawnTargetPawn();
        _currentPhase = GunUsagePhase.FREE_FIRESTEP;
    }

    private void FreeFireTutorial_2()
    {
        // This wave must die for the count to reach 3.
        SpawnTargetPawn();
        _currentPhase = GunUsagePhase.FREE_FIRESTEP2;
    }

    #endregion
}
