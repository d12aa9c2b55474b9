/*
 * A player's weapon that resolves its master and its level's attribute row from MasterVO on
 * demand. The bonus ratios and the drop bonus flag read through that row, level math walks
 * WeaponLevelMasterDic for the rarity, and IsMaterial decides whether this weapon can be consumed.
 */
using System.Collections.Generic;
using Jalriren.Core;

namespace Jalriren.VO
{
	[System.Serializable]
	public class WeaponVO
	{
		public static string SELL_CURRENCY_CODE = "12";

		public int id;
		public int player_id;
		public int unit_id;
		public string weapon_code;
		public int level;
		public int exp;
		public bool favorited;
		public int position;

		WeaponMasterVO _master;
		public WeaponMasterVO master
		{
			get
			{
				return _master ?? (_master = MasterVO.Instance.WeaponMasterDic[int.Parse(weapon_code)]);
			}
		}

		WeaponAttributeMasterVO _statusVO;
		public StatusVO statusVO
		{
			get
			{
				return weaponAttributeMasterVO;
			}
		}

		WeaponAttributeMasterVO weaponAttributeMasterVO
		{
			get
			{
				// The row is resolved from level on first read and cached, so later level changes
				// are not seen. A missing group yields a blank row, which makes every ratio 0.
				if (_statusVO == null)
				{
					if (MasterVO.Instance.WeaponAttributeMasterDic.ContainsKey(master.weapon_attribute_group_code))
					{
						_statusVO = MasterVO.Instance.WeaponAttributeMasterDic[master.weapon_attribute_group_code][level];
					}
					else
					{
						_statusVO = new WeaponAttributeMasterVO();
					}
				}
				return _statusVO;
			}
		}

		public float special_point_bonus_ratio
		{
			get
			{
				return weaponAttributeMasterVO.special_point_bonus_ratio;
			}
		}

		public float mp_bonus_ratio
		{
			get
			{
				return weaponAttributeMasterVO.mp_bonus_ratio;
			}
		}

		public float recast_bonus_ratio
		{
			get
			{
				return weaponAttributeMasterVO.recast_bonus_ratio;
			}
		}

		public bool isHaveDropBonus
		{
			get
			{
				return weaponAttributeMasterVO.isHaveDropBonus;
			}
		}

		public bool isMaxLevel
		{
			get
			{
				return !MasterVO.Instance.WeaponLevelMasterDic[master.rarity].ContainsKey(level + 1);
			}
		}

		public List<int> GetLevelAndFractionExpHash(int addExp = 0)
		{
			// exp counts from level 1: each level's required_quantity is subtracted while it fits
			// and a next level exists. With costs of 10, 20 and 30 and 35 exp, the result is [3,
			// 5]. Exp left at the top level is kept.
			var newExp = exp + addExp;
			var newLevel = 1;
			while (newExp > 0 && MasterVO.Instance.WeaponLevelMasterDic[master.rarity].ContainsKey(newLevel))
			{
				var quantity = MasterVO.Instance.WeaponLevelMasterDic[master.rarity][newLevel].required_quantity;
				if (quantity <= newExp)
				{
					if (!MasterVO.Instance.WeaponLevelMasterDic[master.rarity].ContainsKey(newLevel + 1))
					{
						break;
					}

					newLevel++;
					newExp -= quantity;

				}
				else
				{
					break;
				}
			}

			return new List<int>() { newLevel, newExp };
		}

		public bool IsMaterial(WeaponVO baseWeapon)
		{
			// For a normal base, the material needs the same rarity and an empty composable list.
			// For an event base, it can be a produce-only material that lists the base's code.
			// Neither accepts the base itself, a favorite or a weapon with a unit_id above 0.
			if (!baseWeapon.master.isEventWeapon)
			{
				return id != baseWeapon.id && (weapon_code == baseWeapon.weapon_code || master.isOnlyProduceItem) && !favorited && unit_id <= 0 && master.rarity == baseWeapon.master.rarity
				&& master.composable_weapon_codes.Count == 0;
			}
			return id != baseWeapon.id &&
				(weapon_code == baseWeapon.weapon_code || (master.isOnlyProduceItem && master.composable_weapon_codes.Contains(baseWeapon.weapon_code))) && !favorited && !(unit_id > 0);
		}

		public int materialGetExp
		{
			get
			{
				return exp + 1;
			}
		}
	}
}
