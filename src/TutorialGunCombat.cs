/*
 * Runs a scripted gun-combat tutorial as a phase machine kept in _currentPhase. Start hides most
 * battle controls, builds the tip, mask, arrow, dialog and target-indicator widgets, and
 * subscribes to reload clicks and TaskLevel events. The first Update calls Ready, which makes the
 * local player invincible and requests the first wave. From there, unit deaths, lock warnings and
 * button handlers move the phases forward: free shooting, a paused reload prompt, more shooting,
 * two paused bunker-switch prompts and a last shooting stretch. After five unit deaths and a 1.5
 * second delay, a closing dialog leads back to the UI scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

/// <summary>
/// 武器战斗
/// </summary>
public class TutorialGunCombat : TutorialPhaseBase
{
    enum GrenadeBotPhase
    {
        GREBOT_PHASE_NONE = 0,
        GREBOT_PHASE_MOVEING,
        GREBOT_PHASE_STANDBY,
        GREBOT_PHASE_THROW,
        GREBOT_PHASE_END,

    }

    /// <summary>
    /// Phases are reached in declaration order. Update, OnUnitDead, OnClickReload, OnLockWarning,
    /// OnMoveRight and OnMoveLeft each act only in certain phases and ignore calls in any other.
    /// </summary>
    enum GunCombatUsagePhase
    {
        PHASE_START = 0,
        FREE_SHOOT,
        RELOAD_TIPS,
        FREE_SHOOT2,
        SWITCH_BUNKER,
        SWITCH_BUNKER2,
        FREE_SHOOT3,
        PHASE_END,
    }

    /// <summary>
    /// This count is never reset, so the thresholds in OnUnitDead are cumulative. The 1st death
    /// ends FREE_SHOOT, the 3rd total ends FREE_SHOOT2, and the 5th total ends FREE_SHOOT3.
    /// </summary>
    private int _targetDeadCount = 0;                           //记录击杀目标数量

    /// <summary>
    /// Grows only while in PHASE_END, so it measures the time since the fifth death.
    /// </summary>
    private float _tutorialEndTime = 0;
    private bool _isTutorialEnded = false;
    private AIPlayer _player = null;

    GameObject _indicator;
    private UsagePhaseStatus _currentPhaseStatus = UsagePhaseStatus.IDLE;
    GunCombatUsagePhase _currentPhase = GunCombatUsagePhase.PHASE_START;

    /// <summary>
    /// Holds the first spawned unit, and after each death the first still-alive pawn or null.
    /// Update places _indicator above it.
    /// </summary>
    GameObject _targetObject = null;
    /// <summary>
    /// These are units spawned during the bunker phases, kept invincible until OnMoveRight releases
    /// the first and OnMoveLeft the second.
    /// </summary>
    private Pawn _grenadePawn1 = null;
    private Pawn _grenadePawn2 = null;

    /// <summary>
    /// OnLockWarning sets one of these flags. Update then counts _switchBunkerWaitTime down and
    /// shows the matching move prompt when it reaches zero.
    /// </summary>
    bool _isRightSwitchBunkerWait = false;
    bool _isLeftSwitchBunkerWait = false;
    float _switchBunkerWaitTime = 0f;

    private void RegEvent()
    {
        // UnRegEvent in OnDestroy removes this same handler, so the pair must stay matched.
        EventDispatcher.RegEvent(TutorialEventType.Click_Reload.ToString(), OnClickReload);
    }

    private void UnRegEvent()
    {
        EventDispatcher.UnRegEvent(TutorialEventType.Click_Reload.ToString(), OnClickReload);
    }

    public override void Start(GameObject prefab, TutorialManager manager)
    {
        base.Start(prefab, manager);

        BattleControl battleControl = PVEUIManager.Instance.control;
        // Hides all controls except the firing ones. Reload, MoveRight and MoveLeft are switched
        // back on only by the phase that teaches them.
        battleControl.gameObject.SetActive(true);
        battleControl.MoveLeft.gameObject.SetActive(false);
        battleControl.MoveRight.gameObject.SetActive(false);
        battleControl.Reload.gameObject.SetActive(false);
        battleControl.Pause.gameObject.SetActive(false);
        battleControl.TimePanel.SetActive(false);
        battleControl.HPPanel.SetActive(false);
        battleControl.TimePanel.SetActive(false);
        battleControl.SwitchWeaponPanel.SetActive(false);

        CreateWidget();
        RegEvent();

        PVEUIManager.Instance.crosshairMng.gameObject.SetActive(false);
        // The crosshair stays hidden until ShowBattleUI runs 0.2 seconds later.
        TimeoutFunction(0.2f, ShowBattleUI);

        // OnDialogClickContinue clears these listeners again before leaving the scene.
        TaskLevel.Instance.AddEventListener(this);
    }

    public override void Update()
    {
        base.Update();

        switch (_currentPhase)
        {
            case GunCombatUsagePhase.PHASE_START:
                // Ready sets the status to PROCESSING, so it runs on the first frame only.
                if (UsagePhaseStatus.IDLE == _currentPhaseStatus)
                {
                    Ready();
                }
                break;
            // Shooting phases need no per-frame work, because progress comes from OnUnitDead.
            case GunCombatUsagePhase.FREE_SHOOT:
                break;
            case GunCombatUsagePhase.PHASE_END:
                _tutorialEndTime += Time.deltaTime;
                // EndTutorial runs once after 1.5 seconds have passed.
                if (!_isTutorialEnded && _tutorialEndTime >= 1.5f)
                {
                    _isTutorialEnded = true;
                    EndTutorial();
                }
                break;
            case GunCombatUsagePhase.SWITCH_BUNKER:
                if (_isRightSwitchBunkerWait)
                {
                    // Uses unscaled time, so the countdown does not depend on Time.timeScale. With
                    // 1.5 set by OnLockWarning, the prompt appears about 1.5 seconds after the
                    // warning.
                    _switchBunkerWaitTime -= Time.unscaledDeltaTime;
                    if (_switchBunkerWaitTime <= 0f)
                    {
                        _isRightSwitchBunkerWait = false;

                        // Stops firing before the game pauses, so the player is not left shooting
                        // behind the prompt.
                        _player.StopFire();

                        _topTips.CloseTips();
                        PVEUIManager.Instance.control.MoveRight.gameObject.SetActive(true);
                        Button btn = PVEUIManager.Instance.control.MoveRight;
                        _arrow.Show(btn.transform);
                        // p is in UI-camera screen pixels. The pop tip is placed 80 px left of and
                        // 90 px above the button.
                        Vector3 p = PVECameraController.Instance.UICamera.WorldToScreenPoint(btn.transform.position);
                        _maskPanel.Show(btn.transform.position, 0f);

                        _popTips.Show(PVECameraController.Instance.UICamera, Localization.Instance.GetText("guide014"), TutorialPopTip.Pivot.Right,
                            new Vector3(p.x - 80f, p.y + 90f, p.z));

                        PlayAudioClip("guide114");

                        // The game stays paused until OnMoveRight resumes it.
                        GameRoot.Instance.PauseGame();
                    }
                }
                break;
            case GunCombatUsagePhase.SWITCH_BUNKER2:
                if (_isLeftSwitchBunkerWait)
                {
                    _switchBunkerWaitTime -= Time.unscaledDeltaTime;
                    if (_switchBunkerWaitTime <= 0f)
                    {
                        _isLeftSwitchBunkerWait = false;

                        _player.StopFire();

                        _topTips.CloseTips();
                        // Activates MoveLeft, which the arrow, mask and tip below all point at.
                        PVEUIManager.Instance.control.MoveLeft.gameObject.SetActive(true);
                        Button btn = PVEUIManager.Instance.control.MoveLeft;
                        _arrow.Show(btn.transform);
                        Vector3 p = PVECameraController.Instance.UICamera.WorldToScreenPoint(btn.transform.position);
                        _maskPanel.Show(btn.transform.position, 0f);

                        // This is the mirror of the right-side prompt: the offset is 80 px to the
                        // right, with a Left pivot.
                        _popTips.Show(PVECameraController.Instance.UICamera, Localization.Instance.GetText("guide015"), TutorialPopTip.Pivot.Left,
                            new Vector3(p.x + 80f, p.y + 90f, p.z));

                        PlayAudioClip("guide015");

                        // The game stays paused until OnMoveLeft resumes it.
                        GameRoot.Instance.PauseGame();
                    }
                }
                break;
            case GunCombatUsagePhase.FREE_SHOOT3:
                break;
        }

        // The indicator follows the target in every phase after PHASE_START, but only while the
        // target object is active.
        if (_currentPhase != GunCombatUsagePhase.PHASE_START
            && _targetObject != null && _targetObject.activeSelf)
        {
            if (_indicator != null)
            {
                if (!_indicator.activeSelf)
                {
                    _indicator.SetActive(true);
                }
                // Projects a point 1.2 units above the target through the core camera to screen
                // space. The UI camera then maps it back to world space, so the UI-parented
                // indicator overlays the target.
                Vector3 screenPos = PVECameraController.Instance.Core.WorldToScreenPoint(_targetObject.transform.position + new Vector3(0, 1.2f, 0));
                screenPos = PVECameraController.Instance.UICamera.ScreenToWorldPoint(screenPos);
                _indicator.transform.position = screenPos;
            }
        }
    }

    public override void OnUnitSpawn(EventArgs args)
    {
        SpawnEventArgs spawnArgs = args as SpawnEventArgs;

        // Only the very first spawn sets the target this way and shows the guide012 tip. Later
        // targets come from OnUnitDead.
        if (_targetObject == null)
        {
            _targetObject = spawnArgs.spawn;

            _topTips.ShowTips(Localization.Instance.GetText("guide012"), 320f, 160f);

            PlayAudioClip("guide012");
        }

        // Units spawned in the bunker phases are made invincible. The first one goes into
        // _grenadePawn1 and every later one overwrites _grenadePawn2; with three spawns, for
        // example, the third replaces the second.
        if (_currentPhase == GunCombatUsagePhase.SWITCH_BUNKER || _currentPhase == GunCombatUsagePhase.SWITCH_BUNKER2)
        {
            Pawn pwn = spawnArgs.spawn.GetComponent<Pawn>();
            pwn.SetInvincible(true, 100f);
            if (_grenadePawn1 == null)
            {
                _grenadePawn1 = pwn;
            }
            else
            {
                _grenadePawn2 = pwn;
            }
        }
    }
    /// <summary>
    /// Unregisters the reload click and destroys the mask, indicator and arrow created in
    /// CreateWidget before the base cleanup runs.
    /// </summary>
    public override void OnDestroy()
    {
        UnRegEvent();

        if (_maskPanel)
        {
            GameObject.Destroy(_maskPanel);
            _maskPanel = null;
        }

        if (_indicator)
        {
            GameObject.Destroy(_indicator);
            _indicator = null;
        }

        if (_arrow)
        {
            GameObject.Destroy(_arrow);
            _arrow = null;
        }

        base.OnDestroy();
    }

    public override void OnUnitDead(EventArgs args)
    {
        _targetDeadCount++;
        _targetObject = null;

        // Picks the first pawn in AlivedPawns whose IsAlived is true. If none is found, the target
        // stays null and the indicator stays hidden.
        for (int i = 0; i < Pawn.AlivedPawns.Count; i++)
        {
            if (Pawn.AlivedPawns[i].IsAlived)
            {
                _targetObject = Pawn.AlivedPawns[i].gameObject;
                break;
            }
        }
        _topTips.CloseTips();
        // Hidden after each death. Update shows it again next frame if a new active target was
        // found.
        _indicator.gameObject.SetActive(false);

        // The first death stops the player's fire and opens the reload prompt after 0.6 seconds.
        // The phase stays FREE_SHOOT until ReloadTutorial runs.
        if (_currentPhase == GunCombatUsagePhase.FREE_SHOOT)
        {
            _player.StopFire();
            TimeoutFunction(0.6f, ReloadTutorial);
        }
        else if (_currentPhase == GunCombatUsagePhase.FREE_SHOOT2)
        {
            // Example: one death in FREE_SHOOT plus two here gives 3, which starts the bunker
            // phase and its wave.
            if (_targetDeadCount >= 3)
            {
                SwitchBunkerTutorial();
            }
        }
        else if (_currentPhase == GunCombatUsagePhase.FREE_SHOOT3)
        {
            if (_targetDeadCount >= 5)
            {
                _currentPhase = GunCombatUsagePhase.PHASE_END;
            }
        }
    }

    /// <summary>
    /// Reacts only while the reload prompt is shown. It resumes the paused game, clears the prompt
    /// widgets and starts the next wave. It always returns null.
    /// </summary>
    private object[] OnClickReload(bool needCallBack, params object[] options)
    {
        if (_currentPhase == GunCombatUsagePhase.RELOAD_TIPS)
        {
            GameRoot.Instance.ResumeGame();
            _arrow.Hide();
            _maskPanel.Hide();
            _popTips.Hide();

            FreeFireTutorial1();
        }
        return null;
    }

    /// <summary>
    /// Each warning restarts the countdown: 1.5 seconds before the right-move prompt, 2.0 seconds
    /// before the left-move prompt.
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
            _switchBunkerWaitTime = 2.0f;
        }
    }

    /// <summary>
    /// This resumes the game paused by the right-move prompt and advances to SWITCH_BUNKER2. It
    /// requires _grenadePawn1 to be set, meaning a unit spawned during SWITCH_BUNKER.
    /// </summary>
    public override void OnMoveRight()
    {
        if (_currentPhase == GunCombatUsagePhase.SWITCH_BUNKER)
        {
            GameRoot.Instance.ResumeGame();
            _currentPhase = GunCombatUsagePhase.SWITCH_BUNKER2;
            _maskPanel.Hide();
            _topTips.CloseTips();
            _popTips.Hide();
            _arrow.Hide();
            _grenadePawn1.SetInvincible(false);
            PVEUIManager.Instance.control.MoveLeft.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This resumes the game paused by the left-move prompt and enters FREE_SHOOT3. It requires
    /// _grenadePawn2, which is set only once a second unit has spawned in the bunker phases.
    /// </summary>
    public override void OnMoveLeft()
    {
        if (_currentPhase == GunCombatUsagePhase.SWITCH_BUNKER2)
        {
            GameRoot.Instance.ResumeGame();
            _currentPhase = GunCombatUsagePhase.FREE_SHOOT3;
            _maskPanel.Hide();
            _topTips.CloseTips();
            _popTips.Hide();
            _arrow.Hide();
            _grenadePawn2.SetInvincible(false);
        }
    }

    private void ShowBattleUI()
    {
        PVEUIManager.Instance.crosshairMng.gameObject.SetActive(true);
    }

    /// <summary>
    /// Creates every tutorial widget under the PVE UI root and leaves each one hidden until a phase
    /// shows it.
    /// </summary>
    private void CreateWidget()
    {
        CreateTopTips();
        if (_topTips)
        {
            _topTips.gameObject.SetActive(false);
        }

        CreateMaskPanel(PVEUIManager.Instance.gameObject);
        if (_arrow)
        {
            _arrow.Hide();
        }

        CreatePopTip(PVEUIManager.Instance.gameObject);
        if (_popTips)
        {
            _popTips.transform.localPosition = new Vector3(0f, -100f, 0f);
            _popTips.Hide();
        }

        CreateArrow(PVEUIManager.Instance.gameObject);
        if (_maskPanel)
        {
            _maskPanel.Hide();
        }

        CreateTutorialDialog(PVEUIManager.Instance.gameObject, true);
        if (_dialog)
        {
            _dialog.CloseDialog();
        }

        // The indicator prefab is loaded from Resources and parented without keeping its world
        // position, so it takes the UI root's space.
        _indicator = GameObject.Instantiate(Resources.Load("Prefabs/Tutorial/indicate")) as GameObject;
        _indicator.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);
        _indicator.SetActive(false);
    }

    private void Ready()
    {
        _currentPhaseStatus = UsagePhaseStatus.PROCESSING;
        // Gives the AI agent a back reference to this tutorial and keeps the player invincible for
        // the whole tutorial.
        _player = Ixvovik.ActorManager.Instance.LocalPlayer.AIAgent as AIPlayer;
        _player.tutorial = this;
        _player.AcOwner.SetInvincible(true, 9999f);

        StartTutorial();
    }

    private void StartTutorial()
    {
        // Asks TaskLevel for the first wave. OnUnitSpawn then sets the target and shows the first
        // tip.
        TaskLevel.Instance.NotifySpawnNextTutorialWave();
        _currentPhase = GunCombatUsagePhase.FREE_SHOOT;
    }

    private void ReloadTutorial()
    {
        // Pauses until OnClickReload. Ammo is refreshed when the Reload button first appears.
        GameRoot.Instance.PauseGame();

        PVEUIManager.Instance.control.Reload.gameObject.SetActive(true);
        PVEUIManager.Instance.RefreshAmmo();

        _arrow.Show(PVEUIManager.Instance.control.Reload.transform);
        _maskPanel.Show(PVEUIManager.Instance.control.Reload.transform.position, 0f);

        // The pop tip sits 50 px right of and 70 px above the Reload button's screen position.
        Vector3 p = PVECameraController.Instance.UICamera.WorldToScreenPoint(PVEUIManager.Instance.control.Reload.transform.position);

        _popTips.Show(PVECameraController.Instance.UICamera, Localization.Instance.GetText("guide013"), TutorialPopTip.Pivot.BottomRight,
            new Vector3(p.x + 50f, p.y + 70, p.z));

        PlayAudioClip("guide013");
        // The phase is set last, so OnClickReload only acts once the prompt is fully shown.
        _currentPhase = GunCombatUsagePhase.RELOAD_TIPS;
    }

    private void SwitchBunkerTutorial()
    {
        TaskLevel.Instance.NotifySpawnNextTutorialWave();
        _currentPhase = GunCombatUsagePhase.SWITCH_BUNKER;
    }

    private void FreeFireTutorial1()
    {
        TaskLevel.Instance.NotifySpawnNextTutorialWave();
        _currentPhase = GunCombatUsagePhase.FREE_SHOOT2;
    }

    /// <summary>
    /// Runs when the closing dialog is continued. It clears the level and task state, sets the next
    /// tutorial phase and loads the UI scene.
    /// </summary>
    private void OnDialogClickContinue()
    {
        TalkingDataUtils.Tutorial_01();

        TaskLevel.Instance.ClearEventListener();
        GlobalMiscData.TutorialPhase = TutorialPhase.UI_Diamond_Usage;
        TaskManager.Instance.Clear();
        PVEGameEvents.ClearEvents();

        PageManager.Instance.GoScene("UIScene", new object[0]);
    }

    private void EndTutorial()
    {
        // Locks the camera before showing the final dialog, whose continue button calls
        // OnDialogClickContinue.
        PVECameraController.Instance.LockCamera();
        _topTips.CloseTips();
        _dialog.Show(Localization.Instance.GetText("guide017"), OnDialogClickContinue);

        PlayAudioClip("guide017");
    }
}
