// Stand-in for Unity's UnityEngine.UI.Mask and Outline: a mask that clips its children and the
// effect that outlines a graphic. Nothing is drawn; they hold their settings.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
	}

	public class Outline : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}
}
