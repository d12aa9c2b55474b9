/*
 * Table controller for the earned-achievement list, with fixed 707.94 × 110.9 cells. It exposes
 * the cell height and spacing so ClanPtGotList can compute scroll targets. It also raises the top
 * padding for short lists so they are shifted down.
 */
using Jalriren.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Scenes.Clan
{
    /// <summary>
    /// [2] ClanPtGot:リストスクロールビュー
    /// </summary>
    public class ClanPtGotScrollView : TableViewController<ClanPtGotListItemData>
    {
        //--------------------------------------------------
        // 定数
        //--------------------------------------------------
        const int PADDING_TOP_UNDER_FOUR = 226;

        //--------------------------------------------------
        // プロパティ
        //--------------------------------------------------
        public float GetSpacingHeight()
        {
            return spacingHeight;
        }
        public float cellHeight
        {
            get
            {
                // Every cell has the same height, so index 0 stands for all rows.
                return CellHeightAtIndex(0);
            }
        }

        //--------------------------------------------------
        // フレームワークメソッド
        //--------------------------------------------------
        /// <summary>
        /// データ初期化
        /// </summary>
        public void Init(List<ClanPtGotListItemData> vos, bool fixPos = true)
        {
            tableData = vos;
            UpdateContents(fixPos);
        }

        /// <summary>
        /// For 4 or fewer rows, the padding is reduced by half a row pitch for each row after the
        /// first; for more rows it is left unchanged. The int cast applies to the sum and the
        /// halving is integer division. With spacing 0: (int)110.9 = 110, and 110 / 2 = 55. So 2
        /// rows give 171, 3 rows give 116, and 0 rows give 281.
        /// </summary>
        public void SetPaddingTop(int count)
        {
            padding.top =
                count <= 4
                ? PADDING_TOP_UNDER_FOUR - (int)(cellHeight + spacingHeight) / 2 * (count - 1)
                : padding.top;
        }

        protected override float CellWidthAtIndex(int index)
        {
            return 707.94f;
        }
        protected override float CellHeightAtIndex(int index)
        {
            return 110.9f;
        }
    }
}
