/*
 * Maps a drop-bonus level to a multiplier: ratio 250 gives 1.25, and a level or ratio of 0 gives
 * 0.
 */
using System;

namespace Jalriren.VO
{
	[Serializable]
    public class DropBonusLevelMasterVO
    {
		public int level;
		public int ratio;

		public double ratio_for_double {
			get {
				if (level == 0 || ratio == 0) return 0;

				return 1 + (ratio / 1000.0);
			}
		}
    }
}
