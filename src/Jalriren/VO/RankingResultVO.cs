using Jalriren.Extensions;
using System;
using System.Collections.Generic;

namespace Jalriren.VO{
	/// <summary>
	/// One ranking period's results: the player's own entry, the list of rankings, the rewards, and
	/// the period bounds.
	/// </summary>
	public class RankingResultVO {
		public int count;
		public RankingVO self_ranking;
		public List<RankingVO> rankings;
		public List<RankingRewardMasterVO> rewards;
		public DateTime beginning_at, end_at;
		public string termLabel {
			get {
				string beginString =
					beginning_at.Year + "年" +
					beginning_at.Month + "月" +
						beginning_at.Day + "日";
				// The end year is written only when it differs from the start year. Otherwise the
				// end shows just the month and day.
				string endString = ((beginning_at.Year != end_at.Year) ? end_at.Year + "年" : string.Empty)
					+ end_at.Month + "月" + end_at.Day + "日";
				// Produces the period number followed by the date span in full-width parentheses.
				return "第" + count + "回" + "（" +
				beginString+ "〜" + endString +
				"）";
			}
		}
	}
}
