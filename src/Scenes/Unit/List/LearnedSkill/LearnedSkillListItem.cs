/*
 * Draws one learned-skill cell. After the base fills the shared content, it shows the selection,
 * equipped and lock badges from the data and passes taps to the data's onClick.
 */
using Scenes.Shared.SkillList;
using UnityEngine;

namespace Scenes.Unit.List.LearnedSkill
{
    public class LearnedSkillListItem : SkillListItem<LearnedSkillListItemData>
    {
        [SerializeField] private GameObject _skillInfoGO;
        [SerializeField] private GameObject _selectIcon;
        [SerializeField] private GameObject _equippingIcon;
        [SerializeField] private GameObject _lockIcon;

        public override void UpdateContent(LearnedSkillListItemData data)
        {
            base.UpdateContent(data);
            if (data.activeAbilityVO != null)
            {
                _selectIcon.SetActive(data.selected);
                // Any slot position above zero counts as equipped.
                _equippingIcon.SetActive(data.activeAbilityVO.position > 0);
                _lockIcon.SetActive(data.isLocked);

                _skillInfoGO.SetActive(true);
            }
            else
            {
                // Empty cells hide the info block and the lock icon but leave the selection and
                // equipped icons as they were.
                _lockIcon.SetActive(false);
                _skillInfoGO.SetActive(false);
            }
        }

        public void OnClick()
        {
            if (_data.onClick != null)
            {
                _data.onClick(_data.activeAbilityVO);
            }
        }
    }
}
