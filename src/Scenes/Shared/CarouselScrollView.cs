/*
 * Pages through its content's children one at a time. The page is 1-based and only the current
 * child is active. A drag released past a fraction of the content width tweens the content
 * off-screen, swaps the active child and reports the new page through the onTweenOut callback.
 * Initialize must run before any dragging, since it sets the page and the callback.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scenes.Shared
{
	public class CarouselScrollView : ScrollRect
	{
		private Action<int> _onTweenOut;

		[SerializeField]
		private float Sensitivity = 0.1f;

		private List<RectTransform> _childListItems;

		private int _page;

		private GoTween _scrollTween;

		private List<RectTransform> childListItems
		{
			// Children are read from content once and cached; Initialize clears the cache so that
			// changed children are picked up.
			get
			{
				if (_childListItems == null)
				{
					_childListItems = new List<RectTransform>();
					foreach (Transform item in base.content)
					{
						_childListItems.Add(item.GetRectTransform());
					}
				}
				return _childListItems;
			}
		}

		private int maxPage
		{
			get
			{
				return childListItems.Count;
			}
		}

		public int page
		{
			get
			{
				return _page;
			}
		}

		private int index
		{
			get
			{
				return _page - 1;
			}
		}

		public void Initialize(Action<int> onTweenOut, int page)
		{
			// Remembers the child active under the old page, if that page was valid, so it can be
			// hidden when the page changes.
			RectTransform previous = (_childListItems != null && 0 < _page && _page <= _childListItems.Count) ? _childListItems[index] : null;
			_onTweenOut = onTweenOut;
			_page = page;
			_childListItems = null;
			if (previous != null && previous != childListItems[index])
			{
				previous.gameObject.SetActive(false);
			}
			childListItems[index].gameObject.SetActive(true);
		}

		public override void OnEndDrag(PointerEventData e)
		{
			base.OnEndDrag(e);
			OnEndDragScroll();
		}

		private void OnEndDragScroll()
		{
			// Pages turn only inward at the edges: page 1 can only go forward, the last page only
			// back, and a single page never turns. Dragging left (negative x) goes forward;
			// dragging right goes back.
			if (_page == 1 && _page != maxPage)
			{
				Vector2 anchoredPosition = base.content.anchoredPosition;
				if (anchoredPosition.x < (0f - base.content.sizeDelta.x) * Sensitivity)
				{
					TweenOutScrollContent(false);
				}
			}
			else if (1 < _page && _page < maxPage)
			{
				Vector2 anchoredPosition2 = base.content.anchoredPosition;
				if (anchoredPosition2.x < (0f - base.content.sizeDelta.x) * Sensitivity)
				{
					TweenOutScrollContent(false);
					return;
				}
				Vector2 sizeDelta = base.content.sizeDelta;
				float x = sizeDelta.x;
				Vector2 anchoredPosition3 = base.content.anchoredPosition;
				if (x * Sensitivity < anchoredPosition3.x)
				{
					TweenOutScrollContent(true);
				}
			}
			else if (_page == maxPage && _page != 1)
			{
				Vector2 sizeDelta2 = base.content.sizeDelta;
				float x2 = sizeDelta2.x;
				Vector2 anchoredPosition4 = base.content.anchoredPosition;
				if (x2 * Sensitivity < anchoredPosition4.x)
				{
					TweenOutScrollContent(true);
				}
			}
		}

		public void TweenOutScrollContent(bool tweenToRight)
		{
			// The ScrollRect is disabled during the tween so a drag cannot fight it, and it is
			// re-enabled in the completion handler.
			base.enabled = false;
			DisposeScrollTween();
			SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SLIDE);
			if (tweenToRight)
			{
				_scrollTween = base.content.anchoredPositionTo(0.1f, Vector2.right * base.content.sizeDelta.x);
				_scrollTween.setOnCompleteHandler(delegate
				{
					DisposeScrollTween();
					_childListItems[index].gameObject.SetActive(false);
					_page--;
					_onTweenOut(_page);
					_childListItems[index].gameObject.SetActive(true);
					// After going back, the content is parked a full width to the left before
					// scrolling resumes.
					base.content.anchoredPosition = Vector2.left * base.content.sizeDelta.x;
					base.enabled = true;
				});
			}
			else
			{
				_scrollTween = base.content.anchoredPositionTo(0.1f, Vector2.left * base.content.sizeDelta.x);
				_scrollTween.setOnCompleteHandler(delegate
				{
					DisposeScrollTween();
					_childListItems[index].gameObject.SetActive(false);
					_page++;
					_onTweenOut(_page);
					_childListItems[index].gameObject.SetActive(true);
					// After going forward, the content is parked a full width to the right before
					// scrolling resumes.
					base.content.anchoredPosition = Vector2.right * base.content.sizeDelta.x;
					base.enabled = true;
				});
			}
			_scrollTween.play();
		}

		private void DisposeScrollTween()
		{
			if (_scrollTween != null)
			{
				_scrollTween.destroy();
				_scrollTween = null;
			}
		}
	}
}
