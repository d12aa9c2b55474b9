/*
 * Feeds a list of achievement items to the inherited table view, with one fixed cell size for
 * every row and a placeholder shown when the list is empty.
 */
using Jalriren.VO;
using System.Collections.Generic;
using Jalriren.UI;
using UnityEngine;
using Jalriren.Core;
using UniLinq;

namespace Scenes.Home.Achievement
{
    /// <summary>
    /// 実績画面のスクロールリストのビュー
    /// </summary>
    public class AchievementListScrollView : TableViewController<AchievementListItemData>
    {
        // 実績のセルの幅
        [SerializeField]
        private float _cellWidthAtIndex = 743.3f;

        // 実績のセルの高さ
        [SerializeField]
        private float _cellHeightAtIndex = 110f;

        // 実績全達成時のテキスト
        [SerializeField]
        private GameObject _noItemText;


        #region パブリックメソッド

        public void Init(List<AchievementListItemData> vos, bool fixPos = true)
        {
            // The data is assigned before UpdateContents so that the rebuild reads the new list.
            // fixPos is passed through unchanged.
            tableData = vos;
            _noItemText.gameObject.SetActive(vos.Count == 0);
            UpdateContents(fixPos);
        }

        /// <summary>
        /// 実績のセルのサイズを変更
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override float CellWidthAtIndex(int index)
        {
            // Both sizes ignore the index and come from the serialized fields, so every cell is
            // the same size.
            return _cellWidthAtIndex;
        }

        /// <summary>
        /// 実績のセルのサイズを変更
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override float CellHeightAtIndex(int index)
        {
            return _cellHeightAtIndex;
        }

        /// <summary>
        /// 実績を全て達成しているかどうか
        /// </summary>
        /// <returns></returns>
        public bool CompleteAchievementCount()
        {
            // Select keeps one entry per item, so this is true only when tableData is empty.
            return tableData.Select(a => a.achievementVO).ToList().Count == 0;
        }

        #endregion
    }
}
