/*
 * Runs a cover-combat tutorial as a phase machine that Update and the player and level callbacks
 * advance. Ready takes the local player and requests the first enemy wave. Getting hurt while free
 * shooting leads to the crouch step, and crouching starts a bunker break and a switch step, spaced
 * out with TimeoutFunction delays. A timed wait then pauses play to point at the move-right
 * button; moving right lets the first target die, and 1.5 seconds after its death EndTutorial
 * releases the player. Every entry point reads and writes the same phase field, so each callback
 * checks the phase before acting.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialHide : TutorialPhaseBase {
    /// <summary>
    /// Phases advance in declaration order, and OnStandUp compares them with "&lt;", so reordering
    /// or inserting members changes which phases leave a standing player vulnerable.
    /// </summary>
    enum GunCombatUsagePhase {
        PHASE_START = 0,
        FREE_SHOOT = 1,
        CROUCHDOWN_TIPS = 2,
        FREE_SHOOT2,
        SWITCH_BUNKER,
        FREE_SHOOT3,
        PHASE_END
    }

    enum GrenadeBotPhase {
        GREBOT_PHASE_NONE = 0,
        GREBOT_PHASE_MOVEING,
        GREBOT_PHASE_STANDBY,
        GREBOT_PHASE_THROW,
        GREBOT_PHASE_END
    }

    private GunCombatUsagePhase _currentPhase;
    /// <summary>
    /// Update runs the PHASE_START and CROUCHDOWN_TIPS steps only while this is READY; the hurt
    /// handler sets it to NA on entering CROUCHDOWN_TIPS.
    /// </summary>
    private UsagePhaseStatus _currentPhaseStatus;
    private GameObject _targetObject;
    /// <summary>
    /// Counts every unit death since the tutorial began, not per phase, so the check for 1 in
    /// OnUnitDead passes only if the first death happens in FREE_SHOOT3.
    /// </summary>
    private int _targetDeadCount = 0;
    private float _tutorialEndTime = 0;
    private AIPlayer _player;
    private GameObject _indicator;
    /// <summary>
    /// Keeps EndTutorial to a single run while PHASE_END keeps ticking in Update.
    /// </summary>
    private bool _completed = false;
    /// <summary>
    /// Set by OnLockWarning during SWITCH_BUNKER; while true, Update counts _switchBunkerWaitTime
    /// down to zero.
    /// </summary>
    private bool _isRightSwitchBunkerWait;
    private float _switchBunkerWaitTime;
    /// <summary>
    /// The hurt event is what moves FREE_SHOOT to CROUCHDOWN_TIPS; UnRegEvent in OnDestroy removes
    /// the same handler.
    /// </summary>
    void RegEvent() {
        EventDispatcher.RegEvent(TutorialEventType.Player_Get_Hurt.ToString(), OnPlayerGetHurt);
    }
    void UnRegEvent() {
        EventDispatcher.UnRegEvent(TutorialEventType.Player_Get_Hurt.ToString(), OnPlayerGetHurt);
    }
    /// <summary>
    /// Shows the battle controls without movement buttons or timer and builds the hidden widgets.
    /// The crosshair stays off until ShowBattleUI runs 0.2 seconds later, and registering with
    /// TaskLevel routes spawn and death callbacks here.
    /// </summary>
    public override void Start(GameObject prefab, TutorialManager manager) {
        base.Start(prefab, manager);
        BattleControl control = PVEUIManager.Instance.control;
        control.gameObject.SetActive(true);
        control.MoveLeft.gameObject.SetActive(false);
        control.MoveRight.gameObject.SetActive(false);
        control.TimePanel.SetActive(false);
        CreateWidget();
        RegEvent();
        PVEUIManager.Instance.crosshairMng.gameObject.SetActive(false);
        TimeoutFunction(0.2f, ShowBattleUI);
        TaskLevel.Instance.AddEventListener(this);
    }
    public override void Update() {
        base.Update();

        switch (_currentPhase) {
            case GunCombatUsagePhase.PHASE_START:
                if (_currentPhaseStatus == UsagePhaseStatus.READY) {
                    Ready();
                }
                break;
            case GunCombatUsagePhase.FREE_SHOOT:
                break;
            case GunCombatUsagePhase.CROUCHDOWN_TIPS:
                if (_currentPhaseStatus == UsagePhaseStatus.READY) {
                    SwitchBunkerTutorial();
                }
                break;
            case GunCombatUsagePhase.PHASE_END:
                _tutorialEndTime += Time.deltaTime;
                if (!_completed && _tutorialEndTime > 1.5f) {
                    EndTutorial();
                }
                break;
            case GunCombatUsagePhase.SWITCH_BUNKER:
                if (_isRightSwitchBunkerWait) {
                    // Unscaled time keeps this countdown independent of Time.timeScale.
                    _switchBunkerWaitTime -= Time.unscaledDeltaTime;
                    if (_switchBunkerWaitTime <= 0) {
                        _isRightSwitchBunkerWait = false;

                        _player.StopFire();
                        _topTips.CloseTips();
                        PVEUIManager.Instance.control.MoveRight.gameObject.SetActive(true);
                        Button button = PVEUIManager.Instance.control.MoveRight;
                        _arrow_Up.Show(button.transform);

                        // The pop tip sits up and to the left of the button: a button at screen
                        // (1000, 200) gives an anchor of (920, 290).
                        var screenPos = PVECameraController.Instance.UICamera.WorldToScreenPoint(button.transform.position);
                        _fingerTrace.Show(button.transform.position, 0f);
                        _popTips.Show(PVECameraController.Instance.UICamera, Ixvovik.Localization.Instance.GetText("guide014"),
                             TutorialPopTip.Pivot.Right, new Vector3(screenPos.x - 80, screenPos.y + 90f, screenPos.z), 400f, 200f);
                        PlayAudioClip("guide014");

                        // Play stays paused until OnMoveRight resumes it.
                        GameRoot.Instance.PauseGame();
                        GlobalMiscData.TutorialPhase = TutorialPhase.Gun_Combat_Usage_End;
                    }
                }
                break;
            case GunCombatUsagePhase.FREE_SHOOT3:
                break;
        }
        
        
        if (_currentPhase != GunCombatUsagePhase.PHASE_START && _currentPhase != GunCombatUsagePhase.PHASE_END && _targetObject != null && _targetObject.activeSelf && _indicator != null) {
            if (!_indicator.activeSelf)
                _indicator.SetActive(true);
            // Projects a point 1.2 units above the target through the scene camera to screen
            // space, then back through the UI camera, so the indicator sits over the target's head
            // on the UI.
            var screenPos = PVECameraController.Instance.Core.WorldToScreenPoint(_targetObject.transform.position + new Vector3(0f, 1.2F, 0));
            screenPos = PVECameraController.Instance.UICamera.ScreenToWorldPoint(screenPos);
            _indicator.transform.position = screenPos;
        }
    }

    /// <summary>
    /// Only the first spawned unit becomes the tracked target, and later spawns are ignored. It
    /// stays invincible until OnMoveRight turns that off.
    /// </summary>
    public override void OnUnitSpawn(EventArgs args) {
        SpawnEventArgs arg = args as SpawnEventArgs;
        if (_targetObject == null) {
            _targetObject = arg.spawn;
            _targetObject.GetComponent<Pawn>().SetInvincible(true, 100f);
        }
    }

    public override void OnDestroy() {
        UnRegEvent();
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
        base.OnDestroy();
    }

    /// <summary>
    /// Any death closes the top tips and hides the indicator; only a first death during FREE_SHOOT3
    /// moves to PHASE_END.
    /// </summary>
    public override void OnUnitDead(EventArgs args) {
        _targetDeadCount += 1;
        _topTips.CloseTips();
        _indicator.gameObject.SetActive(false);

        if (_currentPhase == GunCombatUsagePhase.FREE_SHOOT3 && _targetDeadCount == 1) {
            _currentPhase = GunCombatUsagePhase.PHASE_END;
        }
    }

    /// <summary>
    /// Acts only during FREE_SHOOT and always returns null.
    /// </summary>
    object[] OnPlayerGetHurt(bool needCallBack, object[] options) {
        if (_currentPhase == GunCombatUsagePhase.FREE_SHOOT) {
            _topTips.CloseTips();

            _currentPhase = GunCombatUsagePhase.CROUCHDOWN_TIPS;
            _currentPhaseStatus = UsagePhaseStatus.NA;
        }
        return null;
    }

    /// <summary>
    /// Starts the 1.5-second wait before the move-right prompt and does nothing outside
    /// SWITCH_BUNKER. SwitchBunkerTutorial calls it directly after setting that phase.
    /// </summary>
    public override void OnLockWarning() {
        if (_currentPhase == GunCombatUsagePhase.SWITCH_BUNKER) {
            _isRightSwitchBunkerWait = true;
            _switchBunkerWaitTime = 1.5f;
        }
    }

    /// <summary>
    /// Resumes play, enters FREE_SHOOT3, hides the guides and lets the tracked target be killed.
    /// </summary>
    public override void OnMoveRight() {
        if (_currentPhase == GunCombatUsagePhase.SWITCH_BUNKER) {
            GameRoot.Instance.ResumeGame();

            _currentPhase = GunCombatUsagePhase.FREE_SHOOT3;

            _fingerTrace.Hide();
            _topTips.CloseTips();
            _popTips.Hide();
            _arrow_Up.Hide();
            _targetObject.GetComponent<Pawn>().SetInvincible(false, 100f);
        }
    }

    /// <summary>
    /// Before SWITCH_BUNKER, standing up removes the invincibility OnCrouchDown grants; from
    /// SWITCH_BUNKER on, the player stays invincible after standing.
    /// </summary>
    public override void OnStandUp() {
        if (_currentPhase < GunCombatUsagePhase.SWITCH_BUNKER) {
            _player.AcOwner.SetInvincible(false, 100f);
        }
    }

    /// <summary>
    /// Every crouch makes the player invincible, whatever the phase; the rest runs only in
    /// CROUCHDOWN_TIPS.
    /// </summary>
    public override void OnCrouchDown() {
        _player.AcOwner.SetInvincible(true, 100f);
        if (_currentPhase != GunCombatUsagePhase.CROUCHDOWN_TIPS) return;

        GameRoot.Instance.ResumeGame();
        PVEUIManager.Instance.control.ShowTouchlayer();

        _fingerTrace.Hide();
        _arrow_Up.Hide();
        _popTips.Hide();

        _player.StopFire();
        // One second later BrokenBunker sends its event, and 0.6 seconds after that
        // SwitchBunkerTutorial begins.
        TimeoutFunction(1f, BrokenBunker);
    }

    void ShowBattleUI() {
        PVEUIManager.Instance.crosshairMng.gameObject.SetActive(true);
    }

    /// <summary>
    /// Creates each shared widget with the base helpers and hides it at once, so later steps only
    /// show and hide them. The indicator is parented to the PVE UI root and stays inactive until
    /// Update finds an active target.
    /// </summary>
    void CreateWidget() {
        CreateTopTips();
        if (_topTips) {
            _topTips.gameObject.SetActive(false);
        }
        CreateMaskPanel(PVEUIManager.Instance.gameObject);
        if (_arrow_Up) {
            _arrow_Up.Hide();
        }
        CreatePopTip(PVEUIManager.Instance.gameObject);
        if (_popTips) {
            _popTips.transform.localPosition = new Vector3(0f, -100f, 0f);
            _popTips.Hide();
        }

        CreateArrow(PVEUIManager.Instance.gameObject);
        if (_fingerTrace) {
            _fingerTrace.Hide();
        }

        CreateTutorialDialog(PVEUIManager.Instance.gameObject, true);
        if (_dialog) {
            _dialog.CloseDialog();
        }

        _indicator = GameObject.Instantiate(Resources.Load("Prefabs/Tutorial/indicate")) as GameObject;
        _indicator.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);
        _indicator.SetActive(false);
    }

    /// <summary>
    /// Marks the phase PROCESSING so Update won't call this again. Makes the local player
    /// invincible and sets its hit point minimum to 1 before the first wave.
    /// </summary>
    void Ready() {
        _currentPhaseStatus = UsagePhaseStatus.PROCESSING;
        _player = Ixvovik.ActorManager.Instance.LocalPlayer.AIAgent as AIPlayer;
        _player.tutorial = this;
        _player.AcOwner.SetInvincible(true, 100f);

        Ixvovik.ActorManager.Instance.LocalPlayer._hitPoint.SetMinValue(1f);
        StartTutorial();
    }
    void StartTutorial() {
        TaskLevel.Instance.NotifySpawnNextTutorialWave();
        _currentPhase = GunCombatUsagePhase.FREE_SHOOT;
    }

    void CrouchDownTutorial() {
        GameRoot.Instance.PauseGame();
        PVEUIManager.Instance.control.HideTouchlayer();
        PVEUIManager.Instance.control.Crouch.gameObject.SetActive(true);

        var pos = PVEUIManager.Instance.control.Crouch.transform.position;
        var screenPos = PVECameraController.Instance.UICamera.WorldToScreenPoint(pos);
        _popTips.Show(PVECameraController.Instance.UICamera, Ixvovik.Localization.Instance.GetText("guide009"),
             TutorialPopTip.Pivot.BottomRight, new Vector3(screenPos.x + 50, screenPos.y + 70f, screenPos.z), 400f, 200f);

        PlayAudioClip("guide009");
        _arrow_Up.Show(PVEUIManager.Instance.control.Crouch.transform);
        _fingerTrace.Show(pos, 0f);
        _currentPhaseStatus = UsagePhaseStatus.PROCESSING;
    }

    /// <summary>
    /// Sends the bunker-break event, then queues the switch step 0.6 seconds later.
    /// </summary>
    void BrokenBunker() {
        EventDispatcher.SendEvent("BrokenBunker_Tutorial");
        TimeoutFunction(0.6f, SwitchBunkerTutorial);
    }

    void SwitchBunkerTutorial() {
        _currentPhase = GunCombatUsagePhase.SWITCH_BUNKER;
        OnLockWarning();
    }

    /// <summary>
    /// Clears the TaskLevel listener so unit events stop arriving here. Then requests the next
    /// wave, unlocks the camera and marks the tutorial finished in GlobalMiscData.
    /// </summary>
    void EndTutorial() {
        _completed = true;
        _topTips.CloseTips();
        _player.AcOwner.SetInvincible(false, 100f);
        TaskLevel.Instance.ClearEventListener();
        TaskLevel.Instance.NotifySpawnNextTutorialWave();
        PVECameraController.Instance.UnLockCamera();

        TalkingDataUtils.Tutorial_01();
        GlobalMiscData.TutorialPhase = TutorialPhase.Gun_Combat_Usage_End;
        GlobalMiscData.FinishTutorial = true;
    }
}
