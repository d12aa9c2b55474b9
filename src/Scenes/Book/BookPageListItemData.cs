/*
 * Holds one page of masters with callbacks the whole page shares. MakeListItemData pairs one
 * master with those callbacks to make an entry's data.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalriren.VO;
using System;

namespace Scenes.Book
{
	public class BookPageListItemData<T>
	{
		public List<T> masters = new List<T>();
		public Action<string> onClickIcon;
		public Func<string, int> getRewardNum;
		public Func<string, bool> isSelected;

		public BookListItemdata<T> MakeListItemData(int index)
		{
			var val = new BookListItemdata<T>();
			// The index must fall within masters, because the List indexer throws otherwise.
			val.master = masters[index];
			val.getRewardNum = getRewardNum;
			val.onClickIcon = onClickIcon;
			val.isSelected = isSelected;
			return val;
		}
	}
}
