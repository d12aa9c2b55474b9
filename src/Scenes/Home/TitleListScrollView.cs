/*
 * Title grid whose Init replaces the table data and redraws; every cell has a fixed size of 132 by
 * 144.
 */
using System.Collections.Generic;
using Jalriren.UI;
using Jalriren.VO;
using Jalriren.Core;

using Scenes.Shared.UnitList;

namespace Scenes.Home {
	public class TitleListScrollView : TableViewController<TitleItemData> {
		public void Init(List<TitleItemData> vos, bool fixPos) {
			tableData = vos;
			UpdateContents(fixPos);
		}

		protected override float CellWidthAtIndex (int index)
		{
			return 132;
		}

		protected override float CellHeightAtIndex (int index)
		{
			return 144;
		}
	}
}
