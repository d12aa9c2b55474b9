/*
 * Models one owned unit. It derives battle stats, a power score, weapon bonus multipliers and
 * upgrade eligibility from the master tables in MasterVO.Instance and from player state in
 * App.core. Stats are summed lazily from unit, level, enhancement and grade rows, plus equipped
 * weapon rows for statusVO. The stats, power and the per-group bonus dictionaries are then cached
 * until ResetStatusVO clears them, so anything that changes level, enhancement, grade or weapons
 * needs that reset, as UpdateLevel does. Weapons are not stored on the unit; they are found on
 * each access by scanning the player's weapons for a matching unit_id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;

namespace Jalriren.VO
{
	[Serializable]
	public class UnitVO : UnitVOBase
	{
		public string player_name = string.Empty;
		public int player_id;
		public string unit_code;
		public int job_level;
		public int exp;
		public int enhancement_code;
		public int enhancement_id;
		public int grade;
		public int avatar_id;
		public int drop_bonus_level;
		public bool favorited;
		public int rarity;
		public int attribute_kind;
		public int required_soul_num_to_evolve;
		public static int UNLOCKED_ACTIVE_ABILITY_POSITIONS_MAX_NUM = 3;
		/// <summary>
		/// Slot numbers already unlocked; able_unlock_pos and next_unlock_pos test membership of 1
		/// to 3 and 1 to 4.
		/// </summary>
		public List<int> unlocked_active_ability_positions;
		private StatusVO _statusVO;
		private StatusVO _noEquipstatusVO;
		/// <summary>
		/// Zero means not yet computed; see power.
		/// </summary>
		public int _power;
		public int _noEquipPower;
		public int max_weapon_count;
		public int until_next_turn;
		public int atb_total_msec;
		public int appearance_code;
		public int present_count;
		public bool empty_flg;
		/// <summary>
		/// Caches keyed by ability group code, filled by the three Get*BonusRatio methods and
		/// replaced by ResetStatusVO.
		/// </summary>
		private Dictionary<string, float> lpDic;
		private Dictionary<string, float> mpDic;
		private Dictionary<string, float> recDic;
		/// <summary>
		/// Derived from active_abilities and rebuilt on first access, so it is not serialized.
		/// </summary>
		[NonSerialized]
		private List<ActiveAbilityVO> _settedActiveAbilityVOs;
		public int real_hp;
		public int real_mp;
		[NonSerialized]
		public bool action_inquiry;
		public List<ActiveAbilityVO> active_abilities;
		internal int resistance_attr1;

		public static UnitVO FindBy(int id)
		{
			// Linear scan of App.core.unitVOs; returns null when no unit has the id, and the first
			// match when several do.
			return Enumerable.FirstOrDefault<UnitVO>(App.core.unitVOs, (UnitVO unitVO) =>
			{
				return unitVO.id == id;
			});
		}

		public static UnitVO FindByCode(string unitCode)
		{
			return Enumerable.FirstOrDefault<UnitVO>(App.core.unitVOs, (UnitVO a) =>
			{
				return a.unit_code == unitCode;
			});
		}

		public string kind
		{
			get { return this.unitMaster.kind; }
		}

		public StatusVO statusVO
		{
			get
			{
				// Built once; later changes to level, grade or weapons are not reflected until
				// ResetStatusVO. Each lookup throws KeyNotFoundException if the master tables lack
				// a row for the current level, enhancement level or grade.
				if (this._statusVO == null)
				{
					this._statusVO = new StatusVO();
					this._statusVO.Sum(MasterVO.Instance.UnitAttributeMasterDic[this.unitMaster.unit_attribute_code]);
					this._statusVO.Sum(MasterVO.Instance.UnitLevelAttributeMasterDic[this.unitMaster.unit_level_attribute_group_code][this.job_level]);
					this._statusVO.Sum(MasterVO.Instance.EnhancementAttributeMasterDic[this.unitMaster.enhancement_attribute_group_code][this.enhancement_level]);
					this._statusVO.Sum(MasterVO.Instance.UnitGradeAttributeMasterDic[this.unitMaster.unit_grade_attribute_group_code][this.grade]);
					// Weapon bonuses are what separate this from noEquipstatusVO; each weapon is
					// keyed by its attribute group and level.
					this.weaponsInfo.ForEach((WeaponVO weaponVO) =>
					{
						this._statusVO.Sum(MasterVO.Instance.WeaponAttributeMasterDic[weaponVO.master.weapon_attribute_group_code][weaponVO.level]);
					});
				}
				return this._statusVO;
			}
		}

		public StatusVO noEquipstatusVO
		{
			get
			{
				if (this._noEquipstatusVO == null)
				{
					this._noEquipstatusVO = new StatusVO();
					this._noEquipstatusVO.Sum(MasterVO.Instance.UnitAttributeMasterDic[this.unitMaster.unit_attribute_code]);
					this._noEquipstatusVO.Sum(MasterVO.Instance.UnitLevelAttributeMasterDic[this.unitMaster.unit_level_attribute_group_code][this.job_level]);
					this._noEquipstatusVO.Sum(MasterVO.Instance.EnhancementAttributeMasterDic[this.unitMaster.enhancement_attribute_group_code][this.enhancement_level]);
					this._noEquipstatusVO.Sum(MasterVO.Instance.UnitGradeAttributeMasterDic[this.unitMaster.unit_grade_attribute_group_code][this.grade]);
				}
				return this._noEquipstatusVO;
			}
		}

		public int power
		{
			get
			{
				// Zero doubles as "not computed", so a unit whose formula yields 0 recomputes on
				// every read. Example: level 10, enhancement 2 gives 600; hp 1000, mp 100 (500),
				// mind 50 (150), physical_offence 200 × agility 100 × 0.01 × (1 + 100 × 0.001) =
				// 220, magical_offence 80, defences 60 and 40 (30 + 20) sum to 2000, so power is
				// 2600 after truncation.
				if (this._power == 0)
				{
					StatusVO status = this.statusVO;
					this._power = (int)(this.job_level * 50 + this.enhancement_level * 50
						+ (status.hp + status.mp * 5 + status.mind * 3
						+ status.physical_offence * status.agility * 0.01f * (1f + status.double_ratio * 0.001f)
						+ status.magical_offence + status.physical_defence * 0.5f + status.magical_defence * 0.5f));
				}
				return this._power;
			}
		}

		public int supportPower(int agility, int double_ratio)
		{
			// Same stat formula as power, but without the level and enhancement terms, using the
			// status adjusted for a support unit and the caller's agility and double_ratio instead
			// of the unit's own; not cached.
			StatusVO status = StatusVO.AdjustStatusForSupportUnit(this);
			return (int)(status.hp + status.mp * 5 + status.mind * 3
				+ status.physical_offence * agility * 0.01f * (1f + double_ratio * 0.001f)
				+ status.magical_offence + status.physical_defence * 0.5f + status.magical_defence * 0.5f);
		}

		public int noEquipPower
		{
			get
			{
				if (this._noEquipPower == 0)
				{
					StatusVO status = this.noEquipstatusVO;
					this._noEquipPower = (int)(this.job_level * 50 + this.enhancement_level * 50
						+ (status.hp + status.mp * 5 + status.mind * 3
						+ status.physical_offence * status.agility * 0.01f * (1f + status.double_ratio * 0.001f)
						+ status.magical_offence + status.physical_defence * 0.5f + status.magical_defence * 0.5f));
				}
				return this._noEquipPower;
			}
		}

		protected virtual List<WeaponVO> weaponsInfo
		{
			get
			{
				// Returns a new list on every call by filtering all player weapons, or an empty
				// list if none point at this unit.
				return App.core.playerVO.weapons.FindAll((WeaponVO a) =>
				{
					return a.unit_id == this.id;
				});
			}
		}

		public UnitVO()
		{
			this.unlocked_active_ability_positions = new List<int>();
			this.lpDic = new Dictionary<string, float>();
			this.mpDic = new Dictionary<string, float>();
			this.recDic = new Dictionary<string, float>();
			this.active_abilities = new List<ActiveAbilityVO>();
		}

		public void ResetStatusVO()
		{
			this._statusVO = null;
			this._noEquipstatusVO = null;
			this._power = 0;
			this._noEquipPower = 0;
			// New dictionaries make the bonus ratios recompute against the current weapons;
			// _settedActiveAbilityVOs is not cleared here.
			this.lpDic = new Dictionary<string, float>();
			this.mpDic = new Dictionary<string, float>();
			this.recDic = new Dictionary<string, float>();
		}

		private List<WeaponVO> WeaponsRequiringAbility(string groupCode)
		{
			// Uses the weapon master's required_active_ability_codes, not the level-specific list
			// that AbleToEquipWeapon checks.
			return this.weaponsInfo.FindAll((WeaponVO a) =>
			{
				return a.master.required_active_ability_codes.Contains(groupCode);
			});
		}

		public float GetLPBonusRatio(string groupCode)
		{
			if (!this.lpDic.ContainsKey(groupCode))
			{
				List<WeaponVO> weapons = this.WeaponsRequiringAbility(groupCode);
				// Best bonus among matching weapons, in thousandths, as a multiplier: a best of
				// 150 gives 1.15, and no weapon gives 1.0.
				float bonus = weapons.Count == 0 ? 0f : weapons.Max((WeaponVO a) => a.special_point_bonus_ratio);
				this.lpDic.Add(groupCode, 1f + bonus / 1000f);
			}
			return this.lpDic[groupCode];
		}
		
		public float GetMPBonusRatio(string groupCode)
		{
			if (!this.mpDic.ContainsKey(groupCode))
			{
				List<WeaponVO> weapons = this.WeaponsRequiringAbility(groupCode);
				float bonus = weapons.Count == 0 ? 0f : weapons.Max((WeaponVO a) => a.mp_bonus_ratio);
				// Subtracted rather than added: a best mp_bonus_ratio of 200 gives 0.8.
				this.mpDic.Add(groupCode, 1f - bonus / 1000f);
			}
			return this.mpDic[groupCode];
		}
		
		public float GetRecBonusRatio(string groupCode)
		{
			if (!this.recDic.ContainsKey(groupCode))
			{
				List<WeaponVO> weapons = this.WeaponsRequiringAbility(groupCode);
				float bonus = weapons.Count == 0 ? 0f : weapons.Max((WeaponVO a) => a.recast_bonus_ratio);
				// Same shape as the MP ratio: a best recast_bonus_ratio of 100 gives 0.9.
				this.recDic.Add(groupCode, 1f - bonus / 1000f);
			}
			return this.recDic[groupCode];
		}
		
		public StatusVO GetStatusVO(bool noEquip)
		{
			return noEquip ? this.noEquipstatusVO : this.statusVO;
		}
		
		public int GetPower(bool noEquip)
		{
			return noEquip ? this.noEquipPower : this.power;
		}
		
		public bool isOwn
		{
			get { return App.core.playerVO.id == this.player_id; }
		}

		public int party_unit_index
		{
			get { return PartyVO.GetPartyUnitIndexFor(this); }
		}

		public int battle_index
		{
			// Hides the base class's battle_index field, so through a UnitVO reference this yields
			// id, while through UnitVOBase the field is read.
			get { return this.id; }
		}

		public UnitMasterVO unitMaster
		{
			// Throws KeyNotFoundException if unit_code has no master row; most derived members go
			// through here.
			get { return MasterVO.Instance.UnitMasterDic[this.unit_code]; }
		}

		public AvatarVO avatarVO
		{
			get
			{
				// Zero means no avatar assigned; otherwise null is returned when the player has no
				// avatar with that id.
				if (this.avatar_id == 0)
				{
					return null;
				}
				return App.core.playerVO.avatars.Find((AvatarVO a) =>
				{
					return a.id == this.avatar_id;
				});
			}
		}

		public List<ActiveAbilityVO> settedActiveAbilityVOs
		{
			get
			{
				if (this._settedActiveAbilityVOs != null)
				{
					return this._settedActiveAbilityVOs;
				}
				this._settedActiveAbilityVOs = new List<ActiveAbilityVO>();
				if (this.active_abilities == null)
				{
					return this._settedActiveAbilityVOs;
				}
				// Only abilities placed in a slot (position above 0) count. The result, even the
				// empty list for null active_abilities, stays cached until
				// ResetSettedActiveAbilityVOs.
				foreach (ActiveAbilityVO ability in this.active_abilities.Where((ActiveAbilityVO a) => a.position > 0))
				{
					this._settedActiveAbilityVOs.Add(ability);
				}
				return this._settedActiveAbilityVOs;
			}
		}

		public bool limit_grade
		{
			get
			{
				List<UnitGradeMasterVO> gradeMasters = MasterVO.Instance.unit_grade_masters;
				// Treats the last entry of unit_grade_masters as the top grade; an empty list
				// throws ArgumentOutOfRangeException.
				return this.grade == gradeMasters[gradeMasters.Count - 1].level;
			}
		}

		public int grade_exp
		{
			get
			{
				ItemVO item = App.core.items.FirstOrDefault((ItemVO a) =>
				{
					// Grade experience is the count of soul items whose kind_code, as a string,
					// equals this unit's code; 0 if none are held.
					return a.master.kind == (int)ItemMasterVO.ITEM_KIND.SOUL && a.master.kind_code.ToString() == this.unit_code;
				});
				if (item != null)
				{
					return item.num;
				}
				return 0;
			}
		}

		public bool is_equip_special_weapon
		{
			get { return this.weaponsInfo.Count((WeaponVO a) => a.isHaveDropBonus) != 0; }
		}

		public List<int> able_unlock_pos
		{
			get
			{
				List<int> positions = new List<int>();
				// Positions 1 to 3 are each checked independently against their grade threshold,
				// so several can be returned at once.
				if (this.grade >= App.core.gameInfoVO.first_ability_unlocked_grade && !this.unlocked_active_ability_positions.Contains(1))
				{
					positions.Add(1);
				}
				if (this.grade >= App.core.gameInfoVO.second_ability_unlocked_grade && !this.unlocked_active_ability_positions.Contains(2))
				{
					positions.Add(2);
				}
				if (this.grade >= App.core.gameInfoVO.third_ability_unlocked_grade && !this.unlocked_active_ability_positions.Contains(3))
				{
					positions.Add(3);
				}
				return positions;
			}
		}

		public List<int> next_unlock_pos
		{
			get
			{
				List<int> positions = new List<int>();
				// Returns at most the lowest slot from 1 to 4 not yet unlocked: unlocked [1, 3]
				// gives [2], and all four gives an empty list.
				if (!this.unlocked_active_ability_positions.Contains(1))
				{
					positions.Add(1);
				}
				else if (!this.unlocked_active_ability_positions.Contains(2))
				{
					positions.Add(2);
				}
				else if (!this.unlocked_active_ability_positions.Contains(3))
				{
					positions.Add(3);
				}
				else if (!this.unlocked_active_ability_positions.Contains(4))
				{
					positions.Add(4);
				}
				return positions;
			}
		}

		public int cost
		{
			get { return CalcCost(this.unit_code, this.grade); }
		}

		public static int CalcCost(string unitCode, int grade)
		{
			UnitMasterVO master = MasterVO.Instance.UnitMasterDic[unitCode];
			// Base cost minus the grade's discount: cost 20 with discounted_cost 3 gives 17.
			int discount = MasterVO.Instance.UnitGradeAttributeMasterDic[master.unit_grade_attribute_group_code][grade].discounted_cost;
			return MasterVO.Instance.UnitMasterDic[unitCode].cost - discount;
		}

		public bool AbleToEquipWeapon(WeaponVO weapon)
		{
			if (!this.AbleToEquipWeaponExceptAbility(weapon.master))
			{
				return false;
			}
			if (!MasterVO.Instance.WeaponAttributeMasterDic.ContainsKey(weapon.master.weapon_attribute_group_code))
			{
				return false;
			}
			// Uses the attribute row for the weapon's current level; a missing level throws. An
			// empty requirement list allows equipping.
			List<string> requiredCodes = MasterVO.Instance.WeaponAttributeMasterDic[weapon.master.weapon_attribute_group_code][weapon.level].required_active_ability_codes;
			if (requiredCodes.Count == 0)
			{
				return true;
			}
			foreach (string abilityGroupCode in requiredCodes)
			{
				// Any one required group is enough, and it is matched against all
				// active_abilities, not only slotted ones.
				if (this.active_abilities.Exists((ActiveAbilityVO a) =>
				{
					return MasterVO.Instance.ActiveAbilityMasterDic[a.active_ability_code].group_code == abilityGroupCode;
				}))
				{
					return true;
				}
			}
			return false;
		}
		
		public bool AbleToEquipWeaponExceptAbility(WeaponMasterVO weaponMaster)
		{
			// Each restriction applies only when set: an empty kinds list, group 0 or unit code 0
			// means unrestricted. The unit code is numeric and compared as text.
			if (weaponMaster.required_unit_kinds.Count > 0 && !weaponMaster.required_unit_kinds.Contains(this.kind))
			{
				return false;
			}
			if (weaponMaster.required_group > 0 && this.unitMaster.group != weaponMaster.required_group)
			{
				return false;
			}
			if (weaponMaster.required_unit_code > 0 && this.unit_code != weaponMaster.required_unit_code.ToString())
			{
				return false;
			}
			return true;
		}
		
		public bool able_to_present
		{
			get
			{
				// True for an empty present list, since All holds vacuously.
				return this.unitMaster.present_item_codes.All((string a) =>
				{
					return MasterVO.Instance.ItemMasterDic[a].have_num >= 1;
				});
			}
		}

		public bool max_grade_exp
		{
			// unitGradeMaster is null when no grade row matches, which throws here.
			get { return this.unitGradeMaster.required_exp <= this.grade_exp; }
		}

		public UnitGradeMasterVO unitGradeMaster
		{
			get
			{
				return MasterVO.Instance.unit_grade_masters.FirstOrDefault((UnitGradeMasterVO a) =>
				{
					return this.grade == a.level;
				});
			}
		}

		public void ResetSettedActiveAbilityVOs()
		{
			this._settedActiveAbilityVOs = null;
		}

		public EnhancementMasterVO nextEnhancementMaster
		{
			get
			{
				return MasterVO.Instance.enhancement_masters.FirstOrDefault((EnhancementMasterVO a) =>
				{
					// Row for this unit's next enhancement level; null once no further level
					// exists, which ableToEnhance treats as not enhanceable.
					return a.unit_code == this.unit_code && this.enhancement_level + 1 == a.level;
				});
			}
		}

		public int enhancement_level
		{
			get { return EnhancementMasterVO.GetEnhanceLevel(this.enhancement_code); }
		}

		public EnhancementGradeMasterVO.SOUL_GRADE_COLOR soulGradeColor
		{
			get { return EnhancementGradeMasterVO.GetEnhanceColor(this.enhancement_level); }
		}

		public bool ableToEnhance
		{
			get
			{
				if (this.nextEnhancementMaster == null)
				{
					return false;
				}
				// Every required item must be held in at least its quantity, and money must cover
				// required_money.
				foreach (EnhanceItemMasterVO vo in this.nextEnhancementMaster.required_item_masters)
				{
					ItemVO item = App.core.items.FirstOrDefault((ItemVO a) =>
					{
						return a.item_code == vo.item_code;
					});
					if (item == null || item.num < vo.quantity)
					{
						return false;
					}
				}
				if (this.nextEnhancementMaster.required_money > App.core.playerVO.money)
				{
					return false;
				}
				return true;
			}
		}

		public bool ableToEnhanceByTicket
		{
			get
			{
				// Requires a soul color below GOLD and a held item of kind 110 whose kind_code
				// matches the master rarity.
				return this.soulGradeColor < EnhancementGradeMasterVO.SOUL_GRADE_COLOR.GOLD && MasterVO.Instance.item_masters.Find((ItemMasterVO a) =>
				{
					return a.kind == 110 && a.kind_code == this.unitMaster.rarity.ToString() && a.have_num > 0;
				}) != null;
			}
		}

		public bool ableToUnlockAbilityPosByItem
		{
			get
			{
				// Requires free slots below the master's max_active_ability_count and a held
				// unlock ticket matching the master rarity.
				return this.unlocked_active_ability_positions.Count < this.unitMaster.max_active_ability_count && MasterVO.Instance.item_masters.Find((ItemMasterVO a) =>
				{
					return a.kind == (int)ItemMasterVO.ITEM_KIND.ABILITY_UNLOCK_TICKET && a.kind_code == this.unitMaster.rarity.ToString() && a.have_num > 0;
				}) != null;
			}
		}

		public bool ableToGradeUp
		{
			get
			{
				// Enough soul items, or a possible present while present_count is under the cap;
				// never at the top grade.
				return (this.max_grade_exp || (this.able_to_present && this.present_count < App.core.gameInfoVO.max_present_count_to_unit)) && !this.limit_grade;
			}
		}

		public int max_level
		{
			get
			{
				// Highest level in the unit's level group, capped by player rank: keys up to 80
				// with rank 45 gives 45.
				int maxLevel = MasterVO.Instance.UnitLevelAttributeMasterDic[this.unitMaster.unit_level_attribute_group_code].Keys.Max();
				if (maxLevel > App.core.playerVO.rank)
				{
					maxLevel = App.core.playerVO.rank;
				}
				return maxLevel;
			}
		}

		public void UpdateLevel(bool isAfterBattle)
		{
			Dictionary<int, UnitLevelMasterVO> expDic = MasterVO.Instance.UnitLevelMasterDic;
			// Required exp comes from the row for the current level.
			int requiredExp = expDic[this.job_level].required_exp;
			int battleExp = 0;
			// Battle reward exp counts only after a battle and only while a current battle exists.
			if (App.core.currentBattleVO != null && isAfterBattle)
			{
				battleExp = App.core.currentBattleVO.battleResultVO.reward.exp;
			}
			// Rises at most one level per call, carrying the surplus: level 5, exp 30, battle exp
			// 100, required 120 gives level 6 with exp 10. Otherwise level and exp stay as they
			// are.
			if (this.max_level > this.job_level && this.exp + battleExp >= requiredExp)
			{
				this.job_level = this.job_level + 1;
				this.exp = this.exp + battleExp - requiredExp;
				this.ResetStatusVO();
			}
		}

		public bool in_first_order_party
		{
			get { return PartyVO.GetPartyIndexFor(this) == 0; }
		}

		public string chip_path
		{
			get { return this.unitMaster.chip_path; }
		}

		public string face_icon_image_path
		{
			get { return this.unitMaster.face_icon_path; }
		}

		public string battle_face_image_path
		{
			get { return this.unitMaster.battle_face_path; }
		}

		public string face_scene_image_path
		{
			get { return this.unitMaster.face_scene_image_path; }
		}

		public ActiveAbilityVO GetSettedActiveAbilityVO(int a_code)
		{
			// Searches only slotted abilities by code; null if none match.
			for (int i = 0; i < this.settedActiveAbilityVOs.Count; i++)
			{
				ActiveAbilityVO item = this.settedActiveAbilityVOs[i];
				if (item.active_ability_code == a_code)
				{
					return item;
				}
			}
			return null;
		}

		public ActiveAbilityVO GetActiveAbilityVO(string a_groupCode)
		{
			// Searches every ability, slotted or not, by its master group code.
			for (int i = 0; i < this.active_abilities.Count; i++)
			{
				ActiveAbilityVO item = this.active_abilities[i];
				if (item.master.group_code == a_groupCode) return item;
			}
			return null;
		}

		public void ClearBuff()
		{
			this.hasStun = false;
			this.hasStink = false;
			this.hasBerserker = false;
			this.hasPoison = false;
			this.hasSilence = false;
			this.hasBind = false;
			this.alive = true;
			// Restores HP and MP from the equipped stats.
			this.real_hp = this.statusVO.hp;
			this.real_mp = this.statusVO.mp;
		}
	}
}
