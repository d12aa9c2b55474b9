/*
 * Table view for the main bazaar list, with the same fixed cell size as the index table.
 */
using System.Collections.Generic;
using Jalriren.UI;
using UnityEngine;

namespace Scenes.Shop
{
    public class BazaarListScrollView : TableViewController<BazaarListItemData>
    {
        [SerializeField]
        private float _cellWidthAtIndex = 816f;
        [SerializeField]
        private float _cellHeightAtIndex = 77f;

        /// <summary>
        /// Replaces all rows and redraws, passing fixPos through to UpdateContents.
        /// </summary>
        public void Init(List<BazaarListItemData> vos, bool fixPos = true) {
            tableData = vos;
            UpdateContents(fixPos);
        }

        protected override float CellWidthAtIndex(int index) {
            return _cellWidthAtIndex;
        }

        protected override float CellHeightAtIndex(int index) {
            return _cellHeightAtIndex;
        }
    }
}
