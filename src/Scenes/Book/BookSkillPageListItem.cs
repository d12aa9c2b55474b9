/*
 * Fills one table-view cell of skill entries, one per master on the page, and hides the slots past
 * the end of the list.
 */
using UnityEngine;
using Jalriren.Extensions;
using Jalriren.UI;
using Jalriren.VO;
using System.Collections.Generic;

namespace Scenes.Book
{
	 public class BookSkillPageListItem : TableViewCell<BookPageListItemDataWithReward<ActiveAbilityMasterVO>>
	{
		[SerializeField] private List<BookSkillListItem> _bookEnemyList;

		public override void UpdateContent(BookPageListItemDataWithReward<ActiveAbilityMasterVO> data)
		{
			for (var i = 0; i < _bookEnemyList.Count; i++)
			{
				if (data.masters.Count <= i)
				{
					_bookEnemyList[i].gameObject.SetActive(false);
				}
				else
				{
					_bookEnemyList[i].gameObject.SetActive(true);
					// data has the reward page type, so this builds entry data for the reward
					// SetData overload.
					_bookEnemyList[i].SetData(
						data.MakeListItemData(i)
					);
				}
			}
		}
	}
}
