/*
 * A player's draw counters for one gacha, checked in isOpen against the cached master's limits.
 */
using System;
using UniRx;

namespace Jalriren.VO
{
	[Serializable]
	public class GachaVO
	{
		public int  gacha_code;
		public int  count;
		public int  step_count;
		public int  stopper_step_count;
		public int  stopper_repeat_count;
		public int  daily_count;

		/// <summary>
		/// A master limit of 0 disables the daily and total checks; with max_step_count 5,
		/// step_count 5 stays open and 6 closes.
		/// </summary>
		public bool isOpen {
			get {
				if (daily_count >= master.daily_count && master.daily_count != 0) return false;
				if (master.max_count != 0 && count >= master.max_count) return false;
				if (master.stepable && step_count > master.max_step_count) return false;
				return true;
			}
		}

		private GachaMasterVO _master;
		public GachaMasterVO master {
			get { return _master ?? (_master = MasterVO.Instance.GachaMasterDic [gacha_code]); }
		}

	}
}
