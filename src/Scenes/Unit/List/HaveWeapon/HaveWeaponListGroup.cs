/*
 * Builds the owned-weapon list for one unit. InitListData stores the selection, the unit and the
 * unequip option. Rows are produced by CreateWeaponListItemData, which sorts them, can add an
 * unequip row, picks a default selection and reports it. Clicking a weapon changes the selection,
 * rebuilds the rows and reports the new choice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalriren.VO;
using Scenes.Shared.WeaponList;
using UniLinq;

namespace Scenes.Unit.List.HaveWeapon {
    public class HaveWeaponListGroup : WeaponListGroup<HaveWeaponListItemData> {
        [SerializeField] private HaveWeaponScrollView _scrollView;
        [SerializeField] private GameObject _unEquipButtonGO;
        [SerializeField] private GameObject _notHaveGO;

        private Action<WeaponVO> _onSelectedWeapon;
        private WeaponVO _selectedWeaponVO;
        private UnitVO _unitVO;

        public void Initialize(Action<WeaponVO> onSelectedWeapon) {
            _onSelectedWeapon = onSelectedWeapon;
        }

        /// <summary>
        /// Set before Initialize and UpdateDatas, because CreateWeaponListItemData reads _unitVO
        /// and the button's activeSelf.
        /// </summary>
        public void InitListData(WeaponVO selectedWeaponVO, List<WeaponVO> listWeaponVOs, UnitVO unitVO, bool enableUnEquipButton) {
            _selectedWeaponVO = selectedWeaponVO;
            _unitVO           = unitVO;
            _unEquipButtonGO.SetActive(enableUnEquipButton);
            _notHaveGO.SetActive(listWeaponVOs.Count == 0);
            Initialize(listWeaponVOs);
            UpdateDatas();
        }

        protected override void UpdateScrollView(List<HaveWeaponListItemData> listItemDatas) {
            _scrollView.Init(listItemDatas, false);
        }

        public override List<HaveWeaponListItemData> CreateWeaponListItemData() {
            var listItemDatas = base.CreateWeaponListItemData();
            // Descending order on the bool puts weapons the unit can equip first.
            listItemDatas     = listItemDatas.OrderByDescending(a => _unitVO.AbleToEquipWeapon(a.weaponVO)).ToList();
            if (_unEquipButtonGO.activeSelf) {
                // This leading row has no weaponVO and stands for unequipping; its selected flag
                // is never set here.
                listItemDatas.Insert(0, new HaveWeaponListItemData());
            }
            // With no selection the first row is chosen. When the unequip row is shown that row is
            // first, so null may be reported.
            if (_selectedWeaponVO == null && listItemDatas.Count > 0) {
                _selectedWeaponVO = listItemDatas[0].weaponVO;
            }

            if (_onSelectedWeapon != null) {
                _onSelectedWeapon(_selectedWeaponVO);
            }
            foreach (var item in listItemDatas) {
                item.onClick         = OnClickWeaponListItem;
                item.selectedUnitVO = _unitVO;
                if (item.weaponVO != null) {
                    // Selection is matched by reference to the stored WeaponVO.
                    item.selected = (_selectedWeaponVO != null && _selectedWeaponVO == item.weaponVO);
                }
            }
            return listItemDatas;
        }

        public void OnClickWeaponListItem(WeaponVO weaponVO) {
            // A null weapon leaves the selection unchanged.
            if (weaponVO != null) {
                _selectedWeaponVO = weaponVO;
                UpdateDatas();
                if (_onSelectedWeapon != null) {
                    _onSelectedWeapon(weaponVO);
                }
            }
        }
    }
}
