/*
 * Gives every cell in the tower unit scroll a fixed 138 by 137 size, whatever its index.
 */
using Jalriren.UI;

namespace Scenes.Shared.UnitList
{
	/// <summary>
	/// タワー用のスクロールで使用する制御クラスです。
	/// </summary>
	public class TowerUnitTableViewController : TableViewController<TowerUnitItemData>
	{
		protected override float CellWidthAtIndex(int index)
		{
			return 138;
		}

		protected override float CellHeightAtIndex(int index)
		{
			return 137;
		}
	}
}
