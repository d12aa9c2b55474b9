/*
 * A material weapon cell that resets its animator to Default on every content update and plays
 * enhance_vanish when the group asks for it.
 */
using Scenes.Shared;
using UnityEngine;

namespace Scenes.Unit.List.MaterialWeapon
{
    public class MaterialWeaponListItem : MultiSelectWeaponListItem<MaterialWeaponListItemData>
    {
        [SerializeField] private Animator _anim;

        public override void UpdateContent(MaterialWeaponListItemData data)
        {
            base.UpdateContent(data);
            _anim.Play("Default");
        }

        public void ShowProduceEffect()
        {
            _anim.Play("enhance_vanish");
        }
    }
}
