/*
 * Table controller for the individual ranking list in which every row has the same inspector-set
 * size. Init swaps in the row data and redraws the table.
 */
using Jalriren.UI;
using Jalriren.VO;
using System.Collections.Generic;
using UnityEngine;

namespace Scenes.Clan
{
	public class ClanIndividualRankingScrollView : TableViewController<ClanIndividualRankingListItemData>
	{
		[SerializeField] float _cellWidthAtIndex = 816f;
		/// <summary>
		/// The default height works out to 77 (97 minus 20).
		/// </summary>
		[SerializeField] float _cellHeightAtIndex = 97f - 20;

		public void Init(List<ClanIndividualRankingListItemData> vos, bool fixPos = true)
		{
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
