/*
 * Runs the in-game pause panel for three modes, challenge, PvP and normal stages, chosen through
 * GlobalMiscData checks. Awake caches the current challenge or PvP task once, and Show uses it to
 * fill that mode's task texts. For normal stages, Show fills the stage title, task descriptions
 * and star markers from TaskManager instead. Show also pauses the game outside PvP and loads the
 * stored sensitivity into the slider, and the slider handlers write each change back to
 * GlobalMiscData. Continue resumes and then hides, while abort ends the session along a
 * mode-specific path.
 */
using Ixvovik;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏中的暂停界面
/// 
/// 关闭模式：使用Hide接口
/// </summary>
public class PausePage : MonoBehaviour
{
    /// <summary>
    /// 普通关卡模式下的内容页面
    /// </summary>
    public GameObject stageContent;
    /// <summary>
    /// 挑战模式下的内容页面
    /// </summary>
    public GameObject challengeContent;
    /// <summary>
    /// PvP模式下的内容页面
    /// </summary>
    public GameObject pvpContent;

    /// <summary>
    /// 挑战模式一间模式任务的标题
    /// </summary>
    public Text challengeTaskTitle;
    /// <summary>
    /// 挑战模式一间模式任务描述
    /// </summary>
    public Text challengeTaskDesc;
    /// <summary>
    /// 挑战模式一间模式任务进度
    /// </summary>
    public Text challengeTaskProgress;

    /// <summary>
    /// PvP竞技一间模式任务的标题
    /// </summary>
    public Text pvpTaskTitle;
    /// <summary>
    /// PvP竞技一间模式任务描述
    /// </summary>
    public Text pvpTaskDesc;
    /// <summary>
    /// PvP竞技任务进度描述
    /// </summary>
    public Text pvpTaskProgress;

    /// <summary>
    /// 灵敏度增加按钮
    /// </summary>
    public Button plusBtn;
    /// <summary>
    /// 灵敏度减少按钮
    /// </summary>
    public Button decBtn;

    /// <summary>
    /// Background images; Show indexes element 1, so at least two must be assigned.
    /// </summary>
    public Image[] _bgs;

    [SerializeField]
    private Slider _slider;
    [SerializeField]
    private Text _sliderText;
    [SerializeField]
    private Text _textStageInfo;
    [SerializeField]
    private Text[] _taskDescs;
    [SerializeField]
    private GameObject[] _stars;

    /// <summary>
    /// 当前选中的任务
    /// </summary>
    private SysShowInGameTask _currentTask; 

    private void Awake()
    {
        RefreshSliderText();
        // The task is cached here, once per component, so Show displays whichever task was current
        // at that time; outside challenge and PvP it stays null.
        if (GlobalMiscData.Instance.isChallengeGame())
        {
            _currentTask = (SysShowInGameTask)SystemTaskManager.Instance.CurrentChallengeTask;
        }
        else if (GlobalMiscData.Instance.isPVPGame())
        {
            _currentTask = (SysShowInGameTask)SystemTaskManager.Instance.CurrentPVPTask;
        }

    }

    /// <summary>
    /// 若当前是引导关卡，则将引导推进到最近的一个阶段
    /// </summary>
    bool CheckTutorialPhase()
    {
        var tutorialPhase = GlobalMiscData.TutorialPhase;
        // For each listed tutorial phase, abort sends the player to the main page instead of level
        // selection; the true result tells OnClickAbort to stop there.
        switch (tutorialPhase)
        {
            case TutorialPhase.UI_Diamond_Usage:
            case TutorialPhase.UI_Diamond_Usage_end:
            case TutorialPhase.Task_Sys:
            case TutorialPhase.Weapon_Upgrade:
            case TutorialPhase.Buy_Grenades_end:
            case TutorialPhase.Player_Upgrade:
            case TutorialPhase.Weapon_Select:
            case TutorialPhase.Sniper_Usage_end:
            case TutorialPhase.Grenades_Usage_end:
            case TutorialPhase.Buy_Focus:
            case TutorialPhase.Buy_Medkit:
            case TutorialPhase.Buy_RPG:
            case TutorialPhase.Grenades_Usage:
            case TutorialPhase.Focus_Attack:
            case TutorialPhase.Medkit:
            case TutorialPhase.Buy_Focus_Wait:
                PageManager.Instance.GoScene("UIScene", "GameMainPage");
                return true;
        }
        return false;           
    }

    /// <summary>
    /// 退出
    /// </summary>
    public void OnClickAbort()
    {
        // Runs before the mode checks, so every abort path reports the game end first.
        TaskManager.NotifyGameEnd(null);
        // Challenge is tested before PvP, so a game flagged as both takes the challenge path.
        if (GlobalMiscData.Instance.isChallengeGame())
        {
            ChallengeManager.Instance.EndChallenge();
            Hide();
        }
        else if (PvpManager.IsPvPMode)
        {
            PvpManager.SendQuitReq();
            PvpManager.Back();
            TalkingDataUtils.pvp_error(TalkingDataUtils.pvp_error_list.quit);
        }
        else if (Application.loadedLevelName == GameRoot.TUTORIAL_03
            || Application.loadedLevelName == GameRoot.TUTORIAL_02)
        {
            // Inside the two tutorial scenes, aborting closes the application rather than
            // returning to a menu.
            Application.Quit();
        }
        else
        {
            // Normal stage path: the level id is read and reported before any navigation.
            int levelId = SectionManager.Instance.CurLevelId;
            TalkingDataUtils.pve_quit(levelId);

            // When a tutorial phase has already redirected to the main page, level selection is
            // skipped so only one scene change is requested.
            if (CheckTutorialPhase())
            {
                return;
            }

            PVEUIManager.Instance.GoSelectLevelPage();
        }
    }

