/*
 * Displays one level entry: number and name, icon, lock state with unlock conditions, stars
 * earned, friend icons and selection highlight. Init takes a StageLevel and a selected flag;
 * RefreshData loads the matching Stage row and asks StageManager whether the level is locked and
 * which player level and star count it needs, and RefreshUI applies it all. A click marks the
 * entry selected and broadcasts its StageLevel through the level-selected event, and the list then
 * deselects the previous entry through CancleSelected. Number, name and icon are written only on
 * the first refresh; the other parts are redrawn on each refresh.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 关卡条目控件，一般用于关卡列表纵向滚动
/// </summary>
public class LevelWidget : WidgetBase
{
    public LevelType WidgetType;
    public Text levelNum;
    public Text levelName;
    public GameObject selectedLightFrame;
    public GameObject selectedSign;
    public Image levelIcon;
    public Image lockIcon;
    /// <summary>
    /// Lit in array order, one per counted result.
    /// </summary>
    public Image[] starIcons;
    public Sprite starNormal;
    public Sprite starLight;
    public Label condLabel1;    // 解锁情况中的第一行
    public Label condLabel2;    // 解锁情况中的第二行
    public FriendIconsWidget friendIcons;
    /// <summary>
    /// May be left unassigned; every use checks it for null.
    /// </summary>
    public GameObject _highLight;

    private bool _isSelected;
    private bool _isLocked;

    /// <summary>
    /// Supplies the shown number, name and icon; a missing row is only logged.
    /// </summary>
    private Ixvovik.Stage _stage;
    private Ixvovik.StageLevel _stageLevel;

    /// <summary>
    /// Filled by IsStageLevelLocked on each RefreshData; a nonzero value is shown as an unlock
    /// condition.
    /// </summary>
    private int _lv;
    private int _star;

    /// <summary>
    /// After the first RefreshUI, later Init calls on this widget leave number, name and icon as
    /// first set.
    /// </summary>
    private bool _isFirstInitUI = true;

    public bool Selected
    {
        get { return _isSelected; }
    }

    public override void Init(params object[] options)
    {
        _stageLevel = (Ixvovik.StageLevel)options[0];
        // options[1] must be a boxed bool.
        _isSelected = (bool)options[1];
        RefreshData();
        RefreshUI();
    }
    
    /// <summary>
    /// Only clears the flag and redraws; no event is sent, so the caller keeps the list state
    /// itself.
    /// </summary>
    public void CancleSelected()
    {
        _isSelected = false;
        RefreshUI();
    }

    public void LevelBtnClicked()
    {
        // An already selected entry does not resend the event, while the tutorial check below runs
        // on every click.
        if (!_isSelected)
        {
            _isSelected = true;
            EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_LevelSelected, _stageLevel);
            RefreshUI();
        }

        if (GlobalMiscData.TutorialPhase == TutorialPhase.UI_Diamond_Usage)
        {
            EventDispatcher.SendEvent(TutorialMainUI.EventType.SelectLevel_Button_Clicked.ToString());
        }
    }

    private void RefreshData()
    {
        // Matched on chapter, stage number and elite flag taken from the StageLevel.
        _stage = Ixvovik.DAO<Ixvovik.Stage>.GetInfoWithSql("select * from Stage where chapter_id=" + _stageLevel.chapter_id +  " and no=" + _stageLevel.stage_no +" and is_elite=" + _stageLevel.is_elite);
        if (_stage == null)
        {
            Debug.Log("ChapterId=" + _stageLevel.chapter_id + " Type="+ _stageLevel.level +" stageNo=" + _stageLevel.stage_no +" stageElite=" +
                _stageLevel.is_elite);
        }

        // Both out values are rewritten on every call, locked or not.
        _isLocked = StageManager.Instance.IsStageLevelLocked(_stageLevel.id, out _lv, out _star);
    }

    private void RefreshUI()
    {
        selectedLightFrame.SetActive(_isSelected);
        selectedSign.SetActive(_isSelected);
        // Selection hides the highlight even when Booter flags this level id.
        if (Booter.IsHighlightLv(_stageLevel.id) && !_isSelected && _highLight != null)
        {
            _highLight.SetActive(true);
        }
        else if (_highLight != null)
        {
            _highLight.SetActive(false);
        }

        //星星数
        List<int> raidList = StageManager.Instance.GetHistoryResultByStageLevelId(_stageLevel.id);
        // Counts only results equal to 1; for example a history of 1, 0, 1 gives two stars, and a
        // null history gives none.
        int starCount = 0;
        //不同战果的星星数控制
        if(raidList != null)
        {
            for(int i = 0; i < raidList.Count; i++)
            {
                if(raidList[i] == 1)
                {
                    starCount++;
                }
            }
        }
       

        // With three icons and starCount 2, icons 0 and 1 get starLight and icon 2 gets
        // starNormal; a count above the array length lights them all.
        for (int i = 0; i < starIcons.Length; i++)
        {
            if(i < starCount)
            {
                starIcons[i].overrideSprite = starLight;
            }
            else
            {
                starIcons[i].overrideSprite = starNormal;
            }
        }

        lockIcon.gameObject.SetActive(_isLocked);
        if (_isLocked)
        {
            // When both values are zero the labels keep their earlier text and visibility;
            // otherwise each label shows only when its own requirement is nonzero.
            if (_lv != 0 || _star != 0)
            {
                condLabel1.Text = string.Format(Ixvovik.Localization.Instance.GetText("stage011"), _lv);
                condLabel2.Text = string.Format(Ixvovik.Localization.Instance.GetText("stage012"), _star);
                condLabel1.gameObject.SetActive(_lv != 0);
                condLabel2.gameObject.SetActive(_star != 0);
            }

        }

        if (_isFirstInitUI)
        {
            _isFirstInitUI = false;
            // For chapter 2 and stage no 5 this reads "2 - 5".
            levelNum.text = _stage.chapter_id+" - "+_stage.no;

            levelName.text = Ixvovik.Localization.Instance.GetText(_stage.name);
            levelIcon.overrideSprite = StageManager.Instance.GetStageMapWithIconName(_stage.icon);
        }

        Dictionary<int, Ixvovik.FriendInfo> friendList = FriendManager.Instance.GetFriendStageData(_stageLevel.id);
        // The friend widget shows only when at least one friend entry comes back.
        if (friendList != null && friendList.Count > 0)
        {
            friendIcons.gameObject.SetActive(true);
            friendIcons.SetData(FriendIconWidgetType.stage, friendList, 0);
        }
        else
        {
            friendIcons.gameObject.SetActive(false);
        }
    }
}
