namespace Scenes.Ranking {
	using Jalriren.UI;
	using UnityEngine;

	/// <summary>
	/// ランキングリストスクロールビュー
	/// </summary>
	public class RankingScrollView : TableViewController<RankingItemData> {
		
		
	}
}
