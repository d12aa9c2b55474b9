// Stand-in for Unity's Canvas and CanvasGroup: nothing is drawn; they hold what
// the client and the UI components set (camera, sorting, alpha, raycast blocking).
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public string sortingLayerName { get; set; } = "Default";

		/// The outermost canvas this one is nested in (itself when it is the outermost).
		public Canvas rootCanvas {
			get {
				Canvas root = this;
				for (var t = transform.parent; t != null; t = t.parent) {
					var c = t.GetComponent<Canvas>();
					if (c != null) root = c;
				}
				return root;
			}
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}
