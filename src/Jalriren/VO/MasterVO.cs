/*
 * MasterVO holds the master tables as serialized lists and, once Initialize runs, turns them into
 * lookup dictionaries keyed by code, level, rank, name or kind. Instance reads the MasterVO kept
 * on MasterAsset.Instance, or hands back a fresh empty one when the asset has none. Initialize
 * must be called before any dictionary field is read, because each of those fields stays null
 * until then. Most tables go through LINQ ToDictionary, which throws on a null list, a null key or
 * a repeated key. Five private builders instead nest the rows under a group key and then a level,
 * or collect them into a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jalriren.VO
{
	/// <summary>
	/// Serializable, together with SerializeField on the list fields, lets Unity's serializer fill
	/// this object, matching each field by its exact name.
	/// </summary>
	[Serializable]
	public class MasterVO
	{
		#region MasterDownloadVO
		/// <summary>
		/// The field names below must match the keys of the serialized master data, so renaming one
		/// leaves that table unfilled (null), and Initialize then fails on it.
		/// </summary>
		[SerializeField] public List<PlayerRankMasterVO> player_rank_masters;
		[SerializeField] public List<ItemMasterVO> item_masters;
		[SerializeField] public List<EnhancementMasterVO> enhancement_masters;
		[SerializeField] public List<VoiceMasterVO> voice_masters;
		[SerializeField] public List<NpcMasterVO> npc_masters;
		[SerializeField] public List<MissionMasterVO> mission_masters;
		[SerializeField] public List<MissionConditionMasterVO> mission_condition_masters;
		[SerializeField] public List<AchievementMasterVO> achievement_masters;
		[SerializeField] public List<EnemyGroupMasterVO> enemy_group_masters;
		[SerializeField] public List<EnemyUnitMasterVO> enemy_unit_masters;
		[SerializeField] public List<StampMasterVO> stamp_masters;
		[SerializeField] public List<GachaMasterVO> gacha_masters;
		/// <summary>
		/// login_story_masters and tips_masters get no dictionary in Initialize and are used only
		/// as lists.
		/// </summary>
		[SerializeField] public List<LoginStoryMasterVO> login_story_masters;
		[SerializeField] public List<TipsMasterVO> tips_masters;
		[SerializeField] public List<ShopMasterVO> shop_masters;
		[SerializeField] public List<ActiveAbilityMasterVO> active_ability_masters;
		[SerializeField] public List<PassiveAbilityMasterVO> passive_ability_masters;
		[SerializeField] public List<EventMasterVO> event_masters;
		[SerializeField] public List<ShopHelpMasterVO> shop_help_masters;
		[SerializeField] public List<AvatarMasterVO> avatar_masters;
		[SerializeField] public List<DropBonusMasterVO> drop_bonus_masters;
		[SerializeField] public List<DropBonusLevelMasterVO> drop_bonus_level_masters;
		[SerializeField] public List<LoginBonusMasterVO> login_bonus_masters;
		[SerializeField] public List<RaidMasterVO> raid_masters;
		[SerializeField] public List<RankingCategoryMasterVO> ranking_category_masters;
		[SerializeField] public List<BingoMasterVO> bingo_masters;
		[SerializeField] public List<HuntingMasterVO> hunting_masters;
		[SerializeField] public List<GardenMasterVO> garden_masters;
		[SerializeField] public List<GardenThemeMasterVO> garden_theme_masters;
		[SerializeField] public List<GardenObjectMasterVO> garden_object_masters;
		[SerializeField] public List<GardenObjectAttributeMasterVO> garden_object_attribute_masters;
		[SerializeField] public List<GardenObjectKindMasterVO> garden_object_kind_masters;
		[SerializeField] public List<ActiveAbilityLevelMasterVO> active_ability_level_masters;
		[SerializeField] public List<UnitMasterVO> unit_masters;
		[SerializeField] public List<UnitAttributeMasterVO> unit_attribute_masters;
		[SerializeField] public List<UnitGradeMasterVO> unit_grade_masters;
		[SerializeField] public List<UnitGradeAttributeMasterVO> unit_grade_attribute_masters;
		[SerializeField] public List<UnitLevelMasterVO> unit_level_masters;
		[SerializeField] public List<UnitLevelAttributeMasterVO> unit_level_attribute_masters;
		[SerializeField] public List<EnhancementGradeMasterVO> enhancement_grade_masters;
		[SerializeField] public List<EnhancementAttributeMasterVO> enhancement_attribute_masters;
		[SerializeField] public List<WeaponMasterVO> weapon_masters;
		[SerializeField] public List<WeaponLevelMasterVO> weapon_level_masters;
		[SerializeField] public List<WeaponAttributeMasterVO> weapon_attribute_masters;
		[SerializeField] public List<BountyMasterVO> bounty_masters;
		/// <summary>
		/// unit_present_masters has no dictionary built from it and stays a plain list.
		/// </summary>
		[SerializeField] public List<UnitPresentMasterVO> unit_present_masters;
		[SerializeField] public List<QuestMasterVO> quest_masters;
		[SerializeField] public List<TowerMasterVO> tower_masters;
		[SerializeField] public List<AreaMasterVO> area_masters;
		[SerializeField] public List<DeliveryMasterVO> delivery_masters;
		[SerializeField] public List<ChapterMasterVO> chapter_masters;
		[SerializeField] public List<ClanMasterVO> clan_masters;
		[SerializeField] public List<ClanBattleMasterVO> clan_battle_masters;
		/// <summary>
		/// The clan reward, clan reward item and clan period tables are kept only as lists;
		/// Initialize indexes clan_masters and clan_battle_masters only.
		/// </summary>
		[SerializeField] public List<ClanRewardMasterVO> clan_reward_masters;
		[SerializeField] public List<ClanRewardItemMasterVO> clan_reward_item_masters;
		[SerializeField] public List<ClanPeriodMasterVO> clan_period_masters;
		[SerializeField] public List<VoteMasterVO> vote_masters;
		/// <summary>
		/// The vote reward tables stay list-only; only vote_masters gets a dictionary.
		/// </summary>
		[SerializeField] public List<VoteRewardMasterVO> vote_reward_masters;
		[SerializeField] public List<VoteRewardItemMasterVO> vote_reward_item_masters;
		[SerializeField] public List<TitleMasterVO> title_masters;
		[SerializeField] public List<HomeMasterVO> home_masters;
		/// <summary>
		/// A single object rather than a list, and Initialize leaves it untouched.
		/// </summary>
		[SerializeField] public GameInfoVO application_config;
		[SerializeField] public List<KeyRingMasterVO> key_ring_masters;
		[SerializeField] public List<KeyRingComposingMasterVO> key_ring_composing_masters;
		/// <summary>
		/// key_ring_level_masters is not indexed; only key_ring_masters and
		/// key_ring_composing_masters get dictionaries.
		/// </summary>
		[SerializeField] public List<KeyRingLevelMasterVO> key_ring_level_masters;
		#endregion
		#region MasterDictionary
		/// <summary>
		/// Each dictionary below is null until Initialize assigns it, and each one is rebuilt from
		/// scratch on every call to Initialize.
		/// </summary>
		public Dictionary<int, PlayerRankMasterVO> PlayerRankMasterDic;
		public Dictionary<string, ItemMasterVO> ItemMasterDic;
		public Dictionary<int, EnhancementMasterVO> EnhancementMasterDic;
		public Dictionary<int, VoiceMasterVO> VoiceMasterDic;
		public Dictionary<string, NpcMasterVO> NpcMasterDic;
		public Dictionary<string, MissionMasterVO> MissionMasterDic;
		public Dictionary<string, MissionConditionMasterVO> MissionCondititonMasterDic;
		public Dictionary<string, AchievementMasterVO> AchievementMasterDic;
		public Dictionary<int, EnemyGroupMasterVO> EnemyGroupMasterDic;
		public Dictionary<string, EnemyUnitMasterVO> EnemyUnitMasterDic;
		public Dictionary<string, StampMasterVO> StampMasterDic;
		public Dictionary<int, ActiveAbilityMasterVO> ActiveAbilityMasterDic;
		public Dictionary<int, PassiveAbilityMasterVO> PassiveAbilityMasterDic;
		public Dictionary<int, GachaMasterVO> GachaMasterDic;
		public Dictionary<int, ShopMasterVO> ShopMasterDic;
		public Dictionary<int, EventMasterVO> EventMasterDic;
		public Dictionary<int, ShopHelpMasterVO> ShopHelpMasterDic;
		public Dictionary<int, AvatarMasterVO> AvatarMasterDic;
		public Dictionary<string, DropBonusMasterVO> DropBonusMasterDic;
		public Dictionary<int, DropBonusLevelMasterVO> DropBonusLevelMasterDic;
		public Dictionary<int, RaidMasterVO> RaidMasterDic;
		public Dictionary<int, LoginBonusMasterVO> LoginBonusMasterDic;
		public Dictionary<int, RankingCategoryMasterVO> RankingCategoryMasterDic;
		public Dictionary<int, BingoMasterVO> BingoMasterDic;
		public Dictionary<int, HuntingMasterVO> HuntingMasterDic;
		public Dictionary<string, GardenMasterVO> GardenMasterDic;
		public Dictionary<string, GardenThemeMasterVO> GardenThemeMasterDic;
		public Dictionary<string, GardenObjectMasterVO> GardenObjectMasterDic;
		public Dictionary<string, GardenObjectAttributeMasterVO> GardenObjectAttributeMasterDic;
		public Dictionary<int, GardenObjectKindMasterVO> GardenObjectKindMasterDic;
		public Dictionary<int, ActiveAbilityLevelMasterVO> ActiveAbilityLevelMasterDic;
		public Dictionary<string, UnitMasterVO> UnitMasterDic;
		public Dictionary<string, UnitAttributeMasterVO> UnitAttributeMasterDic;
		public Dictionary<int, UnitGradeMasterVO> UnitGradeMasterDic;
		/// <summary>
		/// Outer key is group_code and inner key is level, so a lookup takes two steps, for example
		/// UnitGradeAttributeMasterDic["G1"][3] for group G1 at level 3.
		/// </summary>
		public Dictionary<string, Dictionary<int, UnitGradeAttributeMasterVO>> UnitGradeAttributeMasterDic;
		public Dictionary<int, UnitLevelMasterVO> UnitLevelMasterDic;
		public Dictionary<string, Dictionary<int, UnitLevelAttributeMasterVO>> UnitLevelAttributeMasterDic;
		public Dictionary<int, EnhancementGradeMasterVO> EnhancementGradeMasterDic;
		public Dictionary<string, Dictionary<int, EnhancementAttributeMasterVO>> EnhancementAttributeMasterDic;
		public Dictionary<int, WeaponMasterVO> WeaponMasterDic;
		public Dictionary<string, Dictionary<int, WeaponAttributeMasterVO>> WeaponAttributeMasterDic;
		/// <summary>
		/// Unlike the other nested tables, the outer key here is the integer rarity, not a group
		/// code; the inner key is still level.
		/// </summary>
		public Dictionary<int, Dictionary<int, WeaponLevelMasterVO>> WeaponLevelMasterDic;
		public Dictionary<string, BountyMasterVO> BountyMasterDic;
		public Dictionary<string, QuestMasterVO> QuestMasterDic;
		public Dictionary<string, TowerMasterVO> TowerMasterDic;
		public Dictionary<string, AreaMasterVO> AreaMasterDic;
		public Dictionary<string, DeliveryMasterVO> DeliveryMasterDic;
		public Dictionary<string, ChapterMasterVO> ChapterMasterDic;
		public Dictionary<string, ClanMasterVO> ClanMasterDic;
		public Dictionary<string, ClanBattleMasterVO> ClanBattleMasterDic;
		public Dictionary<string, VoteMasterVO> VoteMasterDic;
		public Dictionary<string, TitleMasterVO> TitleMasterDic;
		public Dictionary<string, HomeMasterVO> HomeMasterDic;
		public Dictionary<int, KeyRingMasterVO> KeyRingMasterDic;
		/// <summary>
		/// One key_ring_code maps to every composing row carrying that code, in the order the rows
		/// appear in the list.
		/// </summary>
		public Dictionary<int, List<KeyRingComposingMasterVO>> KeyRingComposingMasterDic;
		#endregion

		/// <summary>
		/// Leaves every list and dictionary null, so calling Initialize on an object built this way
		/// throws on the first ToDictionary call.
		/// </summary>
		public MasterVO() {}

		/// <summary>
		/// マスタを返すメソッド
		/// マスタエイセットを参照して無ければ新規にマスタを返す
		/// </summary>
		/// <value>The instance.</value>
		public static MasterVO Instance 
		{
			// Returns the same asset object on every call while MasterAsset holds one; the
			// fallback is a new, uncached object each time, so changes made to it are not kept.
			get {
				var asset = MasterAsset.Instance.masterVO;
				return asset != null ? asset : new MasterVO();
			}
		}

		/// <summary>
		/// Fills every dictionary field from its list; the order matters only in that any exception
		/// stops the run, leaving the later dictionaries as they were before.
		/// </summary>
		public void Initialize()
	    {
			// Dictionari登録
			PlayerRankMasterDic = player_rank_masters.ToDictionary(vo => vo.rank);
			ItemMasterDic = item_masters.ToDictionary(vo => vo.code);
			EnhancementMasterDic = enhancement_masters.ToDictionary(vo => vo.code);
			VoiceMasterDic = voice_masters.ToDictionary(vo => vo.code);
			NpcMasterDic = npc_masters.ToDictionary(vo => vo.code);
			MissionMasterDic = mission_masters.ToDictionary(vo => vo.code);
			MissionCondititonMasterDic = mission_condition_masters.ToDictionary(vo => vo.code);
			AchievementMasterDic = achievement_masters.ToDictionary(vo => vo.code);
			EnemyGroupMasterDic = enemy_group_masters.ToDictionary(vo => vo.code);
			EnemyUnitMasterDic = enemy_unit_masters.ToDictionary(vo => vo.code);
			GachaMasterDic = gacha_masters.ToDictionary(vo => vo.code);
			// Stamps are keyed by name, not code, so two stamps that share a name throw here even
			// when their codes differ.
			StampMasterDic = stamp_masters.ToDictionary(vo => vo.name);
 			ShopMasterDic = shop_masters.ToDictionary(vo => vo.code);
			ActiveAbilityMasterDic = active_ability_masters.ToDictionary(vo => vo.code);
			PassiveAbilityMasterDic = passive_ability_masters.ToDictionary(vo => vo.code);
			EventMasterDic = event_masters.ToDictionary(vo => vo.code);
 			ShopHelpMasterDic = shop_help_masters.ToDictionary(vo => vo.code);
			AvatarMasterDic = avatar_masters.ToDictionary(vo => vo.code);
		    DropBonusMasterDic = drop_bonus_masters.ToDictionary(vo => vo.code);
		    // Keyed by level; a repeated level in drop_bonus_level_masters stops Initialize.
		    DropBonusLevelMasterDic = drop_bonus_level_masters.ToDictionary(vo => vo.level);
			RaidMasterDic = raid_masters.ToDictionary(vo => vo.code);
			RankingCategoryMasterDic = ranking_category_masters.ToDictionary(vo => vo.code);
			LoginBonusMasterDic = login_bonus_masters.ToDictionary(vo => vo.code);
			BingoMasterDic = bingo_masters.ToDictionary(vo => vo.code);
			HuntingMasterDic = hunting_masters.ToDictionary(vo => vo.code);
			GardenMasterDic = garden_masters.ToDictionary(vo => vo.code);
			GardenThemeMasterDic = garden_theme_masters.ToDictionary(vo => vo.code);
			GardenObjectMasterDic = garden_object_masters.ToDictionary(vo => vo.code);
			GardenObjectAttributeMasterDic = garden_object_attribute_masters.ToDictionary(vo => vo.code);
			// Keyed by kind rather than code.
			GardenObjectKindMasterDic = garden_object_kind_masters.ToDictionary(vo => vo.kind);
			ActiveAbilityLevelMasterDic = active_ability_level_masters.ToDictionary(vo => vo.level);
			UnitMasterDic = unit_masters.ToDictionary(vo => vo.code);
		    UnitAttributeMasterDic = unit_attribute_masters.ToDictionary(vo => vo.code);
		    // The grade, level and enhancement grade tables are keyed by level, so each level may
		    // appear only once per table.
		    UnitGradeMasterDic = unit_grade_masters.ToDictionary(vo => vo.level);
		    // Grade attributes can repeat a level across groups, so a plain ToDictionary would
		    // fail; the helper nests them by group_code first.
		    UnitGradeAttributeMasterDic = BuildGradeAttributeMasterDic(unit_grade_attribute_masters);
		    UnitLevelMasterDic = unit_level_masters.ToDictionary(vo => vo.level);
		    UnitLevelAttributeMasterDic = BuildLevelAttributeMasterDic(unit_level_attribute_masters);
			EnhancementGradeMasterDic = enhancement_grade_masters.ToDictionary(vo => vo.level);
			EnhancementAttributeMasterDic = BuildEnhancementAttributeMasterDic(enhancement_attribute_masters);
			WeaponMasterDic = weapon_masters.ToDictionary(vo => vo.code);
			WeaponAttributeMasterDic = BuildWeaponAttributeMasterDic(weapon_attribute_masters);
			// Weapon levels are grouped by rarity, so the same level number can appear once for
			// each rarity.
			WeaponLevelMasterDic = BuildWeaponLevelMasterDic(weapon_level_masters);
			BountyMasterDic = bounty_masters.ToDictionary(vo => vo.code);
			QuestMasterDic = quest_masters.ToDictionary(vo => vo.code);
			TowerMasterDic = tower_masters.ToDictionary(vo => vo.code);
			AreaMasterDic = area_masters.ToDictionary(vo => vo.code);
			DeliveryMasterDic = delivery_masters.ToDictionary(vo => vo.code);
			ChapterMasterDic = chapter_masters.ToDictionary(vo => vo.code);
			ClanMasterDic = clan_masters.ToDictionary(vo => vo.code);
			ClanBattleMasterDic = clan_battle_masters.ToDictionary(vo => vo.code);
			VoteMasterDic = vote_masters.ToDictionary(vo => vo.code);
			TitleMasterDic = title_masters.ToDictionary(vo => vo.code);
			HomeMasterDic = home_masters.ToDictionary(vo => vo.code);
			KeyRingMasterDic = key_ring_masters.ToDictionary(vo => vo.code);
			// Composing rows can share a key_ring_code, so they are collected into lists instead
			// of being indexed one per key.
			KeyRingComposingMasterDic = BuildKeyRingComposingMasterDic(key_ring_composing_masters);
		}

		/// <summary>
		/// 育成素材マスタVOをディクショナリ化する
		/// </summary>
		/// <returns>The master dictionary.</returns>
		/// <param name="unitGradeAttributeMasters">Unit grade attribute masters.</param>
		private Dictionary<string, Dictionary<int, UnitGradeAttributeMasterVO>> BuildGradeAttributeMasterDic(List<UnitGradeAttributeMasterVO> unitGradeAttributeMasters)
		{
			// For rows (G1,1), (G1,2), (G2,1) the result is {G1:{1,2}, G2:{1}}; an empty input
			// list gives an empty dictionary.
			var dic = new Dictionary<string, Dictionary<int, UnitGradeAttributeMasterVO>>();

			//対象のマスタリストをループする
			foreach (var unitGradeAttributeMaster in unitGradeAttributeMasters)
		    {
				//キーと値を取得
				var key = unitGradeAttributeMaster.group_code;
				//キーが登録されている時は値を追加
				if (dic.ContainsKey(key))
				{
					// Dictionary.Add throws ArgumentException when a group already has this level,
					// so each (group_code, level) pair must be unique; a null group_code throws
					// earlier, in ContainsKey.
					dic[key].Add(unitGradeAttributeMaster.level, unitGradeAttributeMaster);
				}
				else
				{
					//未登録だったらキーを登録して値を追加
					dic[key] = new Dictionary<int, UnitGradeAttributeMasterVO>();
					// The inner dictionary is created on first sight of a group, so the first row
					// of each group is always added without a duplicate check.
					dic[key].Add(unitGradeAttributeMaster.level, unitGradeAttributeMaster);
				}

			}

			return dic;
		}

		/// <summary>
		/// 育成素材マスタVOをディクショナリ化する
		/// </summary>
		/// <returns>The master dictionary.</returns>
		/// <param name="unitLevelAttributeMasters">Unit level attribute masters.</param>
		private Dictionary<string, Dictionary<int, UnitLevelAttributeMasterVO>> BuildLevelAttributeMasterDic(List<UnitLevelAttributeMasterVO> unitLevelAttributeMasters)
		{
			// Same grouping as the grade attribute builder: the outer key is group_code, the inner
			// key is level, and a repeated pair throws.
			var dic = new Dictionary<string, Dictionary<int, UnitLevelAttributeMasterVO>>();

			//対象のマスタリストをループする
			foreach (var UnitLevelAttributeMaster in unitLevelAttributeMasters)
			{
				//キーと値を取得
				var key = UnitLevelAttributeMaster.group_code;
				//キーが登録されている時は値を追加
				if (dic.ContainsKey(key))
				{
					// Throws on a second row with the same group_code and level.
					dic[key].Add(UnitLevelAttributeMaster.level, UnitLevelAttributeMaster);
				}
				else
				{
					//未登録だったらキーを登録して値を追加
					dic[key] = new Dictionary<int, UnitLevelAttributeMasterVO>();
					dic[key].Add(UnitLevelAttributeMaster.level, UnitLevelAttributeMaster);
				}

			}

			return dic;
		}

		/// <summary>
		/// 育成素材マスタVOをディクショナリ化する
		/// </summary>
		/// <returns>The master dictionary.</returns>
		/// <param name="enhancementAttributeMasters">Enhancement attribute masters.</param>
		private Dictionary<string, Dictionary<int, EnhancementAttributeMasterVO>> BuildEnhancementAttributeMasterDic(List<EnhancementAttributeMasterVO> enhancementAttributeMasters)
		{
			// Builds group_code → level → row for enhancement attributes, so a row is found as
			// EnhancementAttributeMasterDic[group][level].
			var dic = new Dictionary<string, Dictionary<int, EnhancementAttributeMasterVO>>();

			//対象のマスタリストをループする
			foreach (var enhancementAttributeMaster in enhancementAttributeMasters)
			{
				//キーと値を取得
				var key = enhancementAttributeMaster.group_code;
				//キーが登録されている時は値を追加
				if (dic.ContainsKey(key))
				{
					// A repeated level inside one group throws here and aborts Initialize.
					dic[key].Add(enhancementAttributeMaster.level, enhancementAttributeMaster);
				}
				else
				{
					//未登録だったらキーを登録して値を追加
					dic[key] = new Dictionary<int, EnhancementAttributeMasterVO>();
					dic[key].Add(enhancementAttributeMaster.level, enhancementAttributeMaster);
				}

			}

			return dic;
		}

		/// <summary>
		/// 育成素材マスタVOをディクショナリ化する
		/// </summary>
		/// <returns>The master dictionary.</returns>
		/// <param name="weaponAttributeMasters">Weapon attribute masters.</param>
		private Dictionary<string, Dictionary<int, WeaponAttributeMasterVO>> BuildWeaponAttributeMasterDic(List<WeaponAttributeMasterVO> weaponAttributeMasters)
		{
			// Same nesting as the other attribute builders, except that repeated levels are
			// tolerated, as described below.
			var dic = new Dictionary<string, Dictionary<int, WeaponAttributeMasterVO>>();

			//対象のマスタリストをループする
			foreach (var weaponAttributeMaster in weaponAttributeMasters)
			{
				//キーと値を取得
				var key = weaponAttributeMaster.group_code;
				//キーが登録されている時は値を追加
				if (dic.ContainsKey(key))
				{
					// When a group already holds this level, the later row is silently skipped, so
					// the first row in list order wins; for rows (W1,1,a) and (W1,1,b) the result
					// holds a only.
					if (!dic[key].ContainsKey(weaponAttributeMaster.level))
						dic[key].Add(weaponAttributeMaster.level, weaponAttributeMaster);
				}
				else
				{
					//未登録だったらキーを登録して値を追加
					dic[key] = new Dictionary<int, WeaponAttributeMasterVO>();
					dic[key].Add(weaponAttributeMaster.level, weaponAttributeMaster);
				}

			}

			return dic;
		}

		/// <summary>
		/// 育成素材マスタVOをディクショナリ化する
		/// </summary>
		/// <returns>The master dictionary.</returns>
		/// <param name="weaponLevelMasters">Weapon level masters.</param>
		private Dictionary<int, Dictionary<int, WeaponLevelMasterVO>> BuildWeaponLevelMasterDic(List<WeaponLevelMasterVO> weaponLevelMasters)
		{
			// Outer key is rarity, so rows (rarity 3, level 1) and (rarity 4, level 1) both fit,
			// while two rows with rarity 3 and level 1 throw on Add.
			var dic = new Dictionary<int, Dictionary<int, WeaponLevelMasterVO>>();

			//対象のマスタリストをループする
			foreach (var weaponLevelMaster in weaponLevelMasters)
			{
				//キーと値を取得
				var key = weaponLevelMaster.rarity;
				//キーが登録されている時は値を追加
				if (dic.ContainsKey(key))
				{
					// Add throws if this rarity already has the level.
					dic[key].Add(weaponLevelMaster.level, weaponLevelMaster);
				}
				else
				{
					//未登録だったらキーを登録して値を追加
					dic[key] = new Dictionary<int, WeaponLevelMasterVO>();
					dic[key].Add(weaponLevelMaster.level, weaponLevelMaster);
				}

			}

			return dic;
		}

		/// <summary>
		/// KeyRingComposingMasterをディクショナリ化する
		/// </summary>
		/// <returns>The key ring composing master dic.</returns>
		/// <param name="keyRingComposingMasterVOs">Key ring composing master vos.</param>
		private Dictionary<int, List<KeyRingComposingMasterVO>> BuildKeyRingComposingMasterDic(List<KeyRingComposingMasterVO> keyRingComposingMasterVOs)
		{
			// Groups rows by key_ring_code without any uniqueness rule: rows x and y with code 5
			// and z with code 7 give {5:[x,y], 7:[z]}.
			var dic = new Dictionary<int, List<KeyRingComposingMasterVO>>();

			foreach (var keyRingComposingMasterVO in keyRingComposingMasterVOs)
			{
				// The list is created the first time a code is seen, so every key in the result
				// maps to a non-empty list.
				if (!dic.ContainsKey(keyRingComposingMasterVO.key_ring_code))
				{
					dic[keyRingComposingMasterVO.key_ring_code] = new List<KeyRingComposingMasterVO>();
				}
				// Rows are appended in input order, and identical rows are kept as separate
				// entries.
				dic[keyRingComposingMasterVO.key_ring_code].Add(keyRingComposingMasterVO);
			}
			// An empty input list returns an empty dictionary, so callers still need ContainsKey
			// or TryGetValue before indexing by a code that may be absent.
			return dic;
		}
	}
}
