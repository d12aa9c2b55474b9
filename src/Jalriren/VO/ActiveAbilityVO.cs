/*
 * Represents one ability owned by the player, with its code, accumulated exp, active flag, slot
 * position and remaining cooldown, and forwards its fixed properties to the master record. That
 * master is resolved lazily from App.core by code and then cached. Level progress is computed from
 * exp by walking the shared level table. Changing the code must go through UpdateCode so that the
 * cached master is dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core;
using UniLinq;

namespace Jalriren.VO
{
	[Serializable()]
	public class ActiveAbilityVO
	{
		public int active_ability_code;
		public int exp;
		public bool active;
		public int position;

		/// <summary>
		/// Excluded from serialization, so a deserialized instance resolves its master again on
		/// first access.
		/// </summary>
		[NonSerialized]
		private ActiveAbilityMasterVO _masterVO;

		public string name
		{
			get
			{
				return master.name;
			}
		}

		public string description
		{
			get
			{
				return master.description;
			}
		}

		public int kind
		{
			get
			{
				return master.kind;
			}
		}

		public int mp
		{
			get
			{
				return master.mp;
			}
		}

		public int special_point
		{
			get
			{
				return master.special_point;
			}
		}

		public int recast_sec
		{
			get
			{
				return master.recast_sec;
			}
		}

		public bool sp_enable
		{
			get
			{
				return master.sp_enable;
			}
		}

		public bool magic_flg
		{
			get
			{
				return master.magic_flg;
			}
		}

		public int charge_type
		{
			get
			{
				return master.charge_type;
			}
		}

		public string icon_image_path
		{
			get
			{
				return master.icon_image_path;
			}
		}

		public int level
		{
			get
			{
				return master.level;
			}
		}

		public List<int> switch_target_codes
		{
			get
			{
				return master.switch_target_codes;
			}
		}
		public int switch_destination_code
		{
			get
			{
				return master.switch_destination_code;
			}
		}

		public List<ActiveAbilityEffectMasterVO> effects
		{
			get
			{
				return master.effects;
			}
		}

		public void UpdateCode(int a_code) {
			active_ability_code = a_code;
			_masterVO = null;
		}

		public ActiveAbilityMasterVO master
		{
			get
			{
				return _masterVO ?? (_masterVO = App.core.activeAbilityMasterDic[active_ability_code]);
			}
		}

		public bool IsMaxLevel(int addExp = 0)
		{
			// Compares against the highest level key in the table rather than against the master's
			// isMaxLevel.
			var maxLevel = MasterVO.Instance.ActiveAbilityLevelMasterDic.Keys.Max();
			var hash = GetLevelAndFractionExpHash(addExp);
			return hash[0] >= maxLevel;
		}

		/// <summary>
		/// Starts at level 1 and subtracts each level's required_exp while the remaining exp covers
		/// it, then returns [level, leftover exp]. With 100 for level 1 and 200 for level 2, exp
		/// 250 gives [2, 150]. A missing level entry stops the walk.
		/// </summary>
		public List<int> GetLevelAndFractionExpHash(int addExp = 0)
		{
			var calculationSourceExp = exp + addExp;
			var currentLevel = 1;
			while (calculationSourceExp > 0)
			{
				var masterDic = MasterVO.Instance.ActiveAbilityLevelMasterDic;
				if (!masterDic.ContainsKey(currentLevel))
				{
					break;
				}
				var needExp = masterDic[currentLevel].required_exp;
				if (needExp <= calculationSourceExp)
				{
					currentLevel++;
					calculationSourceExp -= needExp;
				}
				else
				{
					break;
				}
			}
			return new List<int>() {currentLevel, calculationSourceExp};
		}

		public int left_msec;
		public void UpdateLeftMSec()
		{
			// Subtracts this frame's duration in whole milliseconds (0.0167 s floors to 16), then
			// clamps the value at 0.
			left_msec -= Mathf.FloorToInt(Time.deltaTime * 1000f);
			if (left_msec < 0)
			{
				left_msec = 0;
			}
		}
	}
}
