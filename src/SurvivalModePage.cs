/*
 * Runs the survival stage selection page, keeping the selected chapter, difficulty and level in
 * _stageSelected. It shows only the unlocked difficulty tabs and launches raids or battles for the
 * selected level. Chapter changes go through events: the arrow buttons send UI_Chapter_Change, the
 * chapter widget animates and answers with UI_OSSLP_ChapterChangeAniCompleted, and this page then
 * updates its selection and tells the level list. Level picks arrive through UI_SLP_LevelSelected.
 * Handlers are registered in OnEnter and removed in OnExit and OnDestroy, and the selection is
 * saved on exit so the next Init can restore it.
 */
using Ixvovik;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class SurvivalModePage : PageBase
{
    //生存模式的主播放界面；
    public Button back;
    public Button raidButton;
    [SerializeField]
    private SurvivalModePageWidget _levelChapterWidget;

    [SerializeField]
    private Button _left_btn;
    [SerializeField]
    private Button _right_btn;

    private List<Chapter> _chapterList;

    public enum EnterMode
    {
        None,               // 模式：默认         
        UIEnter,            // 模式：UI进入
        UIBack,             // 模式：UI退回
        BattleBackFail,     // 模式：战斗 -战斗失败退回
        BattleBackWinNoNewUnlock, // 模式：战斗 战斗胜利退回，没有新关卡开放
        BattleBackWinNewUnlock,//模式：战斗 战斗胜利退回，产生新关卡开放，弹出解锁动画
        RaidBack,   //模式：扫荡战斗胜利退回 
        NewChapterUnLocked, //模式：新章节解锁
    }
    /// <summary>
    /// Static, so it outlives the page and is read by the next Init that gets no options;
    /// AttackBtnClicked sets it to UIBack and Init may switch it to NewChapterUnLocked.
    /// </summary>
    public static EnterMode enterMode = EnterMode.UIEnter;
    private StageSelect _stageSelected = StageSelect.Default;

    //难度选择；
    public GameObject difficult11;
    public GameObject difficult12;
    public GameObject difficult21;
    public GameObject difficult22;
    public GameObject difficult23;
    public GameObject EsayBtn;
    public GameObject HardBtn;
    public GameObject NightmareBtn;


    //描述显示
    public Text BattleDes;
    private int Battle_cost = 6;
    private StageLevel _stageLevel;
    public GameObject  AllLockObj;
    /// <summary>
    /// Picks the stamina text from which tabs are active and stores it under the BattleCost key in
    /// PlayerPrefs. Since &amp;&amp; binds tighter than ||, the middle case is either the hard tab
    /// with difficult12 lit or the nightmare tab with difficult22 lit.
    /// </summary>
    private void Start()
    {
        if (difficult23.activeSelf&&NightmareBtn.activeSelf)
        {
            BattleDes.text = "Stamina Cost:15";
            PlayerPrefs.SetString("BattleCost", BattleDes.text);
        }
        else if(HardBtn.activeSelf&&difficult12.activeSelf||difficult22.activeSelf&&NightmareBtn.activeSelf)
        {
            BattleDes.text = "Stamina Cost:12";
            PlayerPrefs.SetString("BattleCost", BattleDes.text);
        }
        else
        {
            BattleDes.text = "Stamina Cost:6";
            PlayerPrefs.SetString("BattleCost", BattleDes.text);
        }
    }


    public override void Init(params object[] options)
    {
        // Explicit options win; otherwise the last saved selection is fetched according to
        // enterMode.
        if (options != null && options.Length >= 1)
        {
            _stageSelected = (StageSelect)options[0];
        }
        else
        {
            //当有新章节解锁时设置：进入模式=》 通报新章节解锁
            if (StageManager.Instance.IsNewChapterUnLocked() && !StageManager.Instance.IsNewestChapterStoryStartShowed())
            {
                int newChapter = StageManager.Instance.GetNewestChapterUnLocked();
                // Chapter 1 never triggers the notice, and the saved local sign makes it fire once
                // per chapter.
                if (newChapter > 1 && !LocalDataManager.Instance.GetStoryAutoNewChapterSign(newChapter))
                {
                    enterMode = EnterMode.NewChapterUnLocked;
                    LocalDataManager.Instance.SaveStoryAutoNewChapterSign(newChapter, true);
                }
            }
            _stageSelected = StageManager.Instance.GetLastStageSelectedWithEnterMode(enterMode);
        }
        // Only chapters with id below 7 are loaded, and the count of this list sets the upper
        // bound for the arrows and for the clamp in OnExit.
        _chapterList = DAO<Chapter>.GetInfosWithSql("select * from Chapter where id<7");
        _stageLevel = StageManager.Instance.GetStageLevelWithStageSelect(_stageSelected);
        _levelChapterWidget.Init(_stageSelected);
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        WeaponData data = new WeaponData();
        AttachEvent();
        RefreshUI();
        RefreshRaid();
    }
    protected override void OnExit()
    {
        base.OnExit();
        DetachEvent();
        if (StageManager.Instance != null)
        {
            // Clamps the chapter index to the number of chapters before saving, so with six
            // chapters an index of 7 is stored as 6.
            _stageSelected.cIndex = _stageSelected.cIndex >= _chapterList.Count ? _chapterList.Count : _stageSelected.cIndex;
        }
        StageManager.Instance.SaveLastStageSelected(_stageSelected);
    }
    private void OnDestroy()
    {
        DetachEvent();
        if (StageManager.Instance != null)
        {
            StageManager.Instance.SaveLastStageSelected(_stageSelected);
        }
    }

    /// <summary>
    /// Neither arrow changes _stageSelected directly; the chapter widget animates and reports back
    /// through OnChangeChapterAniComplete, and CheckBtnShow hides the arrows at the ends.
    /// </summary>
    public void OnLeftbtn()
    {
     

        EventDispatcher.SendEvent(UIEventKeyDef.UI_Chapter_Change, _stageSelected.cIndex - 1);
    }

    public void OnRight()
    {
       

            EventDispatcher.SendEvent(UIEventKeyDef.UI_Chapter_Change, _stageSelected.cIndex + 1);
       
    }

    /// <summary>
    /// Shows the tab group for the highest unlocked difficulty. With nightmare unlocked, the
    /// three-way group lights difficult21, 22 or 23 for the selected type; with only hard unlocked,
    /// the two-way group lights difficult11 or 12; otherwise only the easy tab shows.
    /// </summary>
    private void RefreshUI()
    {
        if (StageManager.Instance.IsDiffcultyTypeUnLocked(ChapterType.NightMare))
        {
            EsayBtn.SetActive(false);
            HardBtn.SetActive(false);
            NightmareBtn.SetActive(true);
            if (_stageSelected.cType==ChapterType.NightMare)
            {
                difficult23.gameObject.SetActive(true);
                difficult22.gameObject.SetActive(false);
                difficult21.gameObject.SetActive(false);
            }
            else if (_stageSelected.cType == ChapterType.Difficult)
            {
                difficult21.gameObject.SetActive(false);
                difficult22.gameObject.SetActive(true);
                difficult23.gameObject.SetActive(false);
            }
            else
            {
                difficult21.gameObject.SetActive(true);
                difficult22.gameObject.SetActive(false);
                difficult23.gameObject.SetActive(false);
            }

        }
        else if (StageManager.Instance.IsDiffcultyTypeUnLocked(ChapterType.Difficult))
        {
            EsayBtn.SetActive(false);
            HardBtn.SetActive(true);
            NightmareBtn.SetActive(false);
            if(_stageSelected.cType==ChapterType.Difficult)
            {
                difficult12.gameObject.SetActive(true);
                difficult11.gameObject.SetActive(false);
            }
            else
            {
                difficult11.gameObject.SetActive(true);
                difficult12.gameObject.SetActive(false);
            }

        }
        else 
        {
            EsayBtn.SetActive(true);
            HardBtn.SetActive(false);
            NightmareBtn.SetActive(false);
        }
        CheckLockAll();
        CheckBtnShow();
     
    }

    private void CheckBtnShow()
    {
        int chapterTotals = _chapterList.Count;
        // The left arrow hides on chapter 1, and the right arrow hides on the last chapter or
        // while the current chapter is locked. So with six chapters and chapter 3 unlocked both
        // show, but on chapter 6 only the left one does.
        _left_btn.gameObject.SetActive(chapterTotals == 0 ? false : (_stageSelected.cIndex == 1 ? false : true));
        _right_btn.gameObject.SetActive(chapterTotals == 0 ? false :
            (_stageSelected.cIndex == chapterTotals ? false :
                (!StageManager.Instance.IsChapterUnLocked(_stageSelected.cIndex) ? false : true)));
    }
    public void CheckLockAll()
    {
        Animator ani = AllLockObj.GetComponent<Animator>();
        // The lock overlay covers the page whenever the selected chapter is still locked.
        if (StageManager.Instance.IsChapterUnLocked(_stageSelected.cIndex))
        {
            AllLockObj.SetActive(false);
        }
        else
        {
            AllLockObj.SetActive(true);
        }
    }
    public GameObject _content;
    public GameObject LevelSelection;

    public Animator ChapterTypeChangeAni;
    /// <summary>
    /// Runs after the widget's chapter animation: it keeps the current difficulty, moves to the new
    /// chapter and sends UI_SLP_ChapterChanged with the updated selection.
    /// </summary>
    private object[] OnChangeChapterAniComplete(bool hasCallback, object[] options)
    {
        int chaperId = (int)options[0];
        OnChangeChapterIdOrType(chaperId, _stageSelected.cType);
        //更新levels列表
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_ChapterChanged, _stageSelected);
        RefreshUI();
        return null;
    }

    /// <summary>
    /// Selects the last unlocked level of the chapter and difficulty, taking its elite flag as the
    /// level type; when no level is unlocked it falls back to level 1, Normal.
    /// </summary>
    private void OnChangeChapterIdOrType(int chapterId, ChapterType chapterType)
    {
        _stageSelected.cIndex = chapterId;
        _stageSelected.cType = chapterType;
        _stageLevel = StageManager.Instance.GetLastUnLockedStageLevelOfChapter(_stageSelected.cIndex, _stageSelected.cType);
        if (_stageLevel != null)
        {
            _stageSelected.lIndex = _stageLevel.stage_no;
            _stageSelected.lType = (LevelType)(_stageLevel.is_elite);
        }
        else
        {
            _stageSelected.lIndex = 1;
            _stageSelected.lType = LevelType.Normal;
        }
    }

    //简单难度按钮
    public void CommonBtnClicked(GameObject btn)
    {
        //难度选择；
      
       
        difficult21.SetActive(true);
        difficult22.SetActive(false);
        difficult23.SetActive(false);
        OnChangeChapterIdOrType(_stageSelected.cIndex, ChapterType.Normal);
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, _stageSelected);
        BattleDes.text = "Stamina Cost:6";
        PlayerPrefs.SetString("BattleCost", BattleDes.text);
        RefreshUI();
    }

    //困难难度按钮
    public void DifficultBtnClicked(GameObject btn)
    {
        int token = 0;
        // Only the tab highlight depends on which group is visible. The type always becomes
        // Difficult and the cost text 12, though with neither hard nor nightmare unlocked the cost
        // text is left as it was.
        if (StageManager.Instance.IsDiffcultyTypeUnLocked(ChapterType.NightMare))
        {
            difficult21.SetActive(false);
            difficult22.SetActive(true);
            difficult23.SetActive(false);
            BattleDes.text = "Stamina Cost:12";
            PlayerPrefs.SetString("BattleCost", BattleDes.text);
        }
        else if (StageManager.Instance.IsDiffcultyTypeUnLocked(ChapterType.Difficult))
        {
            difficult12.SetActive(true);
            difficult11.SetActive(false);
            BattleDes.text = "Stamina Cost:12";
            PlayerPrefs.SetString("BattleCost", BattleDes.text);
        }
        else
        {

        }
        OnChangeChapterIdOrType(_stageSelected.cIndex, ChapterType.Difficult);
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, _stageSelected);
        RefreshUI();
    }

    //噩梦难度按钮
    public void NightMareBtnClicked(GameObject btn)
    {
        int token = 0;
        // With nightmare unlocked the selection becomes nightmare at a cost of 18; with only hard
        // unlocked it drops back to Normal at 6. With neither, the type is unchanged but the event
        // and refresh still run.
        if (StageManager.Instance.IsDiffcultyTypeUnLocked(ChapterType.NightMare))
        {
            difficult21.SetActive(false);
            difficult22.SetActive(false);
            difficult23.SetActive(true);
            OnChangeChapterIdOrType(_stageSelected.cIndex, ChapterType.NightMare);
            BattleDes.text = "Stamina Cost:18";
            PlayerPrefs.SetString("BattleCost", BattleDes.text);
        }
        else if (StageManager.Instance.IsDiffcultyTypeUnLocked(ChapterType.Difficult))
        {
          
            difficult12.SetActive(false);
            difficult11.SetActive(true);
            OnChangeChapterIdOrType(_stageSelected.cIndex, ChapterType.Normal);
            BattleDes.text = "Stamina Cost:6";
            PlayerPrefs.SetString("BattleCost", BattleDes.text);
        }
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, _stageSelected);
        RefreshUI();
        
    }

    public void RaidBtnClicked()
    {
        int star = StageManager.Instance.GetStarOfLevel(_stageLevel.id);
        // Raiding needs three stars on the level or VIP level 1: two stars at VIP 0 shows the VIP
        // popup, while three stars at VIP 0 opens the raid popup.
        if (star < 3 && UserRoleManager.Instance.userRoleInfo.srvData.vip < 1)
        {
            HudManager.Instance.PopRaidWith1StarNeedVip1();
            return;
        }
        PageManager.Instance.PopPage("RaidPopPage", _stageSelected, this);
    }

    private void RefreshRaid()
    {
        // The raid button is shown only for a level already won.
        if (StageManager.Instance.IsStageLevelWin(_stageLevel.id))
        {
            raidButton.gameObject.SetActive(true);
        }
        else
        {
            raidButton.gameObject.SetActive(false);
        }
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_OSSLP_ChapterChangeAniCompleted, OnChangeChapterAniComplete);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_LevelSelected, SurvivalOnLevelSelected);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_OSSLP_ChapterChangeAniCompleted, OnChangeChapterAniComplete);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_LevelSelected, SurvivalOnLevelSelected);
    }

    public void AttackBtnClicked()
    {
        // A locked level stops here with an alert and nothing else changes.
        if (StageManager.Instance.IsStageLevelLocked(StageManager.Instance.GetStageLevelIdWithStageSelect(_stageSelected)))
        {
            HudManager.Instance.PopSimpleAlertView(">> Stage Locked <<", false);
            return;
        }
        int a = _stageSelected.cIndex;
        int b = _stageSelected.lIndex;
        LevelType c = _stageSelected.lType;
        ChapterType d = _stageSelected.cType;
        Log.D("[SelectLevelPage]StageId: Chapter:{0}, Level:{1}, LevelType:{2}, Diffculty:{3}", a, b, c, d);
        SectionManager.Instance.SetSubLevelId(StageManager.Instance.GetStageLevelIdWithStageSelect(_stageSelected));
        if (GlobalMiscData.TutorialPhase == TutorialPhase.UI_Diamond_Usage)
        {
            EventDispatcher.SendEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString());
        }
        PVEGameManager.Instance.ClearGlobalBuff();
        // Set just before leaving, so the next Init without options asks StageManager for the last
        // selection in UIBack mode.
        enterMode = EnterMode.UIBack;
        PageManager.Instance.GoPage("WeaponReplace", _stageSelected, GlobalMiscData.GameMode.SinglePVE);
    }

    private object[] SurvivalOnLevelSelected(bool hasCallback, object[] options)
    {
        // Copies the picked level's number and elite flag into the selection and rechecks the raid
        // button.
        _stageLevel = (StageLevel)options[0];
        _stageSelected.lIndex = _stageLevel.stage_no;
        _stageSelected.lType = (LevelType)_stageLevel.is_elite;
        RefreshRaid();
        return null;
    }
}
