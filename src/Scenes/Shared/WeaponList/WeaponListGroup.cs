/*
 * Base for weapon list views that keeps the full weapon list, asks a WeaponSortBalloon for the
 * sorted order and hands subclasses one item per weapon through UpdateScrollView. Initialize
 * registers UpdateDatas as the sort-change callback and stores the list but does not sort it.
 * UpdateDatas must therefore run before SortedWeaponList returns a list or
 * CreateWeaponListItemData can iterate. Each item carries the current weapon sort type so its cell
 * can show the matching stat.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core;
using Jalriren.VO;

namespace Scenes.Shared.WeaponList
{
    public abstract class WeaponListGroup<T> : MonoBehaviour where T : WeaponListItemData, new()
    {
        private List<WeaponVO> _weaponVOs;

        protected List<WeaponVO> _showWeaponVOs;

        [SerializeField]
        private WeaponSortBalloon _weaponSortBalloon;

        public void Initialize(List<WeaponVO> weaponVOs)
        {
            _weaponSortBalloon.Initialize(delegate
            {
                UpdateDatas();
            }, null);
            _weaponVOs = weaponVOs;
        }

        public virtual List<T> CreateWeaponListItemData()
        {
            List<T> list = new List<T>();
            foreach (WeaponVO showWeaponVO in _showWeaponVOs)
            {
                T item = new T
                {
                    weaponVO = showWeaponVO,
                    sortType = SavableSingleton<SortStatus>.Instance.weapon_sort_type
                };
                list.Add(item);
            }
            return list;
        }

        public virtual void UpdateDatas()
        {
            _showWeaponVOs = _weaponSortBalloon.GetSortedList(_weaponVOs);
            List<T> listItemDatas = CreateWeaponListItemData();
            UpdateScrollView(listItemDatas);
        }

        public List<WeaponVO> SortedWeaponList()
        {
            return _showWeaponVOs;
        }

        protected abstract void UpdateScrollView(List<T> listItemDatas);
    }
}
