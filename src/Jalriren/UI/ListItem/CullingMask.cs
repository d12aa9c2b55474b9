/*
 * Each frame, deactivates the children of list items under the "Content" child once they lie
 * outside this mask, and reactivates them when they come back. SetChildrenActive is called only
 * when the state changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI.ListItem
{
	[RequireComponent(typeof(Mask))]
	[RequireComponent(typeof(Image))]
	public class CullingMask : MonoBehaviour
	{
		Transform _listContent;
		const float BUFFER_Y = 10;

		void Awake ()
		{
			_listContent = transform.Find ("Content");
		}

		void Update ()
		{
			foreach (Transform itemTransform in _listContent) {
				var listItem = itemTransform.GetComponent<ListItemBase> ();
				if (listItem == null) {
					continue;
				}
				if (listItem.isChildrenActive) {
					if (OutScrollRect (itemTransform)) {
						listItem.SetChildrenActive (false);
					}
				} else {					
					if (!OutScrollRect (itemTransform)) {
						listItem.SetChildrenActive (true);
					}
				}
			}
		}

		bool OutScrollRect (Transform itemTransform)
		{
			// Position is content y plus item y. With item height 100 and mask height 400, an item
			// is out at 110 or above, or at −410 or below; BUFFER_Y adds 10 on each side.
			if ((GetPosYRelativeMask (itemTransform)) >= (itemTransform as RectTransform).sizeDelta.y + BUFFER_Y) {
				return true;
			}
			if ((GetPosYRelativeMask (itemTransform)) <= -(transform as RectTransform).sizeDelta.y - BUFFER_Y) {
				return true;
			}
			return false;
		}

		float GetPosYRelativeMask (Transform itemTransform)
		{
			var contentPos = (_listContent as RectTransform).localPosition;
			var itemPos = (itemTransform as RectTransform).localPosition;
			return contentPos.y + itemPos.y;
		}
	}
}
