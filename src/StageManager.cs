/*
 * Keeps the player's per-stage results in a dictionary keyed by stage level id, and answers lock,
 * star, win and selection questions from it together with config rows fetched through DAO queries.
 * Init creates the dictionary, InitStageResultData fills it from the local player_stage_level
 * table, and OnStageLevelChange, registered in Awake, keeps it in step with later updates and
 * deletes. Each such change refreshes the new-stage and newest-chapter state that
 * UpdateStageResult, the enter-mode selection and the story checks read afterwards. Stage level
 * ids pack chapter, chapter type, level number and elite flag into decimal digits, so several
 * methods encode or decode them with plain arithmetic.
 */
using System.Collections.Generic;
using System;
using Ixvovik;
using UnityEngine;

public class StageManager : MonoBehaviour
{
    /// <summary>
    /// Holds one StageResult per stage the player has a stored record for, whether won or not. It
    /// is null until Init runs, so Init must come before any query or table event.
    /// </summary>
    public Dictionary<int, StageResult> stageResultDict { get; private set; }
    public static StageManager Instance
    {
        // Resolves through GameRoot, so it yields null while GameRoot has no instance.
        get { return GameRoot.Instance != null ? GameRoot.Instance.stageManager : null; }
    }

    /// <summary>
    /// Set by every player_stage_level event to whether that event raised the won-stage count;
    /// UpdateStageResult reads it to choose the survival page enter mode.
    /// </summary>
    private bool _isUnLockedNewStage;
    /// <summary>
    /// Id of the stage whose event last raised the won count; IsNeedPlayStageStory compares it with
    /// a fixed id.
    /// </summary>
    private int _newestStageWinned;
    private bool _isStageStoryPlayed;
    private bool _isNewChapterUnLocked;
    /// <summary>
    /// Highest chapter in the unbroken run of unlocked chapters starting at 1, recomputed by
    /// CheckNewChapterUnLocked; starts at 1 before any check.
    /// </summary>
    private int _newestChapterIdUnLocked = 1;

