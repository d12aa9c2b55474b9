/*
 * Carries the outcome of one battle: a win flag, AP and item requirements, rewards, report,
 * timing, tower chest, quest result and mage points. It also carries updated bounties, the next
 * matching, clan buff ratios and achievements, and the current chapter code for each episode.
 */
using Jalriren.Core;
using Jalriren.VO;
using System.Collections.Generic;

namespace Jalriren.VO
{
	/// <summary>
	/// battle server の battleResult を invoke したときに入っていたデータ
	/// </summary>
	public class BattleResultVO {

		public int ap                                                  = 0;
		public string required_item_code;
		public int required_item_num                                   = 0;
		public bool won;
		public BattleRewardVO reward;
		public BattleReportVO battleReportVO                           = null;
		public int total_time                                          = 0;
		public TowerChestVO tower_chest;
		public QuestResultVO questResultVO;
		public int mage_point                                          = 0;
		public List<BountyVO> displayable_bounties;
		public MatchingVO next_matching                                = null;
		public int clan_buff_ratio;
		public int current_clan_buff_ratio;
		public List<ClanAchievement> clanAchievements;
		public string current_common_chapter_code;
		public string current_saturnael_chapter_code;
		public string current_beelzebub_chapter_code;
		public string current_azazel_chapter_code;
		public string current_samael_chapter_code;
	}

	/// <summary>
	/// Pairs one clan achievement with the buff ratio it carries and its reward items.
	/// </summary>
	public class ClanAchievement
	{
		public int clan_buff_ratio;
		public AchievementVO achievement;
		public List<RewardItemVO> reward_items;
	}
}
