/*
 * Fills the skill description panel for one player unit and ability: the SkillInfo block is
 * refreshed and set from the ability and the unit's MP and special up ratios, then the ability's
 * description text is shown.
 */
using Jalriren.Battle.Unit;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;
using UnitVO = Jalriren.VO.UnitVO;

namespace Jalriren.Battle.UI
{
    public class SkillDescription : MonoBehaviour
    {
        [SerializeField] private SkillInfo _skillInfo;
        [SerializeField] private Text _description;

        public void Show(PlayerBattleUnitInfo unitInfo, ActiveAbilityMasterVO abilityMasterVO)
        {
            _skillInfo.gameObject.Refresh();
            _skillInfo.Set(abilityMasterVO,
                unitInfo.mpUpRatio,
                unitInfo.specialUpRatio,
                false,
                false,
                unitInfo.unit_vo);

            _description.text = abilityMasterVO.description;
        }
    }
}
