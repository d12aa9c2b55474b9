/*
 * Extends a book entry with fill-rate text, which it gets from getRewardFillRate for the entry's
 * code.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Util;

namespace Scenes.Book
{
	public abstract class BookListItemWithReward<T> : BookListItem<T>
	{
		[SerializeField] private Text _fillRateText;

		public virtual void SetData(BookListItemDataWithReward<T> bookListItem)
		{
			base.SetData(bookListItem);

			var preValue = bookListItem.getRewardFillRate(currentCode);
			// Compares the length of the new text with the length of the text now shown. When they
			// differ, the text object is hidden and re-enabled on the next frame.
			var setDelay = preValue.Length != _fillRateText.text.Length;
			_fillRateText.text = bookListItem.getRewardFillRate(currentCode);

			if (setDelay)
			{
				_fillRateText.gameObject.SetActive(false);
				Utils.NextFrameCall(() => 
					_fillRateText.gameObject.SetActive(true)
				);
			}
		}
	}
}
