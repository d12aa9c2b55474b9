using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scenes.Garden
{
	/// <summary>
	/// Extends ScrollRect so multi-touch gestures do not scroll. It tracks how far the pointer has
	/// dragged since the last press or drag start, and calls an optional click callback only for
	/// taps made outside a drag and outside any multi-touch gesture.
	/// </summary>
	public class GardenScrollRect:ScrollRect, IPointerDownHandler, IPointerClickHandler
	{
		private bool _draging;
		private bool _isTwoTouchCount;
		private Action _onClick;
		private float _totalDragDistance;

		public float totalDragDistance { get { return _totalDragDistance; } }

		/// <summary>
		/// onClick.
		/// </summary>
		/// <param name="onClick">On click.</param>
		public void SetOnClickCallback(Action onClick) 
		{
			_onClick = onClick;
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			base.OnBeginDrag(eventData);
			_totalDragDistance = 0;
			_draging = true;
		}

		public override void OnDrag(PointerEventData eventData)
		{
			// With two or more touches the drag is not forwarded to ScrollRect, but its distance
			// still accumulates.
			if (Input.touchCount < 2)
			{
				base.OnDrag(eventData);
			}

			_totalDragDistance += eventData.delta.magnitude;
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			_draging = false;
			base.OnEndDrag(eventData);
		}

		public void OnPointerDown(PointerEventData data)
		{
			_totalDragDistance = 0;
		}

		public void OnPointerClick(PointerEventData data)
		{
			//ドラッグ禁止処理.
			if (_onClick != null && !_draging && !_isTwoTouchCount)
			{
				_onClick();
			}
		}

		private void Update()
		{
			if (Input.touchCount >= 2)
			{
				// The flag is set once two touches appear and cleared only when every finger is
				// lifted, so lifting one finger of a pinch still cannot trigger a click.
				_isTwoTouchCount = true;
			}

			if (Input.touchCount == 0)
			{
				_isTwoTouchCount = false;
			}
		}
	}
}
