/*
 * Renders one cell of the owned-weapon grid from a HaveWeaponListItemData and passes taps back
 * through the data's onClick. UpdateContent lets the base class fill the shared weapon fields
 * first. It then sets the selection, drop-bonus, favorite and equip badges, judging the equip
 * badges against the currently selected unit.
 */
using Scenes.Shared.WeaponList;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Unit.List.HaveWeapon
{
    public class HaveWeaponListItem : WeaponListItem<HaveWeaponListItemData>
    {
        [SerializeField] private GameObject _unitIconGO;
        [SerializeField] private GameObject _equippingGO;
        [SerializeField] private RawImage _iconImage;
        [SerializeField] private GameObject _bookmarkGO;
        [SerializeField] private GameObject _selectCursor;
        [SerializeField] private GameObject _specialWeaponIcon;

        public override void UpdateContent(HaveWeaponListItemData data)
        {
            base.UpdateContent(data);
            if (data.weaponVO != null)
            {
                _selectCursor.SetActive(data.selected);
                _specialWeaponIcon.SetActive(data.weaponVO.isHaveDropBonus);

                // The other-unit icon shows only when some unit holds the weapon (unit_id above
                // zero) and that unit is not the selected one. When the selected unit holds it,
                // the equipping badge shows instead.
                _unitIconGO.SetActive(data.weaponVO.unit_id > 0 && data.selectedUnitVO.id != data.weaponVO.unit_id);
                _equippingGO.SetActive(data.selectedUnitVO.id == data.weaponVO.unit_id);
                _bookmarkGO.SetActive(data.weaponVO.favorited);

                // Weapons the selected unit cannot equip get a grey tint instead of white.
                _iconImage.color = data.selectedUnitVO.AbleToEquipWeapon(data.weaponVO) ? Color.white : new Color(0.5137255f, 0.5137255f, 0.5137255f, 1);

                _weaponInfo.gameObject.SetActive(true);
            }
            else
            {
                // An empty cell (null weaponVO) hides only the info block and leaves the other
                // badges untouched.
                _weaponInfo.gameObject.SetActive(false);
            }
        }

        public void OnClick()
        {
            if (_data.onClick != null)
            {
                _data.onClick(_data.weaponVO);
            }
        }
    }
}
