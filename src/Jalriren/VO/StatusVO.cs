/*
 * Holds one flat set of integer unit stats and the lookups built on it. The KIND and
 * ATTR_REGIST_KIND enums select a field through GetStatus and GetAttrRegistStatus, and the static
 * label methods turn the same enum values into display text. GetDiffStatusVO and Sum do
 * field-by-field arithmetic across whole stat sets. AdjustStatusForSupportUnit copies one
 * enhancement-table entry through Sum and then scales every field by a configured per-mille ratio.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Jalriren.VO
{
	[System.Serializable]
	public class StatusVO {
		public int hp;
		public int mp;
		public int physical_offence;
		public int physical_defence;
		public int magical_offence;
		public int magical_defence;
		public int mind;
		public int agility;
		/// <summary>
		/// The numbered resistance fields are reached through ATTR_REGIST_KIND only for suffixes 1,
		/// 10, 11, 12, 20 and 21; resistance_attr2 and resistance_attr3 are only carried through
		/// the diff, sum and support-scaling code.
		/// </summary>
		public int resistance_attr1;
		public int resistance_attr2;
		public int resistance_attr3;
		public int resistance_attr10;
		public int resistance_attr11;
		public int resistance_attr12;
		public int resistance_attr20;
		public int resistance_attr21;
		public int double_ratio;
		public int stun_resistance_ratio;
		public int poison_resistance_ratio;
		public int critical_ratio;
		public int silence_resistance_ratio;
		public int counter_ratio;
		public int hate_inc_ratio;
		public int hate_dec_ratio;
		public int atb_adjust_ratio;

		/// <summary>
		/// The numeric values act as identifiers and do not follow field order: MAGICAL_OFFENCE is
		/// 4 and PHYSICAL_DEFENCE is 5, while the fields are declared the other way round.
		/// </summary>
		public enum KIND {
			HP = 1,
			MP = 2,
			PHYSICAL_OFFENCE = 3,
			MAGICAL_OFFENCE = 4,
			PHYSICAL_DEFENCE = 5,
			MAGICAL_DEFENCE = 6,
			MIND = 7,
			AGI = 8,
			DOUBLE_RATIO = 9,
			CRT = 10,
			POISON_REGIST = 11,
			STUN_REGIST = 12,
			SILENCE_RESISTANCE_RATIO = 13,//沈黙耐性
			COUNTER_RATIO = 14, //反撃率
			HATE_INC_RATIO = 15, //敵視上昇率
			HATE_DEC_RATIO = 16,//敵視下降率
			ATB_ADJUST_RATIO = 17,//機先行動
		}

		/// <summary>
		/// Lists the nine kinds from DOUBLE_RATIO to ATB_ADJUST_RATIO, which is every KIND above
		/// AGI. It is a public static, non-readonly list, so any change to it is seen by every
		/// caller.
		/// </summary>
		public static List<KIND> RATIO_STATUS_KIND = new List<KIND>{
			KIND.DOUBLE_RATIO,
			KIND.CRT,
			KIND.POISON_REGIST,
			KIND.STUN_REGIST,
			KIND.SILENCE_RESISTANCE_RATIO,
			KIND.COUNTER_RATIO,
			KIND.HATE_INC_RATIO,
			KIND.HATE_DEC_RATIO,
			KIND.ATB_ADJUST_RATIO
		};

		/// <summary>
		/// Maps each KIND to its field. Any value outside the enum, such as (KIND)0, returns 0,
		/// which callers cannot tell apart from a real zero stat.
		/// </summary>
		public int GetStatus(KIND kind) {
			switch (kind) {
			case KIND.HP:
				return this.hp;
			case KIND.MP:
				return this.mp;
			case KIND.PHYSICAL_OFFENCE:
				return this.physical_offence;
			case KIND.PHYSICAL_DEFENCE:
				return this.physical_defence;
			case KIND.MAGICAL_OFFENCE:
				return this.magical_offence;
			case KIND.MAGICAL_DEFENCE:
				return this.magical_defence;
			case KIND.MIND:
				return this.mind;
			case KIND.AGI:
				return this.agility;
			case KIND.STUN_REGIST:
				return this.stun_resistance_ratio;
			case KIND.POISON_REGIST:
				return this.poison_resistance_ratio;
			case KIND.DOUBLE_RATIO:
				return this.double_ratio;
			case KIND.CRT:
				return this.critical_ratio;
			case KIND.SILENCE_RESISTANCE_RATIO:
				return this.silence_resistance_ratio;
			case KIND.COUNTER_RATIO:
				return this.counter_ratio;
			case KIND.HATE_INC_RATIO :
				return this.hate_inc_ratio;
			case KIND.HATE_DEC_RATIO :
				return this.hate_dec_ratio;
			case KIND.ATB_ADJUST_RATIO :
				return this.atb_adjust_ratio;
			default:
				return 0;
			}
		}

		/// <summary>
		/// These numbers do not match the field suffixes. DARK = 2 reads resistance_attr21 and FIRE
		/// = 3 reads resistance_attr10, so the mapping lives only in the switch below.
		/// </summary>
		public enum ATTR_REGIST_KIND {
			PHYSICAL = 1,
			DARK = 2,
			FIRE = 3,
			WIND = 4,
			WATER = 5,
			LIGHT = 6,
		}

		/// <summary>
		/// PHYSICAL reads attr1, FIRE attr10, WATER attr11, WIND attr12, LIGHT attr20 and DARK
		/// attr21. Anything else returns 0.
		/// </summary>
		public int GetAttrRegistStatus(ATTR_REGIST_KIND kind) {
			switch (kind) {
			case ATTR_REGIST_KIND.PHYSICAL:
				return this.resistance_attr1;
			case ATTR_REGIST_KIND.FIRE:
				return this.resistance_attr10;
			case ATTR_REGIST_KIND.WATER:
				return this.resistance_attr11;
			case ATTR_REGIST_KIND.WIND:
				return this.resistance_attr12;
			case ATTR_REGIST_KIND.LIGHT:
				return this.resistance_attr20;
			case ATTR_REGIST_KIND.DARK:
				return this.resistance_attr21;
			default:
				return 0;
			}
		}

		/// <summary>
		/// The core stats get short English labels and the ratio kinds get Japanese labels. A value
		/// outside the enum gets string.Empty.
		/// </summary>
		public static string GetStatusLabel(KIND kind) {
			switch (kind) {
			case KIND.HP:
				return "HP";
			case KIND.MP:
				return "MP";
			case KIND.PHYSICAL_OFFENCE:
				return "ATK";
			case KIND.PHYSICAL_DEFENCE:
				return "DEF";
			case KIND.MAGICAL_OFFENCE:
				return "M-ATK";
			case KIND.MAGICAL_DEFENCE:
				return "M-DEF";
			case KIND.MIND:
				return "MND";
			case KIND.AGI:
				return "AGI";
			case KIND.STUN_REGIST:
				return "気絶耐性";
			case KIND.POISON_REGIST:
				return "毒耐性";
			case KIND.DOUBLE_RATIO:
				return "連撃率";
			case KIND.CRT:
				return "Crit";
			case KIND.SILENCE_RESISTANCE_RATIO:
				return "沈黙耐性";
			case KIND.COUNTER_RATIO:
				return "反撃率";
			case KIND.HATE_INC_RATIO :
				return "敵視上昇率";
			case KIND.HATE_DEC_RATIO :
				return "敵視下降率";
			case KIND.ATB_ADJUST_RATIO :
				return "機先行動";
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Only HP and the four offence and defence kinds have a role label. Every other kind,
		/// including MP, MIND, AGI and all ratio kinds, gets string.Empty.
		/// </summary>
		public static string GetStatusGuardianRoleLabel(KIND kind) {
			switch (kind) {
			case KIND.HP:
				return "耐久手";
			case KIND.PHYSICAL_OFFENCE:
				return "攻撃手";
			case KIND.PHYSICAL_DEFENCE:
				return "防御手";
			case KIND.MAGICAL_OFFENCE:
				return "魔攻手";
			case KIND.MAGICAL_DEFENCE:
				return "魔防手";
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns the per-attribute cut-rate label for each of the six ATTR_REGIST_KIND values,
		/// and string.Empty otherwise.
		/// </summary>
		public static string GetAttrRegistStatusLabel(ATTR_REGIST_KIND kind) {
			switch (kind) {
			case ATTR_REGIST_KIND.PHYSICAL:
				return "物理カット率";
			case ATTR_REGIST_KIND.FIRE:
				return "火カット率";
			case ATTR_REGIST_KIND.WATER:
				return "水カット率";
			case ATTR_REGIST_KIND.WIND:
				return "風カット率";
			case ATTR_REGIST_KIND.LIGHT:
				return "光カット率";
			case ATTR_REGIST_KIND.DARK:
				return "闇カット率";
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns the role label for each of the six attributes, and string.Empty for values
		/// outside the enum.
		/// </summary>
		public static string GetAttrRegistGuardianRoleLabel(ATTR_REGIST_KIND kind) {
			switch (kind) {
			case ATTR_REGIST_KIND.PHYSICAL:
				return "耐物手";
			case ATTR_REGIST_KIND.FIRE:
				return "耐炎手";
			case ATTR_REGIST_KIND.WATER:
				return "耐水手";
			case ATTR_REGIST_KIND.WIND:
				return "耐風手";
			case ATTR_REGIST_KIND.LIGHT:
				return "耐光手";
			case ATTR_REGIST_KIND.DARK:
				return "耐闇手";
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Builds a new StatusVO holding vo2 minus vo1 for every field, so the argument order sets
		/// the sign. For example, hp 100 in vo1 and 130 in vo2 gives +30, and swapping them gives
		/// -30. Neither input is changed, and a null argument throws NullReferenceException.
		/// </summary>
		public static StatusVO GetDiffStatusVO(StatusVO vo1, StatusVO vo2) {
			StatusVO vo = new StatusVO();
			vo.hp = vo2.hp - vo1.hp;
			vo.mp = vo2.mp - vo1.mp;
			vo.physical_offence = vo2.physical_offence - vo1.physical_offence;
			vo.physical_defence = vo2.physical_defence - vo1.physical_defence;
			vo.magical_offence = vo2.magical_offence - vo1.magical_offence;
			vo.magical_defence = vo2.magical_defence - vo1.magical_defence;
			vo.agility = vo2.agility - vo1.agility;
			vo.mind = vo2.mind - vo1.mind;
			vo.double_ratio = vo2.double_ratio - vo1.double_ratio;
			vo.stun_resistance_ratio = vo2.stun_resistance_ratio - vo1.stun_resistance_ratio;
			vo.critical_ratio = vo2.critical_ratio - vo1.critical_ratio;
			vo.poison_resistance_ratio = vo2.poison_resistance_ratio - vo1.poison_resistance_ratio;
			vo.silence_resistance_ratio = vo2.silence_resistance_ratio - vo1.silence_resistance_ratio;
			vo.counter_ratio = vo2.counter_ratio - vo1.counter_ratio;
			vo.hate_inc_ratio = vo2.hate_inc_ratio - vo1.hate_inc_ratio;
			vo.hate_dec_ratio = vo2.hate_dec_ratio - vo1.hate_dec_ratio;
			vo.hate_dec_ratio = vo2.hate_dec_ratio - vo1.hate_dec_ratio;
			vo.atb_adjust_ratio = vo2.atb_adjust_ratio - vo1.atb_adjust_ratio;
			vo.resistance_attr1 = vo2.resistance_attr1 - vo1.resistance_attr1;
			vo.resistance_attr2 = vo2.resistance_attr2 - vo1.resistance_attr2;
			vo.resistance_attr3 = vo2.resistance_attr3 - vo1.resistance_attr3;
			vo.resistance_attr10 = vo2.resistance_attr10 - vo1.resistance_attr10;
			vo.resistance_attr11 = vo2.resistance_attr11 - vo1.resistance_attr11;
			vo.resistance_attr12 = vo2.resistance_attr12 - vo1.resistance_attr12;
			vo.resistance_attr20 = vo2.resistance_attr20 - vo1.resistance_attr20;
			vo.resistance_attr21 = vo2.resistance_attr21 - vo1.resistance_attr21;
			return vo;
		}

		/// <summary>
		/// Adds every field of addStatus into this instance in place. addStatus is left unchanged,
		/// and calling Sum twice with the same input adds it twice.
		/// </summary>
		public void Sum(StatusVO addStatus) {
			this.hp += addStatus.hp;
			this.mp += addStatus.mp;
			this.physical_offence += addStatus.physical_offence;
			this.physical_defence += addStatus.physical_defence;
			this.magical_defence += addStatus.magical_defence;
			this.magical_offence += addStatus.magical_offence;
			this.agility += addStatus.agility;
			this.mind += addStatus.mind;
			this.double_ratio += addStatus.double_ratio;
			this.stun_resistance_ratio += addStatus.stun_resistance_ratio;
			this.critical_ratio += addStatus.critical_ratio;
			this.poison_resistance_ratio += addStatus.poison_resistance_ratio;
			this.silence_resistance_ratio += addStatus.silence_resistance_ratio;
			this.counter_ratio += addStatus.counter_ratio;
			this.hate_inc_ratio += addStatus.hate_inc_ratio;
			this.hate_dec_ratio += addStatus.hate_dec_ratio;
			this.atb_adjust_ratio += addStatus.atb_adjust_ratio;
			this.resistance_attr1 += addStatus.resistance_attr1;
			this.resistance_attr2 += addStatus.resistance_attr2;
			this.resistance_attr3 += addStatus.resistance_attr3;
			this.resistance_attr10 += addStatus.resistance_attr10;
			this.resistance_attr11 += addStatus.resistance_attr11;
			this.resistance_attr12 += addStatus.resistance_attr12;
			this.resistance_attr20 += addStatus.resistance_attr20;
			this.resistance_attr21 += addStatus.resistance_attr21;
		}

		/// <summary>
		/// Summing into a fresh StatusVO copies the master enhancement entry first, so the scaling
		/// below changes only the copy and never the shared master data.
		/// </summary>
		public static StatusVO AdjustStatusForSupportUnit(UnitVO unitVO) {
			// The config value is per mille and is divided as a double so the fraction survives.
			// With 500, the ratio is 0.5, whereas integer division would give 0 and zero out every
			// stat.
			var ratio = (double)MasterVO.Instance.application_config.support_unit_status_ratio / 1000;
			StatusVO statusVO = new StatusVO();
			statusVO.Sum(MasterVO.Instance.EnhancementAttributeMasterDic[unitVO.unitMaster.enhancement_attribute_group_code][unitVO.enhancement_level]);
			// Each (int) cast truncates toward zero. With ratio 0.5, hp 1235 becomes 617 and a
			// value of -3 becomes -1.
			statusVO.hp = (int)(statusVO.hp * ratio);
			statusVO.mp = (int)(statusVO.mp * ratio);
			statusVO.physical_offence = (int)(statusVO.physical_offence * ratio);
			statusVO.physical_defence = (int)(statusVO.physical_defence * ratio);
			statusVO.magical_offence = (int)(statusVO.magical_offence * ratio);
			statusVO.magical_defence = (int)(statusVO.magical_defence * ratio);
			statusVO.agility = (int)(statusVO.agility * ratio);
			statusVO.mind = (int)(statusVO.mind * ratio);
			statusVO.double_ratio = (int)(statusVO.double_ratio * ratio);
			statusVO.stun_resistance_ratio = (int)(statusVO.stun_resistance_ratio * ratio);
			statusVO.critical_ratio = (int)(statusVO.critical_ratio * ratio);
			statusVO.poison_resistance_ratio = (int)(statusVO.poison_resistance_ratio * ratio);
			statusVO.silence_resistance_ratio = (int)(statusVO.silence_resistance_ratio * ratio);
			statusVO.counter_ratio = (int)(statusVO.counter_ratio * ratio);
			statusVO.hate_inc_ratio = (int)(statusVO.hate_inc_ratio * ratio);
			statusVO.hate_dec_ratio = (int)(statusVO.hate_dec_ratio * ratio);
			statusVO.atb_adjust_ratio = (int)(statusVO.atb_adjust_ratio * ratio);
			statusVO.resistance_attr1 = (int)(statusVO.resistance_attr1 * ratio);
			statusVO.resistance_attr2 = (int)(statusVO.resistance_attr2 * ratio);
			statusVO.resistance_attr3 = (int)(statusVO.resistance_attr3 * ratio);
			statusVO.resistance_attr10 = (int)(statusVO.resistance_attr10 * ratio);
			statusVO.resistance_attr11 = (int)(statusVO.resistance_attr11 * ratio);
			statusVO.resistance_attr12 = (int)(statusVO.resistance_attr12 * ratio);
			statusVO.resistance_attr20 = (int)(statusVO.resistance_attr20 * ratio);
			statusVO.resistance_attr21 = (int)(statusVO.resistance_attr21 * ratio);
			return statusVO;
		}
	}
}
