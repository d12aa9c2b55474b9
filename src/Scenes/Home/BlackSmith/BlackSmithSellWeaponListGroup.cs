/*
 * Multi-select list of the player's weapons for selling. Each accepted tap reports the current
 * selection to the dialog so the sell panel can update.
 */
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Shared;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithSellWeaponListGroup : MultiSelectWeaponListGroup<BlackSmithSellWeaponListItemData>
	{
		[SerializeField]
		private BlackSmithSellWeaponScrollView _scrollView;

		private System.Action<List<WeaponVO>> _onSelectedWeapon;

		public void Initialize(Action<List<WeaponVO>> onSelectedWeapon)
		{
			_onSelectedWeapon = onSelectedWeapon;
		}

		//スクロールのイニシャライズ
		public void InitListData()
		{
			// Reports an empty selection after a rebuild, so listeners reset their totals.
			InitListData(Jalriren.Core.App.core.playerVO.weapons);
			if (_onSelectedWeapon != null)
			{
				_onSelectedWeapon(new List<WeaponVO>());
			}
		}

		protected override void UpdateScrollView(List<BlackSmithSellWeaponListItemData> listItemDatas)
		{
			// The base update runs first, then the grid is redrawn with the same row data.
			base.UpdateScrollView(listItemDatas);
			_scrollView.Init(listItemDatas, false);
		}

		//売却する武器を選択する
		public override void OnClickWeaponListItem(WeaponVO weaponVO)
		{
			//お気に入り登録がされていたら選択出来ない
			if (weaponVO.favorited)
			{
				ShortMessage.Show("お気に入りの武器は売却出来ません");
				return;
			}

			base.OnClickWeaponListItem(weaponVO);
			// No report is sent while the base class has isWeaponLevelMax set.
			if (_onSelectedWeapon != null && !isWeaponLevelMax)
			{
				_onSelectedWeapon(_selectedWeaponVOs);
			}
		}
	}
}
