/*
 * Walks the player through the mission screens of the main UI, driven by string-keyed
 * EventDispatcher events rather than by polling. Start finds "MainUIRoot", registers the handlers,
 * builds the helper widgets, and then uses SystemTaskManager's progress checks to choose one of
 * three paths: tear down and quit, run the dialog sequence through Ready, or go straight to the
 * campaign button step. Most handlers clear the current arrow and tip, then schedule a delayed
 * step through TimeoutFunction. That step finds the target button under _uiRoot, passes it to
 * vz.Show, points an arrow at it, and shows a localized tip with matching audio. All steps share
 * _uiRoot, _popTips, vz, wa and vy, so CreateWidget must run before any event arrives.
 */
using UnityEngine;
using Ixvovik;
 /*
  * 任务的新手引导
  */

public class TutorialTask : TutorialPhaseBase
{
    //----------------event type---------------
    public enum EventType
    {                         
        /// <summary>
        /// Each member's ToString() name is the event key given to EventDispatcher, so renaming a
        /// member changes the key that raisers of the event must use.
        /// </summary>
        Tutorial_Click_Mission,     // 点击任务
        Tutorial_MissionPage_Show,  // 任务页面显示
        Tutorial_ClickTask,         // 点击任务面板
        Tutorial_Task_Complete,     // 任务完成面板展示
        Tutorial_Close_Task_Complete,   // 关闭任务完成面板
        ClickBack,  // 返回
        Tutorial_PVE_Clicked,   // 点击剿匪按钮
    };
    //-----------------------------------------
    //-----------------enum type---------------
    private enum Phase
    {
        PHASE_Start,        //开始任务引导
        PHASE_EnterTask,    //进入任务界面
        PHASE_SlectTask,    //选择任务
        PHASE_AwardConfirm, //确认奖励
        PHASE_END,          //结束
        PHASE_Return,       
    }
    public enum Operating
    {
        OP_SelectItem,      //选择商品
        OP_AwardConfirm,    //确认奖励
        OP_ChangeTab,       //更换菜单
    }
    //-----------------------------------------
    private UsagePhaseStatus _currentPhaseStatus;
    /// <summary>
    /// Assigned only in StepClickTaskButton, where it becomes PHASE_EnterTask once the task button
    /// is targeted.
    /// </summary>
    private Phase _currentPhase;
    /// <summary>
    /// Set in Start and again in CreateWidget; every delayed step searches this object's children
    /// for the page component it needs.
    /// </summary>
    private GameObject _uiRoot;

    public TutorialTask()
    {
    }

    /// <summary>
    /// Order matters: handlers are registered and widgets created before base.Start, and the
    /// progress checks run afterwards, so the quit branch can undo registrations it has just made.
    /// </summary>
    public override void Start(GameObject prefab, TutorialManager manager)
    {
        _uiRoot = GameObject.Find("MainUIRoot");
        // With no "MainUIRoot" object the method returns before anything is registered or created.
        if (null == _uiRoot)
        {
            return;
        }

        RegEvent();
        CreateWidget();

        base.Start(prefab, manager);

        // When Booter._forceTT is set this quit branch is skipped, so the guide runs whatever the
        // player's task progress.
        if (!Booter._forceTT && SystemTaskManager.Instance.CheckHasCompleteSomeMainTask())
        {    // 如果任务完成的比新手5步还多了，那么直接退出

            // The quit path hides vz, clears Booter._isUnderMask and removes six mission handlers;
            // the ChangePage, PVE and battle handlers stay registered until OnDestroy.
            vz.Hide();
            Booter._isUnderMask = false;

            EventDispatcher.UnRegEvent(EventType.Tutorial_Click_Mission.ToString(), OnClickMisstionButton);
            EventDispatcher.UnRegEvent(EventType.Tutorial_MissionPage_Show.ToString(), OnMissionPageShow);
            EventDispatcher.UnRegEvent(EventType.Tutorial_ClickTask.ToString(), OnClickCompleteTask);
            EventDispatcher.UnRegEvent(EventType.Tutorial_Task_Complete.ToString(), OnTaskCompletePageShow);
            EventDispatcher.UnRegEvent(EventType.Tutorial_Close_Task_Complete.ToString(), OnCloseCompletePage);
            EventDispatcher.UnRegEvent(EventType.ClickBack.ToString(), OnClickBack);
        }
        else if (SystemTaskManager.Instance.CheckHasCompleteMainTask())
        {   // 如果5个新手引导任务已经完成4个了

            Ready();
        }
        else
        {
            // Neither progress check matched, so the mission steps are skipped: vz.Show(null) now,
            // and after 1.5 s OnClickBackFunction targets MainPage's campaign button.
            vz.Show(null);
            this.TimeoutFunction(1.5f, OnClickBackFunction);
        }
    }

