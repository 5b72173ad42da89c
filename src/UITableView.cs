/*
 * A recycling scroll list. Only cells that overlap the visible area are bound, and cells scrolled
 * out are parked in a pool and reused for cells scrolled in. Callers set CellTotalOfTable and
 * CellRefreshWithIndex, then call Reload, which returns live cells to the pool, sizes the content
 * and marks the view dirty. Scrolling also marks the view dirty, and LateUpdate then computes the
 * visible index range and moves cells between the old and new ranges. Cells are laid out along the
 * scroll axis in lines of numPerRowOrCol, with positions measured from the content's top-left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Range = UnityEngine.SocialPlatforms.Range;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Mask))]
[RequireComponent(typeof(ScrollRect))]
public class UITableView : MonoBehaviour {
    public ScrollRect scrollRect;
    [Tooltip("UITableView RectTransform")]
    public RectTransform rectTransform;
    public CellPadding padding;

    public GameObject cellPrefab;
    public Vector2 cellSize = Vector2.zero;
    public Vector2 spacing = Vector2.zero;
    /// <summary>
    /// Cells per row when scrolling vertically, or per column when scrolling horizontally. A value
    /// of zero makes Reload show no cells.
    /// </summary>
    public int numPerRowOrCol = 1;
    public CellAlign cellAlign = CellAlign.Center;

    public Func<int> CellTotalOfTable;
    public Action<UITableCell, int> CellRefreshWithIndex;

    private int _cellTotal = 0;
    private float _cellAlignOffset = 0f;
    /// <summary>
    /// A Range holds a first index and a count. The current range lists the cells now held in
    /// _inuseCells.
    /// </summary>
    private Range _curVisibleRange = new Range(0, 0);
    private Range _newVisibleRange = new Range(0, 0);
    private bool _isDirty = false;

    /// <summary>
    /// Pool of parked cells. _inuseCells maps each shown index to its cell.
    /// </summary>
    private List<UITableCell> _reuseCells = new List<UITableCell>();
    private Dictionary<int, UITableCell> _inuseCells = new Dictionary<int, UITableCell>();

    private void Start() {
        scrollRect.onValueChanged.AddListener(OnScrolling);
    }

    /// <summary>
    /// Folds any number of scroll events in a frame into a single range calculation.
    /// </summary>
    private void LateUpdate() {
        if(_isDirty) {
            _newVisibleRange = CalcVisibleRange();
            if(_cellTotal > 0 && _newVisibleRange.count > 0) {
                RefreshVisibleCell();
            }
            _isDirty = false;
        }
    }

    /// <summary>
    /// Cells are only placed on the next LateUpdate. With zero cells or zero per line, the content
    /// is sized to the view and the method stops, which also avoids dividing by numPerRowOrCol.
    /// </summary>
    public void Reload() {
        Reset();
        if(CellTotalOfTable != null) {
            _cellTotal = CellTotalOfTable();
        }
        if(_cellTotal == 0 || numPerRowOrCol == 0) {
            scrollRect.content.sizeDelta = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
            return;
        }

        ResetContent();

        _cellAlignOffset = CalcCellAlignOffset(scrollRect.horizontal, cellAlign);
        _isDirty = true;
    }

    /// <summary>
    /// Because the current range becomes empty, the next refresh treats every visible index as new
    /// and rebinds each one.
    /// </summary>
    private void Reset() {
        _cellTotal = 0;
        _curVisibleRange = new Range(0, 0);
        _newVisibleRange = new Range(0, 0);
        foreach(var pair in _inuseCells) {
            AddReuseCell(pair.Value);
        }
        _inuseCells.Clear();
    }

    /// <summary>
    /// Computes the offset across the scroll axis that aligns the block of lines inside the
    /// content. For example, content 500 wide holding three cells of 100 with spacing 10 and no
    /// padding uses 320, so Center gives 90 and RightOrBot gives 180. A negative result is clamped
    /// to 0.
    /// </summary>
    private float CalcCellAlignOffset(bool isHolizon, CellAlign ca) {
        float offset = 0f;
        float cellRealSpace = 0f;
        float vectorSpace = 0f;
        if(isHolizon) {
            cellRealSpace = padding.Top + cellSize.y * numPerRowOrCol + spacing.y * (numPerRowOrCol - 1) + padding.Bottom;
            vectorSpace = scrollRect.content.rect.height;
        } else {
            cellRealSpace = padding.Left + cellSize.x * numPerRowOrCol + spacing.x * (numPerRowOrCol - 1) + padding.Right;
            vectorSpace = scrollRect.content.rect.width;
        }

        switch(ca) {
            case CellAlign.LeftOrTop:
                offset = 0f;
                break;
            case CellAlign.RightOrBot:
                offset = vectorSpace - cellRealSpace;
                break;
            case CellAlign.Center:
                offset = (vectorSpace - cellRealSpace) / 2;
                break;
        }

        return Mathf.Max(offset, 0);
    }

    /// <summary>
    /// Grows the content along the scroll axis to fit every line. For example, 7 cells at 3 per
    /// line make 3 lines, each taking cell size plus spacing, plus both paddings. The content never
    /// ends up smaller than the view.
    /// </summary>
    private void ResetContent() {
        float width = scrollRect.content.rect.width;
        float height = scrollRect.content.rect.height;
        if(scrollRect.horizontal) {
            width = Mathf.Ceil((float)_cellTotal / (float)numPerRowOrCol) * (cellSize.x + spacing.x) + padding.Left + padding.Right;
        } else {
            height = Mathf.Ceil((float)_cellTotal / (float)numPerRowOrCol) * (cellSize.y + spacing.y) + padding.Top + padding.Bottom;
        }
        width = Mathf.Max(width, rectTransform.rect.width);
        height = Mathf.Max(height, rectTransform.rect.height);
        scrollRect.content.sizeDelta = new Vector2(width, height);
    }

    /// <summary>
    /// Works by set difference. With 0..4 shown and 2..6 now visible, cells 0 and 1 go to the pool
    /// and cells 5 and 6 are bound. After Reset the current max index is -1, so nothing is
    /// collected. Collecting before showing lets freed cells be reused straight away.
    /// </summary>
    private void RefreshVisibleCell() {
        if(_curVisibleRange.from == _newVisibleRange.from && _curVisibleRange.count == _newVisibleRange.count) {
            return;
        }

        int _curMinIndex = _curVisibleRange.from;
        int _curMaxIndex = _curVisibleRange.from + _curVisibleRange.count - 1;
        int _newMinIndex = _newVisibleRange.from;
        int _newMaxIndex = _newVisibleRange.from + _newVisibleRange.count - 1;

        List<int> oldCanCollect = new List<int>();
        List<int> newCanShow = new List<int>();

        for(int i = _curMinIndex; i <= _curMaxIndex; ++i) {
            if(i < _newMinIndex || i > _newMaxIndex) {
                oldCanCollect.Add(i);
            }
        }
        for(int i = _newMinIndex; i <= _newMaxIndex; ++i) {
            if(i < _curMinIndex || i > _curMaxIndex) {
                newCanShow.Add(i);
            }
        }

        CollectReuseCell(oldCanCollect);
        ShowNewVisibleCell(newCanShow);

        _curVisibleRange = _newVisibleRange;
    }

    private void CollectReuseCell(List<int> tags) {
        for(int i = 0; i < tags.Count; ++i) {
            UITableCell cell = RemoveInuseCell(tags[i]);
            if(cell != null) {
                AddReuseCell(cell);
            }
        }
    }

    /// <summary>
    /// Takes the oldest pooled cell or creates a new one, registers it under its index, positions
    /// it, then calls CellRefreshWithIndex, which must be set. These indices lie outside the
    /// current range, so the dictionary Add never meets a duplicate key.
    /// </summary>
    private void ShowNewVisibleCell(List<int> tags) {
        for(int i = 0; i < tags.Count; ++i) {
            UITableCell cell = RemoveReuseCell();
            if(cell == null) {
                cell = CreateNewCell();
            }
            AddInuseCell(tags[i], cell);

            SetCellPosition(cell, tags[i]);
            CellRefreshWithIndex(cell, tags[i]);
        }
    }

    /// <summary>
    /// The prefab must carry a UITableCell. Putting the anchors and pivot at the top-left makes
    /// anchoredPosition the offset of the cell's corner from the content's top-left, which is the
    /// value CalcCellPosition returns.
    /// </summary>
    private UITableCell CreateNewCell() {
        UITableCell cell = null;
        GameObject go = Instantiate(cellPrefab);
        go.transform.SetParent(scrollRect.content, false);
        cell = go.GetComponent<UITableCell>();
		cell.Init();

        RectTransform cellRT = go.GetComponent<RectTransform>();
        cellRT.anchorMin = new Vector2(0f, 1f);
        cellRT.anchorMax = new Vector2(0f, 1f);
        cellRT.pivot = new Vector2(0f, 1f);
        cellRT.sizeDelta = new Vector2(cellSize.x, cellSize.y);

        return cell;
    }

    private void SetCellPosition(UITableCell cell, int tag) {
        Vector2 pos = CalcCellPosition(tag);
        RectTransform cellRT = cell.gameObject.GetComponent<RectTransform>();
        cellRT.anchoredPosition = pos;
    }

    /// <summary>
    /// Turns an index into a line and a slot. With 3 per line and vertical scrolling, tag 4 falls
    /// in line ceil(5/3)-1 = 1 and slot 4 % 3 = 1. That gives x = offset + Left + (width +
    /// spacing.x) and y = -(Top + height + spacing.y). y is negative because the content grows
    /// downward.
    /// </summary>
    private Vector2 CalcCellPosition(int tag) {
        float x = 0f;
        float y = 0f;
        if(scrollRect.horizontal) {
            x = padding.Left + (Mathf.Ceil((float)(tag + 1) / (float)numPerRowOrCol) - 1) * (cellSize.x + spacing.x);
            y = -(_cellAlignOffset + padding.Top + (tag % numPerRowOrCol) * (cellSize.y + spacing.y));
        } else {
            x = _cellAlignOffset + padding.Left + (tag % numPerRowOrCol) * (cellSize.x + spacing.x);
            y = -(padding.Top + (Mathf.Ceil((float)(tag + 1) / (float)numPerRowOrCol) - 1) * (cellSize.y + spacing.y));
        }
        return new Vector2(x, y);
    }

    private UITableCell RemoveReuseCell() {
        UITableCell cell = null;
        if(_reuseCells.Count > 0) {
            cell = _reuseCells[0];
            _reuseCells.RemoveAt(0);
        }
        return cell;
    }

    private void AddReuseCell(UITableCell cell) {
        if(_reuseCells != null) {
            _reuseCells.Add(cell);
            // Parked cells stay active and are moved to (-1000, -1000) instead of being
            // deactivated.
            cell.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, -1000);
        }
    }

    private UITableCell RemoveInuseCell(int tag) {
        UITableCell cell = null;
        if(_inuseCells != null && _inuseCells.ContainsKey(tag)) {
            cell = _inuseCells[tag];
            _inuseCells.Remove(tag);
        } 
        return cell;
    }

    private void AddInuseCell(int tag, UITableCell cell) {
        if(_inuseCells != null) {
            _inuseCells.Add(tag, cell);
        }
    }

    private UITableCell GetReuseCell() {
        UITableCell cell = RemoveReuseCell();
        return cell;
    }

    private UITableCell GetCanUseCell() {
        UITableCell cell = null;
        cell = GetReuseCell();
        if(cell == null) {
            GameObject go = Instantiate(cellPrefab);
            cell = go.GetComponent<UITableCell>();
        }
        return cell;
    }

    /// <summary>
    /// Only marks the view dirty; the actual work happens in LateUpdate.
    /// </summary>
    private void OnScrolling(Vector2 scrollRate) {
        if(_cellTotal > 0) {
            _isDirty = true;
        }
    }

    /// <summary>
    /// Scans from index 0 for the first cell whose far edge passes the start of the view, then
    /// continues until a cell starts past the end of the view. Vertically, positions are negative,
    /// so the view spans from -anchoredPosition.y down to that value minus the view height.
    /// </summary>
    private Range CalcVisibleRange() {
        if(cellSize == Vector2.zero || _cellTotal == 0) {
            return new Range(0, 0);
        }

        float visibleMinPos = 0f;
        float visibleMaxPos = 0f;
        int from = 0;
        int to = 0;
        if(scrollRect.horizontal) {
            visibleMinPos = -scrollRect.content.anchoredPosition.x;
            visibleMaxPos = visibleMinPos + rectTransform.rect.width;
            for(int i = 0; i < _cellTotal; ++i) {
                Vector2 cellPos = CalcCellPosition(i);
                if(cellPos.x + cellSize.x > visibleMinPos) {
                    from = i;
                    break;
                }
            }

            for(int i = from; i < _cellTotal; ++i) {
                Vector2 cellPos = CalcCellPosition(i);
                if(cellPos.x > visibleMaxPos) {
                    break;
                }
                to = i;
            }
        } else {
            visibleMinPos = -scrollRect.content.anchoredPosition.y;
            visibleMaxPos = visibleMinPos - rectTransform.rect.height;

            for(int i = 0; i < _cellTotal; ++i) {
                Vector2 cellPos = CalcCellPosition(i);
                if(cellPos.y - cellSize.y < visibleMinPos) {
                    from = i;
                    break;
                }
            }

            for(int i = from; i < _cellTotal; ++i) {
                Vector2 cellPos = CalcCellPosition(i);
                if(cellPos.y < visibleMaxPos) {
                    break;
                }
                to = i;
            }
        }

        return new Range(from, (to - from + 1));
    }
}
