/*
 * Binds a list of raid rows to the table view and gives every cell the same inspector-set width
 * and height, whatever its index.
 */
using System.Collections.Generic;
using Jalriren.UI;
using UnityEngine;

namespace Scenes.Matching
{
	public class RaidMatchingListScrollView : TableViewController<RaidMatchingListItemData> {

		[SerializeField]
		private GameObject _nothingTextGO;
        [SerializeField]
        private float _cellWidthAtIndex = 712;
        [SerializeField]
        private float _cellHeightAtIndex = 197;

        public void Init( List<RaidMatchingListItemData> vos ) {
			tableData = vos;
			UpdateContents( false );
			// Each Init replaces the whole data set; an empty list shows the placeholder text.
			_nothingTextGO.SetActive( vos.Count==0 );
		}

        /// <summary>
        /// セルの横幅を返す
        /// </summary>
        protected override float CellWidthAtIndex(int index)
        {
            return _cellWidthAtIndex;
        }

        /// <summary>
        /// セルの高さを返す
        /// </summary>
        protected override float CellHeightAtIndex(int index)
        {
            return _cellHeightAtIndex;
        }
    }
}
