// Stand-in for Unity's UnityEngine.UI.CanvasScaler: holds the reference resolution the canvas
// is designed for; nothing is scaled, since nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}
}
