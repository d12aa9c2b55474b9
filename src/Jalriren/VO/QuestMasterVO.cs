/*
 * Describes one quest from the master data and answers, for the current player, whether it can be
 * entered, whether it is cleared and how many daily tries remain. Enemy lookups resolve
 * target_codes into enemy groups and units through MasterVO, and the results are cached in fields,
 * so they reflect the master data as of their first read. The chain of required quests is walked
 * through the first entry of each quest to find enemies the player meets for the first time.
 * Player progress comes from App.core.playerVO.quests, where a quest counts as cleared once its
 * reward has been received.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Jalriren.Core.AssetBundle;
using Jalriren.Core;
using Jalriren.Extensions;
using UniLinq;

namespace Jalriren.VO
{
	/// <summary>
	///クエストマスタ
	/// </summary>
	[System.Serializable]
	public class QuestMasterVO : TerminableVO
	{
		public enum KIND
		{
			MAIN = 1,	// メイン
			FREE = 2,	// フリー
			DAILY = 3,	// デイリー
			SUB = 4,	// サブ
			CHALLENGE = 6,	// 大戦
			COLLECT = 7	// 収集
		}

		public enum TARGET_KIND
		{
			SOLO = 1, // 単発時間指定無
			DELIVERY = 2, // 時間指定
			RAID = 3 //レイド形式
		}

		public enum REWARD_KIND
		{
			ITEM = 1,
			UNIT = 2,
		}

		public string code;
		public string area_code;
		public string name;
		public int kind;
		public string chapter_code;
		public int required_ap;
		public bool only_once;
		public string release_area_code;
		public List<string> required_quest_codes;
		public string first_mission_code;
		public string second_mission_code;
		public string third_mission_code;
		public int reward_kind;
		public string reward_code;
		public int reward_amount;
		public int party_count_limit;
		public int recommended_rank;
		public int before_story_code;
		public int after_story_code;
		public string image_name;
		public string bgm_name;
		public int daily_count_limit;
		public List<int> required_wdays;
		public List<int> allowed_groups; // 1: シキヒメ帝都が挑戦可能 2: イザナミ帝都が挑戦可能
		public int target_kind;
		public List<string> target_codes;
		public int unit_code;

		public string bgPath { get { return AssetBundlePaths.bg_path + image_name; } }
		
		[System.NonSerialized]
		private AreaMasterVO _areaMaster;
		public AreaMasterVO areaMaster { get { return _areaMaster = _areaMaster ?? MasterVO.Instance.AreaMasterDic[area_code]; } }

		[System.NonSerialized]
		private List<EnemyGroupMasterVO> _enemyGroupMasters;
		// クエストターゲットに含まれるエネミーグループ内のエネミー群
		public List<EnemyGroupMasterVO> enemyGroupMasters
		{
			get
			{
				// Delivery quests have no enemy groups and return null here. Every enemy-based
				// member below treats null as having no enemies.
				if (target_kind == (int)TARGET_KIND.DELIVERY) return _enemyGroupMasters = null;
				if (_enemyGroupMasters == null)
				{
					_enemyGroupMasters = new List<EnemyGroupMasterVO>();
					foreach(string egCode in target_codes)
					{
						// target_codes hold enemy group codes as decimal strings.
						_enemyGroupMasters.Add(MasterVO.Instance.EnemyGroupMasterDic[int.Parse(egCode)]);
					}
				}
				return _enemyGroupMasters;
			}
		}

		[System.NonSerialized]
		private List<EnemyUnitMasterVO> _enemyUnitMasters;
		// クエストターゲットに含まれるエネミーマスター群
		public List<EnemyUnitMasterVO> enemyUnitMasters
		{
			get
			{
				if (enemyGroupMasters == null) return null;
				// Flattens the units of every group and removes duplicates with Distinct, which
				// compares by reference unless the VO type defines its own equality.
				return _enemyUnitMasters = _enemyUnitMasters ?? enemyGroupMasters.SelectMany(a => a.enemyUnitMasterVOs).Distinct().ToList();
			}
		}

		// 特殊クエスト？
		public bool isHaveSpecialQuest
		{
			// Counts drop entries across all groups whose type is a unit or weapon special drop,
			// and any nonzero count marks the quest as special.
			get { return enemyGroupMasters != null && enemyGroupMasters.SelectMany(a => a.currentDropItemMasters).Count(a => (a.drop_type == (int)DropItem.DropType.UNIT_SPECIAL) || (a.drop_type == (int)DropItem.DropType.WEAPON_SPECIAL)) != 0; }
		}
		
		// ユニット特殊クエスト？
		public bool isHaveUnitSpecialQuest
		{
			get { return enemyGroupMasters != null && enemyGroupMasters.SelectMany(a => a.currentDropItemMasters).Count(a => a.drop_type == (int)DropItem.DropType.UNIT_SPECIAL) != 0; }
		}
		
		// 武器特殊クエスト？
		public bool isHaveWeaponSpecialQuest
		{
			get { return enemyGroupMasters != null && enemyGroupMasters.SelectMany(a => a.currentDropItemMasters).Count(a => (a.drop_type == (int)DropItem.DropType.WEAPON_SPECIAL)) != 0; }
		}
		
		/// <summary>
		/// Maps an enemy code to its occurrence count and is filled lazily by GetEnemyNum.
		/// </summary>
		private Dictionary<string, int> _enemyNumDic = new Dictionary<string, int>();
		
		[System.NonSerialized]
		private List<EnemyUnitMasterVO> _sarchFirstContactEnemies;
		/// <summary>
		/// 配下のエネミー群から今まで登場したエネミーを引いたもの
		/// </summary>
		/// <value>The sarch first contact enemies.</value>
		public List<EnemyUnitMasterVO> sarchFirstContactEnemies
		{
			get
			{
				// Only a non-empty result is cached, so a quest with no new enemies recomputes the
				// whole chain on every read.
				if (_sarchFirstContactEnemies != null) return _sarchFirstContactEnemies;
				List<EnemyUnitMasterVO> newEnemies = enemyUnitMasters;
				if (newEnemies == null) return null;
				List<EnemyUnitMasterVO> beforeQuestEnemys = sarchBeforeContactedEnemies;
				// Matches by code, so an enemy met earlier as a different object is still
				// excluded. Example: this quest has codes 5 and 7 and earlier quests had 5, so the
				// result is [7].
				List<EnemyUnitMasterVO> result = newEnemies.Where (newEnemy => !beforeQuestEnemys.Exists (beforeEnemy => beforeEnemy.code == newEnemy.code)).Distinct().ToList ();
				if (result.Count == 0) return null;
				_sarchFirstContactEnemies = result;
				return result;
			}
		}
		
		// その前に登場したエネミー側
		private List<EnemyUnitMasterVO> sarchBeforeContactedEnemies {
			get {
				List<EnemyUnitMasterVO> result = new List<EnemyUnitMasterVO> ();
				// Only the first required quest is followed at each step, so prerequisites after
				// the first one are not walked.
				QuestMasterVO beforeQuest = requiredQuestMasters.Count > 0 ? requiredQuestMasters [0] : null;
				// The loop ends when a quest has no prerequisite. The bound of quest_masters.Count
				// caps the number of steps, so a cyclic chain still terminates.
				for (int i = 0; beforeQuest != null && i < MasterVO.Instance.quest_masters.Count; i++) {
					List<EnemyUnitMasterVO> enemyUnitMasterVOs = beforeQuest.enemyUnitMasters;
					if (enemyUnitMasterVOs != null)
					{
						foreach (var enemy in enemyUnitMasterVOs) {
							// Deduplicates by code and keeps the first object met for each code
							// along the chain.
							EnemyUnitMasterVO enemyUnitMasterVO = result.FirstOrDefault (a => a.code == enemy.code);
							if (enemyUnitMasterVO == null) {
								result.Add (enemy);
							}
						}
					}
					beforeQuest = beforeQuest.requiredQuestMasters.Count > 0 ? beforeQuest.requiredQuestMasters [0] : null;
				}
				return result;
			}
		}
		
		[System.NonSerialized]
		private List<QuestMasterVO> _requiredQuestMasters;
		List<QuestMasterVO> requiredQuestMasters {
			get {
				if (_requiredQuestMasters == null) {
					_requiredQuestMasters = new List<QuestMasterVO> ();
					// Each code is looked up in QuestMasterDic once, and the resulting list is
					// cached.
					required_quest_codes.ForEach (a => _requiredQuestMasters.Add (MasterVO.Instance.QuestMasterDic [a]));
				}
				return _requiredQuestMasters;
			}
		}
		
		/// <summary>
		/// ドロップアイテムを持っているクエストかどうか
		/// </summary>
		/// <returns><c>true</c>, if drop this item was hased, <c>false</c> otherwise.</returns>
		/// <param name="itemCode">Item code.</param>
		public bool IsDropThisItem(string itemCode) {
			// target_kind 1 is SOLO, and only solo quests are searched. A group matches when its
			// numeric code, as a string, is in target_codes and one of its current drops carries
			// the item.
			return target_kind == 1 && MasterVO.Instance.enemy_group_masters.Exists(a => target_codes.Contains(a.code.ToString()) && a.currentDropItemMasters.Exists(b => b.item_code == itemCode));
		}
		
		public int GetEnemyNum(string enemyCode) {
			if (!_enemyNumDic.ContainsKey (enemyCode)) {
				// Counts occurrences, not distinct units: a code that appears in two groups, or
				// twice in one group, adds to the count. Delivery quests get 0.
				_enemyNumDic.Add (enemyCode, enemyGroupMasters == null ? 0 : enemyGroupMasters.SelectMany(a => a.enemyUnitMasterVOs).Count(a => a.code == enemyCode));
			}
			return _enemyNumDic [enemyCode];
		}
		
		/// <summary>
		/// ワールドクエストリストに表示する設定かどうか。
		/// </summary>
		/// <value><c>true</c> if that is disp in world quest list; otherwise, <c>false</c>.</value>
		public bool isDispInWorldQuestList
		{
			get
			{
				// Main, sub and collect quests are hidden from the world quest list. Free, daily,
				// challenge and any other kind are shown.
				if (kind == (int)QuestMasterVO.KIND.MAIN || kind == (int)QuestMasterVO.KIND.SUB || kind == (int)QuestMasterVO.KIND.COLLECT)
					return false;
				return true;
			}
		}
		
		/// <summary>
		/// この場所に突入できるか
		/// </summary>
		/// <value><c>true</c> if able to enter; otherwise, <c>false</c>.</value>
		public bool ableToEnter
		{
			get
			{
				// The checks run in order: area open, weekday, prerequisites, then one-time clear.
				// The first failing check decides the result.
				if (!areaMaster.isOpen)
				{
					return false;
				}
				
				if (!ableToEnterWeekly)
				{
					return false;
				}
				
				if (!isCleardRequredQuest)
				{
					return false ;
				}
				
				if (only_once && isCleared)
				{
					return false;
				}
				
				return true;
			}
		}
		
		public bool isWeeklyQuest()
		{
			return required_wdays != null && required_wdays.Count > 0;
		}
		
		/// <summary>
		/// この場所に突入できるか
		/// </summary>
		/// <value><c>true</c> if able to enter weekly; otherwise, <c>false</c>.</value>
		public bool ableToEnterWeekly
		{
			get
			{
				if (!isWeeklyQuest()) return true;
				
				// The reset time from game info shifts the day boundary. App.Now is moved back by
				// the reset hour and minute before the weekday is taken. Example: with a reset at
				// 04:00, 02:30 on a Tuesday counts as Monday.
				DateTime resetDateTime = DateTime.Parse (App.core.gameInfoVO.date_time_string_to_reset_day);
				
				DayOfWeek dayOfWeek = App.Now.AddHours (-resetDateTime.Hour).AddMinutes (-resetDateTime.Minute).DayOfWeek;
				
				// required_wdays use DayOfWeek numbering, from Sunday = 0 to Saturday = 6.
				return required_wdays.Contains ((int)dayOfWeek);
			}
		}
		
		/// <summary>
		/// 先行クエスト を クリアしているか
		/// </summary>
		/// <value><c>true</c> if is cleard requred quest; otherwise, <c>false</c>.</value>
		public bool isCleardRequredQuest 
		{
			get
			{
				if (requiredQuestMasters.Count == 0)
				{
					return true;
				}

				// Every prerequisite must be cleared. All would also return true for the empty
				// list handled above.
				return requiredQuestMasters.All(a => a.isCleared);
			}
		}
		
		/// <summary>
		/// クエストをクリア済か
		/// </summary>
		/// <value><c>true</c> if is cleared; otherwise, <c>false</c>.</value>
		public bool isCleared 
		{
			get 
			{
				// A QuestVO whose reward has not been received does not count as cleared, nor does
				// a missing QuestVO.
				QuestVO questVO = App.core.playerVO.quests.Find(a => a.quest_code == code);
				return questVO != null && questVO.is_received_reward;
			}
		}
		
		/// <summary>
		/// 残り挑戦回数
		/// </summary>
		/// <returns>The daily count.</returns>
		public int RestDailyCount()
		{
			// A limit of 0 means unlimited and is reported as 99999.
			if(daily_count_limit == 0)
				return 99999;
			
			QuestVO questVO = App.core.playerVO.quests.Find(a => a.quest_code == code);
			// Without a QuestVO the quest has not been played today, so the full limit remains.
			// Example: a limit of 3 and a daily_count of 1 leave 2.
			return questVO != null ? daily_count_limit - questVO.daily_count : daily_count_limit;
		}
		
		public string RestDailyCountText()
		{
			// Empty for unlimited quests, otherwise a count such as 本日あと 2/3回.
			return daily_count_limit != 0 ? "本日あと " + RestDailyCount() + "/" + daily_count_limit + "回" : string.Empty;
		}
		
		/// <summary>
		/// ミッションがあるかどうか
		/// </summary>
		/// <value><c>true</c> if has mission; otherwise, <c>false</c>.</value>
		public bool hasMission 
		{ 
			get 
			{
				// True only if all three mission codes exist as keys. One missing code makes the
				// whole answer false.
				return (MasterVO.Instance.MissionMasterDic.ContainsKey(first_mission_code) && MasterVO.Instance.MissionMasterDic.ContainsKey(second_mission_code) && MasterVO.Instance.MissionMasterDic.ContainsKey(third_mission_code));
			} 
		}
		
	}
}
