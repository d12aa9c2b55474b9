/*
 * Master definition of a bounty: its category, reward, rank range, and three kind requirements,
 * each a code with a target count. bountyKindDatas packs the three pairs into a list in first,
 * second, third order, the same order as the counts list in BountyVO.
 */
using System;
using System.Collections.Generic;

namespace Jalriren.VO
{
	[Serializable]
	public class BountyMasterVO
	{
		public const int REFLESH_HOUR = 4;
		public const DayOfWeek REFLESH_WEEK = DayOfWeek.Sunday;

		public enum CATEGORY {
			ENEMY = 1,
			RAID = 2,
			SHOW_SKILL = 3,
		}

		public string code;
		public int category;
		public string reward_item_code;
		public int reward_item_count;
		public int first_rank;
		public int last_rank;

		public string first_kind_code;
		public string second_kind_code;
		public string third_kind_code;
		public int first_kind_count;
		public int second_kind_count;
		public int third_kind_count;
		private List<BountyKindData> _bountyKindDatas;
		/// <summary>
		/// Built once on first access and always holds three entries, including any whose code is
		/// empty.
		/// </summary>
		public List<BountyKindData> bountyKindDatas {
			get {
				if (this._bountyKindDatas == null) {
					this._bountyKindDatas = new List<BountyKindData> ();

					this._bountyKindDatas.Add (new BountyKindData (this.first_kind_code, this.first_kind_count));
					this._bountyKindDatas.Add (new BountyKindData (this.second_kind_code, this.second_kind_count));
					this._bountyKindDatas.Add (new BountyKindData (this.third_kind_code, this.third_kind_count));
				}
				return this._bountyKindDatas;
			}
		}
	}

	/// <summary>
	/// Pairs a kind code with the target count for that kind.
	/// </summary>
	public class BountyKindData {
		public string code;
		public int count;

		public BountyKindData (string kindCode, int kindCount) {
			this.code = kindCode;
			this.count = kindCount;
		}
	}
}
