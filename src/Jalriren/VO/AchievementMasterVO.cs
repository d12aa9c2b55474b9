/*
 * Describes one achievement from the master data and links it to the player's progress. The static
 * lists split MasterVO's achievement masters into book and non-book entries by category. Each
 * master finds the player's matching AchievementVO by code and caches it; status and
 * current_kind_amount fall back to unachieved and zero when there is no record. CachesReset clears
 * every cached link, so later reads see the current player data.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;

namespace Jalriren.VO
{
    [Serializable]
    public class AchievementMasterVO : TerminableVO
    {
        public const int REFLESH_HOUR = 4;
        public const System.DayOfWeek REFLESH_WEEK = System.DayOfWeek.Sunday;

        // kind
        public const int KIND_DEFAULT_CLEAR = 1;
        public const int KIND_CLAN_LIMIT_BREAK_COUNT = 60; //クラン限界突破50回
        public const int KIND_CLAN_RAID_ENEMY = 61; //クラン討伐〇回
        public const int KIND_CLAN_SHOW_LIMITBREAK = 62; //クラン限界突破〇回
        public const int KIND_CLAN_RAID_ENEMY_COUNT = 63; //敵の討伐〇体
        public const int KIND_CLEAR_ALL_DAILY = 2;			//デイリークエストを任務受注数	
		public const int KIND_UNIT_SOUL_RANK = 10;
        public const int KIND_ENEMY = 11;
        public const int KIND_SEEN_SKILL = 12;
        public const int KIND_UNIT_HAVE_NUM = 20;
        public const int KIND_UNIT_SOUL_HAVE_NUM = 21;
        public const int KIND_UNIT_GRADE_HAVE_NUM = 22;
        public const int KIND_UNIT_LEVEL = 23;
        public const int KIND_BATTLE_WIN_NUM = 30;
        public const int KIND_RAID_BATTLE_WIN_NUM = 31;
        public const int KIND_SPEED_RUN = 32;
        public const int KIND_QUEST_CLEAR_NUM = 40;
        public const int KIND_EQUIP_PRODUCE_NUM = 50;
        public const int KIND_GACHA_NUM = 51;

        // category
        public enum CATEGORY
        {
            DAILY = 0,
            WEEKLY = 1,
            TOTAL = 2,
            EVENT = 3,
            BEGINNER = 4,
            BOOK = 5,
            CLAN = 7
        } 

        public string code;
        public string name;
        public int category;
        public int position;
        public string group_code;
        public string beginning_time;
        public string end_time;
        public int kind;
        public string kind_code;
        public int kind_amount;
        public string unit_code;

        public List<AchievementRewardItemMasterVO> reward_item_masters;

        public bool ShowInBookScene()
        {
            return this.category == (int)AchievementMasterVO.CATEGORY.BOOK;
        }

        /// <summary>
        /// Builds a new list on each read, so adding to or removing from the result leaves the
        /// master list unchanged.
        /// </summary>
        public static List<AchievementMasterVO> notBookAchievements
        {
            get
            {
                return MasterVO.Instance.achievement_masters.FindAll(a => a.ShowInBookScene() == false);
            }
        }

        public static List<AchievementMasterVO> bookAchievements
        {
            get
            {
                return MasterVO.Instance.achievement_masters.FindAll(a => a.ShowInBookScene());
            }
        }

        /// <summary>
        /// Cached player record. A miss is not remembered, because a null cache makes the next read
        /// search playerVO.achievements again.
        /// </summary>
        AchievementVO x_achievement;
        public AchievementVO achievement
        {
            get
            {
                if (x_achievement == null)
                {
                    x_achievement = App.core.playerVO.achievements.Find(a => a.achievement_code == this.code);
                }

                return x_achievement;
            }
        }

        /// <summary>
        /// Reads through achievement, so a master with no player record reports UNACHIEVED, and its
        /// current_kind_amount is 0.
        /// </summary>
        public int status
        {
            get
            {
                return this.achievement != null ? this.achievement.status : (int)AchievementVO.STATUS.UNACHIEVED;
            }
        }

        public int current_kind_amount
        {
            get
            {
                return this.achievement != null ? this.achievement.kind_amount : 0;
            }
        }

        /// <summary>
        /// Clears the link on every master so the next read searches the player's current list;
        /// does nothing while the master list is null.
        /// </summary>
        public static void CachesReset()
        {
            if(MasterVO.Instance.achievement_masters != null)
            {
                MasterVO.Instance.achievement_masters.ForEach(a => a.CacheReset());
            }
        }

        public void CacheReset()
        {
            this.x_achievement = null;
        }
    }

    [Serializable]
    public class AchievementRewardItemMasterVO
    {
        public string item_code;
        public int amount;
    }
}
