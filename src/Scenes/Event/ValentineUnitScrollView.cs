/*
 * Scroll view of unit rows with a fixed 280 by 100 cell size at every index. Init stores the data
 * and redraws, passing fixPos on to UpdateContents.
 */
using System.Collections.Generic;
using Jalriren;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using Jalriren.Util;

namespace Scenes.Event
{
	/// <summary>
	/// スクロールさせるだけのビュー
	/// </summary>
	public class ValentineUnitScrollView : TableViewController<ValentineUnitListItemData>
	{
        /// <summary>
        /// 初期化呼び出して下さい
        /// </summary>
		public void Init(List<ValentineUnitListItemData> vos, bool fixPos = true)
		{
			tableData = vos;
			UpdateContents(fixPos);
		}

        protected override float CellWidthAtIndex(int index)
        {
            return 280f;
        }

        protected override float CellHeightAtIndex(int index)
        {
            return 100f;
        }
	}
}
