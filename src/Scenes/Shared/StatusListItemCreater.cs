/*
 * Fills a list container with one StatusListItem per nonzero status, taken either from a single
 * StatusVO or from a base plus a difference; it can also show a single text line. Each Create call
 * first destroys the existing children named after the prefab, so the list is rebuilt rather than
 * added to. Plain status kinds come before attribute resistances, and each group is in enum order.
 */
using UnityEngine;
using Jalriren.VO;

namespace Scenes.Shared
{
	public class StatusListItemCreater : MonoBehaviour
	{
		[SerializeField] private GameObject _listItemPrefab = null;
		[SerializeField] private Transform _listItemParent = null;

		/// <summary>
		/// limit caps the number of items across both loops combined, and 0 or a negative value
		/// means no cap. With limit 3 and five nonzero plain stats, only the first three appear and
		/// no resistances are listed.
		/// </summary>
		public void Create(StatusVO statusVO , int limit = 0)
		{
			TransformExtensions.DestroyAllChild(_listItemParent, _listItemPrefab.name);
			// The old items are removed even when the input is null, which leaves an empty list.
			if ( statusVO == null ) return;

			var createCount = 0;
			foreach (StatusVO.KIND kind in System.Enum.GetValues(typeof(StatusVO.KIND)))
			{
				int value = statusVO.GetStatus(kind);
				if (value != 0)
				{
					var listItem = Instantiate(_listItemPrefab, _listItemParent).GetComponent<StatusListItem>();
					listItem.SetStatus(kind, value, 0);
					listItem.gameObject.SetActive(true);
					createCount++;
					if ( limit > 0 &&  createCount == limit )
					{
						return;
					}
				}
			}
			foreach (StatusVO.ATTR_REGIST_KIND kind in System.Enum.GetValues(typeof(StatusVO.ATTR_REGIST_KIND)))
			{
				int value = statusVO.GetAttrRegistStatus(kind);
				if (value != 0)
				{
					var listItem = Instantiate(_listItemPrefab, _listItemParent).GetComponent<StatusListItem>();
					listItem.SetAttrRegist(kind, value, 0);
					listItem.gameObject.SetActive(true);
					createCount++;
					if (limit > 0 && createCount == limit)
					{
						return;
					}
				}
			}
		}

		public void Create(string label)
		{
			TransformExtensions.DestroyAllChild(_listItemParent, _listItemPrefab.name);
			var listItem = Instantiate(_listItemPrefab, _listItemParent).GetComponent<StatusListItem>();
			listItem.SetLabel(label);
			listItem.gameObject.SetActive(true);
		}

		public void CreateWithDiff(StatusVO statusVO, StatusVO diffStatusVO, int limit = 0)
		{
			TransformExtensions.DestroyAllChild(_listItemParent, _listItemPrefab.name);
			if (statusVO == null || diffStatusVO == null ) return;

			var createCount = 0;
			foreach (StatusVO.KIND kind in System.Enum.GetValues(typeof(StatusVO.KIND)))
			{
				int value = statusVO.GetStatus(kind);
				int diff = diffStatusVO.GetStatus(kind);
				// The item shows the combined value. A stat is still listed when the sum is zero
				// but the difference is not: a base of 10 with a difference of -10 shows as ＋0
				// with a down-colored badge reading 10.
				value += diff;
				if (value != 0 || diff != 0)
				{
					var listItem = Instantiate(_listItemPrefab, _listItemParent).GetComponent<StatusListItem>();
					listItem.SetStatus(kind, value , diff);
					listItem.gameObject.SetActive(true);
					createCount++;
					if ( limit > 0 &&  createCount == limit )
					{
						return;
					}
				}
			}

			foreach (StatusVO.ATTR_REGIST_KIND kind in System.Enum.GetValues(typeof(StatusVO.ATTR_REGIST_KIND)))
			{
				int value = statusVO.GetAttrRegistStatus(kind);
				int diff = diffStatusVO.GetAttrRegistStatus(kind);
				value += diff;
				if (value != 0 || diff != 0)
				{
					var listItem = Instantiate(_listItemPrefab, _listItemParent).GetComponent<StatusListItem>();
					listItem.SetAttrRegist(kind, value, diff);
					listItem.gameObject.SetActive(true);
					createCount++;
					if (limit > 0 && createCount == limit)
					{
						return;
					}
				}
			}
		}

		public void Clear()
		{
			TransformExtensions.DestroyAllChild(_listItemParent, _listItemPrefab.name);
		}
	}
}
