/*
 * Sell list cell that grays out the icon of favorited weapons, which the list group refuses to
 * select, then lets the shared multi-select item draw the rest.
 */
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.SceneController;
using Scenes.Shared;
using Scenes.Shared.WeaponList;
using UniLinq;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithSellWeaponListItem : MultiSelectWeaponListItem<BlackSmithSellWeaponListItemData>
	{
		//======Inspectorで設定========//

		[SerializeField]
		private RawImage _weaponIconRawImage;

		public override void UpdateContent(BlackSmithSellWeaponListItemData data)
		{
			_weaponIconRawImage.color = data.weaponVO.favorited ? Color.gray : Color.white;

			base.UpdateContent(data);
		}
	}
}
