/*
 * A ranking result that also carries the player's own ranking entries.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Jalriren.VO
{
	[Serializable]
	public class ClanRankingResultVO : RankingResultVO {		// 順位情報
		public List<RankingVO> self_rankings;
	}
}
