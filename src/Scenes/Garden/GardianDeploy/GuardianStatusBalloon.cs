/*
 * Toggle balloon that shows the guardian's combined stats, each the garden room bonus from
 * totalStatus plus the deployed unit's value. Switch flips the open flag and plays the open or
 * close animation, recomputing text only when opening. InitVO replaces both VOs and refreshes
 * right away only while open. UpdateUI reads both VOs, so InitVO must run before the first Switch
 * opens the balloon.
 */
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Garden.GardianDeploy
{
    public class GuardianStatusBalloon : MonoBehaviour
    {
        /// <summary>
        /// Mirrors which animation was played last; it starts closed, so the first Switch opens the
        /// balloon.
        /// </summary>
        bool _open = false;
        [SerializeField] private Animator _animator;
        GardenVO _gardenVO;
        GuardianBaseVO _guardianBaseVO;
        [SerializeField] private Text _hp;
        [SerializeField] private Text _atk;
        [SerializeField] private Text _def;
        [SerializeField] private Text _mAtk;
        [SerializeField] private Text _mDef;
        [SerializeField] private Text _registPhysic;
        [SerializeField] private Text _registFire;
        [SerializeField] private Text _registWater;
        [SerializeField] private Text _registWind;
        [SerializeField] private Text _registLight;
        [SerializeField] private Text _registDark;

        public void InitVO(GardenVO gardenVO, GuardianBaseVO guardianBaseVO)
        {
            _gardenVO = gardenVO;
            _guardianBaseVO = guardianBaseVO;
            if (_open)
            {
                UpdateUI();
            }
        }
        public void Switch()
        {
            _open = !_open;
            if (_open)
            {
                UpdateUI();
                _animator.Play("G_Status_Open");
            }
            else
            {
                _animator.Play("G_Status_Close");
            }
        }
        void UpdateUI()
        {
            // HP sums the room bonus with every HP unit id that UnitVO.FindBy resolves, and ids
            // that resolve to null are skipped; room 1000 with units of 300 and 200 shows 1500.
            int num = _gardenVO.totalStatus.hp;
            _guardianBaseVO.hp_unit_ids.ForEach((a) =>
            {
                var vo = UnitVO.FindBy(a);
                if (vo != null) num += vo.statusVO.hp;
            });
            _hp.text = num.ToString();

            // Each main stat shows "0" when its slot is empty, without the room bonus; otherwise
            // it shows the unit's stat plus the room stat for that kind.
            var vo_phy_off = _guardianBaseVO.GetStatusUnitVO(StatusVO.KIND.PHYSICAL_OFFENCE);
            _atk.text = vo_phy_off == null ? "0" : (vo_phy_off.statusVO.physical_offence + _gardenVO.totalStatus.GetStatus(StatusVO.KIND.PHYSICAL_OFFENCE)).ToString();
            var vo_phy_def = _guardianBaseVO.GetStatusUnitVO(StatusVO.KIND.PHYSICAL_DEFENCE);
            _def.text = vo_phy_def == null ? "0" : (vo_phy_def.statusVO.physical_defence + _gardenVO.totalStatus.GetStatus(StatusVO.KIND.PHYSICAL_DEFENCE)).ToString();
            var vo_mal_off = _guardianBaseVO.GetStatusUnitVO(StatusVO.KIND.MAGICAL_OFFENCE);
            _mAtk.text = vo_mal_off == null ? "0" : (vo_mal_off.statusVO.magical_offence + _gardenVO.totalStatus.GetStatus(StatusVO.KIND.MAGICAL_OFFENCE)).ToString();
            var vo_mal_def = _guardianBaseVO.GetStatusUnitVO(StatusVO.KIND.MAGICAL_DEFENCE);
            _mDef.text = vo_mal_def == null ? "0" : (vo_mal_def.statusVO.magical_defence + _gardenVO.totalStatus.GetStatus(StatusVO.KIND.MAGICAL_DEFENCE)).ToString();

            // Each resistance is (unit + room) * 0.1, truncated by the int cast, with "%"
            // appended; 250 + 25 = 275 gives 27.5 and shows "27%", and an empty slot shows "0%".
            var vo_val1 = _guardianBaseVO.GetAttrRegistUnitVO(StatusVO.ATTR_REGIST_KIND.PHYSICAL);
            _registPhysic.text = ((int)((vo_val1 == null ? 0 : (vo_val1.statusVO.resistance_attr1 + _gardenVO.totalStatus.GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.PHYSICAL))) * .1f)) + "%";
            var vo_val10 = _guardianBaseVO.GetAttrRegistUnitVO(StatusVO.ATTR_REGIST_KIND.FIRE);
            _registFire.text = ((int)((vo_val10 == null ? 0 : (vo_val10.statusVO.resistance_attr10 + _gardenVO.totalStatus.GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.FIRE))) * .1f)) + "%";
            var vo_val11 = _guardianBaseVO.GetAttrRegistUnitVO(StatusVO.ATTR_REGIST_KIND.WATER);
            _registWater.text = ((int)((vo_val11 == null ? 0 : (vo_val11.statusVO.resistance_attr11 + _gardenVO.totalStatus.GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.WATER))) * .1f)) + "%";
            var vo_val12 = _guardianBaseVO.GetAttrRegistUnitVO(StatusVO.ATTR_REGIST_KIND.WIND);
            _registWind.text = ((int)((vo_val12 == null ? 0 : (vo_val12.statusVO.resistance_attr12 + _gardenVO.totalStatus.GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.WIND))) * .1f)) + "%";
            var vo_val20 = _guardianBaseVO.GetAttrRegistUnitVO(StatusVO.ATTR_REGIST_KIND.LIGHT);
            _registLight.text = ((int)((vo_val20 == null ? 0 : (vo_val20.statusVO.resistance_attr20 + _gardenVO.totalStatus.GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.LIGHT))) * .1f)) + "%";
            var vo_val21 = _guardianBaseVO.GetAttrRegistUnitVO(StatusVO.ATTR_REGIST_KIND.DARK);
            _registDark.text = ((int)((vo_val21 == null ? 0 : (vo_val21.statusVO.resistance_attr21 + _gardenVO.totalStatus.GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.DARK))) * .1f)) + "%";
        }
    }
}
