/*
 * Shows a unit's icon, rarity and kind in a gacha selection slot, all taken from one UnitMasterVO
 * record.
 */
using UnityEngine;

using Jalriren.VO;
using Jalriren.Core;
using Scenes.Shared.Icon;

namespace Scenes.Gacha
{
	public class GachaSelectIcon : MonoBehaviour
	{
		[SerializeField] private SimpleUnitIcon _unitIcon;
		[SerializeField] private RarityIcon _rarityIcon;
		[SerializeField] private UnitKindIcon _unitKindIcon;

		private Jalriren.VO.GachaMasterVO GchaMasterVO;

		public void SetUnit(UnitMasterVO unitMasterVO)
		{
			// All three child icons are switched on before they are filled, so a slot hidden
			// earlier becomes visible again on each call.
			_unitIcon.gameObject.SetActive(true);
			_rarityIcon.gameObject.SetActive(true);
			_unitKindIcon.gameObject.SetActive(true);
			_unitIcon.Set(unitMasterVO.code);
			_rarityIcon.SetIcon(unitMasterVO.rarity);
			_unitKindIcon.Set(unitMasterVO.kind);
		}
	}
}
