/*
 * Weapon master record that lazily looks up, in MasterVO, its item, its attribute group and any
 * event material that lists it. Produce-only weapons have required_unit_code 999, and their
 * composable_weapon_codes list the weapon codes they can power up.
 */
using System.Collections.Generic;
using Jalriren.Core;
using UniLinq;
using UnityEngine.Profiling;

namespace Jalriren.VO
{
	[System.Serializable]
	public class WeaponMasterVO
	{
		public const int POWER_UP_MATERIAL_UNIT_CODE = 999;
		public const int RARE_NORMAL = 2;
		public const int RARE_RARE = 3;
		public const int RARE_SUPER_RARE = 4;

		public int code;
		public string weapon_attribute_group_code;
		public int rarity;
		public int required_unit_code;
		public List<string> required_unit_kinds;
		public int required_group;
		public int max_level;
		public int selling_item_code;
		public int selling_item_num;

		ItemMasterVO _itemMaster;
		public List<string> composable_weapon_codes = new List<string>();

		public string name { get { return itemMaster.name; } }
		public ItemMasterVO itemMaster
		{
			get
			{
				// The item row is the one with kind 1 whose kind_code parses to this code.
				return _itemMaster ?? (_itemMaster = MasterVO.Instance.item_masters.FirstOrDefault(a => a.kind == 1 && int.Parse(a.kind_code) == code));
			}
		}

		WeaponAttributeMasterVO _dropBonusWeaponAttributeMaster;
		public WeaponAttributeMasterVO dropBonusWeaponAttributeMaster 
		{
			get 
			{
				// A null result is not cached, so the search repeats on every read until a
				// matching row exists.
				return _dropBonusWeaponAttributeMaster ?? (_dropBonusWeaponAttributeMaster = MasterVO.Instance.weapon_attribute_masters.Find((WeaponAttributeMasterVO a) => a.group_code == weapon_attribute_group_code && a.isHaveDropBonus));
			}
		}

		public bool isHaveDropBonus 
		{
			get 
			{
				return !(dropBonusWeaponAttributeMaster == null);
			}
		}

		public string nameWithDropBonus 
		{
			get 
			{
				return name + ("レベル" + dropBonusWeaponAttributeMaster.level + "以上");
			}
		}

		WeaponMasterVO eventIngot;
		public bool isEventWeapon
		{
			get
			{
				if (eventIngot == null)
				{
					// When no produce-only weapon lists this code, a blank WeaponMasterVO with
					// code 0 is cached. The search therefore runs once, and a code other than 0
					// marks a match.
					eventIngot = MasterVO.Instance.weapon_masters.Find((a) => a.isOnlyProduceItem && a.composable_weapon_codes.Contains(code.ToString()))??new WeaponMasterVO();
				}

				return eventIngot.code != 0;
			}
		}


        /// <summary>
        /// This reads the group's entry at 1, not at the weapon's own level; WeaponVO reads the
        /// same map at its current level.
        /// </summary>
        public StatusVO statusVO { get { return MasterVO.Instance.WeaponAttributeMasterDic[weapon_attribute_group_code][1]; } }

		public bool isOnlyProduceItem { get { return required_unit_code == POWER_UP_MATERIAL_UNIT_CODE; } }

		public List<string> required_active_ability_codes
		{
			get
			{
				return MasterVO.Instance.WeaponAttributeMasterDic[weapon_attribute_group_code][1].required_active_ability_codes;
			}
		}
	}
}
