/*
 * Holds result rows in fixed cells of 736.5 by 140.74 and exposes the row height and spacing, so
 * the result dialog can work out how far to scroll for each row.
 */
namespace Scenes.World {
	using Jalriren.UI;
	using System.Collections.Generic;
	using UnityEngine;

	public class SpeedTicketResultScrollView : TableViewController<SpeedTicketResultListItemData> {
		public float GetSpacingHeight() {
			return spacingHeight;
		}

		public float cellHeight {
			get {
				return CellHeightAtIndex(0);
			}
		}

		public void Init(List<SpeedTicketResultListItemData> vos, bool fixPos = true) {
			tableData = vos;
			UpdateContents(fixPos);
		}

		protected override float CellWidthAtIndex(int index) {
			return 736.5f;
		}

		protected override float CellHeightAtIndex(int index) {
			return 140.74f;
		}
	}
}
