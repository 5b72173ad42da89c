/*
 * Shows the detail panel for one selected stage level: number, name, description, energy and
 * attempt costs, required versus current power and fire, condition stars and four award slots with
 * press-and-hold popups. A StageSelect value drives RefreshData, which loads the stage, the level,
 * its LevelResult conditions and the award props. Init sets that value first; chapter events later
 * replace it and the level-selected event patches it. RefreshUI then draws only from those cached
 * fields. Event handlers stay registered only while the object is enabled, and selecting a level
 * also slides the panel from outPosition to inPosition with a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Ixvovik;

public class LevelInfoWidget : WidgetBase
{
    public RectTransform rectTrans;
    public Vector2 outPosition, inPosition;
    public float duration;

    [Header("----- Level Base Info -----")]
    public Label levelNum;
    public Label levelName;
    public Label levelDesc;
    public Image levelimage;
    public Label levelEgCostTip;
    public Label levelCgCostTip;
    public Label levelNeedPowerTip;
    public Label levelCurPowerTip;

    [Header("----- Level Conditions -----")]
    public Label[] levelConditions;
    public Image[] levelResultStars;
    public Image[] levelStart;
    public Sprite starNormal, starLight;
    public Image BossFlag;

    [Header("----- Level Awards -----")]
    public Image[] propIcons;
    public Image[] colorTriangles;
    public Image[] propColorBgs;
    public UIEventTrigger[] awardTouchTriggers;
    public AwardFloatInfoWidget[] awardFloatWidgets;

    /// <summary>
    /// _moveAni holds the running slide coroutine so a new slide can stop it, and _elapse counts
    /// the seconds spent in that slide.
    /// </summary>
    private IEnumerator _moveAni;
    private float _elapse;

    private Stage _stage;
    private StageLevel _stageLevel;
    private List<LevelResult> _levelResultList = new List<LevelResult>();
    /// <summary>
    /// Each refresh refills this with exactly four entries, award1 to award4 in order, and the
    /// award arrays index into it by slot.
    /// </summary>
    private List<Props> _awardInfos = new List<Props>();
    private StageSelect _stageSelected = StageSelect.Default;

    /// <summary>
    /// Listeners exist only while the object is enabled, so a hidden panel does not reload on
    /// chapter or level changes.
    /// </summary>
    void OnEnable()
    {
        AttachEvent();
    }

    void OnDisable()
    {
        DetachEvent();
    }

    void OnDestroy()
    {
        DetachEvent();
    }

    public override void Init(params object[] options)
    {
        // options[0] must be a StageSelect; data is loaded before the touch triggers are wired and
        // before the UI is drawn.
        _stageSelected = (StageSelect)options[0];
        RefreshData();

        // Award popups start hidden and appear only while their slot is pressed.
        for (int i = 0; i < awardFloatWidgets.Length; i++)
        {
            awardFloatWidgets[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < awardTouchTriggers.Length; i++)
        {
            // Copies i so each delegate keeps its own slot index; a delegate that captured the
            // loop variable directly would see its final value.
            int tag = i;
            // Pointer down shows the matching AwardFloatInfoWidget and pointer up hides it, so
            // triggers and float widgets must share indices.
            awardTouchTriggers[i].AddEvent(EventTriggerType.PointerDown, delegate (BaseEventData eventData) { OnAwardTouched(tag, true); });
            awardTouchTriggers[i].AddEvent(EventTriggerType.PointerUp, delegate (BaseEventData eventData) { OnAwardTouched(tag, false); });
        }

        RefreshUI();
    }

    void OnAwardTouched(int tag, bool isShow)
    {
        awardFloatWidgets[tag].gameObject.SetActive(isShow);
    }

    void PlayEnterAni()
    {
        // Snaps back to the start point first, so every selection replays the full slide even if
        // one is still running.
        rectTrans.anchoredPosition = outPosition;

        if (_moveAni != null)
        {
            // Stops the earlier slide so two coroutines never write the position at once.
            StopCoroutine(_moveAni);
        }

        _elapse = 0;
        _moveAni = StartMoveAni();
        StartCoroutine(_moveAni);
    }

    IEnumerator StartMoveAni()
    {
        while (_elapse < duration)
        {
            // Linear interpolation by elapsed fraction: with duration 0.5 and _elapse 0.25 the
            // panel sits halfway between outPosition and inPosition.
            rectTrans.anchoredPosition = outPosition + (inPosition - outPosition) * _elapse / duration;
            _elapse += Time.deltaTime;
            yield return null;
        }

        // The loop exits before the fraction reaches 1, so the end point is set here; with a
        // duration of 0 or less only this line runs.
        rectTrans.anchoredPosition = inPosition;
    }

    void RefreshData()
    {
        _stage = StageManager.Instance.GetStageWithStageSelect(_stageSelected);
        _stageLevel = StageManager.Instance.GetStageLevelWithStageSelect(_stageSelected);
        // The conditions come from the LevelResult table filtered by level_id, and RefreshUI reads
        // one per entry in levelConditions.
        _levelResultList = DAO<LevelResult>.GetInfosWithCondition("LevelResult", "level_id", _stageLevel.id);

        // Clearing first keeps the list at four entries across repeated refreshes.
        _awardInfos.Clear();
        _awardInfos.Add(StorageManager.Instance.GetProps(_stageLevel.award1));
        _awardInfos.Add(StorageManager.Instance.GetProps(_stageLevel.award2));
        _awardInfos.Add(StorageManager.Instance.GetProps(_stageLevel.award3));
        _awardInfos.Add(StorageManager.Instance.GetProps(_stageLevel.award4));
    }

    List<int> GetHistoryResult()
    {
        StageResult historyResult;
        // TryGetValue leaves historyResult null when the level has no stored result, so this
        // returns null and RefreshUI draws every star unlit.
        StageManager.Instance.stageResultDict.TryGetValue(_stageLevel.id, out historyResult);
        if (historyResult != null)
        {
            return historyResult.GetHistoryResult();
        }

        return null;
    }

    public override void Refresh(params object[] options)
    {
        RefreshData();
        RefreshUI();
    }

    void RefreshUI()
    {
        // Without a loaded stage, level or condition list nothing is drawn and the previous
        // contents stay.
        if (_stage == null || _stageLevel == null || _levelResultList == null)
        {
            return;
        }

        // Where the boss marker shows: stage 9 in chapter 1, stage 6 in chapters 2 and 3, stage 7
        // in chapters 4 and 5, and every stage in chapter 6. Other chapters leave the marker as it
        // was.
        switch (_stageLevel.chapter_id)
        {
            case 1:
                if (_stageLevel.stage_no == 9) { BossFlag.gameObject.SetActive(true); } else { BossFlag.gameObject.SetActive(false); }
                break;
            case 2:
            case 3:
                if (_stageLevel.stage_no == 6) { BossFlag.gameObject.SetActive(true); } else { BossFlag.gameObject.SetActive(false); }
                break;
            case 4:
            case 5:
                if (_stageLevel.stage_no == 7) { BossFlag.gameObject.SetActive(true); } else { BossFlag.gameObject.SetActive(false); }
                break;
            case 6:
                BossFlag.gameObject.SetActive(true);
                break;
            default:
                break;

        }
        levelimage.overrideSprite = ResUtil.GetlevelInfoIcon(_stage.icon);
        levelNum.Text = _stage.chapter_id + " - " + _stage.no;
        levelName.Text = levelNum.Text + string.Empty + Localization.Instance.GetText(_stage.name);
        levelDesc.Text = Localization.Instance.GetText(_stage.desc);

        levelEgCostTip.Text = Localization.Instance.GetText("stage004") + "  <color=white>" + _stageLevel.ep + "</color>";

        int passTimes = StageManager.Instance.GetPassTimes(_stageLevel.id);

        // % binds tighter than -, so this is times minus (passTimes % 100): with times 3 and
        // passTimes 101 the label shows 2/3.
        int curtimes = _stageLevel.times - passTimes % 100;
        levelCgCostTip.Text = Localization.Instance.GetText("stage005");
        levelCgCostTip.Text = levelCgCostTip.Text + string.Format(" <color=white>{0}/{1}</color>", curtimes, _stageLevel.times);

        levelNeedPowerTip.Text = Localization.Instance.GetText("stage006") + "\n" +
            "<color=white>" + Localization.Instance.GetText("info001") + " " + _stageLevel.power + "</color>" + " + " +
            "<color=#FFD34EFF>" + Localization.Instance.GetText("info017") + " " + _stageLevel.fire + "</color>";
        int curPower = (int)UserRoleManager.Instance.userRoleInfo.roleAttr.battlePower;
        int curFire = UserRoleManager.Instance.userRoleInfo.GetRoleFire();
        // Each current value is colored green when it meets the requirement and red otherwise; the
        // two colors fill {0} and {1} of the format below.
        string powerColor = curPower >= _stageLevel.power ? "#00FF80FF" : "red";
        string fireColor = curFire >= _stageLevel.fire ? "#6DBD43FF" : "red";
        levelCurPowerTip.Text = string.Format(Localization.Instance.GetText("stage007") + "\n" +
            "<color={0}>" + Localization.Instance.GetText("info001") + " " + curPower + "</color>" + " + " +
            "<color={1}>" + Localization.Instance.GetText("info017") + " " + curFire + "</color>", powerColor, fireColor);
        // Resets the summary stars to unlit before the count of met conditions is known.
        for (int i = 0; i < levelResultStars.Length; i++)
        {
            levelStart[i].overrideSprite = starNormal;
        }

        List<int> histResult = GetHistoryResult();
        int light = 0;
        // histResult holds one entry per condition star, and 1 means met; any other value, or no
        // history at all, leaves the star unlit.
        for (int i = 0; i < levelResultStars.Length; i++)
        {
            if (histResult == null || histResult[i] != 1)
            {
                levelResultStars[i].overrideSprite = starNormal;
            }
            else
            {
                levelResultStars[i].overrideSprite = starLight;
                light++;
            }
        }

        // Summary stars light by count from the left, not by position: history [1, 0, 1] lights
        // result stars 0 and 2 but summary stars 0 and 1.
        for (int i = 0; i < light; i++)
        {
            levelStart[i].overrideSprite = starLight;
        }


        for (int i = 0; i < levelConditions.Length; i++)
        {
            // Get locale string
            switch (_levelResultList[i].type)
            {
                // These condition types have a placeholder filled with param1; every other type
                // shows its localized text unchanged.
                case 2:
                case 4:
                case 5:
                case 7:
                case 8:
                case 9:
                case 11:
                case 17:
                case 18:
                case 23:
                    levelConditions[i].Text = string.Format(Localization.Instance.GetText(_levelResultList[i].desc), _levelResultList[i].param1);
                    break;
                default:
                    levelConditions[i].Text = Localization.Instance.GetText(_levelResultList[i].desc);
                    break;
            }
        }

        for (int i = 0; i < propIcons.Length; i++)
        {
            propIcons[i].overrideSprite = ResUtil.GetPropIconByIconName(_awardInfos[i].icon, false);
            // SetNativeSize matches each slot to its sprite's own pixel size.
            propIcons[i].SetNativeSize();
        }

        for (int i = 0; i < propColorBgs.Length; i++)
        {
            propColorBgs[i].color = ResUtil.GetColorByPropColor(_awardInfos[i].color);
        }

        for (int i = 0; i < awardFloatWidgets.Length; i++)
        {
            // Each popup gets the Props for its slot, so its text is current before it is shown.
            awardFloatWidgets[i].Refresh(_awardInfos[i]);
        }
    }

    /// <summary>
    /// AttachEvent and DetachEvent must list the same handlers; unregistering runs on both disable
    /// and destroy.
    /// </summary>
    void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_ChapterChanged, OnChapterChanged);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, OnChapterTypeChanged);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_LevelSelected, OnLevelSelected);
    }

    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_ChapterChanged, OnChapterChanged);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, OnChapterTypeChanged);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_LevelSelected, OnLevelSelected);
    }

    #region Events

    object[] OnChapterChanged(bool hasCallback, object[] options)
    {
        // A chapter change replaces the whole selection and reloads.
        _stageSelected = (StageSelect)options[0];

        RefreshData();
        RefreshUI();

        return null;
    }

    object[] OnChapterTypeChanged(bool hasCallback, object[] options)
    {
        _stageSelected = (StageSelect)options[0];

        RefreshData();
        RefreshUI();

        return null;
    }

    object[] OnLevelSelected(bool hasCallback, object[] options)
    {
        // Only the level index and elite type of the current selection change, and the chapter
        // part is kept; is_elite is cast straight to LevelType.
        StageLevel stageLevel = (StageLevel)options[0];
        _stageSelected.lIndex = stageLevel.stage_no;
        _stageSelected.lType = (LevelType)stageLevel.is_elite;

        // The slide starts before the reload, so the panel moves in already showing the new
        // level's data.
        PlayEnterAni();

        RefreshData();
        RefreshUI();

        return null;
    }

    #endregion
}
