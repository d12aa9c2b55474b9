/*
 * One clan's point total and rank in the clan ranking.
 */
using System;
using LitJson;

namespace Jalriren.VO
{
	[Serializable]
	public class ClanRankingVO
	{
		public string code; 	// クランコード
		public int point;		// ポイント
		public int ranking;		// ランキング
	}
}
