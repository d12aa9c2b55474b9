// Stand-in for Unity's UnityEngine.UI.ScrollRect: a view that scrolls its content. A drag moves
// the content with the pointer along the axes that scroll; normalizedPosition reads and sets the
// content's place in the view (0 = left/bottom, 1 = right/top); when the content has moved (by a
// drag, a tween or the client), the frame's LateUpdate raises onValueChanged with the new
// normalized position. No inertia or elastic spring-back runs.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		ScrollRectEvent _onValueChanged = new ScrollRectEvent();
		bool dragging;
		Vector2 pointerStart, contentStart;
		Vector2 lastPosition;
		Rect lastContentRect, lastViewRect;

		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		/// How fast the content moves, in units a second (while it is dragged; it does not glide on
		/// after the drag).
		public Vector2 velocity { get; set; }

		public ScrollRectEvent onValueChanged {
			get { return _onValueChanged; }
			set { _onValueChanged = value; }
		}

		/// The rectangle the content is seen through: the viewport, or the scroll rect itself.
		protected RectTransform viewRect { get { return viewport != null ? viewport : (RectTransform)transform; } }

		public Vector2 normalizedPosition {
			get { return new Vector2(GetNormalizedPosition(0), GetNormalizedPosition(1)); }
			set {
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
			}
		}
		public void StopMovement() { velocity = Vector2.zero; }

		/// The content's bounds in the view's local space.
		Rect ContentBounds() {
			var corners = new Vector3[4];
			content.GetWorldCorners(corners);
			var view = viewRect;
			Vector2 min = view.InverseTransformPoint(corners[0]), max = min;
			for (int i = 1; i < 4; i++) {
				Vector2 p = view.InverseTransformPoint(corners[i]);
				min = Vector2.Min(min, p);
				max = Vector2.Max(max, p);
			}
			return new Rect(min, max - min);
		}

		float GetNormalizedPosition(int axis) {
			if (content == null) return 0f;
			var bounds = ContentBounds();
			var view = viewRect.rect;
			float hidden = bounds.size[axis] - view.size[axis];
			if (hidden <= 0f) return view.min[axis] > bounds.min[axis] ? 1f : 0f;
			return (view.min[axis] - bounds.min[axis]) / hidden;
		}

		void SetNormalizedPosition(float value, int axis) {
			if (content == null) return;
			var bounds = ContentBounds();
			var view = viewRect.rect;
			float hidden = bounds.size[axis] - view.size[axis];
			float move = view.min[axis] - value * hidden - bounds.min[axis];
			var pos = content.anchoredPosition;
			pos[axis] += move;
			content.anchoredPosition = pos;
		}

		Vector2 PointerInView(PointerEventData eventData) {
			Vector2 local;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, null, out local);
			return local;
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) {
			velocity = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData) {
			if (!IsActive() || content == null) return;
			pointerStart = PointerInView(eventData);
			contentStart = content.anchoredPosition;
			dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData) {
			if (!dragging || !IsActive()) return;
			var pos = contentStart + (PointerInView(eventData) - pointerStart);
			var old = content.anchoredPosition;
			if (!horizontal) pos.x = old.x;
			if (!vertical) pos.y = old.y;
			content.anchoredPosition = pos;
		}

		public virtual void OnEndDrag(PointerEventData eventData) {
			dragging = false;
			velocity = Vector2.zero;
		}

		protected override void OnDisable() {
			dragging = false;
			velocity = Vector2.zero;
			base.OnDisable();
		}

		/// Raises onValueChanged once the content has moved or changed size since the last frame.
		protected virtual void LateUpdate() {
			if (content == null) return;
			var pos = content.anchoredPosition;
			if (dragging && Time.unscaledDeltaTime > 0f) velocity = (pos - lastPosition) / Time.unscaledDeltaTime;
			var contentRect = content.rect;
			var viewRectNow = viewRect.rect;
			if (pos == lastPosition && contentRect.Equals(lastContentRect) && viewRectNow.Equals(lastViewRect)) return;
			lastPosition = pos;
			lastContentRect = contentRect;
			lastViewRect = viewRectNow;
			_onValueChanged.Invoke(normalizedPosition);
		}

		internal override void ResetState() {
			base.ResetState();
			dragging = false;
		}
	}
}
