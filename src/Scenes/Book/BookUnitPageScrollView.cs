/*
 * Drives a table view of unit pages in which every cell has one fixed width and height. Both come
 * from inspector fields, which default to 625 by 475.26.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalriren.VO;
using Jalriren.UI;

namespace Scenes.Book
{
	public class BookUnitPageScrollView : TableViewController<BookPageListItemData<UnitMasterVO>>
	{
		[SerializeField] private float _cellWidthAtIndex = 625f;
		[SerializeField] private float _cellHeightAtIndex = 475.26f;

		public float cellWidth
		{
			get{
				return _cellWidthAtIndex;
			}
		}

		public void Init(List<BookPageListItemData<UnitMasterVO>> vos, bool fixPos = true)
		{
			// The whole data list is replaced before UpdateContents redraws, and fixPos is passed
			// through unchanged.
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
