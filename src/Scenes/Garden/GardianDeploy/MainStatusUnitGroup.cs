/*
 * Fills the main status page: slot 0 to 3 hold physical offence, physical defence, magical offence
 * and magical defence. Each slot shows its unit's stat for that kind together with the room bonus.
 * Clicks go straight to the callback given to Initialize.
 */
using UnityEngine;
using Jalriren.VO;
using System;
using Scenes.Shared.UnitList;

namespace Scenes.Garden.GardianDeploy
{
    public class MainStatusUnitGroup : MonoBehaviour
    {
        [SerializeField] private DeployedUnitListItem[] _deployedUnitListItems;
        GardenVO _gardenVO;
        public void Initialize(GardenVO gardenVO, Action<UnitVO, StatusVO.KIND, UnitSortBalloon.TYPE> onClickUnit)
        {
            _gardenVO = gardenVO;
            for (int i = 0; i < _deployedUnitListItems.Length; i++)
            {
                _deployedUnitListItems[i].InitializeAsStatus(onClickUnit);
            }
        }
        public void Set(GuardianBaseVO guardianBaseVO)
        {
            for (int i = 0; i < _deployedUnitListItems.Length; i++)
            {
                SetUnit(guardianBaseVO, i);
            }
        }
        private void SetUnit(GuardianBaseVO guardianBaseVO, int index)
        {
            var kind = StatusVO.KIND.PHYSICAL_OFFENCE;
            // An index above 3 keeps the PHYSICAL_OFFENCE default.
            switch (index)
            {
                case 0:
                    kind = StatusVO.KIND.PHYSICAL_OFFENCE;
                    break;
                case 1:
                    kind = StatusVO.KIND.PHYSICAL_DEFENCE;
                    break;
                case 2:
                    kind = StatusVO.KIND.MAGICAL_OFFENCE;
                    break;
                case 3:
                    kind = StatusVO.KIND.MAGICAL_DEFENCE;
                    break;
            }
            var vo = guardianBaseVO.GetStatusUnitVO(kind);
            // An empty slot counts as 0, but the room bonus is still passed to the empty display.
            var val = vo == null ? 0 : vo.statusVO.GetStatus(kind);
            var roomStatus = _gardenVO.totalStatus.GetStatus(kind);
            if (vo != null)
            {
                _deployedUnitListItems[index].SetUnit(vo, val, roomStatus);
            }
            else
            {
                _deployedUnitListItems[index].SetAsEmptyUnit(DeployedUnitListItem.EMPTY_UNIT_STATE.ABLE_TO_DEPLOY, roomStatus);
            }
            _deployedUnitListItems[index].SetStatusRoleIcon(kind);
        }
        public void AlphaFadeOutChip()
        {
            _deployedUnitListItems.ForEach((a) =>
            {
                a.AlphaFadeOutChip();
            });
        }
    }
}
