/*
 * Runs a scripted gun-combat tutorial as a phase machine over GunCombatUsagePhase. Progress comes
 * from Update polling, TaskLevel callbacks (spawn, death, lock warning, move, crouch) and
 * EventDispatcher events (reload click, medkit click, player hurt), and each handler acts only
 * when _currentPhase matches its step. The order is free shooting, getting hurt, crouching,
 * reloading, a second wave, using a medkit, moving right and then left between bunkers, a last
 * wave, and an end dialog that opens the win page. At most steps the game is paused and one
 * control is highlighted and unlocked, and the matching player action resumes the game and hides
 * the highlight.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;
using DG.Tweening;
using BehaviorDesigner.Runtime;

public class TutorialGunUseFire : TutorialPhaseBase
{
    /// <summary>
    /// Steps in the order the tutorial moves through them; GunCombatUsagePhase.FREE_SHOOT and
    /// FREE_SHOOT3 have no work in Update and wait for events instead.
    /// </summary>
    private enum GunCombatUsagePhase
    {
        PHASE_START, // 开始阶段
        FREE_SHOOT,

        CROUCHDOWN_TIPS, // 下蹲
        RELOAD_TIPS, // 换弹夹
        FREE_SHOOT2,
        Medcal_Usage, // 使用医疗包
        SWITCH_BUNKER, // 切换掩体
        SWITCH_BUNKER2, // 切换掩体
        FREE_SHOOT3,
        PHASE_END,
        PHASE_SUCCESS
        
    }

    private enum GrenadeBotPhase
    {
        GREBOT_PHASE_NONE,
        GREBOT_PHASE_MOVEING,
        GREBOT_PHASE_STANDBY,
        GREBOT_PHASE_THROW,
        GREBOT_PHASE_END
    }

    private delegate void GameEventNofifier();

    /// <summary>
    /// Counts every unit death across all phases and is never reset, so the thresholds of 3 in
    /// FREE_SHOOT2 and 5 in FREE_SHOOT3 include kills from earlier waves.
    /// </summary>
    private int _targetDeadCount = 0;
    private float _tutorialEndTime = 0;

    private AIPlayer _player;

    private GameObject _indicator;

    private UsagePhaseStatus _currentPhaseStatus;
    private GunCombatUsagePhase _currentPhase = GunCombatUsagePhase.PHASE_START;

    private GameObject _targetObject;
    
    private Pawn _grenadePawn0;
    private Pawn _grenadePawn1;
    private Pawn _grenadePawn2;

    /// <summary>
    /// Set by OnLockWarning and cleared by Update once _switchBunkerWaitTime runs out; the right
    /// flag belongs to SWITCH_BUNKER and the left one to SWITCH_BUNKER2.
    /// </summary>
    private bool _isRightSwitchBunkerWait;
    private bool _isLeftSwitchBunkerWait;
    private float _switchBunkerWaitTime;

    private GameEventNofifier _notifyGameEnd;

    public TutorialGunUseFire()
	{
	}

    /// <summary>
    /// Must be paired with UnRegEvent in OnDestroy, or the dispatcher keeps calling into a
    /// destroyed tutorial.
    /// </summary>
    private void RegEvent()
    {
        EventDispatcher.RegEvent(TutorialEventType.Click_Reload.ToString(), OnClickReload);
        EventDispatcher.RegEvent(TutorialEventType.Click_Medcal.ToString(), OnClickMedcal);
        EventDispatcher.RegEvent(TutorialEventType.Player_Get_Hurt.ToString(), OnPlayerGetHurt);

    }

    private void UnRegEvent()
    {
        EventDispatcher.UnRegEvent(TutorialEventType.Click_Reload.ToString(), OnClickReload);
        EventDispatcher.UnRegEvent(TutorialEventType.Click_Medcal.ToString(), OnClickMedcal);
        EventDispatcher.UnRegEvent(TutorialEventType.Player_Get_Hurt.ToString(), OnPlayerGetHurt);
    }

    /// <summary>
    /// Hides most battle controls so the tutorial can reveal them one at a time, builds the
    /// widgets, subscribes to events and registers with TaskLevel so spawn and death callbacks
    /// arrive here.
    /// </summary>
    public override void Start(GameObject prefab, TutorialManager manager)
    {
        base.Start(prefab, manager);

        BattleControl battleUI = PVEUIManager.Instance.control;
        battleUI.gameObject.SetActive(true);
        battleUI.MoveLeft.gameObject.SetActive(false);
        battleUI.MoveRight.gameObject.SetActive(false);
        battleUI.Reload.gameObject.SetActive(false);
        battleUI.Pause.gameObject.SetActive(false);
        battleUI.TimePanel.SetActive(false);
        battleUI.HPPanel.SetActive(false);
        battleUI.TimePanel.SetActive(false);
        battleUI.SwitchWeaponPanel.SetActive(false);
        battleUI.NewWeaponSwitch.gameObject.SetActive(false);
        battleUI.positions[0].gameObject.SetActive(false);
        battleUI.positions[1].gameObject.SetActive(false);

        PVEUIManager.Instance.indicator.spProgress.gameObject.SetActive(false);
        PVEUIManager.Instance.indicator.spText.gameObject.SetActive(false);

        CreateWidget();
        RegEvent();

        PVEUIManager.Instance.crosshairMng.gameObject.SetActive(false);
        // The crosshair is hidden now and shown again 0.2 seconds later by ShowBattleUI.
        TimeoutFunction(0.2f, ShowBattleUI);

        TaskLevel.Instance.AddEventListener(this);
    }

    /// <summary>
    /// Each frame advances the current phase, then keeps the indicator over the current target.
    /// </summary>
    public override void Update()
    {
        base.Update();

        switch (_currentPhase)
        {
            case GunCombatUsagePhase.PHASE_START:
                {
                    // Ready sets the status to PROCESSING, so this runs only on the first frame.
                    if (_currentPhaseStatus == UsagePhaseStatus.NA)
                    {
                        Ready();
                    }
                }
                break;
            case GunCombatUsagePhase.FREE_SHOOT:
                {
                }
                break;
            case GunCombatUsagePhase.CROUCHDOWN_TIPS:
                {
                    // The crouch prompt waits until the player is standing, and the PROCESSING
                    // status set by CrouchDownTutorial keeps it from being shown twice.
                    if (_player.IsStanded())
                    {
                        if (_currentPhaseStatus == UsagePhaseStatus.NA)
                        {
                            CrouchDownTutorial();
                        }
                    }
                }
                break;
            
            case GunCombatUsagePhase.PHASE_END:
                {
                    // Uses scaled time, so with a 1.5 second threshold the dialog appears about
                    // 1.5 game seconds after the fifth kill.
                    _tutorialEndTime += Time.deltaTime;

                    if (_tutorialEndTime >= 1.5f)
                    {
                        _currentPhase = GunCombatUsagePhase.PHASE_SUCCESS;
                        EndTutorial();
                    }
                }
                break;
            case GunCombatUsagePhase.SWITCH_BUNKER:
                {
                    if (_isRightSwitchBunkerWait)
                    {
                        // Unscaled time lets the countdown run in real seconds whatever the time
                        // scale; for example, with 1.5 set by OnLockWarning and 0.5 seconds per
                        // frame, the prompt appears on the third frame.
                        _switchBunkerWaitTime -= Time.unscaledDeltaTime;
                        if (_switchBunkerWaitTime <= 0)
                        {
                            _isRightSwitchBunkerWait = false;
                            _player.StopFire();
                            _topTips.CloseTips();
                            PVEUIManager.Instance.control.MoveRight.gameObject.SetActive(true);
                            Button target = PVEUIManager.Instance.control.MoveRight;
                            vz.Show(target.transform);
                            Vector3 pos = PVECameraController.Instance.UICamera.WorldToScreenPoint(target.transform.position);
                            wa.Show(target.transform.position, 0);
                            // The tip is placed 80 pixels left of and 90 pixels above the
                            // MoveRight button's screen position, with a right-side pivot, so it
                            // sits beside the button.
                            _popTips.Show(PVECameraController.Instance.UICamera, Localization.Instance.GetText("guide014"), TutorialPopTip.Pivot.Right, new Vector3(pos.x - 80, pos.y + 90, pos.z), 400, 200);
                            PlayAudioClip("guide114", false);
                            // Pausing here leaves the game stopped until OnMoveRight resumes it.
                            GameRoot.Instance.PauseGame();
                        }
                        
                     }
                }
                break;
            case GunCombatUsagePhase.SWITCH_BUNKER2:
                {
                    if (_isLeftSwitchBunkerWait)
                    {
                        _switchBunkerWaitTime -= Time.unscaledDeltaTime;
                        if (_switchBunkerWaitTime <= 0)
                        {

                            _isLeftSwitchBunkerWait = false;
                            _player.StopFire();
                            _topTips.CloseTips();
                            PVEUIManager.Instance.control.MoveLeft.gameObject.SetActive(true);
                            Button target = PVEUIManager.Instance.control.MoveLeft;
                            vz.Show(target.transform);
                            Vector3 pos = PVECameraController.Instance.UICamera.WorldToScreenPoint(target.transform.position);
                            wa.Show(target.transform.position, 0);
                            _popTips.Show(PVECameraController.Instance.UICamera, Localization.Instance.GetText("guide015"), TutorialPopTip.Pivot.Left, new Vector3(pos.x + 80, pos.y + 90, pos.z), 400, 200);
                            PlayAudioClip("guide015", false);
                            GameRoot.Instance.PauseGame();
                        }
                    }
                }
                break;
            case GunCombatUsagePhase.FREE_SHOOT3:
                {
                }
                break;
        }

        // The indicator follows _targetObject only after Ready has run; OnUnitDead hides it and
        // this block shows it again when a live target exists.
        if (_currentPhase != GunCombatUsagePhase.PHASE_START)
        {
            if (_targetObject != null && _targetObject.activeSelf)
            {
                if (_indicator != null)
                {
                    if (!_indicator.activeSelf)
                        _indicator.SetActive(true);
                    // Projects a point 1.2 units above the target through the game camera to
                    // screen space, then back through the UI camera, so the indicator sits in UI
                    // space over the target's head.
                    var screenPos = PVECameraController.Instance.Core.WorldToScreenPoint(_targetObject.transform.position + new Vector3(0, 1.2f, 0));
                    screenPos = PVECameraController.Instance.UICamera.ScreenToWorldPoint(screenPos);
                    _indicator.transform.position = screenPos;
                }
            }
        }

    }

    /// <summary>
    /// The first spawn becomes the indicator target and shows the opening tip; later spawns keep
    /// their target unless OnUnitDead picks another.
    /// </summary>
    public override void OnUnitSpawn(EventArgs args)
    {
        SpawnEventArgs eventArgs = (args as SpawnEventArgs);
        if (_targetObject == null)
        {
            _targetObject = eventArgs.spawn;
            _topTips.ShowTips(Localization.Instance.GetText("guide012"), 320, 160);
            PlayAudioClip("guide012", false);
        }

        // Enemies spawned in FREE_SHOOT stay invincible until FreeFireTutorial1; if several spawn,
        // only the last one is kept in _grenadePawn0.
        if (_currentPhase == GunCombatUsagePhase.FREE_SHOOT)
        {
            var comp = eventArgs.spawn.GetComponent<Pawn>();
            comp.SetInvincible(true, 100);
            _grenadePawn0 = comp;
        }

        // In the bunker phases the first spawn goes to _grenadePawn1 and each later one to
        // _grenadePawn2, and these are made vulnerable by OnMoveRight and OnMoveLeft.
        if (_currentPhase == GunCombatUsagePhase.SWITCH_BUNKER || _currentPhase == GunCombatUsagePhase.SWITCH_BUNKER2)
        {
            var comp = eventArgs.spawn.GetComponent<Pawn>();
            comp.SetInvincible(true, 100);
            if (_grenadePawn1 == null)
            {
                _grenadePawn1 = comp;
            }
            else
            {
                _grenadePawn2 = comp;
            }
        }
    }

    /// <summary>
    /// Releases the event subscriptions and destroys the created widgets before base cleanup.
    /// </summary>
    public override void OnDestroy()
    {
        UnRegEvent();
        if (wa)
        {
            Object.Destroy(wa);
            wa = null;
        }
        if (_indicator)
        {
            Object.Destroy(_indicator);
            _indicator = null;
        }

        if (vz)
        {
            Object.Destroy(vz);
            vz = null;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Picks the first still-living pawn from Pawn.AlivedPawns as the new target, or leaves it null
    /// when none is alive, which stops the indicator update in Update.
    /// </summary>
    public override void OnUnitDead(EventArgs args)
    {
        _targetDeadCount++;

        _targetObject = null;
        for (var i = 0; i < Pawn.AlivedPawns.Count; i++)
        {
            if (Pawn.AlivedPawns[i].IsAlived)
            {
                _targetObject = Pawn.AlivedPawns[i].gameObject;
                break;
            }

        }

        _topTips.CloseTips();

        // Hidden on every death; Update shows it again on the next frame if a new target was
        // found.
        _indicator.gameObject.SetActive(false);

        // For example, if 1 kill was made earlier, the second kill in FREE_SHOOT2 brings the count
        // to 3 and starts the medkit step 0.6 seconds later.
        if (_currentPhase == GunCombatUsagePhase.FREE_SHOOT2)
        {
            if (_targetDeadCount >= 3)
            {
                TimeoutFunction(0.6f, MedcalkitTutorial);
            }
        }
        else if (_currentPhase == GunCombatUsagePhase.FREE_SHOOT3)
        {
            // The fifth death in total during FREE_SHOOT3 starts the 1.5 second countdown to the
            // end dialog.
            if (_targetDeadCount >= 5)
            {
                _currentPhase = GunCombatUsagePhase.PHASE_END;
            }
        }
    }

    /// <summary>
    /// Reload clicks move the tutorial on only during RELOAD_TIPS; at any other time they are
    /// ignored.
    /// </summary>
    private object[] OnClickReload(bool needCallBack, params object[] options)
    {
        if (_currentPhase == GunCombatUsagePhase.RELOAD_TIPS)
        {
            GameRoot.Instance.ResumeGame();
            vz.Hide();
            wa.Hide();
            _popTips.Hide();

            FreeFireTutorial1();

        }

        return null;
    }

    private object[] OnClickMedcal(bool needCallBack, params object[] options)
    {
        if (_currentPhase == GunCombatUsagePhase.Medcal_Usage)
        {
            GameRoot.Instance.ResumeGame();
            vz.Hide();
            wa.Hide();
            _popTips.Hide();
            SwitchBunkerTutorial();
        }

        return null;
    }

    /// <summary>
    /// The first hit during FREE_SHOOT ends player invincibility, applies an HP change of -100,
    /// shows the HP panel and moves to the crouch step with a fresh NA status, so Update shows the
    /// prompt.
    /// </summary>
    private object[] OnPlayerGetHurt(bool needCallBack, params object[] options)
    {
        if (_currentPhase == GunCombatUsagePhase.FREE_SHOOT)
        {
            _topTips.CloseTips();

            // Ready set 9999 of invincibility, and it is switched off here so the HP change can
            // take effect.
            _player.AcOwner.SetInvincible(false, 100);
            _player.AcOwner.HPChange(-100);
            PVEUIManager.Instance.control.HPPanel.SetActive(true);

            _currentPhase = GunCombatUsagePhase.CROUCHDOWN_TIPS;
            _currentPhaseStatus = UsagePhaseStatus.NA;
        }

        return null;
    }

    /// <summary>
    /// Starts the wait before the move prompt: 1.5 seconds in SWITCH_BUNKER and 2 seconds in
    /// SWITCH_BUNKER2.
    /// </summary>
    public override void OnLockWarning()
    {
        if (_currentPhase == GunCombatUsagePhase.SWITCH_BUNKER)
        {
            _isRightSwitchBunkerWait = true;
            _switchBunkerWaitTime = 1.5f;
        }
        else if (_currentPhase == GunCombatUsagePhase.SWITCH_BUNKER2)
        {
            _isLeftSwitchBunkerWait = true;
            _switchBunkerWaitTime = 2;
        }
    }

    // 往右移动
    public override void OnMoveRight()
    {
        // Moving right during SWITCH_BUNKER resumes play, removes the prompt, makes the first
        // bunker enemy vulnerable and moves on to SWITCH_BUNKER2, where a new lock warning starts
        // the left prompt.
        if (_currentPhase == GunCombatUsagePhase.SWITCH_BUNKER)
        {
            GameRoot.Instance.ResumeGame();
            _currentPhase = GunCombatUsagePhase.SWITCH_BUNKER2;
            wa.Hide();
            _topTips.CloseTips();
            _popTips.Hide();
            vz.Hide();
            // Assumes OnUnitSpawn stored at least one bunker-phase spawn before the player could
            // move.
            _grenadePawn1.SetInvincible(false, 100);
            PVEUIManager.Instance.control.MoveLeft.gameObject.SetActive(false);
        }
    }

    // 往左移动
    public override void OnMoveLeft()
    {
        // Moving left during SWITCH_BUNKER2 resumes play, makes the second stored enemy vulnerable
        // and starts the last free-fire phase.
        if (_currentPhase == GunCombatUsagePhase.SWITCH_BUNKER2)
        {
            GameRoot.Instance.ResumeGame();
            _currentPhase = GunCombatUsagePhase.FREE_SHOOT3;
            wa.Hide();
            _topTips.CloseTips();
            _popTips.Hide();
            vz.Hide();
            _grenadePawn2.SetInvincible(false, 100);
        }
    }
    
    /// <summary>
    /// The phase stays CROUCHDOWN_TIPS until ReloadTutorial runs 0.6 seconds later and sets
    /// RELOAD_TIPS.
    /// </summary>
    public override void OnCrouchDown()
    {
        if (_currentPhase == GunCombatUsagePhase.CROUCHDOWN_TIPS)
        {
            GameRoot.Instance.ResumeGame();
            wa.Hide();
            vz.Hide();
            _popTips.Hide();
            _player.StopFire();
            TimeoutFunction(0.6f, ReloadTutorial);
        }
    }

    private void ShowBattleUI()
    {
        PVEUIManager.Instance.crosshairMng.gameObject.SetActive(true);
    }

    #region create tutorial

    /// <summary>
    /// Creates each tutorial widget and hides it at once, so nothing shows until a phase calls Show
    /// on it.
    /// </summary>
    private void CreateWidget()
    {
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
        CreatePopTip(PVEUIManager.Instance.gameObject);
        if (_popTips)
        {
            _popTips.transform.localPosition = new Vector3(0f, -100f);
            _popTips.Hide();
        }
        CreateArrow(PVEUIManager.Instance.gameObject);
        if (wa)
        {
            wa.Hide();
        }

        CreateTutorialDialog(PVEUIManager.Instance.gameObject, true);
        if (vy)
        {
            vy.CloseDialog();
        }

        // The indicator prefab is loaded from Resources and parented under the UI root with
        // worldPositionStays false, so it takes on the UI's local space.
        _indicator = Object.Instantiate(Resources.Load("Prefabs/Tutorial/indicate")) as GameObject;
        _indicator.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);
        _indicator.SetActive(false);


    }

    /// <summary>
    /// Caches the local player's agent as an AIPlayer, gives it a reference back to this tutorial
    /// and makes it invincible before the first wave is spawned.
    /// </summary>
    private void Ready()
    {
        _currentPhaseStatus = UsagePhaseStatus.PROCESSING;
        _player = Ixvovik.ActorManager.Instance.LocalPlayer.AIAgent as AIPlayer;
        _player.tutorial = this;
        _player.AcOwner.SetInvincible(true, 9999);

        StartTutorial();
    }

    private void StartTutorial()
    {
        TaskLevel.Instance.NotifySpawnNextTutorialWave();

        _currentPhase = GunCombatUsagePhase.FREE_SHOOT;
    }

    /// <summary>
    /// Pauses the game, shows the reload button and weapon panel with fresh ammo, and places the
    /// tip 20 pixels left of and 50 pixels below the button; setting RELOAD_TIPS is what lets
    /// OnClickReload act.
    /// </summary>
    private void ReloadTutorial()
    {
        GameRoot.Instance.PauseGame();
        PVEUIManager.Instance.control.Reload.gameObject.SetActive(true);
        PVEUIManager.Instance.control.SwitchWeaponPanel.SetActive(true);
        PVEUIManager.Instance.RefreshAmmo();
        vz.Show(PVEUIManager.Instance.control.Reload.transform);
        wa.Show(PVEUIManager.Instance.control.Reload.transform.position, 180);
        Vector3 pos = PVECameraController.Instance.UICamera.WorldToScreenPoint(PVEUIManager.Instance.control.Reload.transform.position);
        _popTips.Show(PVECameraController.Instance.UICamera, Localization.Instance.GetText("guide013"), TutorialPopTip.Pivot.TopRight, new Vector3(pos.x - 20, pos.y - 50, pos.z), 400, 200);

        PlayAudioClip("guide013", false);

        _currentPhase = GunCombatUsagePhase.RELOAD_TIPS;
    }

    /// <summary>
    /// Only the crouch button is revealed and highlighted, with the tip 50 pixels right of and 70
    /// pixels above it; OnCrouchDown resumes the game.
    /// </summary>
    private void CrouchDownTutorial()
    {
        GameRoot.Instance.PauseGame();
        PVEUIManager.Instance.control.Crouch.gameObject.SetActive(true);
        Vector3 worldPos = PVEUIManager.Instance.control.Crouch.transform.position;
        Vector3 pos1 = PVECameraController.Instance.UICamera.WorldToScreenPoint(worldPos);
        _popTips.Show(PVECameraController.Instance.UICamera, Localization.Instance.GetText("guide009"), TutorialPopTip.Pivot.BottomRight, new Vector3(pos1.x + 50, pos1.y + 70, pos1.z), 400, 200);
        PlayAudioClip("guide009", false);
        vz.Show(PVEUIManager.Instance.control.Crouch.transform);
        wa.Show(worldPos, 0);
        _currentPhaseStatus = UsagePhaseStatus.PROCESSING;
    }

    /// <summary>
    /// Reveals the first item slot and points an arrow at the medkit; changing to Medcal_Usage is
    /// what lets OnClickMedcal act.
    /// </summary>
    public void MedcalkitTutorial()
    {
        PVEUIManager.Instance.control.positions[0].gameObject.SetActive(true);

        _topTips.ShowTips(Localization.Instance.GetText("guide073"), 320, 160);
        PlayAudioClip("guide073", false);
        ShowArrawOnGameObject(PVECameraController.Instance.UICamera, PVEUIManager.Instance.control.GetMedcalkitUIItem().gameObject, 0f);

        _currentPhase = GunCombatUsagePhase.Medcal_Usage;
    }

    /// <summary>
    /// The player is made invincible again before the bunker wave spawns, and OnUnitSpawn protects
    /// each enemy in that wave until the player moves.
    /// </summary>
    private void SwitchBunkerTutorial()
    {
        _player.AcOwner.SetInvincible(true, 9999);
        TaskLevel.Instance.NotifySpawnNextTutorialWave();
        _currentPhase = GunCombatUsagePhase.SWITCH_BUNKER;
    }

    /// <summary>
    /// Releases the first wave's held enemy, if one was stored, and spawns the next wave for
    /// FREE_SHOOT2.
    /// </summary>
    private void FreeFireTutorial1()
    {
        if (_grenadePawn0 != null)
        {
            _grenadePawn0.SetInvincible(false, 100);
        }

        TaskLevel.Instance.NotifySpawnNextTutorialWave();

        _currentPhase = GunCombatUsagePhase.FREE_SHOOT2;
    }

    /// <summary>
    /// Runs when the end dialog's continue button is pressed: it records the analytics step, clears
    /// listeners, tasks and events, sets the global tutorial phase to Switch_SubWeapon and opens
    /// the win page.
    /// </summary>
    private void OnDialogClickContinue()
    {
        TalkingDataUtils.Tutorial_01();

        TaskLevel.Instance.ClearEventListener();
		GlobalMiscData.TutorialPhase = TutorialPhase.Switch_SubWeapon;

        TaskManager.Instance.Clear();
        PVEGameEvents.ClearEvents();

        vy.CloseDialog();

        PVEUIManager.Instance.CreateWinPage();
    }

    /// <summary>
    /// Locks the camera and shows the final dialog, whose continue callback is
    /// OnDialogClickContinue.
    /// </summary>
    private void EndTutorial()
    {
        PVECameraController.Instance.LockCamera();
        _topTips.CloseTips();
        vy.Show(Localization.Instance.GetText("guide017"), OnDialogClickContinue, null);
        PlayAudioClip("guide017", false);
    }

    #endregion

}
