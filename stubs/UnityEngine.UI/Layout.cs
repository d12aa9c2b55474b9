// Stand-in for Unity's UnityEngine.UI layout components (HorizontalLayoutGroup,
// VerticalLayoutGroup, GridLayoutGroup, LayoutElement): no layout pass runs here; they hold the
// settings the client reads and sets.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		/// How many columns (or rows) the grid is held to.
		public int constraintCount { get; set; } = 2;
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		public virtual float minHeight { get; set; } = -1f;
	}
}
