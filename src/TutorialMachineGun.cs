/*
 * Teaches aiming, firing and crouching with a machine gun through a phase field that Update, unit
 * events and dialog callbacks all advance. Ready builds the widgets and shows an intro dialog 0.6
 * seconds later. Its continue button opens crosshair tips, whose own continue spawns the first
 * target. Update waits for the player's AI to pick a target and for a delay based on the camera's
 * turn angle, then prompts the fire button. Later deaths drive a paused crouch prompt and free
 * firing over three more targets. After the fourth death a closing dialog appears, and continuing
 * from it loads another scene.
 */
using System;
using UnityEngine;

public class TutorialMachineGun : TutorialPhaseBase {
    
    enum MachineGunUsagePhase {
        PHASE_START = 0,
        MOVE_CROSSHAIR,
        CROSSHAIR_FIND,
        GUN_FIRE,
        CROUCHDOWN_TIPS,
        FREE_FIRESTEP,
        FREE_FIRESTEP2,
        PHASE_END
    }

    const int _tipsStrNewStartID = 300002;
    const int _tipsStrStartID = 300003;
    const int _tipsStrFireID = 300004;
    const int _tipsStrFreeFireID = 300005;
    const int _tipsStrFreeFire2ID = 300006;
    const int _string_show_TipsBtnDownID = 300007;
    const int _tipsStrBeginID = 300001;
    const int _tipsStrEndID = 300008;

    private MachineGunUsagePhase _currentPhase;
    private UsagePhaseStatus _curPhaseStatus;
    private TaskLevel _gameLevel;
    private GameObject _fingerTips;
    private GameObject _indicator;
    private GameObject _targetObject;
    /// <summary>
    /// Counts deaths across the whole tutorial; OnUnitDead picks each step from the running totals
    /// 1 to 4.
    /// </summary>
    private int _targetDeadCount = 0;
    /// <summary>
    /// Adds up scaled time only in PHASE_END; EndTutorial runs once it passes 1.5 seconds.
    /// </summary>
    private float _tutorialEndTime = 0;
    private bool _curLockScene = false;
    private TutorialCrosshairTips _crosshairTips;
    /// <summary>
    /// Seconds left before the fire prompt, set once in MOVE_CROSSHAIR from the angle to the
    /// target.
    /// </summary>
    private float _autoMoveCameraTime;
    private GameObject _targetArrowPrefab;
    private bool _skipGunTutorialBtnClicked;
    /// <summary>
    /// Set by FireTutorial so the CROSSHAIR_FIND countdown cannot call it a second time.
    /// </summary>
    private bool _onFireTutorial;
    public float mutiKillInterval = 7;
    /// <summary>
    /// Keeps EndTutorial from running again while PHASE_END keeps ticking.
    /// </summary>
    private bool _completed;
    private bool _firstFire = true;
	
    /// <summary>
    /// Returns early when there is no PVE UI. Otherwise it hides nearly every battle control so
    /// later steps can reveal them one at a time, creates the hidden target indicator and registers
    /// for TaskLevel unit events.
    /// </summary>
    public override void Start(GameObject prefab, TutorialManager manager) {
        base.Start(prefab, manager);
        if (PVEUIManager.Instance == null) {
            return;
        }
        BattleControl control = PVEUIManager.Instance.control;
        control.MoveLeft.gameObject.SetActive(false);
        control.MoveRight.gameObject.SetActive(false);
        control.Crouch.gameObject.SetActive(false);
        control.Reload.gameObject.SetActive(false);
        control.Fire.gameObject.SetActive(false);
        control.Pause.gameObject.SetActive(false);
        control.TimePanel.SetActive(false);
        control.HPPanel.SetActive(false);
        control.TimePanel.SetActive(false);
        control.SwitchWeaponPanel.SetActive(false);
        control.TouchIndicator.SetActive(false);
        control.CrossHair_Default.SetActive(false);

        _indicator = GameObject.Instantiate(Resources.Load("Prefabs/Tutorial/indicate")) as GameObject;
        _indicator.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);
        _indicator.SetActive(false);

