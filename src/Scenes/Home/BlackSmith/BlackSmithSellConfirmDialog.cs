/*
 * Confirmation dialog for a sale: it shows the selected weapons in a grid and the sell currency
 * before and after. The decide button runs the caller's callback at once unless a selected weapon
 * is rarity 3 or higher, above level 1, or equipped. In that case a yes/no dialog listing those
 * reasons asks first.
 */
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Shared.WeaponList;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithSellConfirmDialog : DialogBase
	{
		[SerializeField]
		private BlackSmithSellConfirmScrollView	_scrollView;

		[SerializeField]
		private Text _coinText;

		private Action _onClickDecideButton;
		private List<WeaponVO> _weapons;

		public void Initialize(List<WeaponVO> weapons, System.Action onClick)
		{
			_weapons = weapons;
			_onClickDecideButton = onClick;
			
			// The after value is the held count plus every weapon's selling_item_num. Example: 500
			// held and 80 gained shows "500→580", with the result in red.
			ItemMasterVO item = MasterVO.Instance.item_masters.Find(a => a.code == WeaponVO.SELL_CURRENCY_CODE);
			_coinText.text = item.have_num + "→<color=#d9153a>" + (item.have_num + weapons.Sum(a => a.master.selling_item_num)) + "</color>";
			_scrollView.Initialize(MakeWeaponListItem(weapons), true);
		}
		
		private List<WeaponListItemData> MakeWeaponListItem(List<WeaponVO> weapons)
		{
			List<WeaponListItemData> union = new List<WeaponListItemData>();

			foreach (WeaponVO weaponVO in weapons)
			{
				WeaponListItemData listItem = new WeaponListItemData();
				listItem.weaponVO = weaponVO;
				listItem.sortType = 3;
				union.Add(listItem);
			}

			return union;
		}

		//売却するかどうかのダイアログを開く
		public void OnClickDecideButton()
		{
			string warningText = string.Empty;

			//レアリティ3以上の武器があるか
			if (_weapons.Count(a => a.master.rarity >= 3) != 0)
			{
				warningText += "レアリティ3以上";
			}
			//レベルが1以上の武器があるか
			if (_weapons.Count(a => a.level > 1) != 0)
			{
				warningText += string.IsNullOrEmpty(warningText) ? string.Empty : "\n";
				warningText += "Lv.2以上";
			}
			//装備されているか
			if (_weapons.Count(a => a.unit_id > 0) != 0)
			{
				warningText += string.IsNullOrEmpty(warningText) ? string.Empty : "\n";
				warningText += "装備中";
			}

			//警告文出現にかかわる条件が一つでもあったか
			if (string.IsNullOrEmpty(warningText))
			{
				//売却するボタン
				_onClickDecideButton();
			}
			else
			{
				//警告ダイアログを表示する
				YesNoDialog dialog = YesNoDialog.Build(
					"確認",
					"以下のものが選択した装備の中に含まれています。売却してもよろしいですか？\n\n" + warningText,
					() =>
					{
						_onClickDecideButton();
					},
					Close,
					"決定", "戻る"
				);

				DialogManager.Open(dialog);
			}
		}
	}
}
