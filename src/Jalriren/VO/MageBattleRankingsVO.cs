/*
 * Result data for the mage battle rankings. Each period holds four integer scores, the player's
 * own ranking and a start time string. MageBattleRankingsResultVO keeps a weekly and a monthly
 * result and chooses one from MageWarsManager.isMonthly on each read. The start time is parsed on
 * first use and can be shown as a single-character weekday label.
 */
using System;
using System.Collections.Generic;

namespace Jalriren.VO
{
	[Serializable]
	public class MageBattleRankingResultVO
	{
		/// <summary>
		/// Covers all seven DayOfWeek values, so the lookup in beggining_at_week always finds a
		/// key.
		/// </summary>
		public static readonly Dictionary<DayOfWeek, string> weekName = new Dictionary<DayOfWeek, string>
		{
			{DayOfWeek.Sunday   , "日"},
            {DayOfWeek.Monday   , "月"},
            {DayOfWeek.Tuesday  , "火"},
            {DayOfWeek.Wednesday, "水"},
            {DayOfWeek.Thursday , "木"},
            {DayOfWeek.Friday   , "金"},
            {DayOfWeek.Saturday , "土"},
		};


		public int         samael                      = 0;
		public int         beelzebub                   = 0;
		public int         azazel                      = 0;
		public int         satanael                    = 0;
		public string      beginning_at;



		public RankingVO   self_ranking                = new RankingVO();

		/// <summary>
		/// DateTime.MaxValue marks the value as not yet parsed.
		/// </summary>
		private DateTime   _beggining_at_date_time     = DateTime.MaxValue;

		public DateTime    beggining_at_date_time
		{
			get
			{
				if (_beggining_at_date_time == DateTime.MaxValue)
				{
					// DateTime.Parse follows the current culture and throws if beginning_at is
					// null or cannot be parsed.
					_beggining_at_date_time = DateTime.Parse(beginning_at);
				}
				return _beggining_at_date_time;
			}
		}

		public string      beggining_at_week
		{
			get
			{
				return weekName[beggining_at_date_time.DayOfWeek];
			}
		}
	}

	[Serializable]
	public class MageBattleRankingsResultVO
	{
		/// <summary>
		/// Both results are created up front, so ranking has an object to return before any data is
		/// loaded.
		/// </summary>
		public MageBattleRankingResultVO weekly  = new MageBattleRankingResultVO();
		public MageBattleRankingResultVO monthly = new MageBattleRankingResultVO();

		public MageBattleRankingResultVO ranking
		{
			get
			{
				return (Scenes.MageWars.MageWarsManager.isMonthly)
					? monthly
					: weekly;
			}
		}
	}
}
