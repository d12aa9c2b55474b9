// Stand-in for Unity's UnityEngine.RectTransform, RectTransformUtility and RectOffset: the UI
// layout rectangle (anchors, pivot, size) computed from the parent's rectangle as Unity defines it.
// No layout pass runs; the values are what the client sets.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		float _z;

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		/// Unity keeps the anchored position; the local position follows from it and the parent.
		public Vector2 anchoredPosition { get; set; }

		internal override void CopyExtraFrom(Transform other) {
			if (!(other is RectTransform r)) return;
			anchorMin = r.anchorMin;
			anchorMax = r.anchorMax;
			pivot = r.pivot;
			sizeDelta = r.sizeDelta;
			anchoredPosition = r.anchoredPosition;
			_z = r._z;
		}

		Rect ParentRect { get { return parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); } }

		/// The point of the parent's rectangle the anchors and pivot place this one at.
		Vector2 AnchorReference {
			get {
				var pr = ParentRect;
				var a = new Vector2(Mathf.LerpUnclamped(anchorMin.x, anchorMax.x, pivot.x), Mathf.LerpUnclamped(anchorMin.y, anchorMax.y, pivot.y));
				return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
			}
		}

		public override Vector3 localPosition {
			get { var r = AnchorReference; return new Vector3(r.x + anchoredPosition.x, r.y + anchoredPosition.y, _z); }
			set { anchoredPosition = new Vector2(value.x, value.y) - AnchorReference; _z = value.z; }
		}

		public Rect rect {
			get {
				var pr = ParentRect;
				var size = new Vector2(pr.width * (anchorMax.x - anchorMin.x) + sizeDelta.x, pr.height * (anchorMax.y - anchorMin.y) + sizeDelta.y);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin {
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set {
				var d = value - offsetMin;
				sizeDelta -= d;
				anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
			}
		}
		public Vector2 offsetMax {
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set {
				var d = value - offsetMax;
				sizeDelta += d;
				anchoredPosition += Vector2.Scale(d, pivot);
			}
		}

		/// Corners in local space: bottom left, top left, top right, bottom right.
		public void GetLocalCorners(Vector3[] fourCornersArray) {
			var r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}
		public void GetWorldCorners(Vector3[] fourCornersArray) {
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
		}
	}

	public static class RectTransformUtility
	{
		/// The screen point of a world position as the camera sees it (as is, with no camera).
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) {
			return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		/// The point in the rectangle's local space under a screen point (no camera: an overlay
		/// canvas, whose world space is screen space).
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
			Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) {
			this.left = left; this.right = right; this.top = top; this.bottom = bottom;
		}
	}
}
