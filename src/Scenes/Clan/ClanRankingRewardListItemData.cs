/*
 * Carries one reward band and whether it is the player's band to a reward list row.
 */
using UnityEngine;
using Jalriren.VO;

namespace Scenes.Clan {
	public class ClanRankingRewardListItemData {
		public RankingRewardMasterVO rankingReward;
		//プレイヤーと一緒に同じ順位かどうか
		public bool isCurrentRank;
	}
}
