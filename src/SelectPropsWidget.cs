/*
 * Scrollable list of PropCellWidget cells for choosing up to three props before a battle. Init
 * reads the battle type, the earlier selections and a first index, builds one cell per allowed
 * goods id of that battle type, and scrolls to the first index. Cells report toggles through
 * PropCellSelected, which updates _selectedGoodsIds and forwards to the parent PreparePage;
 * CancleSelectedProp does the reverse when called from outside.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Ixvovik;

public class SelectPropsWidget : WidgetBase
{
    public RectTransform contentRT;
    public GridLayoutGroup contentGrid;

    public GameObject propCell;
    public bool NeedTTLock { get; set; }

    private PreparePage _parent;
    private PreparePage.BattleType _battleType = PreparePage.BattleType.NormalPvE;
    private BattlePrepareCfg _battlePrepareCfg;
    protected int _firstIDX;
    private Dictionary<int, PropCellWidget> _propCells = new Dictionary<int, PropCellWidget>();
    private List<int> _selectedGoodsIds = new List<int>();

    /// <summary>
    /// options[0] is the battle type, options[1] a List&lt;int&gt; in which -1 marks an empty slot
    /// and is skipped, and options[2] the row to scroll to. Selections are collected before
    /// RefreshData so each cell is built with the right checked state.
    /// </summary>
    public override void Init(params object[] options)
    {
        _battleType = (PreparePage.BattleType)options[0];
        List<int> selectGoodsIds = (List<int>)options[1];
        _firstIDX = (int)options[2];
        for (int i = 0; i < selectGoodsIds.Count; i++)
        {
            if (selectGoodsIds[i] != -1)
            {
                _selectedGoodsIds.Add(selectGoodsIds[i]);
            }
        }
        RefreshData();
        RefreshUI();
    }

    public void SetParent(PreparePage pp)
    {
        _parent = pp;
    }

    private void Start()
    {

    }

    public void PropCellSelected(int goodsId, Vector2 pos, bool isSelected)
    {
        if (isSelected)
        {
            _selectedGoodsIds.Add(goodsId);
        }
        else
        {
            _selectedGoodsIds.Remove(goodsId);
        }

        if (_parent != null)
        {
            _parent.PropSelected(goodsId, pos, isSelected);
        }
    }

    /// <summary>
    /// Unchecks the cell if one exists for the id. It still removes the id and tells the parent,
    /// with a zero position, even when no cell matches.
    /// </summary>
    public void CancleSelectedProp(int goodsId)
    {
        PropCellWidget pcw;
        _propCells.TryGetValue(goodsId, out pcw);
        if (pcw != null)
        {
            pcw.CancleSelect();
        }
        _selectedGoodsIds.Remove(goodsId);
        if (_parent != null)
        {
            _parent.PropSelected(goodsId, Vector3.zero, false);
        }
    }

    public bool CanSelectMore()
    {
        // The limit of three also counts preselected ids that have no cell.
        return _selectedGoodsIds.Count < 3;
    }

    /// <summary>
    /// These lookups throw KeyNotFoundException when the id was filtered out or is not in this
    /// battle's list.
    /// </summary>
    internal PropCellWidget GetGrenadeCell()
    {
        return _propCells[50002];
    }

    internal PropCellWidget GetFocusFire()
    {
        return _propCells[50005];
    }

    internal PropCellWidget GetMedkit()
    {
        return _propCells[50004];
    }

    internal PropCellWidget GetRPG()
    {
        return _propCells[50003];
    }

    private void RefreshData()
    {
        // The battle type's integer value is the key for the goods list. Ids 20004 and 50013, and
        // any id that Booter will not show, get no cell.
        List<int> goodsIds = StageManager.Instance.GetGoodsIdsById((int)_battleType);
        if (goodsIds != null)
        {
            for (int i = 0; i < goodsIds.Count; i++)
            {
                if (goodsIds[i] == 20004)
                {
                    continue;
                }
                // 过滤掉满血购买选项
                else if (goodsIds[i] == 50013)
                {
                    continue;
                }

                if (!Booter.CanShowItem(goodsIds[i]))
                {
                    continue;
                }

                GameObject childObj = GameObject.Instantiate<GameObject>(propCell);
                RectTransform childRT = childObj.GetComponent<RectTransform>();
                childRT.SetParent(contentRT, false);
                PropCellWidget childPCW = childObj.GetComponent<PropCellWidget>();
                childPCW.Init(goodsIds[i], _selectedGoodsIds.Contains(goodsIds[i]));
                childPCW.SetParent(this);
                // Dictionary.Add throws on a repeated goods id, so the list must not contain
                // duplicates.
                _propCells.Add(goodsIds[i], childPCW);
            }
        }
        // Height is the per-cell pitch times the cell count, with padding counted once per cell.
        // For example, cell 100, spacing 10, padding 5+5 and 4 cells give 480.
        contentRT.sizeDelta = new Vector2(contentRT.rect.width, (contentGrid.cellSize.y + contentGrid.spacing.y + contentGrid.padding.top + contentGrid.padding.bottom) * _propCells.Count);
    }

    private void RefreshUI()
    {
        // The content is offset by _firstIDX rows of the same pitch; for example, index 2 with a
        // pitch of 120 gives y 240.
        contentRT.anchoredPosition = new Vector2(0,(contentGrid.cellSize.y + contentGrid.spacing.y + contentGrid.padding.top + contentGrid.padding.bottom) * _firstIDX); 
    }
}
