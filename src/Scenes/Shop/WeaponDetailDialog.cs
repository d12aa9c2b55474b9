/*
 * Dialog showing a weapon item's details. Initialize accepts only weapon-kind item codes and
 * passes the item's weapon master to the shared info view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Shop
{
	public class WeaponDetailDialog : DialogBase
	{
		[SerializeField] private Scenes.Shared.DetailWeaponInfo _info;

		// MARK: - Initialize

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(string itemCode)
		{
			var itemVO = MasterVO.Instance.ItemMasterDic[itemCode];
			// Any other kind is logged as an error and the info view is left unfilled; the dialog
			// can still be closed as usual.
			if (itemVO.kind != (int)ItemMasterVO.ITEM_KIND.WEAPON) {
				Debug.LogError("装備品でないアイテムの情報を受け取りました");
				return ;
			}

			var weaponVo = itemVO.weaponMaster;
			_info.Set(weaponVo);
		}

		// MARK: - BUTTON

		public void OnClickDecideButton()
		{
			Close();
		}
	}
}
