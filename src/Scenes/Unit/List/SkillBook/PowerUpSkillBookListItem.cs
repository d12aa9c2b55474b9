/*
 * A power-up skill-book cell that shows a cursor and a numbered badge when picked. Index 0 hides
 * both, and any index N above zero shows N. Taps pass the cell's ItemVO to the group's onClick,
 * and ShowEffect plays the vanish animation after a power-up.
 */
using Scenes.Shared.SkillBookList;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Unit.List.SkillBook
{
    public class PowerUpSkillBookListItem : SkillBookListItem<PowerUpSkillBookListItemData>
    {
        [SerializeField] private GameObject _selectedCursor;
        [SerializeField] private Text _indexBadgeText;
        [SerializeField] private Animator _anim;

        public override void UpdateContent(PowerUpSkillBookListItemData data)
        {
            this._data = data;
            base.UpdateContent(data);
            if (data.index > 0)
            {
                _selectedCursor.SetActive(true);
                _indexBadgeText.text = data.index.ToString();
                // The badge text sits inside a parent object that is shown or hidden as a whole.
                _indexBadgeText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                _selectedCursor.SetActive(false);
                _indexBadgeText.transform.parent.gameObject.SetActive(false);
            }

            // Resetting to Default clears any vanish animation left from an earlier power-up.
            _anim.Play("Default");
        }

        public void ShowEffect()
        {
            _anim.Play("enhance_vanish");
        }

        public void OnClick()
        {
            if (_data.onClick != null)
            {
                _data.onClick(_data.itemVO);
            }
        }
    }
}
