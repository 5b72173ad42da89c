/*
 * Builds a vertical list of level entries for the chapter and chapter type held in a StageSelect,
 * and tracks which entry is selected. Init and both chapter events store the new StageSelect,
 * query the matching StageLevel rows through DAO, then RefreshUI destroys the old entry widgets
 * and instantiates one LevelWidget prefab per row, scrolling the content so the selected entry is
 * in view. Event handlers are registered while the object is enabled and removed on disable and on
 * destroy. When a LevelWidget broadcasts the level-selected event, the previously selected widget
 * is deselected and the widget dictionary, keyed by StageLevel id, supplies the new one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡列表滚动控件
/// </summary>
public class LevelScrollWidget : WidgetBase
{
    public System.Action<Ixvovik.Stage> SelectLevelCb;
    public RectTransform ContentTrans;
    public GridLayoutGroup ContentGrid;

    /// <summary>
    /// Rows for the current chapter and type, in id order; list index i decides both on-screen
    /// position and scroll offset.
    /// </summary>
    private List<Ixvovik.StageLevel> _stageLevelList;
    /// <summary>
    /// Set only when a row matches the stored stage number and type; otherwise it keeps its earlier
    /// value.
    /// </summary>
    private LevelWidget _curSelectedLevelWidget;

    /// <summary>
    /// Keyed by StageLevel id; Dictionary.Add throws if two rows in one refresh share an id.
    /// </summary>
    private Dictionary<int, LevelWidget> _levelWidgetDict = new Dictionary<int, LevelWidget>();

    /// <summary>
    /// cIndex and cType choose which rows are queried; lIndex and lType choose which of them is
    /// drawn as selected.
    /// </summary>
    private StageSelect _stageSelected = StageSelect.Default;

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

    //
    // public functions
    //
    public override void Init(params object[] options)
    {
        // options[0] must be a StageSelect, or the cast throws.
        _stageSelected = (StageSelect)options[0];

        RefreshData();

        RefreshUI();
    }
    
    //
    // private functions
    //
    private void RefreshData()
    {
        // Filters chapter_id by cIndex and the level column by the integer value of cType.
        _stageLevelList = Ixvovik.DAO<Ixvovik.StageLevel>
            .GetInfosWithSql("select * from StageLevel where chapter_id = " + _stageSelected.cIndex + " and level = " + (int)_stageSelected.cType
                             + " order by id");
    }

    private void RefreshUI()
    {
        // Destroy is deferred to the end of the frame, but clearing the dictionary at once lets
        // the new widgets be added under the same ids.
        foreach (var pair in _levelWidgetDict)
        {
            Destroy(pair.Value.gameObject);
        }
        _levelWidgetDict.Clear();

        // With no rows the old entries are still removed, while content size and scroll position
        // keep their previous values.
        if (_stageLevelList.Count == 0)
        {
            return;
        }

        // One row's pitch; the content height below counts one entry per row.
        float cellHeight = ContentGrid.cellSize.y + ContentGrid.spacing.y;
        float newOffset = 0f;

        for (int i = 0; i < _stageLevelList.Count; i++)
        {
            var info = _stageLevelList[i];
            // is_elite equal to 1 picks the special prefab, any other value the normal one.
            string prefabName = (info.is_elite == 1) ? "Prefabs/UI/Widgets/LevelSpecialWidget" : "Prefabs/UI/Widgets/LevelNormalWidget";
            var item = Instantiate(Resources.Load(prefabName)) as GameObject;
            item.name = item.name + "_" + info.id;
            RectTransform rect = item.GetComponent<RectTransform>();
            // Passing false keeps the prefab's local layout values so the grid can position the
            // item.
            rect.SetParent(ContentTrans, false);
            LevelWidget widget = rect.GetComponent<LevelWidget>();

            if(info.stage_no == _stageSelected.lIndex && info.is_elite == (int)_stageSelected.lType)
            {
                item.name = item.name + "_selected";
                widget.Init(info, true);
                _curSelectedLevelWidget = widget;

                // Example with cellHeight 100, ten rows and a 400-high viewport: selected i = 4
                // gives min(300, 1000 - 400) = 300, so the row before it sits at the top; i of 0
                // or 1 gives 0, and rows near the end are capped at 600 so the list never scrolls
                // past its last row.
                newOffset = Mathf.Min(Mathf.Max(0, (i - 1) * cellHeight), cellHeight * _stageLevelList.Count - (transform as RectTransform).rect.height);  //这么写是让它滚到背景的1/3处
            }
            else
            {
                widget.Init(info, false);
            }

            _levelWidgetDict.Add(info.id, widget);
        }

        // Keeps the current width and makes the height fit every row.
        ContentTrans.sizeDelta = new Vector2(ContentTrans.rect.width, cellHeight * _stageLevelList.Count);
        // newOffset stays 0 when no row matches, so the list then starts at the top.
        ContentTrans.anchoredPosition = new Vector2(ContentTrans.anchoredPosition.x, newOffset);
    }

    //
    // message handles
    //
    private void AttachEvent()
    {
        // Because this runs from OnEnable, a disabled list ignores chapter changes and does not
        // re-query when enabled again.
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_ChapterChanged, OnChapterChanged);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, OnChapterTypeChanged);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_LevelSelected, OnLevelSelected);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_ChapterChanged, OnChapterChanged);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, OnChapterTypeChanged);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_LevelSelected, OnLevelSelected);
    }

    private object[] OnChapterChanged(bool hasCallback, object[] options)
    {
        // Chapter and chapter-type changes do the same work: the new StageSelect carries both
        // fields.
        _stageSelected = (StageSelect)options[0];
        RefreshData();
        RefreshUI();

        return null;
    }

    private object[] OnChapterTypeChanged(bool hasCallback, object[] options)
    {
        _stageSelected = (StageSelect)options[0];
        RefreshData();
        RefreshUI();

        return null;
    }

    /// <summary>
    /// 响应关卡选中事件，更新当前选中的关卡条目
    /// </summary>
    /// <param name="hasCallback">If set to <c>true</c>
    /// 布尔值，是否有回调.</param>
    /// <param name="options">options[0]:被选中的StageLevel.</param>
    private object[] OnLevelSelected(bool hasCallback, object[] options)
    {
        Ixvovik.StageLevel info = (Ixvovik.StageLevel)options[0];
        int stageIndex = info.stage_no;     //stg.no
        LevelType level = (LevelType)info.is_elite;

        // Clicking the entry that is already selected changes nothing here; the clicked widget has
        // already marked itself selected before sending the event.
        if (_stageSelected.lIndex != stageIndex || _stageSelected.lType != level)
        {
            _curSelectedLevelWidget.CancleSelected();

            _stageSelected.lIndex = stageIndex;
            _stageSelected.lType = level;
            // The id must belong to a row from the current refresh, or the dictionary lookup
            // throws.
            _curSelectedLevelWidget = _levelWidgetDict[info.id];
        }
        return null;
    }
}
