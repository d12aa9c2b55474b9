/*
 * Shows one unit cell in the guardian deployment list. The base item fills the shared content,
 * then a role label is chosen by comparing the unit's id with the role slots of the guardian base,
 * and the selection marker follows the data's selected flag. The offence, defence and HP slots are
 * checked first, and the resistance slots only when none of those match, so a unit sitting in both
 * groups shows the first match found. Clicks pass the unit to the callback stored in the item
 * data.
 */
using Jalriren.VO;
using Scenes.Shared.UnitList;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Extensions;

namespace Scenes.Garden.GardianDeploy.UnitList
{
    public class GuardianUnitListItem : UnitListItem<GuardianUnitListItemData>
    {
        [SerializeField]
        private GameObject _selectIcon;
        [SerializeField]
        private Text _deployText;

        /// <summary>
        /// SetDeployIcon reads _data, not the data parameter, so it runs only after the base
        /// update.
        /// </summary>
        public override void UpdateContent(GuardianUnitListItemData data)
        {
            base.UpdateContent(data);
            SetDeployIcon();
            _selectIcon.SetActive(data.selected);
        }

        private void SetDeployIcon()
        {
            // Stays empty when no slot matches, and an empty label is what hides the label's
            // parent at the end.
            var attackIconText = string.Empty;
            var guardianBaseVO = _data.guardianBaseVO;

            // The first matching branch wins, so the order of these checks decides which label a
            // unit shows; every label has its last character removed by RemoveEndString(1) before
            // display.
            if (guardianBaseVO.offense_unit_id == _data.unitVO.id)
            {
                attackIconText = StatusVO.GetStatusGuardianRoleLabel(StatusVO.KIND.PHYSICAL_OFFENCE).RemoveEndString(1);
            }
            else if (guardianBaseVO.defense_unit_id == _data.unitVO.id)
            {
                attackIconText = StatusVO.GetStatusGuardianRoleLabel(StatusVO.KIND.PHYSICAL_DEFENCE).RemoveEndString(1);
            }
            else if (guardianBaseVO.magic_offense_unit_id == _data.unitVO.id)
            {
                attackIconText = StatusVO.GetStatusGuardianRoleLabel(StatusVO.KIND.MAGICAL_OFFENCE).RemoveEndString(1);
            }
            else if (guardianBaseVO.magic_defense_unit_id == _data.unitVO.id)
            {
                attackIconText = StatusVO.GetStatusGuardianRoleLabel(StatusVO.KIND.MAGICAL_DEFENCE).RemoveEndString(1);
            }
            else if (guardianBaseVO.hp_unit_ids.Contains(_data.unitVO.id))
            {
                attackIconText = StatusVO.GetStatusGuardianRoleLabel(StatusVO.KIND.HP).RemoveEndString(1);
            }

            // Returning here means a status role always takes precedence over a resistance role.
            if (!string.IsNullOrEmpty(attackIconText))
            {
                _deployText.text = attackIconText;
                _deployText.transform.parent.gameObject.SetActive(true);
                return;
            }

            if (guardianBaseVO.attr1_resistance_unit_id == _data.unitVO.id)
            {
                attackIconText = StatusVO.GetAttrRegistGuardianRoleLabel(StatusVO.ATTR_REGIST_KIND.PHYSICAL).RemoveEndString(1);
            }
            else if (guardianBaseVO.attr10_resistance_unit_id == _data.unitVO.id)
            {
                attackIconText = StatusVO.GetAttrRegistGuardianRoleLabel(StatusVO.ATTR_REGIST_KIND.FIRE).RemoveEndString(1);
            }
            else if (guardianBaseVO.attr11_resistance_unit_id == _data.unitVO.id)
            {
                attackIconText = StatusVO.GetAttrRegistGuardianRoleLabel(StatusVO.ATTR_REGIST_KIND.WATER).RemoveEndString(1);
            }
            else if (guardianBaseVO.attr12_resistance_unit_id == _data.unitVO.id)
            {
                attackIconText = StatusVO.GetAttrRegistGuardianRoleLabel(StatusVO.ATTR_REGIST_KIND.WIND).RemoveEndString(1);
            }
            else if (guardianBaseVO.attr20_resistance_unit_id == _data.unitVO.id)
            {
                attackIconText = StatusVO.GetAttrRegistGuardianRoleLabel(StatusVO.ATTR_REGIST_KIND.LIGHT).RemoveEndString(1);
            }
            else if (guardianBaseVO.attr21_resistance_unit_id == _data.unitVO.id)
            {
                attackIconText = StatusVO.GetAttrRegistGuardianRoleLabel(StatusVO.ATTR_REGIST_KIND.DARK).RemoveEndString(1);
            }

            // The label's parent object, not the Text itself, is shown or hidden, so anything
            // around the text appears and disappears with it.
            if (!string.IsNullOrEmpty(attackIconText))
            {
                _deployText.text = attackIconText;
                _deployText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                _deployText.transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Does nothing when no click callback was set.
        /// </summary>
        public void OnClick()
        {
            if (_data.onClick != null)
            {
                _data.onClick(_data.unitVO);
            }
        }
    }
}
