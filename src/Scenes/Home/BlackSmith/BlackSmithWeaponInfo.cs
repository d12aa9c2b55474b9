/*
 * Weapon detail panel that offers a unit view only for weapons equipped to a unit.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Unit.List.MaterialWeapon;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithWeaponInfo : WeaponInfoModule
	{
		public override void Set(WeaponVO weaponVO)
		{
			base.Set(weaponVO);
			_switchButtonGO.SetActive(weaponVO.unit_id > 0);

			// An unequipped weapon forces weapon mode, so moving to a free weapon while in unit
			// mode falls back to weapon stats.
			if (_mode == MODE.WEAPON || weaponVO.unit_id <= 0)
			{
				_mode = MODE.WEAPON;
				UpdateWeaponUI();
			}
			else if (_mode == MODE.UNIT)
			{
				// Shows the status of the unit whose id matches the weapon's unit_id, found in
				// App.core.unitVOs.
				UpdateAfterEquipUnitStatusUI(App.core.unitVOs.Find(a => a.id == weaponVO.unit_id));
			}
		}

		protected override void Reset()
		{
			// Reset redraws the panel with _newWeaponVO.
			Set(_newWeaponVO);
		}
	}
}
