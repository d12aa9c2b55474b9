/*
 * Besides its code, exposes two static checks that scan the weapon attribute and unit masters for
 * any entry with a drop bonus; every read rescans.
 */
using System;
using UniRx;

namespace Jalriren.VO
{
	[Serializable]
    public class DropBonusMasterVO : TerminableVO
    {
		public string code;

		public static bool isAvailableSpecialWeaponDrop {
			get {
				return MasterVO.Instance.weapon_attribute_masters.Find(a => a.isHaveDropBonus) != null;
			}
		}

		public static bool isAvailableSpecialUnitDrop {
			get {
				return MasterVO.Instance.unit_masters.Find(a => a.isHaveDropBonus) != null;
			}
		}
    }
}
