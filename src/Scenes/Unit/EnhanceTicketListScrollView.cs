/*
 * Supplies the enhancement-ticket records to the table view controller and gives every cell the
 * same fixed 160 by 160 size.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.UI;

namespace Scenes.Unit
{
    public class EnhanceTicketListScrollView : TableViewController<EnhanceTicketListItemData>
    {
        /// <summary>
        /// セルの横幅
        /// </summary>
        private float _cellWidthAtIndex = 160f;
        /// <summary>
        /// セルの縦幅
        /// </summary>
        private float _cellHeightAtIndex = 160f;

        /// <summary>
        /// 強化チケット一覧のリスト作成
        /// </summary>
        /// <param name="vos">表示するセルのデータ</param>
        public void Init(List<EnhanceTicketListItemData> vos, bool fixPos = true)
        {
            // The whole list is replaced before the refresh so rebuilt cells read the new records;
            // fixPos goes to UpdateContents unchanged.
            tableData = vos;
            UpdateContents(fixPos);
        }

        /// <summary>
        /// セルの横幅
        /// </summary>
        /// <param name="index">セルのindex</param>
        protected override float CellWidthAtIndex(int index)
        {
            // The index is ignored, so cells at any index get the same 160 width.
            return this._cellWidthAtIndex;
        }

        /// <summary>
        /// セルの縦幅
        /// </summary>
        /// <param name="index">セルのindex</param>
        protected override float CellHeightAtIndex(int index)
        {
            return this._cellHeightAtIndex;
        }
    }
}
