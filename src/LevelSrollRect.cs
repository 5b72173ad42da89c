/*
 * Lists the levels of one chapter and chapter type from the StageLevel table as LevelPartWidget
 * rows, and scrolls the selected one into view. The ChangeLevel flag controls rebuilding: a
 * rebuild clears it, while chapter events, a player_stage_level table event and DetachEvent set it
 * again. As a result, Init rebuilds only after one of those has happened. Level selection events
 * update only _stageSelected and the current widget reference.
 */
using Ixvovik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSrollRect : WidgetBase
{
    public RectTransform ContentTrans;
    public GridLayoutGroup ContentGrid;

    GameObject Content;

    private int cellNum = 2;

    public System.Action<Stage> SelectLevelCb;

    private List<StageLevel> _stageLevelList;

    private Dictionary<int, LevelPartWidget> _levelWidgetDict = new Dictionary<int, LevelPartWidget>();

    private LevelPartWidget _curSelectedLevelWidget;

    private StageSelect _stageSelected = StageSelect.Default;

    /// <summary>
    /// Starts as true so the first Init builds the rows.
    /// </summary>
    private bool ChangeLevel = true;

    /// <summary>
    /// Because DetachEvent marks the rows as stale, the first Init after any disable rebuilds them.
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
        _stageSelected = (StageSelect)options[0];
        RefreshData();
        if (ChangeLevel)
        {
            RefreshUI();
        }
    }

    private void RefreshData()
    {
        // The query text is built from the chapter index and the integer chapter type, sorted by
        // id; for example, chapter 2 with type 1 gives chapter_id = 2 and level = 1.
        _stageLevelList = DAO<StageLevel>.GetInfosWithSql(string.Format("select * from StageLevel where chapter_id = {0} and level = {1} order by id", _stageSelected.cIndex, (int)_stageSelected.cType));
    }

    private void RefreshUI()
    {
        if (!ChangeLevel)
        {
            return;
        }
        // Old rows are destroyed and the dictionary cleared before the empty check, so an empty
        // chapter shows no rows and leaves the content size unchanged.
        foreach (KeyValuePair<int, LevelPartWidget> kv in _levelWidgetDict)
        {
            Destroy(kv.Value.gameObject);
        }

        _levelWidgetDict.Clear();

        if (_stageLevelList.Count == 0)
        {
            return;
        }

        // Each row is cellSize.y plus spacing.y high; with a cell of 100, spacing of 20 and 5
        // levels, the height is 600.
        float _contentH = (ContentGrid.cellSize.y + ContentGrid.spacing.y) * _stageLevelList.Count;

        float _newPosy = -_contentH / 2.0f;

        for (int i = 0; i < _stageLevelList.Count; i++)
        {
            StageLevel sl = _stageLevelList[i];
            GameObject go = Instantiate(Resources.Load("prefabs/UI/NewWidget/level_widget_normal")) as GameObject;
            go.name += "_" + sl.id;

            RectTransform rt = go.GetComponent<RectTransform>();
            rt.SetParent(ContentTrans, false);
            LevelPartWidget lpw = rt.GetComponent<LevelPartWidget>();

            // A row counts as selected only when both stage_no and is_elite match the current
            // selection.
            if (sl.stage_no == _stageSelected.lIndex && sl.is_elite == (int)_stageSelected.lType)
            {
                go.name += "_selected";
                lpw.Init(sl, true);
                _curSelectedLevelWidget = lpw;
                // This places the content at -H/2 + (i - 0.5) * row. With the numbers above and i
                // = 2, that is -300 + 180 = -120. With no selected row, it stays at -300.
                _newPosy = _newPosy - i * (-(ContentGrid.cellSize.y + ContentGrid.spacing.y)) - (ContentGrid.cellSize.y + ContentGrid.spacing.y) * 0.5f;
            }
            else
            {
                lpw.Init(sl, false);
            }

            // Adding a second row with the same id throws.
            _levelWidgetDict.Add(sl.id, lpw);
            go.SetActive(true);
        }

        ContentTrans.sizeDelta = new Vector2(0, _contentH);
        ContentTrans.anchoredPosition = new Vector2(ContentTrans.anchoredPosition.x, _newPosy);
        ChangeLevel = false;
    }

    /// <summary>
    /// Choosing the level already selected does nothing. Otherwise _curSelectedLevelWidget must
    /// already be set, and sl.id must belong to one of the rows built for this chapter.
    /// </summary>
    private object[] OnLevelSelected(bool hasCallback, object[] options)
    {
        StageLevel sl = (StageLevel)options[0];
        int lIndex = sl.stage_no;
        LevelType lType = (LevelType)sl.is_elite;
        if (_stageSelected.lIndex != lIndex || _stageSelected.lType != lType)
        {
            _curSelectedLevelWidget.CancleSelected();
            _stageSelected.lIndex = lIndex;
            _stageSelected.lType = lType;
            _curSelectedLevelWidget = _levelWidgetDict[sl.id];
        }

        return null;
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_ChapterChanged, OnChapterChanged);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, OnChapterTypeChanged);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_LevelSelected, OnLevelSelected);
        EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_stage_level), LevelChangeWithDB);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_ChapterChanged, OnChapterChanged);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, OnChapterTypeChanged);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_LevelSelected, OnLevelSelected);
        EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_stage_level), LevelChangeWithDB);
        ChangeLevel = true;
    }

    private object[] OnChapterChanged(bool hasCallback, object[] options)
    {
        _stageSelected = (StageSelect)options[0];
        RefreshData();
        ChangeLevel = true;
        RefreshUI();
        return null;
    }

    private object[] OnChapterTypeChanged(bool hasCallback, object[] options)
    {
        _stageSelected = (StageSelect)options[0];

        RefreshData();
        ChangeLevel = true;
        RefreshUI();
        return null;
    }

    /// <summary>
    /// Only marks the rows as stale; the rebuild waits for the next Init.
    /// </summary>
    private object[] LevelChangeWithDB(bool hasCallback, object[] options)
    {
        string tableName = (string)options[0];
        if (tableName == "player_stage_level")
        {
            ChangeLevel = true;
        }
        return null;
    }
}
