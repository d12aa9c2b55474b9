/*
 * Extends the basic skill row with a description, a recast time, and a target range label. It also
 * adds a row of unit-kind icons cloned from a template. `Set` first runs the base `SkillInfo.Set`,
 * then fills each optional field only when it is assigned. `CreateKindIcons` rebuilds the icon row
 * from the skill's `equipment_type` list on every call.
 */
using Jalriren.StaticValue;
using Jalriren.VO;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared
{
    public class DetailSkillInfo : SkillInfo
    {
        [SerializeField] ImageNum _ct;
        [SerializeField] Text _description;
        [SerializeField] Text _rangeText;
        [SerializeField] GameObject _unitKindIconPrefab;
        [SerializeField] GameObject _nonUnitKindGO;

        public override void Set(ActiveAbilityMasterVO master, float mpRatio = 1.0f, float spRatio = 1.0f, bool ignoreIcon = false, bool mintrySkillName = false, UnitVO unit = null)
        {
            base.Set(master, mpRatio, spRatio, ignoreIcon, mintrySkillName, unit);

            if (_description != null)
            {
                _description.text = master.description;
            }

            // With no unit the bonus is 1.0. A unit's recast ratio scales the time, which is then
            // truncated to seconds: 30 × 0.8 gives 24.
            var bonus = unit != null
                ? unit.GetRecBonusRatio(master.group_code)
                : 1.0f;
            if (_ct != null)
            {
                _ct.CreateNumWithSecond(
                    (int)(master.recast_sec * bonus),
                    ImageNum.ALIGNMENT.LEFT,
                    0);
            }

            if (_rangeText != null)
            {
                // Only the first effect's `target_kind` decides the range label, so
                // `master.effects` must contain at least one entry.
                _rangeText.text = ActiveAbilityEffectMasterVO.TargetKindNames[(ActiveAbilityEffectMasterVO.TargetKinds)master.effects[0].target_kind];
            }

            CreateKindIcons(master);
        }

        void CreateKindIcons(ActiveAbilityMasterVO master)
        {
            if (_unitKindIconPrefab == null)
            {
                return;
            }

            // The template and the "none" object are kept by name. Clones are removed, because
            // `Instantiate` gives them names ending in "(Clone)".
            foreach (Transform child in _unitKindIconPrefab.transform.parent)
            {
                if (child.name == _unitKindIconPrefab.name ||
                    child.name == _nonUnitKindGO.name)
                {
                    continue;
                }
                Destroy(child.gameObject);
            }

            // A list holding only the code "99" or only "98" hides the whole icon area, two levels
            // above the template.
            if (master.equipment_type.Count == 1 &&
                (master.equipment_type[0] == "99" || master.equipment_type[0] == "98"))
            {
                _unitKindIconPrefab.transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                _unitKindIconPrefab.transform.parent.parent.gameObject.SetActive(true);
            }

            if (master.equipment_type.Count > 0)
            {
                master.equipment_type.ForEach(a =>
                {
                    // Each code gets its own clone under the template's parent; the template
                    // itself stays inactive.
                    var icon = Instantiate(_unitKindIconPrefab, _unitKindIconPrefab.transform.parent).GetComponent<UnitKindIcon>();
                    icon.Set(a);
                    icon.gameObject.SetActive(true);
                });
                _nonUnitKindGO.SetActive(false);
            }
            else
            {
                // An empty list shows the "none" object instead of icons.
                _nonUnitKindGO.SetActive(true);
            }
        }
    }
}
