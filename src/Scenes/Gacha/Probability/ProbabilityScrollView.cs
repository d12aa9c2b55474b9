/*
 * Table view for the probability list. It takes the dialog's row data and gives every cell the
 * same fixed width and height.
 */
using Jalriren.UI;
using System.Collections.Generic;

namespace Scenes.Gacha.Probability
{
	public class ProbabilityScrollView : TableViewController<ProbabilityListItemData>
	{
		/// <summary>初期化</summary>
		public void Init(List<ProbabilityListItemData> vos, bool fixPos)
		{
			base.tableData = vos;
			UpdateContents(fixPos);
		}

		/// <summary>各セルの長さ</summary>
		protected override float CellWidthAtIndex(int index)
		{
			return 726.94f;
		}

		/// <summary>セル毎の高さを返す</summary>
		protected override float CellHeightAtIndex(int index)
		{
			return 68.98f;
		}
	}
}
