/*
 * Shows the player's weapons that can serve as material for a chosen base weapon and relays
 * multi-selection to a listener. InitListData filters the weapons with IsMaterial against the base
 * and hands them to the MultiSelectWeaponListGroup base. It then reports the base weapon with a
 * null selection. Each tap runs the base handler first and then reports the base's
 * _selectedWeaponVOs. ShowProduceEffects is a coroutine that plays the sound, starts the vanish
 * effect on each selected live cell in turn and finally calls onEnd.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.VO;
using Scenes.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Unit.List.MaterialWeapon
{
    public class MaterialWeaponListGroup : MultiSelectWeaponListGroup<MaterialWeaponListItemData>
    {
        [SerializeField] private MaterialWeaponScrollView _scrollView;
        [SerializeField] private SEData _powerUpSE;

        private Action<WeaponVO, List<WeaponVO>> _onSelectedWeapon;
        private WeaponVO _baseWeaponVO;

        public void Initialize(Action<WeaponVO, List<WeaponVO>> onSelectedWeapon)
        {
            _onSelectedWeapon = onSelectedWeapon;
        }

        public void InitListData(WeaponVO baseWeapon)
        {
            _baseWeaponVO = baseWeapon;
            List<WeaponVO> list = (from a in App.core.playerVO.weapons
                                   where a.IsMaterial(baseWeapon)
                                   select a).ToList();
            InitListData(list);
            if (_onSelectedWeapon != null)
            {
                // Right after a rebuild the listener receives null for the selection, not an empty
                // list.
                _onSelectedWeapon(_baseWeaponVO, null);
            }
        }

        protected override void UpdateScrollView(List<MaterialWeaponListItemData> listItemDatas)
        {
            base.UpdateScrollView(listItemDatas);
            _scrollView.Init(listItemDatas, false);
        }

        public override void OnClickWeaponListItem(WeaponVO weaponVO)
        {
            base.OnClickWeaponListItem(weaponVO);
            if (_onSelectedWeapon != null)
            {
                _onSelectedWeapon(_baseWeaponVO, _selectedWeaponVOs);
            }
        }

        public void UpdateWeaponLevelStatus(bool isLevelMax)
        {
            // Only stores the flag for the base class; nothing is redrawn here.
            this.isWeaponLevelMax = isLevelMax;
        }

        public IEnumerator ShowProduceEffects(Action onEnd)
        {
            MaterialWeaponListItem[] items = base.GetComponent<ScrollRect>().content.GetComponentsInChildren<MaterialWeaponListItem>();
            List<MaterialWeaponListItem> targetItems = (from a in items
                                                        where a.data.selectedIndex > 0
                                                        select a).ToList();
            SoundManager.Instance.PlaySE(_powerUpSE);
            foreach (MaterialWeaponListItem item in targetItems)
            {
                item.ShowProduceEffect();
                // The effects start 0.1 seconds apart. With three selected cells they start at 0,
                // 0.1 and 0.2 seconds, and onEnd runs about 2.7 seconds after the start.
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(2.4f);
            onEnd();
        }
    }
}
