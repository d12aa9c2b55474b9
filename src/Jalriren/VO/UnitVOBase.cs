/*
 * Holds the battle-state fields shared by player and enemy units. BuildEffects collects the effect
 * and sound paths of a unit's abilities so they can be loaded.
 */
using System;
using System.Collections.Generic;

namespace Jalriren.VO
{
	[Serializable]
	public abstract class UnitVOBase : BaseVO
	{
		public string name;
		public int battle_index;
		public int battle_real_hp;
		public bool alive;
		public bool targeted;
		public bool hate;
		public bool hasStun;
		public bool hasStink;
		public bool hasBerserker;
		public bool hasPoison;
		public bool hasSilence;
		public bool hasBind;
		public bool hasFog;
		public double unixTime;
		public List<string> effect_paths;
		public List<string> effect_se_paths;

		public void BuildEffects()
		{
			List<int> source;
			// Player units use their slotted abilities. Any other subclass is cast to EnemyUnitVO
			// and uses the master's ability list, so a different subclass throws
			// InvalidCastException.
			if (this is UnitVO)
			{
				UnitVO unitVO = (UnitVO)this;
				source = UniLinq.Enumerable.ToList<int>(UniLinq.Enumerable.Select<ActiveAbilityVO, int>(unitVO.settedActiveAbilityVOs, (ActiveAbilityVO a) =>
				{
					return a.active_ability_code;
				}));
			}
			else
			{
				EnemyUnitVO enemyUnitVO = (EnemyUnitVO)this;
				EnemyUnitMasterVO master = enemyUnitVO.master;
				source = master.active_ability_codes;
			}
			var list = new List<ActiveAbilityMasterVO>();
			foreach (int num in source)
			{
				ActiveAbilityMasterVO activeAbilityMasterVO = MasterVO.Instance.ActiveAbilityMasterDic[num];
				if (!string.IsNullOrEmpty(activeAbilityMasterVO.effect))
				{
					list.Add(activeAbilityMasterVO);
				}
				// An ability's linked special ability adds its own effect when it exists in the
				// dictionary and has one.
				if (MasterVO.Instance.ActiveAbilityMasterDic.ContainsKey(activeAbilityMasterVO.special_ability_code))
				{
					ActiveAbilityMasterVO activeAbilityMasterVO2 = MasterVO.Instance.ActiveAbilityMasterDic[activeAbilityMasterVO.special_ability_code];
					if (!string.IsNullOrEmpty(activeAbilityMasterVO2.effect))
					{
						list.Add(activeAbilityMasterVO2);
					}
				}
			}
			// Paths are deduplicated so abilities sharing an effect yield it once.
			this.effect_paths = UniLinq.Enumerable.ToList<string>(UniLinq.Enumerable.Distinct<string>(UniLinq.Enumerable.Select<ActiveAbilityMasterVO, string>(list, (ActiveAbilityMasterVO a) =>
			{
				return a.effect_path;
			})));
			this.effect_se_paths = UniLinq.Enumerable.ToList<string>(UniLinq.Enumerable.Distinct<string>(UniLinq.Enumerable.Select<ActiveAbilityMasterVO, string>(list, (ActiveAbilityMasterVO a) =>
			{
				return a.effect_se_path;
			})));
		}
	}
}
