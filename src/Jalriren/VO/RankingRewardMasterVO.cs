using System.Collections.Generic;

namespace Jalriren.VO{
	/// <summary>
	/// Reward master rows for a ranking, each covering an inclusive rank band, with the items
	/// granted to that band.
	/// </summary>
	public class RankingRewardMasterVO {
		public int kind;
		public string kind_code;
		public int top_rank, worst_rank;
		public List<RankingRewardItemMasterVO> items;
		public int ranking_category_code;
		public string rank_renge {
			get {
				// Joins top_rank and worst_rank with the rank suffix, for example 1 and 10 give
				// "1位〜10位".
				return string.Empty + top_rank + "位〜" + worst_rank + "位";
			}
		}
	}

	/// <summary>
	/// One reward item code and its amount.
	/// </summary>
	public class RankingRewardItemMasterVO {
		public string item_code;
		public int amount;
	}
}
