/*
 * Feeds the clan achievement rows to the shared table view. Each Init replaces the whole data list
 * and redraws it, and every cell gets the same width and height from two Inspector values,
 * whatever its index.
 */
using System.Collections.Generic;
using Jalriren.UI;
using Scenes.Home.Achievement;
using UnityEngine;

namespace Scenes.Home.ClanAchievement
{
    public class ClanAchievementScrollView : TableViewController<AchievementListItemData>
    {
        [SerializeField]
        private float _cellWidthAtIndex;
        [SerializeField]
        private float _cellHeightAtIndex;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(List<AchievementListItemData> vos)
        {
            tableData = vos;
            UpdateContents(false);
        }

        /// <summary>
        /// 各セルの幅を返す
        /// </summary>
        /// <param name="index">セルのインデックス</param>
        /// <returns>セルの幅</returns>
        protected override float CellWidthAtIndex(int index)
        {
            return _cellWidthAtIndex;
        }

        /// <summary>
        /// 各セルの高さを返す
        /// </summary>
        /// <param name="index">セルのインデックス</param>
        /// <returns>セルの高さ</returns>
        protected override float CellHeightAtIndex(int index)
        {
            return _cellHeightAtIndex;
        }
    }
}
