/*
 * Six int-to-int dictionaries holding damage taken, damage given and healing, each with a matching
 * count.
 */
using System.Collections.Generic;

namespace Jalriren.VO
{
	public class BattleReportVO
	{
		public Dictionary<int, int> takeDamages;
		public Dictionary<int, int> takeDamagesCount;
		public Dictionary<int, int> giveDamages;
		public Dictionary<int, int> giveDamagesCount;
		public Dictionary<int, int> heal;
		public Dictionary<int, int> healCount;
	}
}