    /// <summary>
    /// Removes every pairing made in RegEvent, including those the quit paths left in place.
    /// </summary>
    public override void OnDestroy()
    {
        UnRegEvent();
        base.OnDestroy();
    }

    /// <summary>
    /// Keys come from this class's EventType and from TutorialMainUI.EventType; UnRegEvent must
    /// list exactly the same key and handler pairs to detach them.
    /// </summary>
    private void RegEvent()
    {
        EventDispatcher.RegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
        EventDispatcher.RegEvent(EventType.Tutorial_Click_Mission.ToString(), OnClickMisstionButton);
        EventDispatcher.RegEvent(EventType.Tutorial_MissionPage_Show.ToString(), OnMissionPageShow);
        EventDispatcher.RegEvent(EventType.Tutorial_ClickTask.ToString(), OnClickCompleteTask);
        EventDispatcher.RegEvent(EventType.Tutorial_Task_Complete.ToString(), OnTaskCompletePageShow);
        EventDispatcher.RegEvent(EventType.Tutorial_Close_Task_Complete.ToString(), OnCloseCompletePage);
        EventDispatcher.RegEvent(EventType.ClickBack.ToString(), OnClickBack);
        EventDispatcher.RegEvent(EventType.Tutorial_PVE_Clicked.ToString(), OnClickPve);
        EventDispatcher.RegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), OnClickPrepareBattle);
        EventDispatcher.RegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), OnClickHireFriendBattle);
        EventDispatcher.RegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), OnClickSelectLevelBattle);
    }

    private void UnRegEvent()
    {
        EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);

        EventDispatcher.UnRegEvent(EventType.Tutorial_Click_Mission.ToString(), OnClickMisstionButton);
        EventDispatcher.UnRegEvent(EventType.Tutorial_MissionPage_Show.ToString(), OnMissionPageShow);
        EventDispatcher.UnRegEvent(EventType.Tutorial_ClickTask.ToString(), OnClickCompleteTask);
        EventDispatcher.UnRegEvent(EventType.Tutorial_Task_Complete.ToString(), OnTaskCompletePageShow);
        EventDispatcher.UnRegEvent(EventType.Tutorial_Close_Task_Complete.ToString(), OnCloseCompletePage);
        EventDispatcher.UnRegEvent(EventType.ClickBack.ToString(), OnClickBack);
        EventDispatcher.UnRegEvent(EventType.Tutorial_PVE_Clicked.ToString(), OnClickPve);
        EventDispatcher.UnRegEvent(TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString(), OnClickPrepareBattle);
        EventDispatcher.UnRegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), OnClickHireFriendBattle);
        EventDispatcher.UnRegEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), OnClickSelectLevelBattle);
    }

    /// <summary>
    /// Acts only while vz's GameObject is active. It restores vz and, unless the current page is
    /// "MailPage", moves vz to the last sibling so it draws above the newly opened page.
    /// </summary>
    private object[] OnChangePage(bool needCallBack, params object[] options)
    {
        if (vz.gameObject.activeSelf)
        {
            vz.RestoreWidget();
            if (PageManager.Instance.GetCurPageName() != "MailPage")
            {
                vz.transform.SetAsLastSibling();
            }
        }
        return null;
    }


    /// <summary>
    /// Runs 0.5 s after the mission page event. If MissionPage has no tutorial mission entry, the
    /// guide skips ahead to the back-button step after 0.8 s.
    /// </summary>
    private void OnMissionPageShowFunction()
    {
        vz.Hide();
        if (null != wa)
        {
            wa.Hide();
        }
        _popTips.Hide();
        MissionPage missionPage = _uiRoot.GetComponentInChildren<MissionPage>();
        GameObject taskButton = missionPage.GetTutorialMission();
        if (null == taskButton)
        {
            this.TimeoutFunction(0.8f, OnCloseCompletePageFunction);
            return;
        }
        vz.Show(taskButton.transform);
        RectTransform rectTransformButton = taskButton.GetComponent<RectTransform>();
        // The tip anchor is the button's screen centre moved 60 right and 60 down, passed with
        // Pivot.TopRight. A centre at (500, 300) becomes (560, 240).
        Vector3 buttonScreenLeft = GetTransformScreenCenter(Camera.main, taskButton.transform, rectTransformButton);
        ShowArrowOnGameObject(_uiRoot, taskButton);
        buttonScreenLeft.y = buttonScreenLeft.y - 60;
        buttonScreenLeft.x = buttonScreenLeft.x + 60;
        _popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide029"), TutorialPopTip.Pivot.TopRight, buttonScreenLeft, 400f, 180f);
        // On iPad the arrow's local x moves 80 further right.
        if (QualityUtils.IsIPad)
        {
            Vector3 arrowPos = wa.transform.localPosition;
            arrowPos.x += 80;
            wa.transform.localPosition = arrowPos;

            Vector3 tipPos = _popTips.transform.localPosition;
            tipPos.y -= 80;
            tipPos.y += 80;
            _popTips.transform.localPosition = tipPos;
        }        
        PlayAudioClip("guide029");
    }

    /// <summary>
    /// Applies the same progress check as Start. It then restores vz and hides the arrow and tip,
    /// leaving the next step to the Tutorial_MissionPage_Show event.
    /// </summary>
    private object[] OnClickMisstionButton(bool needCallBack, params object[] options)
    {
        if (!Booter._forceTT && SystemTaskManager.Instance.CheckHasCompleteSomeMainTask())
        {   // 如果任务完成的比新手5步还多了，那么直接退出

            return null;
        }

        vz.RestoreWidget();
        if (null != wa)
        {
            wa.Hide();
        }
        _popTips.Hide();
        return null;
    }

    /// <summary>
    /// vz.Show(null) takes effect at once; the targeted step follows 0.5 s later through
    /// OnMissionPageShowFunction.
    /// </summary>
    private object[] OnMissionPageShow(bool needCallBack, params object[] options)
    {
        if (!Booter._forceTT && SystemTaskManager.Instance.CheckHasCompleteSomeMainTask())
        {   // 如果任务完成的比新手5步还多了，那么直接退出

            return null;
        }

        vz.Show(null);
        this.TimeoutFunction(0.5f, OnMissionPageShowFunction);

        return null;
    }

    /// <summary>
    /// Reports TalkingDataUtils.Tutorial_04, hides the arrow and tip, and ends with vz.Show(null)
    /// with no target; the Tutorial_Task_Complete event supplies the next visuals.
    /// </summary>
    private object[] OnClickCompleteTask(bool needCallBack, params object[] options)
    {
        TalkingDataUtils.Tutorial_04();
        vz.Hide();
        if (null != wa)
        {
            wa.Hide();
        }
        _popTips.Hide();
        vz.Show(null);

        return null;
    }

    /// <summary>
    /// Points at MissionCompletePage.okButton. The tip anchor is the button's left-edge screen
    /// point raised 30, with Pivot.Right; on iPad the tip then moves 80 left and 80 up in local
    /// space.
    /// </summary>
    private object[] OnTaskCompletePageShow(bool needCallBack, params object[] options)
    {
        vz.Hide();

        MissionCompletePage missionCompletePage = _uiRoot.GetComponentInChildren<MissionCompletePage>();
        GameObject completeButton = missionCompletePage.okButton.gameObject;
        ShowArrowOnGameObject(_uiRoot, completeButton);
        RectTransform rectTransformButton = completeButton.GetComponent<RectTransform>();
        Vector3 buttonScreenLeft = GetTransformScreentLeft(Camera.main, completeButton.transform, rectTransformButton);
        buttonScreenLeft.y += 30f;
        _popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide030"), TutorialPopTip.Pivot.Right, buttonScreenLeft, 330f, 100f);
        if (QualityUtils.IsIPad)
        {
            Vector3 tipPos = _popTips.transform.localPosition;
            tipPos.x -= 80;
            tipPos.y += 80;
            _popTips.transform.localPosition = tipPos;
        }
        PlayAudioClip("guide030");
        return null;
    }

    /// <summary>
    /// Hides the arrow and tip, then after 0.8 s guides the player to the mission page's back
    /// button.
    /// </summary>
    private object[] OnCloseCompletePage(bool needCallBack, params object[] options)
    {
        if (null != wa)
        {
            wa.Hide();
        }
        _popTips.Hide();
        this.TimeoutFunction(0.8f, OnCloseCompletePageFunction);
        return null;
    }

    /// <summary>
    /// Also reached from OnMissionPageShowFunction when no tutorial mission exists. The anchor is
    /// the back button's right-edge point moved 10 right and 47 up, with Pivot.Left. This is the
    /// only step that passes 180 as the third argument to ShowArrowOnGameObject.
    /// </summary>
    private void OnCloseCompletePageFunction()
    {
        MissionPage missionPage = _uiRoot.GetComponentInChildren<MissionPage>();
        GameObject backButton = missionPage.backButton.gameObject;
        vz.Show(backButton.transform);
        RectTransform rectTransformButton = backButton.GetComponent<RectTransform>();
        Vector3 buttonScreenRight = GetTransformScreentRight(Camera.main, backButton.transform, rectTransformButton);
        ShowArrowOnGameObject(_uiRoot, backButton, 180);
        buttonScreenRight.y = buttonScreenRight.y + 47f;
        buttonScreenRight.x = buttonScreenRight.x + 10f;
        _popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide031"), TutorialPopTip.Pivot.Left, buttonScreenRight, 310f, 140f);
        PlayAudioClip("guide031");
    }

    /// <summary>
    /// With _forceTT the guide continues to the campaign button after 1 s. Otherwise it winds down
    /// like Start's quit branch and also drops the ChangePage handler; the PVE and battle handlers
    /// remain until OnDestroy.
    /// </summary>
    private object[] OnClickBack(bool needCallBack, params object[] options)
    {
        if (null != wa)
        {
            wa.Hide();
        }
        _popTips.Hide();

        vz.Hide();
        if (Booter._forceTT)
        {
            vz.Show(null);
            this.TimeoutFunction(1f, OnClickBackFunction);
        }
        else
        {
            vz.Hide();
            Booter._isUnderMask = false;
            EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);

            EventDispatcher.UnRegEvent(EventType.Tutorial_Click_Mission.ToString(), OnClickMisstionButton);
            EventDispatcher.UnRegEvent(EventType.Tutorial_MissionPage_Show.ToString(), OnMissionPageShow);
            EventDispatcher.UnRegEvent(EventType.Tutorial_ClickTask.ToString(), OnClickCompleteTask);
            EventDispatcher.UnRegEvent(EventType.Tutorial_Task_Complete.ToString(), OnTaskCompletePageShow);
            EventDispatcher.UnRegEvent(EventType.Tutorial_Close_Task_Complete.ToString(), OnCloseCompletePage);
            EventDispatcher.UnRegEvent(EventType.ClickBack.ToString(), OnClickBack);
        }

        return null;
    }

    /// <summary>
    /// Returns without showing anything if MainPage is not under _uiRoot. The anchor is the
    /// campaign button's left-edge point moved 20 left and 70 up, with Pivot.Right.
    /// </summary>
    private void OnClickBackFunction()
    {
        MainPage mainPage = _uiRoot.GetComponentInChildren<MainPage>();
        if (null == mainPage)
        {
            return;
        }
        GameObject campaignButton = mainPage.campaign.gameObject;
        vz.Show(campaignButton.transform);
        RectTransform rectTransformButton = campaignButton.GetComponent<RectTransform>();
        Vector3 buttonScreenLeft = GetTransformScreentLeft(Camera.main, campaignButton.transform, rectTransformButton);
        buttonScreenLeft.y = buttonScreenLeft.y + 70f;
        buttonScreenLeft.x = buttonScreenLeft.x - 20f;
        ShowArrowOnGameObject(_uiRoot, campaignButton);
        _popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide041"), TutorialPopTip.Pivot.Right, buttonScreenLeft, 310f, 140f);
        PlayAudioClip("guide041");
    }

    /// <summary>
    /// Ignored unless _forceTT is set. It restores vz and hides the arrow and tip now, and after
    /// 1.5 s the parameterless overload targets SurvivalModePage.raidButton.
    /// </summary>
    private object[] OnClickPve(bool needCallBack, params object[] options)
    {
        if (Booter._forceTT)
        {   // 如果是强制引导

            // The method group selects the parameterless OnClickPve, the same void() shape used by
            // the other delayed steps.
            this.TimeoutFunction(1.5f, OnClickPve);
            vz.RestoreWidget();
            if (null != wa)
            {
                wa.Hide();
            }
            _popTips.Hide();
        }
        return null;
    }

    /// <summary>
    /// This step uses only vz and the arrow; no tip or audio is shown.
    /// </summary>
    private void OnClickPve()
    {
        SurvivalModePage survivalModePage = _uiRoot.GetComponentInChildren<SurvivalModePage>();
        vz.Show(survivalModePage.raidButton.transform);
        ShowArrowOnGameObject(_uiRoot, survivalModePage.raidButton.gameObject);
    }

    /// <summary>
    /// Same pattern as OnClickPve, aimed at SelectAssistPage.fireButton after 1.5 s; the tip is not
    /// hidden here.
    /// </summary>
    private object[] OnClickPrepareBattle(bool needCallBack, params object[] options)
    {
        if (Booter._forceTT)
        {   // 如果是强制引导

            this.TimeoutFunction(1.5f, OnClickPrepareBattle);
            vz.RestoreWidget();
            if (null != wa)
            {
                wa.Hide();
            }
        }
        return null;
    }

    private void OnClickPrepareBattle()
    {
        SelectAssistPage selectAssistPage = _uiRoot.GetComponentInChildren<SelectAssistPage>();
        vz.Show(selectAssistPage.fireButton.transform);
        ShowArrowOnGameObject(_uiRoot, selectAssistPage.fireButton.gameObject);
    }

    /// <summary>
    /// Same forced-only pattern, aimed at PreparePage.battleButton after 1.5 s.
    /// </summary>
    private object[] OnClickSelectLevelBattle(bool needCallBack, params object[] options)
    {
        if (Booter._forceTT)
        {   // 如果是强制引导

            vz.RestoreWidget();
            if (null != wa)
            {
                wa.Hide();
            }
            _popTips.Hide();
            this.TimeoutFunction(1.5f, OnClickSelectLevelBattle);
        }
        return null;
    }

    private void OnClickSelectLevelBattle()
    {
        PreparePage preparePage = _uiRoot.GetComponentInChildren<PreparePage>();
        vz.Show(preparePage.battleButton.transform);
        ShowArrowOnGameObject(_uiRoot, preparePage.battleButton.gameObject);
    }

    private object[] OnClickHireFriendBattle(bool needCallBack, params object[] options)
    {
        // Marked DONE on every call, whether or not _forceTT is set; only the re-targeting below
        // depends on it.
        _currentPhaseStatus = UsagePhaseStatus.DONE;
        if (Booter._forceTT)
        {   // 如果是强制引导
            
            this.TimeoutFunction(0.3f, OnClickHireFriendBattle);
        }
        return null;
    }

    private void OnClickHireFriendBattle()
    {
        // vz is hidden first, then shown again on SelectAssistPage.fireButton.
        vz.Hide();
        SelectAssistPage selectAssistPage = _uiRoot.GetComponentInChildren<SelectAssistPage>();
        vz.Show(selectAssistPage.fireButton.transform);
        ShowArrowOnGameObject(_uiRoot, selectAssistPage.fireButton.gameObject);
    }

    //------------------------各种UI组件------------------------

    private void CreateWidget()
    {
        // Creates each helper under _uiRoot and leaves it hidden or closed, so nothing appears
        // until a step calls Show.
        _uiRoot = GameObject.Find("MainUIRoot");
        GameObject maskPanel = CreateMaskPanel(_uiRoot);
        vz = maskPanel.GetComponent<TutorialMaskPanel>();
        if (null != vz)
        {
            vz.Hide();
        }

        CreatePopTip(_uiRoot);
        if (null != _popTips)
        {
            // The tip starts 100 units below the root's centre in local coordinates.
            _popTips.transform.localPosition = new Vector3(0f, -100, 0);
            _popTips.Hide();
        }

        GameObject arrow = CreateArrow(_uiRoot);
        wa = arrow.GetComponent<TutorialUIArrow>();
        if (null != wa)
        {
            wa.Hide();
        }

        GameObject tutorialDialog = CreateTutorialDialog(_uiRoot, true);
        vy = tutorialDialog.GetComponent<TutorialDialog>();
        if (null != vy)
        {
            vy.CloseDialog();
        }
    }

    /// <summary>
    /// vz.Show(null) applies now, and the first dialog opens after 1 s.
    /// </summary>
    private void Ready()
    {
        this.TimeoutFunction(1f, StepStartDialog);
        vz.Show(null);
    }

    /// <summary>
    /// Continue callback given to vy.Show in StepStartDialog; the task-button step follows 0.4 s
    /// after the dialog closes.
    /// </summary>
    private void OnClickDialogContinue()
    {
        vy.CloseDialog();
        vz.Show(null);
        this.TimeoutFunction(0.4f, StepClickTaskButton);
    }

    private void StepStartDialog()
    {
        vz.Hide();
        vy.Show(Ixvovik.Localization.Instance.GetText("guide027"), OnClickDialogContinue);
        PlayAudioClip("guide027");
    }

    /// <summary>
    /// First targeted step of the dialog path. The tip is anchored at the task button's left-edge
    /// point 44 lower, with Pivot.RightBottom, and the phase fields record that the guide is now
    /// processing the enter-task phase.
    /// </summary>
    private void StepClickTaskButton()
    {
        vz.Hide();
        MainPage mainPage = _uiRoot.GetComponentInChildren<MainPage>();
        vz.Show(mainPage.taskButton.transform);
        RectTransform rectTransformButton = mainPage.taskButton.gameObject.GetComponent<RectTransform>();
        Vector3 buttonScreenLeft = GetTransformScreentLeft(Camera.main, mainPage.taskButton.gameObject.transform, rectTransformButton);
        Vector3 buttonScreenCenter = GetTransformScreenCenter(Camera.main, mainPage.taskButton.gameObject.transform, rectTransformButton);
        ShowArrowOnGameObject(_uiRoot, mainPage.taskButton.gameObject);
        buttonScreenLeft.y = buttonScreenLeft.y - 44;
        _popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide028"), TutorialPopTip.Pivot.RightBottom, buttonScreenLeft, 310f, 140f);
        PlayAudioClip("guide028");

        _currentPhaseStatus = UsagePhaseStatus.PROCESSING;
        _currentPhase = Phase.PHASE_EnterTask;
    }
}
