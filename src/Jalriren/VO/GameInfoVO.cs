/*
 * Global game settings as plain fields (AP, reset timing, expansion costs, unlock ranks, tower,
 * market and targeting values), plus attribute and tribe enums and fixed constants. The tower
 * rotation start string is parsed into a DateTime on first read and cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalriren.VO
{
	[Serializable]
	public class GameInfoVO
	{
		/// <summary>
		/// Codes come in groups 1–3, 10–12 and 20–21, with NON at 0.
		/// </summary>
		public enum ATTR {
			NON 	= 0,
			STRIKE 	= 1, /* 打撃 */
			CUT 	= 2, /* 斬撃 */
			SPEAR 	= 3, /* 刺突 */
			FIRE 	= 10, /* 火 */
			WATER 	= 11, /* 水 */
			WIND 	= 12, /* 風 */
			HOLY 	= 20, /* 聖撃 */
			CURSE 	= 21, /* 呪撃 */
		};

		/// <summary>
		/// Unit tribe kinds (required_tribe_kind of a key ring). KeyRingMasterVO switches on them
		/// together with ATTR, so their codes stay outside ATTR's.
		/// </summary>
		public enum TRAIN {
			SHIELD 	= 1, /* 刀系 */
			SPEAR 	= 2, /* 槍系 */
			MALLET 	= 3, /* 斧系 */
			BOW 	= 4, /* 弓系 */
			MAGE 	= 5, /* 術系 */
			MEDIC 	= 6, /* 回復系 */
		};

		public int  game_start_area_code;
		public int  limit_money;
		public int  max_ap;
		public int  recover_ap_interval_seconds;
		public int  matching_poll_interval;
		public int  paid_ap_power;
		public int  paid_ap;
		public string date_time_string_to_reset_day;
		public int  day_of_week_to_reset_week;
		public int  point_to_expand_weapon_count;
		public int  weapon_count_to_be_expanded;
		public int  receive_area_reward_per_quests;
		public int  power_to_expand_unit_cost;
		public int  expanded_cost;
		public int  tower_useable_rank;
		public int  market_useable_rank;
		public int  support_unit_useable_rank;
		public int  support_unit_status_ratio;
		public int  support_unit_cost_ratio;
		public int  first_ability_unlocked_grade;
		public int  second_ability_unlocked_grade;
		public int  third_ability_unlocked_grade;
		public int  max_present_count_to_unit;
		public int  max_revivable_tower_unit_count;
		public int  need_hours_to_revive_tower_unit;
		public int  max_tower_chest_count;
		public string tower_group_rotation_beginning_at;

		/// <summary>
		/// MaxValue marks a value that hasn't been parsed yet.
		/// </summary>
		private DateTime x_tower_group_rotation_beginning_at_as_date_time = DateTime.MaxValue;
		public DateTime tower_group_rotation_beginning_at_as_date_time
		{
			get {
				// DateTime.Parse throws on a null or unparseable string; a string that parses to
				// MaxValue itself matches the marker and is parsed again on every read.
				if(x_tower_group_rotation_beginning_at_as_date_time.CompareTo(DateTime.MaxValue) == 0)
					x_tower_group_rotation_beginning_at_as_date_time = DateTime.Parse(tower_group_rotation_beginning_at);
				return x_tower_group_rotation_beginning_at_as_date_time;
			}
		}

		public int    market_tax;
        public int    point_to_expand_market_item_count;
        public int    market_item_count_to_be_expanded;

        public int    front_target_ratio;
		public int    middle_target_ratio;
		public int    back_target_ratio;

		public List<string> front_unit_kinds;
		public List<string> middle_unit_kinds;
		public List<string> back_unit_kinds;

		public int unlock_clan_rank;

		public static readonly int SCREEN_WIDTH  = 1136;
		public static readonly int SCREEN_HEIGHT = 640;

		public static readonly int TOWER_RESET = 1;

		public static readonly string PLAYER_NAME_REPLACEMENT = "(player)";
	}
}
