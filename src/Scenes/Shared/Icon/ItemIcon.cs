/*
 * Adds a count label and special-drop markers on top of the item, building or skill-book icon that
 * ItemIconWrapper lays out.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Core;
using Scenes.Shared.BuildingList;

namespace Scenes.Shared.Icon
{
	public class ItemIcon : ItemIconWrapper
	{
		[SerializeField] protected Text _numText;
		[SerializeField] protected GameObject _unitSpecialIcon;
		[SerializeField] protected GameObject _weaponSpecialIcon;

		public void Initialize(string itemCode, float iconSize = 128, int itemNum = 0, bool unitSpecialDrop = false, bool weaponSpecialDrop = false)
		{
			// Counts of 0 or 1 leave the label empty, while 3 shows "×3".
			_numText.text = (itemNum <= 1) ? string.Empty : "×" + itemNum;
			base.Initialize(itemCode, iconSize);

			// The markers are set only when both objects are assigned.
			if (_unitSpecialIcon != null && _weaponSpecialIcon != null)
			{
				_unitSpecialIcon.SetActive(unitSpecialDrop);
				_weaponSpecialIcon.SetActive(weaponSpecialDrop);
			}
		}

		public void SetNumTextScale(float scale)
		{
			// Scales the count text uniformly, so a scale of 2 doubles its size.
			_numText.transform.localScale = Vector2.one * scale;
		}
	}
}
