/*
 * Table controller for the point reward list, with fixed 539 × 82 cells.
 */
using Jalriren.UI;
using UnityEngine;

namespace Scenes.Clan
{
	public class ClanPtRewardScrollView : TableViewController<ClanPtRewardListItemData>
	{
		protected override float CellWidthAtIndex(int index)
		{
			return 539f;
		}
		protected override float CellHeightAtIndex(int index)
		{
			return 82f;
		}
	}
}
