/*
 * Draws one drop bonus row, either for a unit or for a weapon. Both SetData overloads first call
 * SetDataBase, which hides the icons of both kinds and sets the shared text and check state; each
 * overload then turns on only its own icon, badge and arrow. Because of this reset, a row can be
 * reused for the other kind without leftover icons.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Core;
using Jalriren.VO;
using Scenes.Shared.Icon;

namespace Scenes.Shared.UnitList
{
    public class SpecialInfoListItem : MonoBehaviour
    {
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private SimpleUnitIcon _unitIcon;
        [SerializeField]
        private ItemIconBase _itemIcon;
        [SerializeField]
        private Text _specialInfoText;

        [SerializeField]
        private GameObject _unitSpecialIconGO;
        [SerializeField]
        private GameObject _unitSpecialArrowIconGO;
        [SerializeField]
        private GameObject _weaponSpecialIconGO;
        [SerializeField]
        private GameObject _weaponSpecialArrowIconGO;

        [SerializeField]
        private GameObject _checkIconGO;
        [SerializeField]
        private GameObject _blackOutGO;

        public void SetData(WeaponMasterVO weaponMaster, bool isCheck)
        {
            SetDataBase(isCheck);
            _itemIcon.gameObject.SetActive(true);
            _weaponSpecialIconGO.SetActive(true);
            _weaponSpecialArrowIconGO.SetActive(true);

            _titleText.text = weaponMaster.nameWithDropBonus + "を装備して出撃";
            // The item icon is initialized from the item code linked to the weapon master, not
            // from a weapon code.
            _itemIcon.InitializeBase(weaponMaster.itemMaster.code);
        }

        public void SetData(UnitMasterVO unitMaster, bool isCheck)
        {
            SetDataBase(isCheck);
            _unitIcon.gameObject.SetActive(true);
            _unitSpecialIconGO.SetActive(true);
            _unitSpecialArrowIconGO.SetActive(true);

            _titleText.text = unitMaster.name + "を編成して出撃";
            _unitIcon.Set(unitMaster.code);
        }

        private void SetDataBase(bool isCheck)
        {
            _unitIcon.gameObject.SetActive(false);
            _itemIcon.gameObject.SetActive(false);
            _unitSpecialIconGO.SetActive(false);
            _weaponSpecialIconGO.SetActive(false);
            _unitSpecialArrowIconGO.SetActive(false);
            _weaponSpecialArrowIconGO.SetActive(false);

            _specialInfoText.text = "ドロップアイテムにボーナス";
            // The check mark and the black-out overlay are always opposite: a row is either marked
            // as met or dimmed.
            _checkIconGO.SetActive(isCheck);
            _blackOutGO.SetActive(!isCheck);
        }
    }
}
