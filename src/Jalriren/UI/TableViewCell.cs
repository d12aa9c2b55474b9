/*
 * Base for cells of a table view over data of type T. Subclasses override UpdateContent and
 * Dispose, and callers read or set each cell's size and edge positions through its cached
 * RectTransform. Edges are converted between anchoredPosition and the rect's local corners, so a
 * cell can be placed by any edge whatever its pivot.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jalriren.UI
{
    /// <summary>
    /// TableView用のセル基底
    /// </summary>
    public class TableViewCell<T> : ViewController
    {
        virtual public void UpdateContent(T data) { ; }
        virtual public void Dispose() { ; }

        public int DataIndex { get; set; }

        public float Height
        {
            get
            {
                // sizeDelta matches the height only when the anchors are not stretched vertically.
                return CachedRectTransform.sizeDelta.y;
            }
            set
            {
                // sizeDelta is a struct, so it is copied, changed and written back.
                Vector2 size = CachedRectTransform.sizeDelta;
                size.y = value;
                CachedRectTransform.sizeDelta = size;
            }
        }

        public float Width
        {
            get
            {
                return CachedRectTransform.sizeDelta.x;
            }
            set
            {
                Vector2 size = CachedRectTransform.sizeDelta;
                size.x = value;
                CachedRectTransform.sizeDelta = size;
            }
        }

        /// <summary>
        /// セルの上辺のスクロールビュー座標
        /// </summary>
        public Vector2 Top
        {
            get
            {
                // GetLocalCorners fills bottom-left, top-left, top-right, bottom-right relative to
                // the pivot. With height 100 and pivot y 0.5, corners[1].y is 50, so
                // anchoredPosition (0, -200) gives a Top of (0, -150).
                var corners = new Vector3[4];
                CachedRectTransform.GetLocalCorners(corners);
                return CachedRectTransform.anchoredPosition + new Vector2(0, corners[1].y);
            }

            set
            {
                var corners = new Vector3[4];
                CachedRectTransform.GetLocalCorners(corners);
                // Inverts the getter, placing the cell so that its top edge lands on value.
                CachedRectTransform.anchoredPosition = value - new Vector2(0, corners[1].y);
            }
        }

        /// <summary>
        /// セルの左辺のスクロールビュー座標
        /// </summary>
        public Vector2 Left
        {
            get
            {
                var corners = new Vector3[4];
                CachedRectTransform.GetLocalCorners(corners);
                // corners[0].x is the left edge's offset from the pivot, zero or negative.
                return CachedRectTransform.anchoredPosition + new Vector2(corners[0].x, 0);
            }

            set
            {
                var corners = new Vector3[4];
                CachedRectTransform.GetLocalCorners(corners);
                CachedRectTransform.anchoredPosition = value - new Vector2(corners[0].x, 0);
            }
        }

        /// <summary>
        /// セルの下辺のスクロールビュー座標
        /// </summary>
        public Vector2 Bottom
        {
            get
            {
                var corners = new Vector3[4];
                CachedRectTransform.GetLocalCorners(corners);
                // corners[3].y is the bottom edge's offset, so Bottom minus Top equals minus the
                // height.
                return CachedRectTransform.anchoredPosition + new Vector2(0, corners[3].y);
            }

            set
            {
                var corners = new Vector3[4];
                CachedRectTransform.GetLocalCorners(corners);
                CachedRectTransform.anchoredPosition = value - new Vector2(0, corners[3].y);
            }
        }

        /// <summary>
        /// セルの右辺のスクロールビュー座標
        /// </summary>
        public Vector2 Right
        {
            get
            {
                var corners = new Vector3[4];
                CachedRectTransform.GetLocalCorners(corners);
                return CachedRectTransform.anchoredPosition + new Vector2(corners[3].x, 0);
            }

            set
            {
                var corners = new Vector3[4];
                CachedRectTransform.GetLocalCorners(corners);
                CachedRectTransform.anchoredPosition = value - new Vector2(corners[3].x, 0);
            }
        }
    }
}
