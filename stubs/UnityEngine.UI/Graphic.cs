// Stand-in for Unity's UnityEngine.UI.Graphic, MaskableGraphic and VertexHelper: the base of the
// UI's drawn components. It holds its colour, material and raycast flag; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		Color _color = Color.white;
		Material _material;

		public virtual Color color {
			get { return _color; }
			set { _color = value; }
		}
		public virtual Material material {
			get { return _material; }
			set { _material = value; }
		}
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// Fills the mesh Unity draws the graphic from; nothing is drawn here, so the mesh is
		/// left empty.
		protected virtual void OnPopulateMesh(VertexHelper vh) {
			vh.Clear();
		}

		/// Whether a screen point falls in the graphic's rectangle, and no CanvasGroup above it
		/// lets raycasts through.
		internal bool Contains(Vector2 screenPoint) {
			var rt = rectTransform;
			if (rt == null) return false;
			for (var t = transform; t != null; t = t.parent) {
				var g = t.GetComponent<CanvasGroup>();
				if (g == null || !g.enabled) continue;
				if (!g.blocksRaycasts) return false;
				if (g.ignoreParentGroups) break;
			}
			var canvas = GetComponentInParent<Canvas>();
			var cam = canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.rootCanvas.worldCamera : null;
			Vector2 local;
			return RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, screenPoint, cam, out local) && rt.rect.Contains(local);
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	/// The mesh a graphic's OnPopulateMesh fills: it holds the vertices and triangles added;
	/// nothing is drawn from them.
	public class VertexHelper
	{
		readonly List<Vector3> _positions = new List<Vector3>();
		readonly List<Color32> _colors = new List<Color32>();
		readonly List<Vector2> _uv0s = new List<Vector2>();
		readonly List<int> _indices = new List<int>();

		public void Clear() {
			_positions.Clear();
			_colors.Clear();
			_uv0s.Clear();
			_indices.Clear();
		}

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0) {
			_positions.Add(position);
			_colors.Add(color);
			_uv0s.Add(uv0);
		}

		public void AddTriangle(int idx0, int idx1, int idx2) {
			_indices.Add(idx0);
			_indices.Add(idx1);
			_indices.Add(idx2);
		}
	}
}
