/*
 * Runs a scripted battle tutorial as a step machine keyed on _currentPhase. Update drives the
 * time-based steps, and each "SwitchSubWeapon" dispatcher event advances the event-based steps
 * through SwitchWeaponBackcall. Start prepares the battle UI and registers listeners. Ready, run
 * once from Update, builds the shared helper widgets from the base class (top tips, help dialog,
 * pop tip, arrow, dialogs) and hides them. Later steps reveal one control at a time, point the
 * arrow and pop tips at it and play a voice clip, until PHASE_END waits two seconds and
 * EndTutorial marks completion. A "BossBaluDeadEvent" leads, two seconds later, to the closing
 * dialog.
 */
using UnityEngine;
using Ixvovik;

public class TutorialSubWeapon : TutorialPhaseBase
{

    private GameObject _uiRoot;

    private GameObject _indicator;

    private GameObject _lockTarget;

    private bool _end = false;

    /// <summary>
    /// Current tutorial step. Every method that finishes a step writes the next one here, and both
    /// Update and SwitchWeaponBackcall branch on it.
    /// </summary>
    private SubWeaponUsagePhase _currentPhase;

    private TutorialCrosshairTips _crosshairTips;

    /// <summary>
    /// Set to true once FireUsage has shown the fire-button step.
    /// </summary>
    private bool _onFireTutorial;

    /// <summary>
    /// Counts every "SwitchSubWeapon" event since Start, whatever the step. FREE_FIRESTEP2 compares
    /// it against the absolute totals 3 and 4.
    /// </summary>
    private int _targetDeadCount;

    /// <summary>
    /// Pawn that Update keeps the indicator above while it is alive.
    /// </summary>
    private GameObject _targetObject;

    private float _autoMoveTime;

    /// <summary>
    /// Seconds accumulated while in PHASE_END. EndTutorial fires once this passes 2.
    /// </summary>
    private float _tutorialEndTime;

    /// <summary>
    /// Stops EndTutorial from running again while PHASE_END keeps being updated.
    /// </summary>
    private bool _completed;

    /// <summary>
    /// NONE until Ready runs. Ready leaves it at DONE, and that is what stops Update from calling
    /// Ready a second time.
    /// </summary>
    private SubWeaponUsagePhaseStatus _currentPhaseStates = SubWeaponUsagePhaseStatus.NONE;

    /// <summary>
    /// Returns early without a battle UI, leaving no listeners registered and no indicator created;
    /// Update still runs but calls Ready only once PVEUIManager.Instance exists.
    /// </summary>
    public override void Start(GameObject prefab, TutorialManager manager)
    {
        base.Start(prefab, manager);

        if (PVEUIManager.Instance == null)
        {
            return;
        }

        BattleControl _battleControl = PVEUIManager.Instance.control;

        // The movement buttons are hidden here, and nothing in this class turns them back on.
        _battleControl.MoveLeft.gameObject.SetActive(false);

        _battleControl.MoveRight.gameObject.SetActive(false);

        // The indicator is created hidden under the battle UI root, keeping its local coordinates
        // (worldPositionStays false). Update shows and places it once a live target exists.
        _indicator = GameObject.Instantiate(Resources.Load("Prefabs/Tutorial/indicate")) as GameObject;

        _indicator.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);

        _indicator.SetActive(false);

        _currentPhase = SubWeaponUsagePhase.PHASE_START;

        Ixvovik.ActorManager.Instance.LocalPlayer.HPChangePercent(0.70f);

        // Both registrations made here are undone in OnDestroy, through ClearEventListener and
        // UnRegEvent.
        TaskLevel.Instance.AddEventListener(this);

