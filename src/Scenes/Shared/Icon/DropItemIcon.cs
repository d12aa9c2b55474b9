/*
 * Shows a droppable item with a drop-rate label and special-drop markers, then hands off to
 * ItemIcon for the image and the count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;

namespace Scenes.Shared.Icon
{
    public class DropItemIcon : ItemIcon
    {
		[SerializeField] protected RectTransform _rootRectTransform;
		[SerializeField] protected Text _dropRateText;
		[SerializeField] protected GameObject _unitSpecialTextGO;
		[SerializeField] protected GameObject _weaponSpecialTextGO;

		public void Initialize(DropItem dropItem, bool isDispItemNum, float iconSize = 128)
        {
            // drop_type 2 flags a unit special drop and 3 a weapon one; with isDispItemNum false
            // the count is passed as 0, which leaves the count text empty.
            Initialize (
                dropItem.item_code,
                !isDispItemNum ? 0 : dropItem.drop_num,
                dropItem.drop_ratio,
                iconSize,
                dropItem.drop_type == 2,
                dropItem.drop_type == 3);
        }

		public void Initialize(string itemCode, int itemNum = 0, int dropRate = 0, float iconSize = 128, bool unitSpecialDrop = false, bool weaponSpecialDrop = false)
        {
            _rootRectTransform.sizeDelta = new Vector2(iconSize, iconSize);
            // The rate badge is the text's parent object, and it hides when dropRate is 0 or less.
            _dropRateText.transform.parent.gameObject.SetActive(dropRate > 0);
            _dropRateText.text = GetRateLabel(dropRate);
			_numText.gameObject.SetActive(true);

            // Only when both special-text objects are assigned does the count text hide, for
            // counts of 0 or 1.
            if (_unitSpecialTextGO != null && _weaponSpecialTextGO != null)
            {
                _numText.gameObject.SetActive(itemNum > 1);
                _unitSpecialTextGO.SetActive(unitSpecialDrop);
                _weaponSpecialTextGO.SetActive(weaponSpecialDrop);
            }

            base.Initialize(itemCode, iconSize, itemNum, unitSpecialDrop, weaponSpecialDrop);
        }

        /// <summary>
        /// Exactly 1000 gives the first label, then above 200, above 100 and above 20 give the next
        /// three, and anything else gives the last; 150 gives the third label and 1001 the second.
        /// </summary>
        public static String GetRateLabel(int dropRate)
        {
            if(dropRate == 1000)
            {
                return "確定";
            }
            if (dropRate > 200)
            {
                return "高";
            }
            if (dropRate > 100)
            {
                return "中";
            }
            if (dropRate > 20)
            {
                return "低";
            }
            return "希少";
        }
    }
}
