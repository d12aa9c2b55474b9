/*
 * Fills one table-view cell of unit entries, one per master on the page, and hides the unused
 * slots.
 */
using UnityEngine;
using Jalriren.Extensions;
using Jalriren.UI;
using Jalriren.VO;
using System.Collections.Generic;

namespace Scenes.Book
{
	public class BookUnitPageListItem : TableViewCell<BookPageListItemData<UnitMasterVO>>
	{
		[SerializeField] private List<BookUnitListItem> _bookUnitList;

		public override void UpdateContent(BookPageListItemData<UnitMasterVO> data)
		{
			for (var i = 0; i < _bookUnitList.Count; i++)
			{
				if (data.masters.Count <= i)
				{
					_bookUnitList[i].gameObject.SetActive(false);
				}
				else
				{
					var index = i;
					_bookUnitList[i].gameObject.SetActive(true);
					// data has the plain page type, so the base MakeListItemData builds entry data
					// without reward callbacks.
					_bookUnitList[i].SetData(
						data.MakeListItemData(index)
					);
				}
			}
		}
	}
}
