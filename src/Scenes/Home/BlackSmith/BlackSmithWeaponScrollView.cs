/*
 * Table view for the owned-weapon grid; Init replaces the rows and redraws, with every cell fixed
 * at 160 by 160.
 */
using Jalriren.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithWeaponScrollView : TableViewController<BlackSmithWeaponListItemData>
	{
		public void Init(List<BlackSmithWeaponListItemData> vos, bool fixPos)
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
