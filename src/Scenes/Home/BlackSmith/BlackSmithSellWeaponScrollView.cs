/*
 * Feeds a list of weapon-sale entries into the table view base and sizes every cell as a fixed 160
 * by 160 square, whatever its index.
 */
using System.Collections.Generic;
using Jalriren.UI;

namespace Scenes.Home.BlackSmith {
	public class BlackSmithSellWeaponScrollView : TableViewController<BlackSmithSellWeaponListItemData> {
		public BlackSmithSellWeaponScrollView() {}

		public void Init( List<BlackSmithSellWeaponListItemData> vos, bool fixPos ) {
			tableData = vos;
			UpdateContents( fixPos );
		}

		protected override float CellWidthAtIndex( int index ) {
			return 160f;
		}

		protected override float CellHeightAtIndex( int index ) {
			return 160f;
		}
	}
}