    void Awake()
    {
        // The handler is registered here, but the dictionary it edits is only created by Init, so
        // Init has to run before the first table event fires.
        EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_stage_level), OnStageLevelChange);
    }

    // DataStore.Instance.Update TableName.player_stage_level时回调
    object[] OnStageLevelChange(bool hasCallback, object[] options)
    {
        // options carries the table name, the event type boxed as an int, and the changed row as a
        // column dictionary, in that order.
        string _tableName = (string)options[0];
        DataStoreEventType _eventType = (DataStoreEventType)(int)options[1];
        Dictionary<string, object> _record = (Dictionary<string, object>)options[2];

        int _curStageId = (int)_record["stage_level_id"];
        // The won count is taken before the change so that, after it, a rise shows this event won
        // a stage that had not been won before.
        int oldUnlockStageCount = GetWinnedStageCount();
        if (_eventType == DataStoreEventType.Update)
        {
            // Removing the old entry first lets Add below insert the fresh result without a
            // duplicate-key exception, as long as the new result's id is the same key.
            stageResultDict.Remove(_curStageId);
            StageResultSrvData _resultSrvData = new StageResultSrvData();
            _resultSrvData.InitWithDB(_record);
            StageResult _result = new StageResult();
            _result.Init(_resultSrvData);
            stageResultDict.Add(_result.srvData.id, _result);

        }
        else if (_eventType == DataStoreEventType.Delete)
        {
            stageResultDict.Remove(_curStageId);
        }
        // Re-checking chapters only when the won count rises keeps the chapter scan off updates
        // that change nothing about unlocking, such as a new score on a stage already won.
        _isUnLockedNewStage = GetWinnedStageCount() > oldUnlockStageCount;
        if (_isUnLockedNewStage)
        {
            _newestStageWinned = _curStageId;
            CheckNewChapterUnLocked();
        }
        return null;
    }


    public bool Init()
    {
        // Replaces any earlier dictionary, so results held by the old one are dropped.
        stageResultDict = new Dictionary<int, StageResult>();
        return true;
    }
    public void Clear()
    {
        stageResultDict.Clear();
    }

    public void InitStageResultData()
    {
        // Clearing first makes a reload start from the stored table alone; rows with a repeated id
        // would still make Add throw.
        stageResultDict.Clear();
        List<Dictionary<string, object>> list = DataStore.Instance.Query("select * from player_stage_level");
        for (int i = 0; i < list.Count; i++)
        {
            StageResultSrvData _resultSrvData = new StageResultSrvData();
            _resultSrvData.InitWithDB(list[i]);
            StageResult _result = new StageResult();
            _result.Init(_resultSrvData);
            stageResultDict.Add(_result.srvData.id, _result);
        }
        // Runs once after the full load so the newest-chapter state matches the loaded results.
        CheckNewChapterUnLocked();
    }


    #region static method

    public List<int> GetHistoryResultByStageLevelId(int stageLevelId)
    {
        StageResult _stageResult;
        // Reads through Instance rather than this object's own field; the result is null when the
        // stage has no stored record.
        StageManager.Instance.stageResultDict.TryGetValue(stageLevelId, out _stageResult);
        if (_stageResult != null)
        {
            return _stageResult.GetHistoryResult();
        }
        return null;
    }


    public int GetHighestScore(int stageLevelId)
    {

        // Returns 0 both when the stage has no record and when the stored entry is null.
        if (stageResultDict.ContainsKey(stageLevelId))
        {
            StageResult _stageResult = stageResultDict[stageLevelId];
            if (_stageResult == null)
                return 0;
            return _stageResult.srvData.score;
        }

        return 0;
    }

    #endregion

    #region 页面相关


    /// <summary>
    /// 获取最后一次选择的stage
    /// </summary>
    /// <returns></returns>
    public StageSelect GetLastStageSelected()
    {
        StageSelect _ss = LocalDataManager.Instance.GetLastSavedStageSelected();
        return _ss;
    }


    /// <summary>
    /// 获取UI界面应该进行的展示的Stage
    /// </summary>
    /// <param name="enterMode"></param>
    /// <returns></returns>
    public StageSelect GetLastStageSelectedWithEnterMode(SelectLevelPage.EnterMode enterMode)
    {
        // Starts from the locally saved selection and, depending on how the page was entered,
        // either keeps it or moves its level or chapter fields.
        StageSelect _ss = GetLastStageSelected();
        switch (enterMode)
        {
            case SelectLevelPage.EnterMode.UIEnter:
            case SelectLevelPage.EnterMode.BattleBackWinNewUnlock:
                // Entering from the menu, or returning from a win that unlocked a stage, moves the
                // selection to the last unlocked normal level of the saved chapter. If the chapter
                // has no matching rows, the first normal level is used.
                StageLevel lastUnLockedSl = GetLastUnLockedStageLevelOfChapter(_ss.cIndex, _ss.cType);
                if (lastUnLockedSl == null)
                {
                    _ss.lIndex = 1;
                    _ss.lType = LevelType.Normal;
                }
                else
                {
                    _ss.lIndex = lastUnLockedSl.stage_no;
                    _ss.lType = (LevelType)lastUnLockedSl.is_elite;
                }
                break;
            // Returning without a new unlock keeps the saved selection unchanged.
            case SelectLevelPage.EnterMode.UIBack:
            case SelectLevelPage.EnterMode.BattleBackFail:
            case SelectLevelPage.EnterMode.BattleBackWinNoNewUnlock:
            case SelectLevelPage.EnterMode.RaidBack:
                break;
            // A newly unlocked chapter jumps to its first normal level; chapter type is reset to
            // Normal.
            case SelectLevelPage.EnterMode.NewChapterUnLocked:
                _ss.cIndex = _newestChapterIdUnLocked;
                _ss.cType = ChapterType.Normal;
                _ss.lIndex = 1;
                _ss.lType = LevelType.Normal;
                break;
        }
        return _ss;
    }

    /// <summary>
    /// Same selection rules as the SelectLevelPage overload, keyed on the survival page's enter
    /// modes.
    /// </summary>
    public StageSelect GetLastStageSelectedWithEnterMode(SurvivalModePage.EnterMode enterMode)
    {
        StageSelect _ss = GetLastStageSelected();
        switch (enterMode)
        {
            case SurvivalModePage.EnterMode.UIEnter:
            case SurvivalModePage.EnterMode.BattleBackWinNewUnlock:
                StageLevel lastUnLockedSl = GetLastUnLockedStageLevelOfChapter(_ss.cIndex, _ss.cType);
                if (lastUnLockedSl == null)
                {
                    _ss.lIndex = 1;
                    _ss.lType = LevelType.Normal;
                }
                else
                {
                    _ss.lIndex = lastUnLockedSl.stage_no;
                    _ss.lType = (LevelType)lastUnLockedSl.is_elite;
                }
                break;
            case SurvivalModePage.EnterMode.UIBack:
            case SurvivalModePage.EnterMode.BattleBackFail:
            case SurvivalModePage.EnterMode.BattleBackWinNoNewUnlock:
            case SurvivalModePage.EnterMode.RaidBack:
                break;
            case SurvivalModePage.EnterMode.NewChapterUnLocked:
                _ss.cIndex = _newestChapterIdUnLocked;
                _ss.cType = ChapterType.Normal;
                _ss.lIndex = 1;
                _ss.lType = LevelType.Normal;
                break;
        }
        return _ss;
    }

    /// <summary>
    /// 根据关卡选择界面的状态信息生成StageLevelIdWithStageSelect
    /// </summary>
    /// <returns></returns>
    public int GetStageLevelIdWithStageSelect(StageSelect ss)
    {
        // Packs the selection into decimal digits: chapter times 10000, chapter type times 1000,
        // level index times 10, plus 1 for elite. For chapter 2, a type whose value is 1, level 3
        // and elite, this gives 20000 + 1000 + 30 + 1 = 21031. Level index must stay below 100 and
        // type below 10, or the fields run into each other and the decode methods split them
        // wrongly.
        return ss.cIndex * 10000 + (int)ss.cType * 1000 + ss.lIndex * 10 + (ss.lType == LevelType.Elite ? 1 : 0);
    }

    /// <summary>
    /// 根据StageLevelId获取章节
    /// </summary>
    /// <param name="stageLevelId"></param>
    /// <returns></returns>
    public int GetChapterIndexWithStageLeveId(int stageLevelId)
    {
        // Integer division drops the lower four digits, so 21031 gives chapter 2.
        return (int)(stageLevelId / 10000);
    }

    /// <summary>
    /// 根据StageLevelId获取章节难度
    /// </summary>
    /// <param name="stageLevelId"></param>
    /// <returns></returns>
    public int GetChapterDifficultWithStageLevelId(int stageLevelId)
    {
        // The remainder keeps the lower four digits and the division then isolates the thousands
        // digit, so 21031 gives 1031 and then a difficulty of 1.
        int _chapterDifficult = stageLevelId % 10000;
        _chapterDifficult = _chapterDifficult / 1000;
        return _chapterDifficult;
    }

    #endregion

    /// <summary>
    /// 根据一个章节号获取改章节的第一个关卡
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    public int GetFirstStageLevelIdOfChapter(int chapterId)
    {
        // Encodes type digit 1, level 1 and non-elite under the packing used by
        // GetStageLevelIdWithStageSelect, so chapter 3 gives 31010.
        return chapterId * 10000 + 1000 + 10;
    }

    public Ixvovik.Stage GetStageWithStageSelect(StageSelect ss)
    {
        Ixvovik.Stage _stage = null;
        // Matches on chapter, level number and elite flag only; the chapter type in the selection
        // is not part of the query.
        _stage = Ixvovik.DAO<Ixvovik.Stage>.GetInfoWithSql(string.Format("select * from Stage where chapter_id = {0} and no={1} and is_elite={2}",
                                                                       ss.cIndex, ss.lIndex, (int)ss.lType));
        return _stage;
    }

    public Ixvovik.Stage GetStageWithStageLevelId(int stageLevelId)
    {
        Ixvovik.Stage _stage = null;
        // Returns null when no StageLevel row has this id; otherwise the Stage row is found from
        // that row's chapter, number and elite flag.
        Ixvovik.StageLevel _stageLevel = Ixvovik.DAO<Ixvovik.StageLevel>.GetById(stageLevelId);
        if (_stageLevel != null)
        {
            _stage = Ixvovik.DAO<Ixvovik.Stage>.GetInfoWithSql(string.Format("select * from Stage where chapter_id = {0} and no={1} and is_elite={2}",
                                                                           _stageLevel.chapter_id, _stageLevel.stage_no, _stageLevel.is_elite));
        }
        return _stage;
    }

    /// <summary>
    /// 根据关卡选择界面信息获取StageLevel
    /// </summary>
    /// <param name="ss"></param>
    /// <returns></returns>
    public Ixvovik.StageLevel GetStageLevelWithStageSelect(StageSelect ss)
    {
        Ixvovik.StageLevel _stageLevel = null;
        // Looks the row up by the packed id, so a selection whose fields fall outside the digit
        // ranges finds a different row or none.
        _stageLevel = Ixvovik.DAO<Ixvovik.StageLevel>.GetById(Instance.GetStageLevelIdWithStageSelect(ss));
        return _stageLevel;
    }
    /// <summary>
    /// 获取某个章节下最靠近的一个解锁关卡
    /// </summary>
    /// <param name="chapterId"></param>
    public Ixvovik.StageLevel GetLastUnLockedStageLevelOfChapter(int chapterId, ChapterType chapterType)
    {
        Ixvovik.StageLevel _stageLevel = null;
        // Fetches only the non-elite rows of the chapter whose level equals the chapter type's
        // numeric value, ordered by stage_no.
        List<Ixvovik.StageLevel> _stageLevels = Ixvovik.DAO<Ixvovik.StageLevel>.GetInfosWithSql(string.Format("select * from StageLevel where chapter_id={0} and is_elite=0 and level={1} order by stage_no",
                                                                                                           chapterId,
                                                                                                           (int)(chapterType - 1 + 1)));
        if (_stageLevels != null && _stageLevels.Count > 0)
        {
            // The first row is taken without a lock check, so a chapter whose rows are all locked
            // still yields its first level.
            _stageLevel = _stageLevels[0];
            for (int i = 1; i < _stageLevels.Count; i++)
            {
                // The loop does not stop at a locked level, so the result is the last unlocked row
                // in stage_no order. With levels 1 to 4 where only 1 and 2 are unlocked, level 2
                // is returned.
                if (!IsStageLevelLocked(_stageLevels[i].id))
                {
                    _stageLevel = _stageLevels[i];
                }
            }
        }
        return _stageLevel;
    }

    #region 各类信息获取
    /// <summary>
    /// 获取章节中的最大星数
    /// </summary>
    /// <param name="chapter"></param>
    /// <returns></returns>
    public int GetMaxStarOfChapter(int chapter)
    {
        // Counts only rows at level 1 and allows three stars each, so a chapter with 8 such rows
        // gives 24.
        List<Ixvovik.StageLevel> _stageLevels = Ixvovik.DAO<Ixvovik.StageLevel>.GetInfosWithSql(string.Format("select * from StageLevel where chapter_id={0} and level=1", chapter));
        return _stageLevels.Count * 3;
    }
    /// <summary>
    /// 获取关卡的星级
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public int GetStarOfLevel(int stageId)
    {
        if (stageResultDict.ContainsKey(stageId))
        {
            // A stored record that is not a win counts 0 stars, because StageResult counts stars
            // only for won stages.
            return stageResultDict[stageId].GetStarCount();
        }
        return 0;
    }
    /// <summary>
    /// 获取章节内的总星数
    /// </summary>
    /// <param name="chapter"></param>
    /// <param name="difficult"></param>
    /// <returns></returns>
    public int GetTotalStarGotOfChapter(int chapter, int difficult)
    {
        int totalStarGot = 0;
        foreach (KeyValuePair<int, StageResult> _pair in stageResultDict)
        {
            // Picks results by decoding each key's chapter and difficulty digits, so only keys
            // built with the packed-id layout match.
            if (GetChapterIndexWithStageLeveId(_pair.Key) == chapter &&
                GetChapterDifficultWithStageLevelId(_pair.Key) == difficult)
            {
                totalStarGot += _pair.Value.GetStarCount();
            }
        }
        return totalStarGot;
    }


    /// <summary>
    /// 获得总星数
    /// </summary>
    /// <returns></returns>
    public int GetTotalStarGot()
    {
        int totalStarGot = 0;
        foreach (KeyValuePair<int, StageResult> _pair in stageResultDict)
        {
            // Sums stars over all stored stages of every chapter and difficulty;
            // IsStageLevelLocked compares this total with a level's star requirement.
            totalStarGot += _pair.Value.GetStarCount();
        }
        return totalStarGot;
    }

    /// <summary>
    /// 根据commoldata上的id获取一组goodsId
    /// </summary>
    /// <returns>The goods id list.</returns>
    /// <param name="id">Config id.</param>
    public List<int> GetGoodsIdsById(int id)
    {
        // Stays null when no config row has this id, so callers must check for null before using
        // the list.
        List<int> goodsids = null;
        Ixvovik.BattlePrepareCfg go = Ixvovik.DAO<Ixvovik.BattlePrepareCfg>.GetById(id);
        if (go != null)
        {
            goodsids = new List<int>();
            string _debuff = string.Empty;
            for (int i = 1; i <= go.goods_count; i++)
            {
                // Builds field names goods_1 up to goods_N, where N is goods_count, and reads each
                // one by reflection. A goods_count of 3 reads goods_1, goods_2 and goods_3. A
                // count larger than the number of such fields makes GetField return null and the
                // read throw.
                _debuff = "goods_" + i;
                int _gcount = Convert.ToInt32(go.GetType().GetField(_debuff).GetValue(go));
                goodsids.Add(_gcount);
            }
        }
        return goodsids;
    }

    /// <summary>
    /// 准备界面中是否有复活的配置
    /// </summary>
    /// <returns><c>true</c>, if revival config was ised, <c>false</c> otherwise.</returns>
    public bool IsRevivalConfig()
    {

        // Checks config row 4 for either of two fixed goods ids; false when that row is missing.
        List<int> goodIds = GetGoodsIdsById(4);
        if (goodIds != null)
        {
            for (int i = 0; i < goodIds.Count; i++)
            {
                if (goodIds[i] == 50012 || goodIds[i] == 50013)
                {
                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// 根据图标名称来读取图片路径
    /// </summary>
    /// <returns>The stage map with icon name.</returns>
    /// <param name="iconName">Icon name.</param>
    public Sprite GetStageMapWithIconName(string iconName)
    {
        // Loads the icon under the StageIcon folder with a "WU" prefix and falls back to a common
        // stage texture; the result can still be null if neither path loads as a sprite.
        Sprite _icon = Resources.Load("Textures/NewUITextures/StageIcon/WU" + iconName,
                typeof(Sprite)) as Sprite;
        if (_icon == null)
        {
            _icon = Resources.Load("Textures/Common/Stage0003",
                    typeof(Sprite)) as Sprite;
        }
        return _icon;
    }
    /// <summary>
    /// 根据图表名称在outset路径下来读取图片路径
    /// </summary>
    /// <returns>The stage map with icon name at out set.</returns>
    /// <param name="iconName">Icon name.</param>
    public Sprite GetStageMapWithIconNameAtIxvoVik(string iconName)
    {
        // Uses the icon name without a prefix; the fallback loads the StageIcon folder path itself
        // as a sprite.
        Sprite _icon = Resources.Load("Textures/NewUITextures/StageIcon/" + iconName,
                typeof(Sprite)) as Sprite;
        if (_icon == null)
        {
            _icon = Resources.Load("Textures/NewUITextures/StageIcon",
                    typeof(Sprite)) as Sprite;
        }
        return _icon;
    }

    public List<int> GetBattlePrepareGoodsSelected(PreparePage.BattleType battleType)
    {
        List<int> _list = LocalDataManager.Instance.GetBattlePrepareGoodsSelected(battleType);
        return _list;
    }

    #endregion

    #region 关卡结果相关

    /// <summary>
    /// 获取普通模式通关最大关卡
    /// </summary>
    /// <returns></returns>
    public int GetMaxStageLevelIdWinnedInNormalMode()
    {
        int _maxStageLevelWinned = 0;
        foreach (KeyValuePair<int, StageResult> _pair in stageResultDict)
        {
            // The config row is fetched only for won stages whose id beats the current best, which
            // keeps DAO lookups down. The result is 0 when no normal, non-elite stage has been
            // won.
            if (_pair.Value.IsStageWin() && _pair.Key > _maxStageLevelWinned)
            {
                StageLevel _sl = Ixvovik.DAO<Ixvovik.StageLevel>.GetById(_pair.Key);
                if (_sl.level == (int)ChapterType.Normal
                    && _sl.is_elite == 0)
                {
                    _maxStageLevelWinned = _pair.Key;
                }
            }
        }
        return _maxStageLevelWinned;
    }

    /// <summary>
    /// 获取通关的关卡数
    /// </summary>
    /// <returns></returns>
    public int GetWinnedStageCount()
    {
        int _winnedStageCount = 0;
        foreach (KeyValuePair<int, StageResult> _pair in stageResultDict)
        {
            if (_pair.Value.IsStageWin())
            {
                // Counts won stages across all modes and difficulties. OnStageLevelChange compares
                // this count before and after each change to detect a newly won stage.
                _winnedStageCount++;
            }
        }
        return _winnedStageCount;
    }
    /// <summary>
    /// 根据难度获取澈底里的文字
    /// </summary>
    /// <returns>The stage level text.</returns>
    /// <param name="level">Level.</param>
    public string GetStageLevelText(int level)
    {
        string _str = string.Empty;
        switch (level)
        {
            // Levels 1 to 4 each map to their own localization key, and any other value falls back
            // to the level-1 key.
            case 1:
                _str = "mode001";
                break;
            case 2:
                _str = "mode002";
                break;
            case 3:
                _str = "mode003";
                break;
            case 4:
                _str = "mode004";
                break;
            default:
                _str = "mode001";
                break;
        }
        return Localization.Instance.GetText(_str);
    }
    /// <summary>
    /// 根据难度获取颜色
    /// </summary>
    /// <returns>The stage level color.</returns>
    /// <param name="level">Level.</param>
    public Color GetStageLevelColor(int level)
    {
        Color _color = Color.white;
        switch (level)
        {
            case 1:
                // The three-argument Color constructor sets alpha to 1, matching the explicit
                // alpha of the other cases; unknown levels stay white.
                _color = new Color(76f / 255f, 220f / 255f, 1f / 255f);
                break;
            case 2:
                _color = new Color(59f / 255f, 123f / 255f, 197f / 255f);
                break;
            case 3:
                _color = new Color(1, 0, 0, 1);
                break;
            case 4:
                _color = new Color(192f / 255f, 1f / 255f, 1, 1);
                break;
            default:
                _color = Color.white;
                break;
        }
        return _color;
    }
    /// <summary>
    /// 关卡是否未解锁
    /// </summary>
    /// <returns></returns>
    public bool IsStageLevelLocked(int stageLevelId)
    {
        // Checks run in a fixed order. Any stored record means unlocked; a zero prerequisite means
        // unlocked. Otherwise the level is locked if the prerequisite stage is not won, if the
        // total stars across all stages fall below req_star, or if the role level is below req_lv.
        if (stageResultDict.ContainsKey(stageLevelId))
        {
            return false;
        }
        // Reached only for stages without a record; the DAO row is dereferenced without a null
        // check, so the id must exist in StageLevel config.
        Ixvovik.StageLevel _stageLevel = Ixvovik.DAO<Ixvovik.StageLevel>.GetById(stageLevelId);
        if (_stageLevel.req_stage_level_id == 0)
        {
            return false;
        }
        bool isPreStageLevelWin = StageManager.Instance.IsStageLevelWin(_stageLevel.req_stage_level_id);
        if (!isPreStageLevelWin)
        {
            return true;
        }
        bool isStarEnough = GetTotalStarGot() >= _stageLevel.req_star;
        if (!isStarEnough)
        {
            return true;
        }
        bool isRoleLevelEnough = UserRoleManager.Instance.userRoleInfo.srvData.lv >= _stageLevel.req_lv;
        if (!isRoleLevelEnough)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike the single-argument version, this one evaluates both the star and the role-level
    /// checks once the prerequisite is won. It reports each unmet requirement through the out
    /// values and leaves met ones at 0. For req_lv 20 with a role at level 15 and enough stars, it
    /// sets lv to 20, leaves star at 0 and returns true.
    /// </summary>
    public bool IsStageLevelLocked(int stageLevelId, out int lv, out int star)
    {
        lv = 0;
        star = 0;

        if (stageResultDict.ContainsKey(stageLevelId))
        {
            return false;
        }
        Ixvovik.StageLevel _stageLevel = Ixvovik.DAO<Ixvovik.StageLevel>.GetById(stageLevelId);
        if (_stageLevel.req_stage_level_id == 0)
        {
            return false;
        }
        bool isPreStageLevelWin = StageManager.Instance.IsStageLevelWin(_stageLevel.req_stage_level_id);
        if (!isPreStageLevelWin)
        {
            // When the prerequisite is not won, both out values stay 0 even though the level is
            // locked.
            return true;
        }
        bool isRoleLevelEnough = UserRoleManager.Instance.userRoleInfo.srvData.lv >= _stageLevel.req_lv;
        if (!isRoleLevelEnough)
        {
            lv = _stageLevel.req_lv;
        }
        bool isStarEnough = GetTotalStarGot() >= _stageLevel.req_star;
        if (!isStarEnough)
        {
            star = _stageLevel.req_star;
        }

        return !(isPreStageLevelWin && isStarEnough && isRoleLevelEnough);
    }

    /// <summary>
    /// 某个关卡是否通关
    /// </summary>
    /// <param name="stageLevelId"></param>
    /// <returns></returns>
    public bool IsStageLevelWin(int stageLevelId)
    {
        if (stageResultDict.ContainsKey(stageLevelId))
        {
            if (stageResultDict[stageLevelId].IsStageWin())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 某个关卡是否游玩过
    /// </summary>
    /// <param name="stageLevelId"></param>
    /// <returns></returns>
    public bool IsStageLevelPlayed(int stageLevelId)
    {
        // Any stored record counts as played, whether the stage was won or not.
        if (stageResultDict.ContainsKey(stageLevelId))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 获取今天通关次数
    /// </summary>
    /// <param name="stageLevelId"></param>
    /// <returns></returns>
    public int GetPassTimes(int stageLevelId)
    {
        if (stageResultDict.ContainsKey(stageLevelId))
        {
            // Counts apply only when the stored day equals today's zero-based UTC day of the year;
            // on 1 February, DayOfYear is 32, so srvData.days must be 31. Any other stored day
            // yields 0.
            if (System.DateTime.UtcNow.DayOfYear - 1 == stageResultDict[stageLevelId].srvData.days)
            {
                return stageResultDict[stageLevelId].srvData.times;
            }
            else
            {
                return 0;
            }
        }
        return 0;
    }


    /// <summary>
    /// 获取今日重置次数
    /// </summary>
    /// <param name="stageLevelId"></param>
    /// <returns></returns>
    public int GetResetTimes(int stageLevelId)
    {
        if (stageResultDict.ContainsKey(stageLevelId))
        {
            // Uses the same zero-based UTC day match as GetPassTimes, applied to the reset count.
            if (System.DateTime.UtcNow.DayOfYear - 1 == stageResultDict[stageLevelId].srvData.days)
            {
                return stageResultDict[stageLevelId].srvData.reset;
            }
            else
            {
                return 0;
            }
        }
        return 0;
    }





    /// <summary>
    /// 章节是否解锁
    /// </summary>
    /// <param name="chapter"></param>
    /// <returns></returns>
    public bool IsChapterUnLocked(int chapter)
    {
        // Chapter 1 is always unlocked, which also guarantees that the downward chapter search in
        // SaveLastStageSelected ends by chapter 1.
        if (chapter == 1)
        {
            return true;
        }

        // A chapter counts as unlocked when its first level has any record or when that level's
        // prerequisite stage is won. Star and role-level requirements are not checked here.
        int firstStageLevelIdInChapter = GetFirstStageLevelIdOfChapter(chapter);
        if (stageResultDict.ContainsKey(firstStageLevelIdInChapter))
        {
            return true;
        }

        Ixvovik.StageLevel _stageLevel = Ixvovik.DAO<Ixvovik.StageLevel>.GetById(firstStageLevelIdInChapter);
        bool isPreStageLevelWin = IsStageLevelWin(_stageLevel.req_stage_level_id);
        return isPreStageLevelWin;
    }


    /// <summary>
    /// 某个章节的某个难度是否解锁
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public bool IsDiffcultyUnLocked(int level)
    {
        // A difficulty is judged by chapter 1, stage 1 at that level: it is unlocked once that
        // row's prerequisite stage is won. This query does not filter on the elite flag.
        Ixvovik.StageLevel _stageLevel = Ixvovik.DAO<Ixvovik.StageLevel>.GetInfoWithSql(string.Format("select * from StageLevel where chapter_id=1 and stage_no=1 and level={0}", level));
        return IsStageLevelWin(_stageLevel.req_stage_level_id);
    }

    public bool IsDiffcultyTypeUnLocked(ChapterType type)
    {
        // Normal is always unlocked; other types use the non-elite chapter 1, stage 1 row at the
        // type's numeric level.
        if (type == ChapterType.Normal)
        {
            return true;
        }
        Ixvovik.StageLevel _stageLevel = Ixvovik.DAO<Ixvovik.StageLevel>.GetInfoWithSql(string.Format("select * from StageLevel where chapter_id=1 and stage_no=1 and is_elite=0 and level={0}",
                                                                                                   (int)type));
        return IsStageLevelWin(_stageLevel.req_stage_level_id);
    }


    /// <summary>
    /// 保存最后一次
    /// </summary>
    /// <returns></returns>
    public bool SaveLastStageSelected(StageSelect ss)
    {
        // Zero, negative or None fields default to chapter 1, Normal and level 1, so a blank
        // selection saves as the first normal level.
        ss.cIndex = ss.cIndex <= 0 ? 1 : ss.cIndex;
        ss.cType = ss.cType == ChapterType.None ? ChapterType.Normal : ss.cType;
        ss.lIndex = ss.lIndex <= 0 ? 1 : ss.lIndex;
        ss.lType = ss.lType == LevelType.None ? LevelType.Normal : ss.lType;
        if (IsStageLevelLocked(GetStageLevelIdWithStageSelect(ss)))
        {
            // A locked selection walks chapters downward from the current one until an unlocked
            // chapter is found. The selection then moves to that chapter's last unlocked level, or
            // to level 1 normal if the chapter has no matching rows.
            for (int i = ss.cIndex; i > 0; i--)
            {
                ss.cIndex = i;
                if (IsChapterUnLocked(i))
                {
                    break;
                }
            }
            Ixvovik.StageLevel lastUnlockedSl = GetLastUnLockedStageLevelOfChapter(ss.cIndex, ss.cType);
            if (lastUnlockedSl == null)
            {
                ss.lIndex = 1;
                ss.lType = LevelType.Normal;
            }
            else
            {
                ss.lIndex = lastUnlockedSl.stage_no;
                ss.lType = (LevelType)lastUnlockedSl.is_elite;
            }
        }

        bool _success = LocalDataManager.Instance.SaveStageSelected(ss);
        return _success;
    }

    public bool SaveBattlePrepareGoodsSelected(PreparePage.BattleType battleType, List<int> goodsSelected)
    {
        // A None battle type is rejected without saving.
        if (battleType == PreparePage.BattleType.None)
        {
            return false;
        }
        LocalDataManager.Instance.SaveBattlePrepareGoodsSelected(battleType, goodsSelected);
        return true;
    }
    #endregion




    #region 新章节解锁相关

    public bool IsNewChapterUnLocked()
    {
        return _isNewChapterUnLocked;
    }

    public int GetNewestChapterUnLocked()
    {
        return _newestChapterIdUnLocked;
    }

    public bool IsLastChapterStoryEndShowed()
    {
        // With no chapter before the newest unlocked one, there is no end story to wait for, so it
        // counts as shown.
        if (_newestChapterIdUnLocked <= 1)
        {
            return true;
        }
        // A stored story flag of 0 means not shown; any other value means shown.
        if (LocalDataManager.Instance.GetChapterStory(_newestChapterIdUnLocked - 1, StoryType.End) == 0)
            return false;
        else
            return true;
    }
    public bool IsNewestChapterStoryStartShowed()
    {
        // Only a chapter id below 1 skips the check; chapter 1 still looks up its start story
        // flag.
        if (_newestChapterIdUnLocked < 1)
        {
            return true;
        }

        if (LocalDataManager.Instance.GetChapterStory(_newestChapterIdUnLocked, StoryType.Start) == 0)
            return false;
        else
            return true;
    }
    #endregion


    #region 特定关卡开启弹框
    /// <summary>
    /// 是否需要弹出关卡开启
    /// </summary>
    /// <param name="stageLevelId"></param>
    /// <returns></returns>
    public bool IsNeedPlayStageStory(out int stageLevelId)
    {
        // True only while the newest won stage is this one fixed id and the story flag has not
        // been set through SetStageStoryPlayed.
        if (_newestStageWinned == 11030 && !_isStageStoryPlayed)
        {
            stageLevelId = 11030;
            return true;
        }
        stageLevelId = 0;
        return false;
    }
    #endregion


    public void UpdateStageResult(int stageLevelId, bool isTaskDone)
    {
        // A failed task always selects the fail enter mode, whatever the last table event
        // recorded.
        if (!isTaskDone)
        {
            SurvivalModePage.enterMode = SurvivalModePage.EnterMode.BattleBackFail;
            return;
        }
        // Relies on the player_stage_level event for this battle having already run, since that
        // event is what sets _isUnLockedNewStage.
        if (_isUnLockedNewStage)
        {
            SurvivalModePage.enterMode = SurvivalModePage.EnterMode.BattleBackWinNewUnlock;
        }
        else
        {
            SurvivalModePage.enterMode = SurvivalModePage.EnterMode.BattleBackWinNoNewUnlock;
        }
    }

    public void SetStageStoryPlayed(int stageLevelId, bool played)
    {
        // One flag covers every stage; the id argument does not select a separate flag.
        _isStageStoryPlayed = played;
    }

    void CheckNewChapterUnLocked()
    {
        List<Chapter> _chapterCfgLists = Ixvovik.DAO<Ixvovik.Chapter>.GetAllInfos("Chapter");
        // Scans chapters 1 up to the number of Chapter config rows and stops at the first locked
        // one, so the newest chapter is the end of the unbroken unlocked run. With chapters 1 and
        // 2 unlocked and 3 locked, the result is 2. With no config rows, the previous value is
        // kept.
        for (int i = 1; i <= _chapterCfgLists.Count; i++)
        {
            if (IsChapterUnLocked(i))
            {
                _newestChapterIdUnLocked = i;
            }
            else { break; }
        }
        int firstStageLevelIdInChapter = GetFirstStageLevelIdOfChapter(_newestChapterIdUnLocked);
        // The newest chapter counts as newly unlocked while its first level is not yet won; with
        // newest chapter 2, this tests id 21010.
        _isNewChapterUnLocked = !IsStageLevelWin(firstStageLevelIdInChapter);
    }
}
