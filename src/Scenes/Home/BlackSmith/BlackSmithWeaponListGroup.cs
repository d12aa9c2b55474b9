/*
 * Owned-weapon list for browse mode. It tracks one selected weapon and builds rows with
 * produce-only weapons after the others, plus an empty row at the top. It reports taps to the
 * dialog, and its sell icon callback switches the dialog to selling.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Jalriren.VO;
using Scenes.Shared;
using Scenes.Shared.WeaponList;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithWeaponListGroup : WeaponListGroup<BlackSmithWeaponListItemData>
	{
		[SerializeField]
		private BlackSmithWeaponScrollView _scrollView;

		//装備を持っていないときに表示する
		[SerializeField]
		private GameObject _notHaveGO;

		private System.Action _onSellWeapon;
		private System.Action<WeaponVO> _onSelectedWeapon;
		/// <summary>
		/// Survives rebuilds; the dialog replaces it after an enhancement and clears it when that
		/// weapon is sold.
		/// </summary>
		private WeaponVO _selectedWeaponVO;

		public WeaponVO selectedWeaponVO
		{
			get { return _selectedWeaponVO; }
		}

		public void RemoveSelectedWeapon()
		{
			_selectedWeaponVO = null;
		}

		public void Initialize(System.Action<WeaponVO> onSelectedWeapon, System.Action onSellWeapon)
		{
			_onSelectedWeapon = onSelectedWeapon;
			_onSellWeapon = onSellWeapon;
		}

		public void InitListData(List<WeaponVO> listWeaponVOs)
		{
			// The "no weapons" placeholder shows only for an empty list.
			_notHaveGO.SetActive(listWeaponVOs.Count == 0);
			Initialize(listWeaponVOs);

			UpdateDatas();
		}

		protected override void UpdateScrollView(List<BlackSmithWeaponListItemData> listItemDatas)
		{
			_scrollView.Init(listItemDatas, false);
		}

		public override List<BlackSmithWeaponListItemData> CreateWeaponListItemData()
		{
			List<BlackSmithWeaponListItemData> validVos = base.CreateWeaponListItemData();

			// OrderBy on a bool puts false first, so produce-only weapons go last. The sort is
			// stable, so the base order holds within each group.
			validVos = validVos.OrderBy(a => a.weaponVO.master.isOnlyProduceItem).ToList();

			//validVosが1個以上かつ、selectedWeaponVOが未登録の時、先頭の武器を登録する
			if (validVos.Count > 0 && _selectedWeaponVO == null)
			{
				// Example: with no selection and rows A, B, A becomes selected. If every weapon is
				// produce-only, the first of them is chosen.
				_selectedWeaponVO = validVos[0].weaponVO;
			}

			//空白アイテムを先頭に入れる
			validVos.Insert(0, new BlackSmithWeaponListItemData());

			foreach (BlackSmithWeaponListItemData data in validVos)
			{
				// Every row, the blank one included, gets the click handler; the handler ignores
				// the blank row's null weapon.
				data.onClick = OnClickWeaponListItem;
				if (data.weaponVO != null)
				{
					// Compares by reference, so a row shows as selected only when it holds the
					// very same object as _selectedWeaponVO.
					data.selected = _selectedWeaponVO != null && _selectedWeaponVO == data.weaponVO;
				}
			}

			return validVos;
		}

		//売却アイコンをクリックした時
		public void OnClickSellIcon()
		{
			_onSellWeapon();
		}

		//選択中の武器を更新する
		public void UpdateSelectedWeaponVO(WeaponVO weaponVO)
		{
			_selectedWeaponVO = weaponVO;
		}

		//リストのアイテムをクリックした時
		public void OnClickWeaponListItem(WeaponVO weaponVO)
		{
			// A null weapon comes from the blank row and is ignored.
			if (weaponVO != null)
			{
				_selectedWeaponVO = weaponVO;
				// Redraws first so the cursor moves before the dialog updates the info panel.
				UpdateDatas();
				if (_onSelectedWeapon != null)
				{
					_onSelectedWeapon(weaponVO);
				}
			}
		}
	}
}
