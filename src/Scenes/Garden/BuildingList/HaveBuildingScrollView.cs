/*
 * Scroll view for the owned-furniture list. Init replaces the table data and redraws it, and each
 * cell's size depends only on whether its entry has a themeCode.
 */
using System.Collections.Generic;
using Jalriren.UI;
using UniLinq;
using UnityEngine;

namespace Scenes.Garden.BuildingList
{
    /// <summary>
    /// 部屋編集の所持家具スクロールビュー
    /// </summary>
    public class HaveBuildingScrollView : TableViewController<HaveBuilidingListData>
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(List<HaveBuilidingListData> vos)
        {
            tableData = vos;
            UpdateContents(true);
        }

        /// <summary>
        /// セルの幅を返す
        /// </summary>
        protected override float CellWidthAtIndex(int index)
        {
            // Entries with a non-empty themeCode get a 210 by 279 cell and all others get 192 by
            // 268. Width and height test the same field, so every cell uses one of these two
            // pairs.
            if (string.IsNullOrEmpty(tableData[index].themeCode))
            {
                return 192;
            }
            else
            {
                return 210;
            }
        }

        /// <summary>
        /// セルの高さを返す
        /// </summary>
        protected override float CellHeightAtIndex(int index)
        {
            if (string.IsNullOrEmpty(tableData[index].themeCode))
            {
                return 268;
            }
            else
            {
                return 279;
            }
        }
    }
}
