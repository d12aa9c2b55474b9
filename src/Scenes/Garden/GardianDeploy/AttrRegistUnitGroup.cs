/*
 * Fills a fixed row of list items with the resistance guardian for each attribute and the room
 * bonus for that attribute. Initialize has to run first: it stores the garden data that SetUnit
 * reads and wires every item to the same click callback. Set then maps each array position to one
 * resistance kind and shows either the assigned unit or an empty, deployable slot.
 */
using Jalriren.VO;
using System;
using UnityEngine;

namespace Scenes.Garden.GardianDeploy
{
	public class AttrRegistUnitGroup : MonoBehaviour
	{
		[SerializeField]
		private DeployedUnitListItem[] _deployedUnitListItems;

		private GardenVO _gardenVO;

		public void Initialize(GardenVO gardenVO, Action<UnitVO,StatusVO.ATTR_REGIST_KIND, Shared.UnitList.UnitSortBalloon.TYPE> onClickUnit)
		{
			_gardenVO = gardenVO;

			for (int i = 0; i < _deployedUnitListItems.Length; ++i)
			{
				_deployedUnitListItems[i].InitializeAsAttrRegist(onClickUnit);
			}
		}

		public void Set(GuardianBaseVO guardianBaseVO)
		{
			for (int i = 0; i < _deployedUnitListItems.Length; ++i)
			{
				SetUnit(guardianBaseVO, i);
			}
		}

		/// <summary>
		/// The position fixes the kind: 0 physical, 1 dark, 2 fire, 3 wind, 4 water, 5 light. Any
		/// other index keeps the physical default.
		/// </summary>
		private void SetUnit(GuardianBaseVO guardianBaseVO, int index)
		{
			StatusVO.ATTR_REGIST_KIND attrRegistKind = StatusVO.ATTR_REGIST_KIND.PHYSICAL;

			switch (index)
			{
				case 0:
					attrRegistKind = StatusVO.ATTR_REGIST_KIND.PHYSICAL;
					break;
				case 1:
					attrRegistKind = StatusVO.ATTR_REGIST_KIND.DARK;
					break;
				case 2:
					attrRegistKind = StatusVO.ATTR_REGIST_KIND.FIRE;
					break;
				case 3:
					attrRegistKind = StatusVO.ATTR_REGIST_KIND.WIND;
					break;
				case 4:
					attrRegistKind = StatusVO.ATTR_REGIST_KIND.WATER;
					break;
				case 5:
					attrRegistKind = StatusVO.ATTR_REGIST_KIND.LIGHT;
					break;
			}

			var unitVO = guardianBaseVO.GetAttrRegistUnitVO(attrRegistKind);
			// Raw resistance values are scaled by 0.1, so a stored 125 shows as 12.5. With no
			// assigned unit, the unit part counts as 0.
			float unitAttrRegistValue = unitVO == null ? 0 : (float)unitVO.statusVO.GetAttrRegistStatus(attrRegistKind) * 0.1f;
			var roomStatus = (float)_gardenVO.totalStatus.GetAttrRegistStatus(attrRegistKind) * 0.1f;
			if (unitVO != null)
			{
				_deployedUnitListItems[index].SetUnit(unitVO, unitAttrRegistValue, roomStatus,false);
			}
			else
			{
				_deployedUnitListItems[index].SetAsEmptyUnit(DeployedUnitListItem.EMPTY_UNIT_STATE.ABLE_TO_DEPLOY, roomStatus,false);
			}
			_deployedUnitListItems[index].SetAttrRegistRoleIcon(attrRegistKind);
		}

		public void AlphaFadeOutChip()
		{
			_deployedUnitListItems.ForEach(i =>
			{
				i.AlphaFadeOutChip();
			});
		}
	}
}
