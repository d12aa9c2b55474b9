/*
 * Fills the HP guardian page, where each inspector slot's position is its HP slot index. Set fills
 * every slot from GetHpUnitVO, adds up unit HP and shows the total plus the room HP bonus. Empty
 * slots beyond EnableHpUnitsNum are locked; the others can take a unit and carry a mention marker
 * until their index is in ShownData.hp_guardian_indexes. Filled and open indexes are recorded on
 * each Set, so the marker appears only on the first view, and GardianDeployControl.Hide saves the
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Core;
using Scenes.Shared;
using Scenes.Shared.Icon;
using Scenes.Shared.UnitList;
using System;

namespace Scenes.Garden.GardianDeploy
{
    public class HpUnitGroup : MonoBehaviour
    {
        [SerializeField] private DeployedUnitListItem[] _deployedUnitListItems;
        [SerializeField] private ImageNum _totalUnitStatus;
        [SerializeField] private Text _totalRoomStatus;
        [SerializeField] private GuardianIcon _guardianIcon;
        private GardenVO _gardenVO;
        public void Initialize(GardenVO gardenVO, Action<UnitVO, StatusVO.KIND, int> onClickUnit)
        {
            _gardenVO = gardenVO;
            for (int i = 0; i < _deployedUnitListItems.Length; i++)
            {
                // Copies the loop variable so each closure reports its own slot; the item's sort
                // argument is dropped.
                var index = i;
                _deployedUnitListItems[i].InitializeAsStatus((unit, statusKind, sort) =>
                {
                    onClickUnit(unit, statusKind, index);
                });
            }
        }
        public void Set(GuardianBaseVO guardianBaseVO)
        {
            int total = 0;
            for (int i = 0; i < _deployedUnitListItems.Length; i++)
            {
                total += SetUnit(guardianBaseVO, i);
            }
            //ルーム補正
            var kind = StatusVO.KIND.HP;
            var roomStatus = _gardenVO.totalStatus.GetStatus(kind);
            // Units of 500 and 400 with a room bonus of 100 display 1000 and "(ルーム補正+100)".
            _totalUnitStatus.CreateNum(total + roomStatus);
            _totalRoomStatus.text = "(ルーム補正+" + roomStatus + ")";
            _guardianIcon.SetStatusGuardianRole(kind);
        }
        private int SetUnit(GuardianBaseVO guardianBaseVO, int index)
        {
            var kind = StatusVO.KIND.HP;
            var vo = guardianBaseVO.GetHpUnitVO(index);
            var val = 0;
            if (vo != null)
            {
                _deployedUnitListItems[index].SetUnit(vo);
                _deployedUnitListItems[index].SetMention(false);
                val = vo.statusVO.GetStatus(kind);
                AddMendionIndex(index);
            }
            else
            {
                var enableNum = GuardianBaseVO.EnableHpUnitsNum();
                // With EnableHpUnitsNum of 3, empty indexes 0 to 2 can take a unit and index 3 and
                // beyond are locked.
                if (index + 1 > enableNum)
                {
                    _deployedUnitListItems[index].SetAsEmptyUnit(DeployedUnitListItem.EMPTY_UNIT_STATE.LOCKED);
                    _deployedUnitListItems[index].SetMention(false);
                }
                else
                {
                    _deployedUnitListItems[index].SetAsEmptyUnit(DeployedUnitListItem.EMPTY_UNIT_STATE.ABLE_TO_DEPLOY);
                    //表示時はオブジェクトが重なっているので、表示時は表示しない、直前に作成するため、非表示時に削除を行わない
                    _deployedUnitListItems[index].SetMention(!ShownData.Instance.hp_guardian_indexes.Contains(index));
                    // The marker was decided above before this add, so the first Set shows it and
                    // later Sets do not.
                    AddMendionIndex(index);
                }
            }
            _deployedUnitListItems[index].SetStatusRoleIcon(kind);
            return val;
        }
        /// <summary>
        /// Records each index at most once.
        /// </summary>
        private void AddMendionIndex(int index)
        {
            if (!ShownData.Instance.hp_guardian_indexes.Contains(index))
            {
                ShownData.Instance.hp_guardian_indexes.Add(index);
            }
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
