/*
 * Adds reward callbacks to a page of masters and builds entries that carry them.
 */
using UnityEngine;
using System;


namespace Scenes.Book
{
	public class BookPageListItemDataWithReward<T> : BookPageListItemData<T>
	{
		public Func<string,string> getRewardFillRate;
		public Action<string> onClickReward;
		public Func<string, bool> isGrayOut;  

		/// <summary>
		/// This hides the base method rather than overriding it, so the static type at the call
		/// site decides which version runs. Through a BookPageListItemData reference, the reward
		/// fields stay unset.
		/// </summary>
		public new BookListItemDataWithReward<T> MakeListItemData(int index)
		{
			var val = new BookListItemDataWithReward<T>();
			val.master = masters[index];
			val.onClickIcon = onClickIcon;
			val.isSelected = isSelected;
			val.getRewardFillRate = getRewardFillRate; 
			val.getRewardNum = getRewardNum;
			val.onClickReward = onClickReward;
			val.isGrayOut = isGrayOut; 
			return val;
		}
	}
}
