/*
 * Drives a table view of enemy pages in which every cell has the same width and height. Both come
 * from two inspector fields, which default to 625 by 475.26.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using System.Collections.Generic;
using Jalriren.Extensions;
using Jalriren.UI;

namespace Scenes.Book
{
	public class BookEnemyPageScrollView : TableViewController<BookPageListItemDataWithReward<EnemyUnitMasterVO>>
	{
		[SerializeField] private float _cellWidthAtIndex = 625;
		[SerializeField] private float _cellHeightAtIndex = 475.26f;

		public float cellWidth
		{
			get{
				return _cellWidthAtIndex;
			}
		}

		public void Init(List<BookPageListItemDataWithReward<EnemyUnitMasterVO>> vos, bool fixPos = true)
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
