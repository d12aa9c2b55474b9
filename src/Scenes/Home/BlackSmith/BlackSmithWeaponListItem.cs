/*
 * Cell for the owned-weapon grid. After the shared item draws, it dims produce-only weapons and
 * toggles the selection cursor, drop-bonus icon, equipped-unit icon and favorite mark from the row
 * data. The blank row has no weapon and hides the weapon info.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.VO;
using Scenes.Shared.WeaponList;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithWeaponListItem : WeaponListItem<BlackSmithWeaponListItemData>
	{
		//======Inspectorで設定========//

		[SerializeField]
		private GameObject		_unitIconGO;

		[SerializeField]
		private GameObject		_bookmarkGO;

		[SerializeField]
		private GameObject		_selectCursor;

		[SerializeField]
		private RawImage		_iconImage;

		[SerializeField]
		private GameObject		_specialWeaponIcon;

		//Contentの値が更新された際に呼ばれる。Contentの値に依存するComponentへの値設定等に
		public override void UpdateContent(BlackSmithWeaponListItemData data)
		{
			base.UpdateContent(data);

			if (data.weaponVO != null)
			{
				// Each channel is 131/255, a mid gray at full opacity.
				_iconImage.color = data.weaponVO.master.isOnlyProduceItem ? new Color(131f/255, 131f/255, 131f/255, 1) : Color.white;
				_selectCursor.SetActive(data.selected);
				_specialWeaponIcon.SetActive(data.weaponVO.isHaveDropBonus);
				_unitIconGO.SetActive(data.weaponVO.unit_id > 0);
				_bookmarkGO.SetActive(data.weaponVO.favorited);
				_weaponInfo.gameObject.SetActive(true);
			}
			else
			{
				// The blank top row carries no weapon.
				_weaponInfo.gameObject.SetActive(false);
			}
		}

		public void OnClick()
		{
			// The blank row also invokes the handler, passing a null weapon.
			if (_data.onClick != null)
			{
				_data.onClick(_data.weaponVO);
			}
		}
	}
}
