/*
 * Fills a dialog with one row for every unit master and every weapon master that has a drop bonus,
 * but only for the bonus types the quest offers. The list overload reduces the party to two flags:
 * whether any unit has the unit bonus, and whether any has a special weapon equipped. Each row is
 * cloned from a template object and activated.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using Jalriren.VO;
using Jalriren.SceneController;

namespace Scenes.Shared.UnitList {
	public class SpecialInfoDialog : DialogBase {
		[SerializeField]
		GameObject _specialInfoListItemBase;
		[SerializeField]
		Transform _specialInfListParent;
		
		public void Initialize(QuestMasterVO questMaster, List<UnitVO> unitList) {
			var isUseSpecialUnit = unitList.Count(a => a.unitMaster.isHaveDropBonus) != 0;
			var isUseSpecialweapon = unitList.Count(a => a.is_equip_special_weapon) != 0;
			Initialize(questMaster, isUseSpecialUnit, isUseSpecialweapon);
		}

        public void Initialize(QuestMasterVO questMaster, bool isUseSpecialUnit, bool isUseSpecialweapon)
        {
            if (questMaster.isHaveUnitSpecialQuest)
            {
                var specialUnitMasters = MasterVO.Instance.unit_masters.FindAll(a => a.isHaveDropBonus);
                foreach (var specialUnitMaster in specialUnitMasters)
                {
                    var item = GameObject.Instantiate(_specialInfoListItemBase).GetComponent<SpecialInfoListItem>();
                    // Passing false keeps the clone's local layout instead of preserving its world
                    // position under the new parent.
                    item.transform.SetParent(_specialInfListParent, false);
                    // Every row of a type gets the same flag, so all unit rows show as checked
                    // once any party unit qualifies.
                    item.SetData(specialUnitMaster, isUseSpecialUnit);
                    item.gameObject.SetActive(true);
                }
            }

            if (questMaster.isHaveWeaponSpecialQuest)
            {
                var specialWeaponMasters = MasterVO.Instance.weapon_masters.FindAll(a => a.isHaveDropBonus);
                foreach (var specialWeaponMaster in specialWeaponMasters)
                {
                    var item = GameObject.Instantiate(_specialInfoListItemBase).GetComponent<SpecialInfoListItem>();
                    item.transform.SetParent(_specialInfListParent, false);
                    item.SetData(specialWeaponMaster, isUseSpecialweapon);
                    item.gameObject.SetActive(true);
                }
            }
        }
	}
}
