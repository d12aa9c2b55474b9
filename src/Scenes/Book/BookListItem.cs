/*
 * Base for a book entry. SetData stores the entry's data, shows the mention marker when
 * getRewardNum is nonzero for the entry's code, and syncs the cursor. SetData must run before
 * SetSelectedCursor or OnClickIcon, because both read the stored data.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Util;


namespace Scenes.Book
{
	public abstract class BookListItem<T> : MonoBehaviour
	{
		[SerializeField] private GameObject _cursorGO;
		[SerializeField] private GameObject _mentionGO;

		protected BookListItemdata<T> _bookListItemdata;

		protected virtual string currentCode
		{
			get{
				// Returns an empty code unless a subclass overrides it.
				return string.Empty;
			}
		}

		public virtual void SetData(BookListItemdata<T> bookListItemdata)
		{
			_bookListItemdata = bookListItemdata;

			var rewardNum = _bookListItemdata.getRewardNum(currentCode);
			_mentionGO.SetActive(rewardNum != 0); 

			SetSelectedCursor();
		}

		public void SetSelectedCursor()
		{
			_cursorGO.SetActive(_bookListItemdata.isSelected(currentCode));
		}

		public void OnClickIcon()
		{
			_bookListItemdata.onClickIcon(currentCode);
		}

		public void SetColor(Transform target, Color color, bool isFirst = true)
		{
			if (isFirst)
			{
				var graphic = target.GetComponent<MaskableGraphic>();
				if (graphic != null) graphic.color = color;
			}

			// The root is colored only when isFirst is set. Each child is colored here and its
			// recursive call passes false, so every descendant is colored exactly once.
			foreach (Transform child in target)
			{
				var graphic = child.GetComponent<MaskableGraphic>();
				if (graphic != null) graphic.color = color;   

				SetColor(child, color, false);
			}
		}
	}
}
