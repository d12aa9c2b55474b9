/*
 * Table view over shop help rows. Init replaces the table data and redraws, passing fixPos on to
 * UpdateContents, and every cell gets the same fixed width and height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;

namespace Scenes.Shop
{
	public class ShopHelpListScrollView : TableViewController<ShopHelpListItemData>
	{
		public void Init (List<ShopHelpListItemData> vos, bool fixPos)
		{
			tableData = vos;
			UpdateContents (fixPos);
		}

		protected override float CellWidthAtIndex (int index)
		{
			return 733.5f;
		}

		protected override float CellHeightAtIndex (int index)
		{
			return 142.0f;
		}
	}
}
