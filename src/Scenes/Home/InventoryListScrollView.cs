/*
 * Table view for inventory cells in which every cell has the same inspector-set size, 160 by 160
 * by default.
 */
using Jalriren.UI;
using UnityEngine;
using System.Collections.Generic;

namespace Scenes.Home
{
    public class InventoryListScrollView : TableViewController<InventoryListItemData>
    {
        [SerializeField]
        private float _cellWidthAtIndex = 160f;

        [SerializeField]
        private float _cellHeightAtIndex = 160f;

        public void Init(List<InventoryListItemData> vos, bool fixPos = true)
        {
            // Replaces the table data rather than appending to it, then refreshes with fixPos
            // passed through.
            tableData = vos;
            UpdateContents(fixPos);
        }

        protected override float CellWidthAtIndex(int index)
        {
            return _cellWidthAtIndex;
        }

        protected override float CellHeightAtIndex(int index)
        {
            return _cellHeightAtIndex;
        }
    }
}
