/*
 * Shows a long list of T items in a ScrollRect while keeping cell objects only for the items near
 * the viewport. It uses one of three layouts: a grid of constraintCount columns, a vertical list
 * or a horizontal list, chosen in that priority by isGrid and ScrollRect.vertical. Initialize
 * stores the data and calls UpdateContents, which sizes the content and computes visibleRect. It
 * then either creates cells from the first visible item onward or renumbers and repositions the
 * cells it already has. After Start subscribes OnScrollPosChanged, each scroll moves cells that
 * left the visible band to the other end of the cells list with a new data index, and subclasses
 * supply per-item sizes through CellWidthAtIndex and CellHeightAtIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
    /// <summary>
    /// セル表示等の処理から、実際のデータを利用する独自処理を完全に分離する
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class TableViewController<T> : ViewController
    {
        /// <summary>
        /// Grid mode takes priority over the ScrollRect direction in every mode dispatch; otherwise
        /// ScrollRect.vertical picks the vertical or horizontal list.
        /// </summary>
        [SerializeField] bool isGrid;
        [SerializeField] protected float spacingHeight = 4f;
        [SerializeField] protected float spacingWidth = 4f;
        /// <summary>
        /// Number of cells per grid row: UpdateContentSize divides the item count by it, and grid
        /// reuse moves this many cells per pass.
        /// </summary>
        [SerializeField] protected int constraintCount = 5;
        [SerializeField] protected int raneNum = 3;
        /// <summary>
        /// Inset between the content edges and the outer cells; it is added to the content size and
        /// is where the first cell is placed.
        /// </summary>
        [SerializeField] protected RectOffset padding;
        /// <summary>
        /// Template cell: Start hides it, and every live cell is a clone of it placed under the
        /// same parent. Its RectTransform size is the default cell size.
        /// </summary>
        [SerializeField] GameObject cellBase;
        /// <summary>
        /// Grows the visible band beyond the viewport so cells just outside it are kept; see
        /// UpdateVisibleRect.
        /// </summary>
        [SerializeField] RectOffset visibleRectPadding;

        /// <summary>
        /// Initialize assigns the caller's list itself, so later edits to that list are seen by
        /// UpdateCells or UpdateContents.
        /// </summary>
        protected List<T> tableData = new List<T>();
        /// <summary>
        /// Live cells in ascending, consecutive DataIndex order, the first node being the top or
        /// leftmost cell. Indices outside the data range can sit at either end; those cells stay in
        /// the list but hidden.
        /// </summary>
        LinkedList<TableViewCell<T>> cells = new LinkedList<TableViewCell<T>>();
        ScrollRect cachedScrollRect;
        /// <summary>
        /// Part of content space that counts as visible, rebuilt before every layout or reuse pass.
        /// Cell y values go negative downward, so y is the band's top and y - height its bottom.
        /// </summary>
        Rect visibleRect = new Rect();
        /// <summary>
        /// ScrollRect reports normalized positions in 0..1, so starting at 1000 makes the first
        /// change compare as a decrease on both axes.
        /// </summary>
        Vector2 prevScrollPos = new Vector2(1000f, 1000f);

        public ScrollRect CachedScrollRect
        {
            get
            {
                if (cachedScrollRect == null)
                {
                    cachedScrollRect = GetComponent<ScrollRect>();
                }
                return cachedScrollRect;
            }
        }

        public float cellSpacingWidth { get { return spacingWidth; } }

        bool isVertical { get { return CachedScrollRect.vertical; } }

        /// <summary>
        /// fixedPosition true scrolls back to the start and numbers cells from item 0; false keeps
        /// the current scroll offset and the first cell's index.
        /// </summary>
        public void Initialize(List<T> data, bool fixedPosition = true)
        {
            tableData = data;
            UpdateContents(fixedPosition);
        }

        protected virtual void Awake() { }

        /// <summary>
        /// 横セルの横幅
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected virtual float CellWidthAtIndex(int index)
        {
            // Default: every item has the template's width. Grid positioning uses
            // CellWidthAtIndex(0) for each column step.
            return ((RectTransform)cellBase.transform).rect.width;
        }

        /// <summary>
        /// 横セルの高さ
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected virtual float CellHeightAtIndex(int index)
        {
            // Default: template height for every item. In grid mode UpdateContentSize passes the
            // row number here, and row stepping uses index 0.
            return ((RectTransform)cellBase.transform).rect.height;
        }

        /// <summary>
        /// Contentのサイズを計算して更新する
        /// </summary>
        protected void UpdateContentSize()
        {
            // Only the scrolled axis is replaced; the other component of sizeDelta keeps its
            // current value.
            Vector2 size = CachedScrollRect.content.sizeDelta;

            if (isGrid)
            {
                // Rows round up so a partial last row counts: 12 items with constraintCount 5 give
                // ceil(2.4) = 3 rows.
                int rowNum = (int)(Mathf.Ceil((float)tableData.Count / (float)constraintCount));
                float _h = 0f;

                for (int i = 0; i < rowNum; i++)
                {
                    _h += CellHeightAtIndex(i);

                    if (i > 0)
                    {
                        _h += spacingHeight;
                    }
                }

                size.y = padding.top + _h + padding.bottom;
            }
            else if (isVertical)
            {
                float h = 0f;

                for (int i = 0; i < tableData.Count; ++i)
                {
                    h += CellHeightAtIndex(i);

                    // Spacing goes only between neighbours, so n items get n - 1 gaps.
                    if (i > 0)
                    {
                        h += spacingHeight;
                    }
                }

                // Example: three items of height 100, spacingHeight 4 and top and bottom padding
                // of 10 give 10 + 308 + 10 = 328. With no items only the padding remains.
                size.y = padding.top + h + padding.bottom;
            }
            else
            {
                float w = 0f;

                for (int i = 0; i < tableData.Count; ++i)
                {
                    w += CellWidthAtIndex(i);

                    if (i > 0)
                    {
                        w += spacingWidth;
                    }
                }

                size.x = padding.left + w + padding.right;
            }

            CachedScrollRect.content.sizeDelta = size;
        }

        /// <summary>
        /// Calls Dispose on each live cell; the cells list itself is not cleared.
        /// </summary>
        public virtual void Dispose()
        {
            if (cells != null)
            {
                foreach (var cell in cells)
                {
                    cell.Dispose();
                }
            }
        }

        protected virtual void Start()
        {
            // The template stays hidden so only clones show; CreateCellForIndex activates each
            // clone. Cell reuse on scroll starts only once this listener is added.
            cellBase.SetActive(false);
            CachedScrollRect.onValueChanged.AddListener(OnScrollPosChanged);
        }

        TableViewCell<T> CreateCellForIndex(int index)
        {
            // Each clone is appended to the end of cells, so callers create cells in increasing
            // index order to keep the list ordered.
            GameObject go = Instantiate(cellBase);
            go.SetActive(true);
            TableViewCell<T> cell = go.GetComponent<TableViewCell<T>>();

            // Scale, size and offsets are read before reparenting and written back afterwards, so
            // the clone keeps the template's local layout values under the new parent.
            Vector3 localScale = cell.transform.localScale;
            Vector2 sizeDelta = cell.CachedRectTransform.sizeDelta;
            Vector2 offsetMin = cell.CachedRectTransform.offsetMin;
            Vector2 offsetMax = cell.CachedRectTransform.offsetMax;

            cell.transform.SetParent(cellBase.transform.parent, false);
            cell.transform.localScale = localScale;
            cell.CachedRectTransform.sizeDelta = sizeDelta;
            cell.CachedRectTransform.offsetMin = offsetMin;
            cell.CachedRectTransform.offsetMax = offsetMax;

            UpdateCellForIndex(cell, index);

            cells.AddLast(cell);
            return cell;
        }

        /// <summary>
        /// 引数のIndexの時のセルを更新する
        /// Cellの持っているリストのindex=処理するindexで、更新を行う
        /// サイズの調整と表示のデータの入れ替えのみ
        /// </summary>
        /// <param name="cell">Cell.</param>
        /// <param name="index">Index.</param>
        void UpdateCellForIndex(TableViewCell<T> cell, int index)
        {
            // The index is stored even when out of range, so neighbours can keep deriving +1 or -1
            // from it.
            cell.DataIndex = index;

            // Only 0..Count-1 gets data and size. Any other index, such as -1 above the first item
            // or Count past the end, just hides the cell and leaves its previous Height and Width.
            if (cell.DataIndex >= 0 && cell.DataIndex <= tableData.Count - 1)
            {
                cell.gameObject.SetActive(true);
                cell.UpdateContent(tableData[cell.DataIndex]);

                // Size comes from the per-index methods, so a cell recycled for another item is
                // resized to that item.
                cell.Height = CellHeightAtIndex(cell.DataIndex);
                cell.Width = CellWidthAtIndex(cell.DataIndex);
            }
            else
            {
                cell.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// ScrollRectのコンテンツが移動したサイズがvisivleRectに割り当てたrectのサイズに足される分viewの中身が増える
        /// </summary>
        void UpdateVisibleRect()
        {
            // Content moves opposite to the view, so negating anchoredPosition gives the view's
            // top-left in content coordinates. Vertically the band runs from that top raised by
            // visibleRectPadding.top down to the viewport bottom lowered by
            // visibleRectPadding.bottom; horizontally it runs from x to x + width.
            visibleRect.x = -CachedScrollRect.content.anchoredPosition.x + visibleRectPadding.left;
            visibleRect.y = -CachedScrollRect.content.anchoredPosition.y + visibleRectPadding.top;
            // The controller's own rect is taken as the viewport size.
            visibleRect.width = CachedRectTransform.rect.width + visibleRectPadding.left + visibleRectPadding.right;
            visibleRect.height = CachedRectTransform.rect.height + visibleRectPadding.top + visibleRectPadding.bottom;
        }

        /// <summary>
        /// 全体の状態を更新する
        /// </summary>
        /// <param name="fixPos">Fix pos.</param>
        protected void UpdateContents(bool fixPos = true)
        {
            // Same mode order as OnScrollPosChanged and UpdateContentSize, so layout, sizing and
            // reuse work in the same mode.
            if (isGrid)
            {
                UpdateGridContents(fixPos);
            }
            else if (isVertical)
            {
                UpdateVerticalContents(fixPos);
            }
            else
            {
                UpdateHorizontalContents(fixPos);
            }
        }

        protected void UpdateVerticalContents(bool fixPos)
        {
            if (fixPos)
            {
                // StopMovement clears leftover scroll velocity so the content does not drift off
                // the reset position.
                CachedScrollRect.StopMovement();
                CachedScrollRect.content.anchoredPosition = new Vector2(CachedScrollRect.content.anchoredPosition.x, 0f);
            }

            // Content size and the visible band must be current before placing cells, since
            // placement tests against visibleRect.
            UpdateContentSize();
            UpdateVisibleRect();

            // No cells yet: walk item positions from the top, adding height and spacing, until an
            // item has its top or bottom edge inside the band. Only that item is created here;
            // FillVisibleRectWithVerticalCells adds the rest below it.
            if (cells.Count < 1)
            {
                Vector2 cellTopLeft = new Vector2(0f, -padding.top);

                for (int i = 0; i < tableData.Count; ++i)
                {
                    float ch = CellHeightAtIndex(i);
                    Vector2 cellBottomRight = cellTopLeft + new Vector2(0f, -ch);

                    // Example: padding.top 10, heights 100, spacing 4 and a band from -220 to
                    // -720. Item 0 spans -10..-110 and item 1 spans -114..-214, both above the
                    // band. Item 2 at -218..-318 has its bottom inside and becomes the first cell.
                    if ((cellTopLeft.y <= visibleRect.y && cellTopLeft.y >= (visibleRect.y - visibleRect.height)) ||
                        (cellBottomRight.y <= visibleRect.y && cellBottomRight.y >= (visibleRect.y - visibleRect.height)))
                    {
                        // バーに見えるよ
                        TableViewCell<T> cell = CreateCellForIndex(i);
                        cell.Top = cellTopLeft;
                        break;
                    }

                    cellTopLeft = cellBottomRight + new Vector2(0f, -spacingHeight);
                }

                FillVisibleRectWithVerticalCells();
            }
            else
            {
                // Existing cells are first extended to cover the band, then renumbered from the
                // first node, since the data may have changed since they were placed.
                FillVisibleRectWithVerticalCells();
                var node = cells.First;

                if (fixPos)
                {
                    // fixPos puts item 0 back into the first cell at the top padding; otherwise
                    // the first cell keeps its index and only gets fresh data and size.
                    UpdateCellForIndex(node.Value, 0);
                    node.Value.Top = new Vector2(0f, -padding.top);
                }
                else
                {
                    //First Value is TableViewCell<T>
                    UpdateCellForIndex(node.Value, cells.First.Value.DataIndex);
                }

                node = node.Next;

                while (node != null)
                {
                    // Each following cell takes the previous index + 1 and sits spacingHeight
                    // below the previous bottom, so changed heights push later cells down.
                    UpdateCellForIndex(node.Value, node.Previous.Value.DataIndex + 1);
                    node.Value.Top = node.Previous.Value.Bottom + new Vector2(0f, -spacingHeight);
                    node = node.Next;
                }
            }
        }

        void FillVisibleRectWithVerticalCells()
        {
            // Needs a last cell to grow from; the no-cell case is covered by the callers' initial
            // search.
            if (cells.Count < 1)
            {
                return;
            }

            TableViewCell<T> lastCell = cells.Last.Value;
            int newDataIndex = lastCell.DataIndex + 1;
            Vector2 newTopLeft = lastCell.Bottom + new Vector2(0f, -spacingHeight);

            // Adds cells below while an item remains and its top would still be at or above the
            // band's bottom edge.
            while (newDataIndex < tableData.Count && newTopLeft.y >= (visibleRect.y - visibleRect.height))
            {
                TableViewCell<T> cell = CreateCellForIndex(newDataIndex);
                cell.Top = newTopLeft;
                lastCell = cell;
                newDataIndex = lastCell.DataIndex + 1;
                newTopLeft = lastCell.Bottom + new Vector2(0f, -spacingHeight);
            }
        }

        /// <summary>
        /// Same flow as UpdateVerticalContents with x in place of y: cells run rightward from
        /// padding.left, and the scroll reset clears x instead of y.
        /// </summary>
        void UpdateHorizontalContents(bool fixPos)
        {
            if (fixPos)
            {
                CachedScrollRect.StopMovement();
                CachedScrollRect.content.anchoredPosition = new Vector2(0f, CachedScrollRect.content.anchoredPosition.y);
            }

            UpdateContentSize();
            UpdateVisibleRect();

            if (cells.Count < 1)
            {
                //最初に見える位置座標を決めてる?
                Vector2 cellTopLeft = new Vector2(padding.left, 0f);

                for (int i = 0; i < tableData.Count; ++i)
                {
                    float cw = CellWidthAtIndex(i);
                    Vector2 cellBottomRight = cellTopLeft + new Vector2(cw, 0f);

                    // A cell qualifies if its left or right edge lies within visibleRect.x ..
                    // visibleRect.x + width.
                    if ((cellTopLeft.x >= visibleRect.x && cellTopLeft.x <= (visibleRect.x + visibleRect.width)) ||
                        (cellBottomRight.x >= visibleRect.x && cellBottomRight.x <= (visibleRect.x + visibleRect.width)))
                    {
                        TableViewCell<T> cell = CreateCellForIndex(i);
                        cell.Left = cellTopLeft;
                        break;
                    }

                    cellTopLeft = cellBottomRight + new Vector2(spacingWidth, 0f);
                }

                FillVisibleRectWithHorizontalCells();
            }
            else
            {
                FillVisibleRectWithHorizontalCells();
                var node = cells.First;

                if (fixPos)
                {
                    UpdateCellForIndex(node.Value, 0);
                    node.Value.Left = new Vector2(padding.left, 0f);
                }
                else
                {
                    //First Value is TableViewCell<T>
                    UpdateCellForIndex(node.Value, cells.First.Value.DataIndex);
                }

                node = node.Next;

                while (node != null)
                {
                    UpdateCellForIndex(node.Value, node.Previous.Value.DataIndex + 1);
                    node.Value.Left = node.Previous.Value.Right + new Vector2(spacingWidth, 0f);
                    node = node.Next;
                }
            }
        }

        void FillVisibleRectWithHorizontalCells()
        {
            if (cells.Count < 1)
            {
                return;
            }

            TableViewCell<T> lastCell = cells.Last.Value;
            int newDataIndex = lastCell.DataIndex + 1;
            Vector2 newTopRight = lastCell.Right + new Vector2(spacingWidth, 0f);

            // Adds cells to the right while an item remains and its left edge would not pass the
            // band's right edge.
            while (newDataIndex < tableData.Count && newTopRight.x <= (visibleRect.x + visibleRect.width))
            {
                TableViewCell<T> cell = CreateCellForIndex(newDataIndex);
                cell.Left = newTopRight;
                lastCell = cell;
                newDataIndex = lastCell.DataIndex + 1;
                newTopRight = lastCell.Right + new Vector2(spacingWidth, 0f);
            }
        }

        /// <summary>
        /// Grid flow: reset y if asked and size the content by rows. It then either creates the
        /// first cell of the first visible row and fills from it, or renumbers the existing cells
        /// row by row.
        /// </summary>
        protected void UpdateGridContents(bool fixPos)
        {
            if (fixPos)
            {
                CachedScrollRect.StopMovement();
                var linerT = CachedScrollRect.content.anchoredPosition;
                CachedScrollRect.content.anchoredPosition = new Vector2(linerT.x, 0f);
            }

            UpdateContentSize();
            UpdateVisibleRect();

            if (cells.Count < 1)
            {
                Vector2 firstCellTopLeft = new Vector2(padding.left, -padding.top);
                Vector2 cellTopLeft = new Vector2(padding.left, -padding.top);

                // Here i counts rows: each step moves down by CellHeightAtIndex(i) plus spacing,
                // and the first visible row creates the cell for item i * constraintCount at the
                // row's left padding.
                for (int i = 0; i < tableData.Count; ++i)
                {
                    var cellH = CellHeightAtIndex(i);
                    Vector2 cellBottomLeft = cellTopLeft + new Vector2(0f, -cellH);

                    float cellW = CellWidthAtIndex(0);
                    Vector2 cellRightTop = firstCellTopLeft + new Vector2(cellW, 0f);
                    firstCellTopLeft = cellRightTop + new Vector2(spacingWidth, 0f);

                    if ((cellTopLeft.y <= visibleRect.y && cellTopLeft.y >= (visibleRect.y - visibleRect.height)) ||
                        (cellBottomLeft.y <= visibleRect.y && cellBottomLeft.y >= (visibleRect.y - visibleRect.height)))
                    {
                        TableViewCell<T> cell = CreateCellForIndex(i * constraintCount);

                        if (i == 0)
                        {
                            // 一番最初の物
                            cell.Left = cell.Top = new Vector2(padding.left, -padding.top);
                        }
                        else if ((i + 1) % constraintCount == 0)
                        {
                            cell.Left = cell.Top = new Vector2(padding.left, cellTopLeft.y);
                        }
                        else
                        {
                            cell.Left = cell.Top = new Vector2(padding.left, cellTopLeft.y);
                        }
                        break;
                    }

                    cellTopLeft = cellBottomLeft + new Vector2(0f, -spacingHeight);
                }

                // 1 makes the fill start at column 1, since column 0 of this row was just created.
                FillVisibleRectWithGridCells(1);
            }
            else
            {
                FillVisibleRectWithGridCells();
                var node = cells.First;

                if (fixPos)
                {
                    UpdateCellForIndex(node.Value, 0);
                    node.Value.Top = node.Value.Left = new Vector2(padding.left, -padding.top);
                }
                else
                {
                    //First Value is TableViewCell<T>
                    UpdateCellForIndex(node.Value, cells.First.Value.DataIndex);
                }

                node = node.Next;

                int cellCnt = 2;

                while (node != null)
                {
                    UpdateCellForIndex(node.Value, node.Previous.Value.DataIndex + 1);

                    // cellCnt is the current node's 1-based position; positions k *
                    // constraintCount + 1 start a new row. With constraintCount 5 the sixth node
                    // goes to padding.left below the fifth cell's bottom, and the others sit right
                    // of their predecessor at its top.
                    if (((cellCnt - 1) % constraintCount) == 0)
                    {
                        node.Value.Left = node.Value.Top = new Vector2(padding.left, node.Previous.Value.Bottom.y - spacingHeight);
                    }
                    else
                    {
                        //右のセルに持ってくる
                        node.Value.Left = node.Value.Top = new Vector2(node.Previous.Value.Right.x + spacingWidth, node.Previous.Value.Top.y);
                    }
                    node = node.Next;
                    cellCnt++;
                }
            }
        }

        /// <summary>
        /// firstCount is the column where the current row resumes; it is reset to 0 on the first
        /// created cell, so every later row starts at column 0.
        /// </summary>
        void FillVisibleRectWithGridCells(int firstCount = 0)
        {
            if (cells.Count < 1)
            {
                return;
            }

            TableViewCell<T> lastCell = cells.Last.Value;
            int newDataIndex = lastCell.DataIndex + 1;
            var cellY = lastCell.Top.y;
            // cellY is the top of the row being filled, taken from the last cell; the next cell
            // starts spacingWidth right of it.
            Vector2 newTopLeft = new Vector2(lastCell.Right.x, cellY) + new Vector2(spacingWidth, 0f);

            //ScrollRect上でインデックスが一番上にある時
            while (newDataIndex < tableData.Count && cellY >= (visibleRect.y - visibleRect.height - 100f))
            {
                // Each pass fills the rest of one row without checking the data length, so indices
                // past the end still get a cell, hidden by UpdateCellForIndex, and rows built here
                // are full. Example: 12 items, constraintCount 5, all rows visible. Item 0 exists,
                // the fill makes 1-4, 5-9 and 10-14 with 12-14 hidden, then stops at 15 >= 12.
                for (int i = firstCount; i < constraintCount; i++)
                {
                    firstCount = 0;
                    TableViewCell<T> cell = CreateCellForIndex(newDataIndex);
                    cell.Left = newTopLeft;

                    lastCell = cell;
                    newDataIndex = lastCell.DataIndex + 1;
                    newTopLeft = new Vector2(lastCell.Right.x, cellY) + new Vector2(spacingWidth, 0f);
                }

                // Every row step uses item 0's height, and the next row restarts at padding.left.
                cellY -= CellHeightAtIndex(0) + spacingHeight;
                newTopLeft = new Vector2(padding.left, cellY);
            }
        }

        /// <summary>
        /// Registered on ScrollRect.onValueChanged in Start, so scrollPos is the normalized scroll
        /// position.
        /// </summary>
        public void OnScrollPosChanged(Vector2 scrollPos)
        {
            if (isGrid)
            {
                OnGridScrollPosChanged(scrollPos);
            }
            else if (isVertical)
            {
                OnVerticalScrollPosChanged(scrollPos);
            }
            else
            {
                OnHorizontalScrollPosChanged(scrollPos);
            }
        }

        public void OnVerticalScrollPosChanged(Vector2 scrollPos)
        {
            UpdateVisibleRect();

            // Vertical normalized position falls from 1 at the top toward 0, so a smaller y means
            // the view moved down and top cells must move to the bottom.
            if (scrollPos.y < prevScrollPos.y)
            {
                ReuseVerticalCells(1);
            }
            else if (scrollPos.y > prevScrollPos.y)
            {
                ReuseVerticalCells(-1);
            }

            // Stored after reuse so the next event compares against this one; an unchanged y does
            // nothing.
            prevScrollPos = scrollPos;
        }

        void ReuseVerticalCells(int scrollDirection)
        {
            if (cells.Count < 1)
            {
                return;
            }

            if (scrollDirection > 0)
            {
                // While the first cell is wholly above the band, it takes the last cell's index +
                // 1 and moves below the last cell, keeping indices consecutive. Once indices pass
                // the data end the moved cells are hidden.
                var firstCell = cells.First.Value;
                while (firstCell.Bottom.y > visibleRect.y)
                {
                    var lastCell = cells.Last.Value;
                    UpdateCellForIndex(firstCell, lastCell.DataIndex + 1);
                    firstCell.Top = lastCell.Bottom + new Vector2(0f, -spacingHeight);
                    cells.AddLast(firstCell);
                    cells.RemoveFirst();
                    firstCell = cells.First.Value;
                }
                //push last cells
                FillVisibleRectWithVerticalCells();
            }
            else if (scrollDirection < 0)
            {
                // While the last cell is wholly below the band, it moves above the first cell with
                // the previous index, leaving a spacingHeight gap. Index -1 or lower hides it.
                var lastCell = cells.Last.Value;
                while (lastCell.Top.y < (visibleRect.y - visibleRect.height))
                {
                    var firstCell = cells.First.Value;
                    UpdateCellForIndex(lastCell, firstCell.DataIndex - 1);
                    lastCell.Bottom = firstCell.Top + new Vector2(0f, spacingHeight);
                    cells.AddFirst(lastCell);
                    cells.RemoveLast();
                    lastCell = cells.Last.Value;
                }
            }
        }

        public void OnHorizontalScrollPosChanged(Vector2 scrollPos)
        {
            UpdateVisibleRect();

            // Horizontal normalized x grows from 0 at the left, so a larger x means the view moved
            // right and leftmost cells go to the right end.
            if (scrollPos.x < prevScrollPos.x)
            {
                ReuseHorizontalCells(-1);
            }
            else if (scrollPos.x > prevScrollPos.x)
            {
                ReuseHorizontalCells(1);
            }

            prevScrollPos = scrollPos;
        }


        void ReuseHorizontalCells(int scrollDirection)
        {
            if (cells.Count < 1)
            {
                return;
            }

            if (scrollDirection > 0)
            {
                var firstCell = cells.First.Value;
                // While the first cell's right edge is left of the band, it takes index last + 1
                // and moves spacingWidth right of the last cell.
                while (firstCell.Right.x < visibleRect.x)
                {
                    var lastCell = cells.Last.Value;
                    UpdateCellForIndex(firstCell, lastCell.DataIndex + 1);
                    firstCell.Left = lastCell.Right + new Vector2(spacingWidth, 0f);
                    cells.AddLast(firstCell);
                    cells.RemoveFirst();
                    firstCell = cells.First.Value;
                }
                //push last cells
                FillVisibleRectWithHorizontalCells();
            }
            else if (scrollDirection < 0)
            {
                var lastCell = cells.Last.Value;
                // While the last cell's left edge is past the band's right edge, it takes index
                // first - 1 and ends spacingWidth left of the first cell.
                while (lastCell.Left.x > (visibleRect.x + visibleRect.width))
                {
                    var firstCell = cells.First.Value;
                    UpdateCellForIndex(lastCell, firstCell.DataIndex - 1);
                    lastCell.Right = firstCell.Left + new Vector2(-spacingWidth, 0f);
                    cells.AddFirst(lastCell);
                    cells.RemoveLast();
                    lastCell = cells.Last.Value;
                }
            }
        }

        public void OnGridScrollPosChanged(Vector2 scrollPos)
        {
            UpdateVisibleRect();

            // Grid reuse is driven by y only, as in the vertical list.
            if (scrollPos.y < prevScrollPos.y)
            {
                ReuseGridCells(1);
            }
            else if (scrollPos.y > prevScrollPos.y)
            {
                ReuseGridCells(-1);
            }

            prevScrollPos = scrollPos;
        }

        void ReuseGridCells(int scrollDirection)
        {
            // flag ends the do-while once the row end being checked is back inside the band.
            bool flag = false;

            if (cells.Count < 1)
            {
                return;
            }

            if (scrollDirection > 0)
            {
                do
                {
                    var firstCell = cells.First.Value;
                    if (firstCell.Bottom.y > visibleRect.y)
                    {
                        // A whole row of constraintCount cells moves per pass, each taking the
                        // last cell's index + 1.
                        for (int i = 0; i < constraintCount; i++)
                        {
                            var lastCell = cells.Last.Value;
                            UpdateCellForIndex(firstCell, lastCell.DataIndex + 1);

                            // Cellの横幅とspacingを足して
                            Vector2 v1 = new Vector2(lastCell.Right.x + spacingWidth, lastCell.Top.y);

                            // The cell goes spacingWidth right of the last one unless one more
                            // width would reach visibleRect.width; then a new row starts at
                            // padding.left below. Example with zero padding, width 100, spacing 4
                            // and visibleRect.width 520: after a cell ending at 412, 516 < 520
                            // puts the next at 416. After the one ending at 516, 620 >= 520 wraps.
                            if ((lastCell.Right.x + spacingWidth + CellWidthAtIndex(0)) >= visibleRect.width)
                            {
                                // 右端を超えるなら
                                v1 = new Vector2(padding.left, lastCell.Bottom.y - spacingHeight);
                            }

                            firstCell.Left = firstCell.Top = v1;
                            cells.AddLast(firstCell);
                            cells.RemoveFirst();
                            firstCell = cells.First.Value;
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                } while (!flag);
            }
            else if (scrollDirection < 0)
            {
                do
                {
                    var lastCell = cells.Last.Value;
                    // While the last cell's top is at or below the band's bottom, a row of cells
                    // moves from the end to the front, each taking the first cell's index - 1.
                    if (lastCell.Top.y <= visibleRect.y - visibleRect.height)
                    {
                        for (int i = 0; i < constraintCount; i++)
                        {
                            var firstCell = cells.First.Value;
                            UpdateCellForIndex(lastCell, firstCell.DataIndex - 1);

                            Vector2 v1 = new Vector2(firstCell.Left.x - CellWidthAtIndex(0) - spacingWidth, firstCell.Top.y);

                            // Placed one column left of the first cell; if that goes below x 0 it
                            // wraps to the last column of the row above. With padding.left 0,
                            // width 100, spacing 4 and constraintCount 5, x = 4 * 104 = 416, and y
                            // rises by item 0's height plus spacing.
                            if ((firstCell.Left.x - spacingWidth - CellWidthAtIndex(0)) < 0)
                            {
                                v1 = new Vector2(padding.left + ((CellWidthAtIndex(0) + spacingWidth) * (constraintCount - 1)), firstCell.Top.y + CellHeightAtIndex(0) + spacingHeight);
                            }


                            lastCell.Left = lastCell.Top = v1;
                            cells.AddFirst(lastCell);
                            cells.RemoveLast();
                            lastCell = cells.Last.Value;
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                } while (!flag);
            }
        }

        /// <summary>
        /// Refreshes data and size of every cell for its current index and recomputes the content
        /// size; unlike UpdateContents, positions are not recalculated.
        /// </summary>
        public void UpdateCells()
        {
            foreach (var cell in cells)
            {
                UpdateCellForIndex(cell, cell.DataIndex);
            }

            UpdateContentSize();
        }

        /// <summary>
        /// コンテンツの表示位置をリストの一番下にスクロールする
        /// </summary>
        public void FixContentToEnd()
        {
            if (isVertical)
            {
                // Shifts content up by its full height, or left by its full width when horizontal,
                // setting the other axis to 0. Grid mode takes the vertical branch when the
                // ScrollRect is vertical.
                CachedScrollRect.content.anchoredPosition = Vector2.up * CachedScrollRect.content.sizeDelta.y;
            }
            else
            {
                CachedScrollRect.content.anchoredPosition = Vector2.left * CachedScrollRect.content.sizeDelta.x;
            }
        }
    }
}
