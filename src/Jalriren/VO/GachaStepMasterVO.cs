/*
 * Prize pool for one gacha step; total_weight sums the item weights on each read, e.g. 70, 20 and
 * 10 give 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalriren.VO
{
	[Serializable]
	public class GachaStepMasterVO
	{
		public int gacha_code;
		public int step_count;
		public List<GachaItemMasterVO> gacha_item_masters;

		public int total_weight {
			get {
				return gacha_item_masters.Sum(a => a.weight);
			}
		}
	}
}