        TaskLevel.Instance.AddEventListener(this);
    }

    public override void Update() {
        base.Update();

        switch (_currentPhase) {
            case MachineGunUsagePhase.PHASE_START:
                if (_curPhaseStatus == UsagePhaseStatus.READY) {
                    Ready();
                }
                break;
            case MachineGunUsagePhase.MOVE_CROSSHAIR:
                AIPlayerBase ai = Ixvovik.ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
                Pawn target = ai.Target;
                if (target) {
                    // Delay turns at 60 degrees per second: a target 90 degrees off the camera's
                    // forward gives 1.5 seconds before the fire prompt.
                    _autoMoveCameraTime = Mathf.Abs(Vector3.Angle(PVECameraController.Instance.transform.forward, target.transform.position - PVECameraController.Instance.transform.position)) / 60f;
                    _currentPhase = MachineGunUsagePhase.CROSSHAIR_FIND;
                }
                break;
            case MachineGunUsagePhase.CROSSHAIR_FIND:
                _autoMoveCameraTime -= Time.deltaTime;
                if (_autoMoveCameraTime < 0.001f && !_onFireTutorial) {
                    FireTutorial();
                }
                break;
            case MachineGunUsagePhase.PHASE_END:
                _tutorialEndTime += Time.deltaTime;
                if (!_completed && _tutorialEndTime > 1.5f) {
                    EndTutorial();
                }
                break;
        }

        // The indicator follows the tracked target while its Pawn is alive, placed 1.8 units above
        // it and projected through the scene camera, then back through the UI camera.
        if (_currentPhase != MachineGunUsagePhase.PHASE_START && _targetObject != null && _targetObject.GetComponent<Pawn>().IsAlived && _indicator != null) {
            if (!_indicator.activeSelf)
                _indicator.SetActive(true);
            var screenPos = PVECameraController.Instance.Core.WorldToScreenPoint(_targetObject.transform.position + new Vector3(0f, 1.8F, 0));
            screenPos = PVECameraController.Instance.UICamera.ScreenToWorldPoint(screenPos);
            _indicator.transform.position = screenPos;
        }
    }

    /// <summary>
    /// Every spawn replaces the tracked target, so the indicator follows the newest unit.
    /// </summary>
    public override void OnUnitSpawn(EventArgs args) {
        SpawnEventArgs arg = args as SpawnEventArgs;
        _targetObject = arg.spawn;
    }

    /// <summary>
    /// Trace of the totals: death 1 in GUN_FIRE queues the crouch prompt. Death 2 in FREE_FIRESTEP
    /// spawns a third target and enters FREE_FIRESTEP2, death 3 spawns a fourth, and death 4 ends
    /// the tutorial. Deaths in other phases only raise the count.
    /// </summary>
    public override void OnUnitDead(EventArgs args) {
        _targetDeadCount += 1;
        _indicator.gameObject.SetActive(false);
        switch (_currentPhase) {
            case MachineGunUsagePhase.GUN_FIRE:
                TimeoutFunction(1f, CrouchDownTutorial);
                break;
            case MachineGunUsagePhase.FREE_FIRESTEP:
                if (_targetDeadCount >= 2) {
                    FreeFireTutorial_2();
                }
                break;
            case MachineGunUsagePhase.FREE_FIRESTEP2:
                if (_targetDeadCount == 3) {
                    SpawnTargetPawn();
                } else if (_targetDeadCount == 4) {
                    _currentPhase = MachineGunUsagePhase.PHASE_END;
                }
                break;
        }
    }

    /// <summary>
    /// Any fire press clears the fire prompt's arrow, finger and pop tip, in any phase.
    /// </summary>
    public override void OnStartFire(HWeapon weapon) {
        _fingerTrace.Hide();
        _arrow_Up.Hide();
        _popTips.Hide();
    }

    public override void OnCrouchDown() {
        // Releases the camera lock set by FireTutorial on a crouch once exactly one target has
        // died.
        if (_targetDeadCount == 1 && PVECameraController.Instance.IsLock) {
            PVECameraController.Instance.UnLockCamera();
        }

        if (_currentPhase != MachineGunUsagePhase.CROUCHDOWN_TIPS) return;

        // Resumes the game paused by CrouchDownTutorial.
        GameRoot.Instance.ResumeGame();

        _fingerTrace.Hide();
        _arrow_Up.Hide();
        _popTips.Hide();

        FreeFireTutorial();
    }

    /// <summary>
    /// Destroys the widgets this tutorial holds and detaches from TaskLevel when one still exists,
    /// before the base cleanup.
    /// </summary>
    public override void OnDestroy() {
        if (_fingerTrace) {
            GameObject.Destroy(_fingerTrace);
            _fingerTrace = null;
        }
        if (_indicator) {
            GameObject.Destroy(_indicator);
            _indicator = null;
        }
        if (_arrow_Up) {
            GameObject.Destroy(_arrow_Up);
            _arrow_Up = null;
        }
        if (_crosshairTips) {
            GameObject.Destroy(_crosshairTips);
            _crosshairTips = null;
        }
        if (TaskLevel.Instance) {
            TaskLevel.Instance.ClearEventListener();
        }
       
        base.OnDestroy();
    }

    /// <summary>
    /// Attaches this tutorial to the local player's AI and creates the shared widgets hidden.
    /// Setting PROCESSING stops Update from calling this again while the intro dialog waits 0.6
    /// seconds.
    /// </summary>
    void Ready() {
        var pawn = Ixvovik.ActorManager.Instance.LocalPlayer.AIAgent as AIPlayer;
        pawn.tutorial = this;

        CreateTopTips();
        if (_topTips) {
            _topTips.gameObject.SetActive(false);
        }
        CreateMaskPanel(PVEUIManager.Instance.gameObject);
        if (_arrow_Up) {
            _arrow_Up.Hide();
        }
        CreateTutorialDialog(PVEUIManager.Instance.gameObject, true);
        if (_dialog) {
            _dialog.CloseDialog();
        }
        CreatePopTip(PVEUIManager.Instance.gameObject);
        if (_popTips) {
            _popTips.transform.localPosition = new Vector3(0f, -100f, 0f);
            _popTips.Hide();
        }

        _curPhaseStatus = UsagePhaseStatus.PROCESSING;

        TimeoutFunction(0.6f, ShowAssistantTips);
    }

    /// <summary>
    /// Shows the intro in PHASE_START. Any other time it is reached from EndTutorial, so it hides
    /// the battle controls and shows the closing text with the same continue handler.
    /// </summary>
    void ShowAssistantTips() {
        if (_currentPhase == MachineGunUsagePhase.PHASE_START) {
            _dialog.Show(Ixvovik.Localization.Instance.GetText("guide004"), OnDialogClickContinue);
            PlayAudioClip("guide004");
        } else {
            BattleControl control = PVEUIManager.Instance.control;
            control.gameObject.SetActive(false);
            _dialog.Show(Ixvovik.Localization.Instance.GetText("guide011"), OnDialogClickContinue);
            PlayAudioClip("guide011");
        }
    }

    /// <summary>
    /// Locks the camera and reveals the fire button, pointing at it with the arrow, finger and pop
    /// tip. A button at screen (1000, 200) puts the tip anchor at (907, 108).
    /// </summary>
    void FireTutorial() {
        PVECameraController.Instance.LockCamera();
        _topTips.CloseTips();
        PVEUIManager.Instance.control.Fire.gameObject.SetActive(true);
        var pos = PVEUIManager.Instance.control.Fire.transform.position;
        CreateArrow(PVEUIManager.Instance.gameObject);

        var screenPos = PVECameraController.Instance.UICamera.WorldToScreenPoint(pos);
        _arrow_Up.Show(PVEUIManager.Instance.control.Fire.transform);
        _fingerTrace.Show(pos, 0f);
        _popTips.Show(PVECameraController.Instance.UICamera, Ixvovik.Localization.Instance.GetText("guide008"),
             TutorialPopTip.Pivot.RightBottom, new Vector3(screenPos.x - 93, screenPos.y - 92f, screenPos.z), 400f, 200f);
        PlayAudioClip("guide008");
        _onFireTutorial = true;
        _currentPhase = MachineGunUsagePhase.GUN_FIRE;
    }

    /// <summary>
    /// Shows the closing dialog, whose continue leads to OnSkipGunTutorial, and records the
    /// finished step in GlobalMiscData.
    /// </summary>
    void EndTutorial() {
        if (_topTips) {
            _topTips.CloseTips();
        }
        ShowAssistantTips();
        _completed = true;
        _curPhaseStatus = UsagePhaseStatus.DONE;
        GlobalMiscData.TutorialPhase = TutorialPhase.Gun_Combat_Usage;
        TalkingDataUtils.Tutorial_sp();
    }

    /// <summary>
    /// One continue handler serves both dialogs; the phase decides whether it starts the crosshair
    /// step or leaves the scene.
    /// </summary>
    void OnDialogClickContinue() {
        _dialog.CloseDialog();
        if (_currentPhase == MachineGunUsagePhase.PHASE_START) {
            NewStartTutorial();
        } else if (_currentPhase == MachineGunUsagePhase.PHASE_END) {
            OnSkipGunTutorial();
        }
    }

    /// <summary>
    /// Spawning the first target and entering MOVE_CROSSHAIR lets Update wait for the AI to take it
    /// as its target.
    /// </summary>
    void OnNewTutorialClickContinue() {
        _crosshairTips.Hide();
        StartTutorial();
        SpawnTargetPawn();
        _currentPhase = MachineGunUsagePhase.MOVE_CROSSHAIR;
    }

    /// <summary>
    /// Clears task and event state before setting sub-level 1020 and loading the "Bra13" scene.
    /// </summary>
    void OnSkipGunTutorial() {
        _dialog.CloseDialog();
        TaskManager.Instance.Clear();
        PVEGameEvents.ClearEvents();
        SectionManager.Instance.SetSubLevelId(1020);
        PageManager.Instance.GoScene("Bra13");
        UIAudioManager.Instance.StopBgMusic();
    }

    void SpawnTargetPawn() {
        TaskLevel.Instance.NotifySpawnNextTutorialWave();
    }

    /// <summary>
    /// Instantiates the crosshair tips panel at the centre of the PVE UI; the phase stays
    /// PHASE_START until its continue is pressed.
    /// </summary>
    void NewStartTutorial() {
        PVEUIManager.Instance.control.CrossHair_Default.SetActive(true);
        var go = GameObject.Instantiate(Resources.Load("Prefabs/Tutorial/crosshairTips")) as GameObject;
        _crosshairTips = go.GetComponent<TutorialCrosshairTips>();
        _crosshairTips.onContinue = OnNewTutorialClickContinue;
        go.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);
        go.transform.localPosition = Vector3.zero;
        var str = Ixvovik.Localization.Instance.GetText("guide005");
        _topTips.ShowTips(str, 320, 160);
        PlayAudioClip("guide005");
    }
    void StartTutorial() {
        var str = Ixvovik.Localization.Instance.GetText("guide007");
        _topTips.ShowTips(str, 320, 160);
        PlayAudioClip("guide007");
        PVEUIManager.Instance.control.TouchIndicator.SetActive(true);
    }

    /// <summary>
    /// Runs 1 second after the first kill; the game stays paused with the crouch button highlighted
    /// until OnCrouchDown resumes it.
    /// </summary>
    void CrouchDownTutorial() {
        GameRoot.Instance.PauseGame();
        PVEUIManager.Instance.control.Crouch.gameObject.SetActive(true);

        Vector2 pos = PVEUIManager.Instance.control.Crouch.transform.position;
        var screenPos = PVECameraController.Instance.UICamera.WorldToScreenPoint(pos);
        _popTips.Show(PVECameraController.Instance.UICamera, Ixvovik.Localization.Instance.GetText("guide009"),
             TutorialPopTip.Pivot.BottomRight, new Vector3(screenPos.x + 50, screenPos.y + 70f, screenPos.z), 400f, 200f);

        PlayAudioClip("guide009");
        _arrow_Up.Show(PVEUIManager.Instance.control.Crouch.transform);
        _fingerTrace.Show(pos, 0f);
        _currentPhase = MachineGunUsagePhase.CROUCHDOWN_TIPS;
    }

    /// <summary>
    /// Each free-fire step requests one more tutorial wave, and OnUnitDead handles the deaths that
    /// follow.
    /// </summary>
    void FreeFireTutorial() {
        _topTips.ShowTips(Ixvovik.Localization.Instance.GetText("guide007"), 320, 160);
        PlayAudioClip("guide007");
        SpawnTargetPawn();
        _currentPhase = MachineGunUsagePhase.FREE_FIRESTEP;
    }

    void FreeFireTutorial_2() {
        SpawnTargetPawn();
        _currentPhase = MachineGunUsagePhase.FREE_FIRESTEP2;
    }
}
