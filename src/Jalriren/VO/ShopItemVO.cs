/*
 * A shop listing with price, quantity and a purchase limit.
 */
using System;

namespace Jalriren.VO
{
	[Serializable]
	public class ShopItemVO
	{
		public int id, quantity, price;
		public string item_code;
		public string unit_code;
		public int limit_count, buy_count;

		public bool isPuchaseAvailable()
		{
			// A limit of 0 means unlimited. Otherwise, with a limit of 3, buy counts 0 to 2 allow
			// purchase and 3 does not.
			if (limit_count == 0) return true;
			return buy_count < limit_count;
		}
	}
}
