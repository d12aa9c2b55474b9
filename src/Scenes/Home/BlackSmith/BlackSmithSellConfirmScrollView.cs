/*
 * Table view for the sell confirmation grid; Init swaps in the row data and redraws, and every
 * cell is a fixed 160 by 160.
 */
using System.Collections.Generic;
using Jalriren.UI;
using Scenes.Shared.WeaponList;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithSellConfirmScrollView : TableViewController<WeaponListItemData>
	{
		public void Init(List<WeaponListItemData> vos, bool fixPos)
		{
			tableData = vos;
			UpdateContents(fixPos);
		}

		protected override float CellWidthAtIndex(int index)
		{
			return 160.0f;
		}

		protected override float CellHeightAtIndex(int index)
		{
			return 160.0f;
		}
	}
}
