/*
 * Adds fill-rate, reward-click and gray-out callbacks to an entry's data, each keyed by the
 * entry's code.
 */
using UnityEngine;
using System;

namespace Scenes.Book
{
	public class BookListItemDataWithReward<T> : BookListItemdata<T>
	{
		public Func<string,string> getRewardFillRate;
		public Action<string> onClickReward;
		public Func<string, bool> isGrayOut; 
	}
}