    /// <summary>
    /// 返回游戏
    /// </summary>
    public void OnClickContinue()
    {
        // Resume before hiding; Hide alone only deactivates the panel and does not resume the
        // game.
        GameRoot.Instance.ResumeGame();

        Hide();
    }

    /// <summary>
    /// 灵敏度加
    /// </summary>
    public void OnClickAdd()
    {
        // Steps by one percent; the slider keeps the value inside its range, and the clamped value
        // is what gets stored.
        _slider.value += 0.01f;

        RefreshSliderText();

        _sensitivity = _slider.value;

        GlobalMiscData.Instance.Sensitivity = _sensitivity;
    }

    /// <summary>
    /// 灵敏度减
    /// </summary>
    public void OnClickDec()
    {
        // Same as OnClickAdd in the other direction.
        _slider.value -= 0.01f;

        RefreshSliderText();

        _sensitivity = _slider.value;

        GlobalMiscData.Instance.Sensitivity = _sensitivity;       
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Working copy of the sensitivity, loaded in Show and updated by each slider handler before
    /// being stored globally.
    /// </summary>
    private float _sensitivity;

    /// <summary>
    /// 简单、快速的显示暂停面板
    /// </summary>
    public void Show()
    {
        // GameRoot pauses the game only when this is not a PvP game.
        if (!GlobalMiscData.Instance.isPVPGame())
        {
            GameRoot.Instance.PauseGame();
        }

        _sensitivity = GlobalMiscData.Instance.Sensitivity;
        
        gameObject.SetActive(true);

        // Enabled on every show and turned off again in the PvP branch, so a PvP show does not
        // leave it on from an earlier one.
        _bgs[1].enabled = true;

        if (GlobalMiscData.Instance.isChallengeGame())
        {
            ShowChallengeContent();

            // With TotalStage 4 the text reads "Mission 5".
            _textStageInfo.text = string.Format("Mission {0}",
                ChallengeManager.Instance.TotalStage + 1);

            // With no cached task the texts are blanked, so values from an earlier show do not
            // remain.
            if (_currentTask == null)
            {
                challengeTaskTitle.text = string.Empty;
                challengeTaskDesc.text = string.Empty;
                challengeTaskProgress.text = string.Empty;
            }
            else
            {
                challengeTaskTitle.text = _currentTask.GetTitle();
                challengeTaskDesc.text = _currentTask.GetExDesc();
                challengeTaskProgress.text = _currentTask.GetProgressText();
            }          
        }
        else if (GlobalMiscData.Instance.isPVPGame())
        {
            _bgs[1].enabled = false;
            ShowPvpContent();

            _textStageInfo.text = string.Empty;

            if (_currentTask == null)
            {
                pvpTaskTitle.text = string.Empty;
                pvpTaskDesc.text = string.Empty;
                pvpTaskProgress.text = string.Empty; 
            }
            else
            {
                pvpTaskTitle.text = _currentTask.GetTitle();
                pvpTaskDesc.text = _currentTask.GetExDesc();
                pvpTaskProgress.text = _currentTask.GetProgressText(); 
            }
        }
        else
        {
            ShowStageContent();
            int chapter = SectionManager.Instance.CurChapterId;
            int stageIndex = SectionManager.Instance.CurLevelIndex;
            Stage stage = SectionManager.Instance.CurStage;

            // For chapter 2 and level index 3 this gives "2 - 3 " followed by the localized stage
            // name.
            string stageTitle = string.Format("{0} - {1} {2}",
                chapter, stageIndex,
                Localization.Instance.GetText(stage.name));

            _textStageInfo.text = stageTitle;

            List<Task> taskList = TaskManager.CurrentStageTaskList;

            // Each task fills the slot at its own index, so _taskDescs and _stars need at least as
            // many entries as the list has tasks; slots beyond the list keep whatever they held
            // before.
            for (int i = 0; i < taskList.Count;i++)
            {
                var task = taskList[i];
                _taskDescs[i].text = task.Description;
                _stars[i].SetActive(task.IsComplete);
            }
        }

        // Moves the slider to the stored sensitivity loaded at the start of Show.
        _slider.value = _sensitivity;
    }

    /// <summary>
    /// 当滑动条值改变，记录新的灵敏度
    /// </summary>
    public void OnSliderValueChanged()
    {       
        RefreshSliderText();

        _sensitivity = _slider.value;

        GlobalMiscData.Instance.Sensitivity = _sensitivity;
    }

    /// <summary>
    /// 仅显示普通关卡模式下的内容
    /// </summary>
    void ShowStageContent()
    {
        stageContent.SetActive(true);
        pvpContent.SetActive(false);
        challengeContent.SetActive(false);
    }

    /// <summary>
    /// 仅显示挑战模式下的内容
    /// </summary>
    void ShowChallengeContent()
    {
        stageContent.SetActive(false);
        pvpContent.SetActive(false);
        challengeContent.SetActive(true);
    }

    /// <summary>
    /// 仅显示PvP模式下的内容
    /// </summary>
    void ShowPvpContent()
    {
        stageContent.SetActive(false);
        challengeContent.SetActive(false);
        pvpContent.SetActive(true);
    }

    /// <summary>
    /// Percentage of the slider value padded to at least two digits: 0.07 shows "07", 1.0 shows
    /// "100".
    /// </summary>
    void RefreshSliderText()
    {
        _sliderText.text = string.Format("{0:D2}", Convert.ToInt32((_slider.value) * 100));
    }
}
