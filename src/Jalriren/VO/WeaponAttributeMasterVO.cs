/*
 * Per-level weapon attribute row that adds bonus ratios and an optional drop bonus to StatusVO.
 * dropBonusMaster looks up the row by drop_bonus_code once and caches it, but calls IsAvailable on
 * every read. isHaveDropBonus therefore turns false once the bonus is no longer available, even
 * though the row stays cached.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using UniLinq;

namespace Jalriren.VO
{
	[System.Serializable]
	public class WeaponAttributeMasterVO : StatusVO
	{


		public string code;
		public string group_code;
		public int level;
		public List<string> required_active_ability_codes;
		public float special_point_bonus_ratio;
		public float mp_bonus_ratio;
		public float recast_bonus_ratio;

		public string drop_bonus_code;
		DropBonusMasterVO x_dropBonusMaster;
		public DropBonusMasterVO dropBonusMaster
		{
			get
			{
				if(x_dropBonusMaster == null && !string.IsNullOrEmpty(drop_bonus_code)) 
				{
					x_dropBonusMaster = MasterVO.Instance.drop_bonus_masters.Find((DropBonusMasterVO a) => a.code == drop_bonus_code);
				}
				if (x_dropBonusMaster != null && x_dropBonusMaster.IsAvailable(default (DateTime))) 
				{
					return x_dropBonusMaster;
				} 
				else 
				{
					return null;
				}
			}
		}

		public bool isHaveDropBonus 
		{
			get 
			{
				return !(dropBonusMaster == null);
			}
		}
	}

	[System.Serializable]
	public class WeaponLevelMasterVO
	{
		public int level;
		public int rarity;
		public int required_quantity;
	}
}
