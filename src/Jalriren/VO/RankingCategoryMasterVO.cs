/*
 * Ranking category master rows, each covering a kind and an inclusive rank range. A static lookup
 * picks the category a player rank falls into for a given ranking kind.
 */
using System;
using Jalriren.Core;
using Jalriren.Extensions;
using UnityEngine;
using UniLinq;
using Object = System.Object;

namespace Jalriren.VO
{
	[Serializable]
	public class RankingCategoryMasterVO : TerminableVO
	{
		public int code, kind, first_rank, last_rank;

		public string categoryLabel
		{
			get
			{
				// Shows the inclusive bounds, for example "RANK 1〜10" when first_rank is 1 and
				// last_rank is 10.
				return "RANK " + first_rank + "〜" + last_rank;
			}
		}

		public bool IsOtherCategory(RankingCategoryMasterVO targetVO)
		{
			// True when both rows share the kind and beginning_at, the latter inherited from
			// TerminableVO.
			return kind == targetVO.kind && beginning_at == targetVO.beginning_at;
		}

		/// <summary>
		/// Filters the categories by kind and returns the first whose range holds playerRank,
		/// taking dictionary enumeration order. With ranges 1–10 and 11–50, rank 30 returns the
		/// second row. Rank 80 matches neither, so the first row of that kind is returned. If the
		/// kind has no rows at all, the result is null.
		/// </summary>
		public static RankingCategoryMasterVO GetCategoryMaster(int kind, int playerRank)
		{
			var categories = MasterVO.Instance.RankingCategoryMasterDic.Values.Where(a => a.kind == kind).ToList();
			if (categories.Count == 0) return null;
			var category = categories.FirstOrDefault(a=>a.first_rank <= playerRank && playerRank <= a.last_rank);
			if (category == null) return categories[0];
			return category;
		}

		public static RankingCategoryMasterVO DefaultCategoryFor(RankingVO.KIND kind, PlayerVOBase playerVO)
		{
			return GetCategoryMaster ((int)kind, playerVO.rank);
		}
	}
}
