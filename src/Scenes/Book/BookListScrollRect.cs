/*
 * Base scroll view for the book lists that pages content horizontally, with one dot per page and
 * left and right arrows. Subclasses supply contentNum, cellWidth and cellSpacingWidth, and
 * Initialize builds one dot per 12 items. A drag ends either by turning the page or by snapping
 * back. AddPageCount keeps the page index, dot sprites, arrows and content position in step, and
 * Clear resets pages, dots and tweens for reuse.
 */
using System.Collections.Generic;
using Jalriren.UI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

namespace Scenes.Book
{
	public class BookListScrollRect : ScrollRect
	{
		[SerializeField] private Sprite _redDotSprite;
		[SerializeField] private Sprite _whiteDotSprite;

		[SerializeField] private Transform _dotParent;
		[SerializeField] private GameObject _dotBaseGO;

		[SerializeField] private MyButton _leftArrowButton;
		[SerializeField] private MyButton _rightArrowButton;

		private List<Image> _dotImageList = new List<Image>();
		private bool _draging;
		private int _currentCount;
		protected const float ONE_PAGE_NUM = 12f;
		private Vector2 _onBeginDragContentPos = Vector2.zero;
		private float COUNT_CHANGE_DIF = 6F;

		// GoTweenが実行中にdestroyされると、プロジェクト全体のtweenが停止してしまうので、
		// destroyされる可能性のあるGoTweenを保存しておく
		private List<GoTween> _tweens = new List<GoTween>();

		public virtual int contentNum { get { return 0; } }

		public virtual float cellWidth { get { return 0f; } }

		public virtual float cellSpacingWidth { get { return 0f; } }

		public virtual void Initialize()
		{
			MakeDot();
			SetActiveArrowButtons();
		}

		private void MakeDot()
		{
			// Rounded up so a partial page gets its own dot: 25 items give Ceil(25 / 12) = 3 dots,
			// and the first is red as the current page.
			var dotNum = Mathf.Ceil(contentNum / ONE_PAGE_NUM);
			for(int i = 0; i < dotNum; i++)
			{
				var dotImage = Instantiate(_dotBaseGO).GetComponent<Image>();
				dotImage.gameObject.SetActive(true);
				dotImage.transform.SetParent(_dotParent, false);
				dotImage.sprite = i == 0 ? _redDotSprite : _whiteDotSprite;
				_dotImageList.Add(dotImage);
			}
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			base.OnBeginDrag(eventData);
			// Records the start position only once per gesture; the flag is cleared in OnEndDrag
			// only when at most one touch remains.
			if(!_draging)
			{
				_onBeginDragContentPos = content.GetRectTransform().anchoredPosition;
				_draging = true;
			}
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			base.OnEndDrag(eventData);

			//シングルピンチでの2本指入力が禁止でいるのに2本指認識している苦肉の策
			if(Input.touchCount <= 1)
			{
				var dif = _onBeginDragContentPos.x - content.anchoredPosition.x;
				// A positive difference means the content moved left, so the next page is shown.
				// The drag must exceed a sixth of a cell, 100 for a cell width of 600; otherwise
				// the content snaps back to the current page.
				if(Mathf.Abs(dif) > (cellWidth / COUNT_CHANGE_DIF))
				{
					AddPageCount(dif > 0 ? 1 : -1);
				}
				else
				{
					SetContentPos();
				}
				_draging = false;
			}
		}

		public void AddPageCount(int num)
		{
			_currentCount += num;
			// Kept within the existing pages, so extra steps at either end stay on the first or
			// last page.
			_currentCount = Mathf.Clamp(_currentCount, 0, _dotImageList.Count - 1);
			SetActiveArrowButtons();
			for(int i = 0; i < _dotImageList.Count; i++)
			{
				_dotImageList[i].sprite = i == _currentCount ? _redDotSprite : _whiteDotSprite;
			}
			SetContentPos();
		}

		/// <summary>
		/// 矢印リアクション制御
		/// </summary>
		private void SetActiveArrowButtons()
		{
			//左矢印
			_leftArrowButton.gameObject.SetActive(_currentCount > 0);
			//右矢印
			_rightArrowButton.gameObject.SetActive(_currentCount < _dotParent.childCount - 1);
		}

		private void SetContentPos()
		{
			// Pages sit one cell plus spacing apart: a width of 600, spacing of 20 and page 2 give
			// a target x of -1240.
			var pos = (cellWidth + cellSpacingWidth) * _currentCount * -1;
			var tween = GoKitTweenExtensions.anchoredPositionTo(content, 0.15f,
				                   new Vector2(pos, content.GetRectTransform().anchoredPosition.y),
				                   GoEaseType.ExpoOut, false);
			_tweens.Add(tween);
			tween.play();
		}

		public void Clear()
		{
			_dotParent.DestroyAllChild();
			content.DestroyAllChild();
			_currentCount = 0;
			_dotImageList.Clear();
			DestroyTweens();
			normalizedPosition = new Vector2(0, 0);
		}

		private void DestroyTweens()
		{
			foreach(var a in _tweens)
			{
				a.destroy();
			}
		}

		private void DisPose()
		{
			DestroyTweens();
		}
	}
}
