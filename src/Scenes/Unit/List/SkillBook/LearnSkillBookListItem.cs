/*
 * A learnable skill-book cell. It stores the data, lets the base draw it, shows the cursor when
 * selected, dims itself when the book is already learned or the unit's kind cannot use it, and
 * resets its animation to Default.
 */
using Scenes.Shared.SkillBookList;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Unit.List.SkillBook
{
    public class LearnSkillBookListItem : SkillBookListItem<LearnSkillBookListItemData>
    {
        [SerializeField] private GameObject _selectedCursor;
        [SerializeField] private GameObject _disableGO;
        [SerializeField] private Animator _anim;

        public override void UpdateContent(LearnSkillBookListItemData data)
        {
            _data = data;
            base.UpdateContent(data);
            _selectedCursor.SetActive(data.selected);
            _disableGO.SetActive(data.already_learned || !data.enable_unit_kind);
            _anim.Play("Default");
        }

        public void ShowEffect()
        {
            // LearnSkillBookGroup plays this on the selected cell after a learn succeeds.
            _anim.Play("enhance_vanish");
        }

        public void OnClick()
        {
            if (_data.onClick != null)
            {
                // Passes this cell's own ItemVO, which the group stores as the new selection.
                _data.onClick(_data.itemVO);
            }
        }
    }
}
