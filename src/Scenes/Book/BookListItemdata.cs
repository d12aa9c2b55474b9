/*
 * Data for one book entry: its master record plus callbacks that each take the entry's code.
 */
using UnityEngine;
using System;

namespace Scenes.Book
{
	public class BookListItemdata<T>
	{
		public T master;
		public Action<string> onClickIcon;
		public Func<string, int> getRewardNum; 
		public Func<string, bool> isSelected;
	}
}
