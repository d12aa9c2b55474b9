/*
 * Moves a UI element to follow the pointer within its parent RectTransform while ableToDrag is
 * true, reporting positions through optional callbacks. Pointer down starts a drag. Each drag
 * event and the final pointer up set anchoredPosition to the pointer's position converted into the
 * parent's space, so the pivot jumps to the pointer rather than keeping a grab offset.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Jalriren.Util;
using System;
namespace Jalriren.UI
{
	public class Draggable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		// ドラッグ中?
		bool _dragging = false;
		bool _ableToDrag = true;

		public Action<Vector2> onPointerDown { private  get; set; }

		public Action<Vector2> onPointerUp { private  get; set; }

		public Action<Vector2> onDrag{ private  get; set; }

		public bool ableToDrag {
			get { return _ableToDrag; }
			set { _ableToDrag = value; }
		}

		protected bool dragging {
			get { return _dragging; }
		}

		private RectTransform parentRT {
			get { return transform.parent.transform as RectTransform; }
		}

		public void OnPointerDown (PointerEventData e)
		{
			// If ableToDrag is switched off mid-drag, pointer up also returns here, so _dragging
			// stays true until a later press or release while enabled.
			if (!_ableToDrag) {
				return;
			}
			_dragging = true;
			if (onPointerDown != null) {
				onPointerDown (e.position.ScreenToRectanglePos (Camera.main, parentRT));
			}
		}

		public void OnPointerUp (PointerEventData e)
		{
			if (!_ableToDrag) {
				return;
			}
			_dragging = false;
			var pos = e.position.ScreenToRectanglePos (Camera.main, parentRT);
            transform.GetRectTransform().anchoredPosition = pos;
			if (onPointerUp != null) {
				onPointerUp (pos);
			}
		}

		public virtual void OnDrag (PointerEventData e)
		{
			if (!_dragging || !_ableToDrag) {
				return;
			}
			var pos = e.position.ScreenToRectanglePos (Camera.main, parentRT);
            transform.GetRectTransform().anchoredPosition = pos;
			if (onDrag != null) {
				onDrag (pos);
			}
		}
	}
}