        RegEvent();
    }

    /// <summary>
    /// UnRegEvent removes exactly these name and handler pairs, so the two methods must be kept in
    /// step.
    /// </summary>
    private void RegEvent()
    {
        EventDispatcher.RegEvent("SwitchSubWeapon", SwitchWeaponBackcall);
        EventDispatcher.RegEvent("BossBaluDeadEvent", OnBaluStandDead);
    }

    private void UnRegEvent()
    {
        EventDispatcher.UnRegEvent("SwitchSubWeapon", SwitchWeaponBackcall);
        EventDispatcher.UnRegEvent("BossBaluDeadEvent", OnBaluStandDead);
    }

    public override void Update()
    {
        base.Update();

        // Only these three steps are time-driven. Every other step waits for a dispatcher event or
        // for FireUnlock.
        switch (_currentPhase)
        {
            case SubWeaponUsagePhase.PHASE_START:
                if (_currentPhaseStates == SubWeaponUsagePhaseStatus.NONE && PVEUIManager.Instance != null)
                {
                    Ready();
                }

                break;

            case SubWeaponUsagePhase.MOVE_CROSSHAIR:
                // SwitchSubWeapon sets the step to GUN_FIRE, so this branch runs on a single
                // frame.
                SwitchSubWeapon();

                break;

            case SubWeaponUsagePhase.PHASE_END:

                // Time only builds up while in PHASE_END. At 60 fps, for example, about 121 frames
                // pass before the total exceeds 2.0 s.
                _tutorialEndTime += Time.deltaTime;

                if (!_completed && _tutorialEndTime > 2.0f)
                {
                    EndTutorial();
                }

                break;
        }

        // Holds the indicator 1.8 units above the target. The world point goes through the
        // gameplay camera (Core) to screen space, then back through the UI camera into UI world
        // space.
        if (_currentPhase != SubWeaponUsagePhase.PHASE_START &&
            _targetObject != null &&
            _targetObject.GetComponent<Pawn>().IsAlived &&
            _indicator != null)
        {
            if (_indicator.activeSelf == false)
            {
                _indicator.SetActive(true);
            }

            Vector3 point = PVECameraController.Instance.Core.WorldToScreenPoint(_targetObject.transform.position + new Vector3(0, 1.8f, 0));
            point = PVECameraController.Instance.UICamera.ScreenToWorldPoint(point);

            _indicator.transform.position = point;
        }
    }

    /// <summary>
    /// Builds each helper widget through the base-class factories and hides it at once, so later
    /// steps only have to show and position it.
    /// </summary>
    void Ready()
    {
        (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayer).tutorial = this;

        CreateTopTips();

        if (_topTips)
            _topTips.gameObject.SetActive(false);

        CreateMaskPanel(PVEUIManager.Instance.gameObject);

        if (_helpdialog)
            _helpdialog.Hide();

        CreateTutorialTalkDialog(PVEUIManager.Instance.gameObject, true);

        if (_Tdialog)
            _Tdialog.CloseDialog();

        CreatePopTip(PVEUIManager.Instance.gameObject);

        if (_popTips)
        {
            _popTips.gameObject.transform.localPosition = new Vector3(0, -100, 0);
            _popTips.Hide();
        }

        GameObject arrow_clone = CreateArrow(PVEUIManager.Instance.gameObject);

        _arrow = arrow_clone.GetComponent<TutorialUIArrow>();

        if (_arrow)
            _arrow.Hide();

        CreateTutorialDialog(PVEUIManager.Instance.gameObject, true);

        if (_dialog)
            _dialog.CloseDialog();

        // PROCESSING is set and then tested on the next line, so the block always runs and the
        // status ends at DONE.
        _currentPhaseStates = SubWeaponUsagePhaseStatus.PROCESSING;

        if (_currentPhaseStates == SubWeaponUsagePhaseStatus.PROCESSING)
        {
            // Fallback: if no event has moved the tutorial out of PHASE_START within 25 seconds,
            // the medical step is shown anyway. If an event already moved it on, the callback does
            // nothing.
            TimeoutFunction(25f, () =>
            {
                if (_currentPhase == SubWeaponUsagePhase.PHASE_START)
                    MedcalUsage();
            });

            _currentPhaseStates = SubWeaponUsagePhaseStatus.DONE;
        }
    }

    /// <summary>
    /// Called from SwitchWeaponBackcall during WEAPON_USAGE. If the owner's sp is below 10000 it
    /// does nothing, so the step stays WEAPON_USAGE and the next event tries again.
    /// </summary>
    void SubShowAssistantTips()
    {
        AIPlayerBase aiPlayer = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
        Debug.Log("_currentPhase:" + _currentPhase);
        if (aiPlayer.AcOwner.ConfigData.sp >= 10000)
        {
            if (_currentPhase == SubWeaponUsagePhase.WEAPON_USAGE)
            {
                _helpdialog.RestoreWidget();
                _helpdialog.Show(PVEUIManager.Instance.indicator.spProgress.gameObject.transform);
                // The pop tip hangs from its top-left corner, 35 pixels left of the sp progress
                // bar's screen centre.
                Vector3 screenPos = GetTransformScreenCenter(Camera.main,
                    PVEUIManager.Instance.indicator.spProgress.gameObject.transform,
                    PVEUIManager.Instance.indicator.spProgress.gameObject.GetComponent<RectTransform>());

                _popTips.Show(Camera.main,
                    Ixvovik.Localization.Instance.GetText("guide109"),
                    TutorialPopTip.Pivot.TopLeft,
                    new Vector3(screenPos.x - 35, screenPos.y, screenPos.z), 320, 150);

                // After 2 seconds, OnDialogClickContinue sets MOVE_CROSSHAIR, and Update then runs
                // SwitchSubWeapon.
                TimeoutFunction(2.0f, OnDialogClickContinue);
            }
            else
            {
                BattleControl _battleControl = PVEUIManager.Instance.control;
                _battleControl.gameObject.SetActive(false);
                _Tdialog.show(Ixvovik.Localization.Instance.GetText("guide011"), OnDialogClickContinue, null);
                PlayAudioClip("guide011");
            }
        }
    }

    /// <summary>
    /// Also used as the confirm callback of the talk dialog; it hands control back to Update by way
    /// of MOVE_CROSSHAIR.
    /// </summary>
    void OnDialogClickContinue()
    {
        _Tdialog.Hide();
        _Tdialog.CloseDialog();
        _currentPhase = SubWeaponUsagePhase.MOVE_CROSSHAIR;
    }

    /// <summary>
    /// Hides the crosshair tip, shows the guide007 top tip and the touch indicator, and asks for
    /// the next tutorial wave.
    /// </summary>
    void OnNewTutorialClickContinue()
    {
        _crosshairTips.Hide();
        StartTutorial();
        SpawnTargetPawn();
    }

    void StartTutorial()
    {
        string str = Ixvovik.Localization.Instance.GetText("guide007");
        _topTips.ShowTips(str, 320, 160);

        PlayAudioClip("guide007");

        PVEUIManager.Instance.control.TouchIndicator.SetActive(true);
    }

    void SpawnTargetPawn()
    {
        // Each call asks TaskLevel for the next tutorial wave; the free-fire steps rely on this to
        // bring in new targets.
        TaskLevel.Instance.NotifySpawnNextTutorialWave();
    }

    /// <summary>
    /// Introduces the NewWeaponSwitch button. The camera lock taken here is released in FireUsage,
    /// and the GUN_FIRE step makes the next event run FireUsage.
    /// </summary>
    void SwitchSubWeapon()
    {
        // Lock camera
        PVECameraController.Instance.LockCamera();

        _topTips.CloseTips();

        PVEUIManager.Instance.control.NewWeaponSwitch.gameObject.SetActive(true);

        // The arrow uses the button's world position. The pop tip is anchored on its right edge at
        // an offset of (-25, +10) from the button's screen centre.
        Vector3 pos = PVEUIManager.Instance.control.NewWeaponSwitch.transform.position;
        Vector3 point = PVECameraController.Instance.UICamera.WorldToScreenPoint(pos);

        _helpdialog.RestoreWidget();
        _helpdialog.Show(PVEUIManager.Instance.control.NewWeaponSwitch.gameObject.transform);

        Vector3 screenPos = GetTransformScreenCenter(Camera.main,
            PVEUIManager.Instance.control.NewWeaponSwitch.gameObject.transform,
            PVEUIManager.Instance.control.NewWeaponSwitch.gameObject.GetComponent<RectTransform>());

        _popTips.Show(Camera.main,
            Ixvovik.Localization.Instance.GetText("guide110"),
            TutorialPopTip.Pivot.Right,
            new Vector3(screenPos.x - 25, screenPos.y + 10, screenPos.z), 320, 150);

        _arrow.Show(pos, 0);

        PlayAudioClip("guide008");

        _currentPhase = SubWeaponUsagePhase.GUN_FIRE;
    }

    /// <summary>
    /// Reached after FireUnlock sets ADD_EP. It reveals positions[1] only if that is still hidden,
    /// and either way moves to PHASE_END, so Update ends the tutorial about two seconds later.
    /// </summary>
    void AddEP()
    {
        if (PVEUIManager.Instance.control.positions[1].gameObject.activeSelf == false)
        {
            PVEUIManager.Instance.control.positions[1].gameObject.SetActive(true);
            Vector3 pos = PVEUIManager.Instance.control.positions[1].gameObject.transform.position;
            Vector3 point = PVECameraController.Instance.UICamera.WorldToScreenPoint(pos);

            _Tdialog.Show(Ixvovik.Localization.Instance.GetText("guide004"), PVEUIManager.Instance.indicator.spProgress.gameObject.transform);

            Vector3 screenPos = GetTransformScreenCenter(Camera.main,
                PVEUIManager.Instance.control.positions[1].gameObject.transform,
                PVEUIManager.Instance.control.positions[1].gameObject.GetComponent<RectTransform>());
            _popTips.Show(Camera.main,
                Ixvovik.Localization.Instance.GetText("guide112"),
                TutorialPopTip.Pivot.BottomLeft,
                new Vector3(screenPos.x - 35, screenPos.y - 20, screenPos.z), 320, 150);

            _arrow.Show(pos, 0);

            PlayAudioClip("guide008");

            // OnSubSwitch clears the arrow, talk dialog and pop tip two seconds after they appear.
            TimeoutFunction(2.0f, OnSubSwitch);
        }
        else
        {
            Ixvovik.Log.D(Ixvovik.Log.Color.red, "==========Null POWER========");
        }

        _currentPhase = SubWeaponUsagePhase.PHASE_END;
    }

    /// <summary>
    /// Swaps the weapon-switch button for the Fire button and points the help UI at it. In
    /// FREE_FIRESTEP, FireUnlock can accept the next fire and move on to ADD_EP.
    /// </summary>
    void FireUsage()
    {
        PVEUIManager.Instance.control.NewWeaponSwitch.gameObject.SetActive(false);

        _topTips.CloseTips();

        // UnLock camera
        if (PVECameraController.Instance.IsLock)
        {
            PVECameraController.Instance.UnLockCamera();
        }

        PVEUIManager.Instance.control.Fire.gameObject.SetActive(true);

        Vector3 pos = PVEUIManager.Instance.control.Fire.gameObject.transform.position;
        Vector3 point = PVECameraController.Instance.UICamera.WorldToScreenPoint(pos);


        _helpdialog.RestoreWidget();
        _helpdialog.Show(PVEUIManager.Instance.control.Fire.gameObject.transform);

        Vector3 screenPos = GetTransformScreenCenter(Camera.main,
            PVEUIManager.Instance.control.Fire.gameObject.transform,
            PVEUIManager.Instance.control.Fire.gameObject.GetComponent<RectTransform>());

        _popTips.Show(Camera.main,
            Ixvovik.Localization.Instance.GetText("guide111"),
            TutorialPopTip.Pivot.Right,
            new Vector3(screenPos.x - 15, screenPos.y + 35, screenPos.z), 320, 150);

        _arrow.Show(pos, 0);

        PlayAudioClip("guide008");

        _onFireTutorial = true;

        _currentPhase = SubWeaponUsagePhase.FREE_FIRESTEP;
    }

    /// <summary>
    /// Handler for "SwitchSubWeapon". The usual path is PHASE_START, then medical tips, then
    /// WEAPON_USAGE (sp check), then MOVE_CROSSHAIR via Update, then GUN_FIRE, then FireUsage, then
    /// FREE_FIRESTEP. Steps that are not listed only raise the counter.
    /// </summary>
    object[] SwitchWeaponBackcall(bool needCallback, object[] options)
    {
        _targetDeadCount += 1;

        // _indicator is always set while this handler is registered, because Start creates it
        // before calling RegEvent.
        _indicator.gameObject.SetActive(false);

        switch (_currentPhase)
        {
            case SubWeaponUsagePhase.PHASE_START:
                MedcalUsage();
                break;

            case SubWeaponUsagePhase.Medcal_Use_End:
                MedcalUseEnd();
                break;

            case SubWeaponUsagePhase.WEAPON_USAGE:
                {
                    SubShowAssistantTips();
                }
                break;

            case SubWeaponUsagePhase.Medcal_Use:
                // Medcal_Use and GUN_FIRE postpone their handler by 0.01 s through TimeoutFunction
                // instead of running it inside the event dispatch.
                TimeoutFunction(0.01f, MedcalUsage);
                break;

            case SubWeaponUsagePhase.GUN_FIRE:
                TimeoutFunction(0.01f, FireUsage);
                break;

            case SubWeaponUsagePhase.ADD_EP:
                AddEP();
                break;

            // From FREE_FIRESTEP, an event spawns a wave and moves to FREE_FIRESTEP2, while
            // FireUnlock moves to ADD_EP. Whichever happens first decides the branch.
            case SubWeaponUsagePhase.FREE_FIRESTEP:
                FreeFireTutorial_2();
                break;

            case SubWeaponUsagePhase.FREE_FIRESTEP2:
                // The count covers every event since Start. If this event brings it to 3, another
                // wave spawns; the next event brings it to 4 and sets PHASE_END. Any other total
                // changes nothing.
                if (_targetDeadCount == 3)
                {
                    SpawnTargetPawn();
                }
                else if (_targetDeadCount == 4)
                {
                    _currentPhase = SubWeaponUsagePhase.PHASE_END;
                }
                break;
        }

        // Returns null in every case, and needCallback and options are never read.
        return null;
    }

    /// <summary>
    /// Turns on both network flags and, two seconds later, shows the closing dialog whatever the
    /// current step is.
    /// </summary>
    object[] OnBaluStandDead(bool needCallback, object[] options)
    {
        GlobalMiscData.NeedNetWork = true;
        GameRoot.HasNetWork = true;
        TimeoutFunction(2f, ShowEndGuide);
        return null;
    }

    /// <summary>
    /// Points the arrow and help dialog at positions[0], while the guide108 tip is anchored to the
    /// HP panel's screen centre. The step becomes Medcal_Use_End, so the next event runs
    /// MedcalUseEnd.
    /// </summary>
    void MedcalUsage()
    {
        _helpdialog.Show(PVEUIManager.Instance.control.positions[0].gameObject.transform);

        Vector3 screenPos = GetTransformScreenCenter(Camera.main,
            PVEUIManager.Instance.control.HPPanel.gameObject.transform,
            PVEUIManager.Instance.control.HPPanel.gameObject.GetComponent<RectTransform>());

        _popTips.Show(Camera.main,
            Ixvovik.Localization.Instance.GetText("guide108"),
            TutorialPopTip.Pivot.TopLeft,
            new Vector3(screenPos.x - 35, screenPos.y + 10, screenPos.z), 320, 150);

        PlayAudioClip("guide073");

        ShowArrawOnGameObject(PVECameraController.Instance.UICamera, PVEUIManager.Instance.control.positions[0].gameObject);

        _currentPhase = SubWeaponUsagePhase.Medcal_Use_End;
    }

    /// <summary>
    /// Also closes the talk dialog, and anchors the guide021 tip to positions[0] itself. It leads
    /// to the same Medcal_Use_End step.
    /// </summary>
    void ShowMedcalUasge()
    {
        _Tdialog.Hide();
        _Tdialog.CloseDialog();

        _helpdialog.RestoreWidget();
        _helpdialog.Show(PVEUIManager.Instance.control.positions[0].gameObject.transform);

        Vector3 screenPos = GetTransformScreenCenter(Camera.main,
            PVEUIManager.Instance.control.positions[0].gameObject.transform,
            PVEUIManager.Instance.control.positions[0].gameObject.GetComponent<RectTransform>());

        _popTips.Show(Camera.main,
            Ixvovik.Localization.Instance.GetText("guide021"),
            TutorialPopTip.Pivot.Left,
            new Vector3(screenPos.x - 35, screenPos.y - 50, screenPos.z), 320, 150);

        ShowArrawOnGameObject(PVECameraController.Instance.UICamera, PVEUIManager.Instance.control.positions[0].gameObject);

        _currentPhase = SubWeaponUsagePhase.Medcal_Use_End;
    }

    void MedcalUseEnd()
    {
        // This repeats the caller's check, so a call from any other step does nothing. Otherwise
        // it resumes the game and clears the helper UI before setting WEAPON_USAGE.
        if (_currentPhase == SubWeaponUsagePhase.Medcal_Use_End)
        {
            GameRoot.Instance.ResumeGame();
            _helpdialog.RestoreWidget();
            _helpdialog.Hide();

            _topTips.CloseTips();
            _arrow.Hide();
            _popTips.Hide();

            _currentPhase = SubWeaponUsagePhase.WEAPON_USAGE;
        }
    }

    /// <summary>
    /// The camera stays locked while the guide017 dialog is open. Confirming replaces the slots
    /// with six zero entries, reinitialises storage data and loads "UIScene" with "GameMainPage" as
    /// its argument.
    /// </summary>
    void ShowEndGuide()
    {
        PVECameraController.Instance.LockCamera();

        _topTips.CloseTips();

        _dialog.Show(Ixvovik.Localization.Instance.GetText("guide017"),
            () =>
            {
                UserRoleManager.Instance.userRoleInfo.srvData.slots = new int[6];
                StorageManager.Instance.InitLansquenetData();
                PageManager.Instance.GoScene("UIScene", new object[] { "GameMainPage" });

            }, null);

        PlayAudioClip("guide017");
    }

    /// <summary>
    /// First free-fire event: another wave spawns, and counting goes on in FREE_FIRESTEP2.
    /// </summary>
    void FreeFireTutorial_2()
    {
        SpawnTargetPawn();
        _currentPhase = SubWeaponUsagePhase.FREE_FIRESTEP2;
    }


    /// <summary>
    /// Reached only from Update's PHASE_END branch. Setting _completed stops further calls, and
    /// TalkingDataUtils.Tutorial_sp runs after the UI cleanup.
    /// </summary>
    void EndTutorial()
    {
        if (_topTips)
        {
            _topTips.CloseTips();
        }
        _arrow.Hide();

        _completed = true;

        _currentPhaseStates = SubWeaponUsagePhaseStatus.DONE;

        TalkingDataUtils.Tutorial_sp();
    }

    /// <summary>
    /// Mirrors Start: removes the dispatcher handlers and the TaskLevel listener. It passes the
    /// arrow, indicator, help dialog and crosshair tip to GameObject.Destroy, clears each field,
    /// then lets the base class finish.
    /// </summary>
    public override void OnDestroy()
    {
        if (_topTips != null)
        {
            _topTips.CloseTips();
        }
        UnRegEvent();
        if (_arrow)
        {
            GameObject.Destroy(_arrow);
            _arrow = null;
        }

        if (_indicator)
        {
            GameObject.Destroy(_indicator);
            _indicator = null;
        }

        if (_helpdialog)
        {
            GameObject.Destroy(_helpdialog);
            _helpdialog = null;
        }

        if (_crosshairTips)
        {
            GameObject.Destroy(_crosshairTips);
            _crosshairTips = null;
        }
        if (TaskLevel.Instance)
            TaskLevel.Instance.ClearEventListener();

        base.OnDestroy();
    }

    /// <summary>
    /// Acts only during FREE_FIRESTEP, where it restores the switch button, resumes the game, hides
    /// the help UI, sets ADD_EP and returns true. In any other step it returns false and changes
    /// nothing.
    /// </summary>
    public override bool FireUnlock()
    {
        if (_currentPhase != SubWeaponUsagePhase.FREE_FIRESTEP)
            return false;


        PVEUIManager.Instance.control.NewWeaponSwitch.gameObject.SetActive(true);
        _topTips.gameObject.SetActive(false);
        GameRoot.Instance.ResumeGame();

        _arrow.Hide();
        _Tdialog.Hide();
        _popTips.Hide();
        _helpdialog.RestoreWidget();
        _helpdialog.Hide();

        _currentPhase = SubWeaponUsagePhase.ADD_EP;

        return true;
    }

    /// <summary>
    /// Hides the arrow, talk dialog and pop tip. AddEP schedules this two seconds after showing
    /// them.
    /// </summary>
    public override void OnSubSwitch()
    {
        _arrow.Hide();
        _Tdialog.Hide();
        _popTips.Hide();
    }

}
