// Stand-in for Unity's UnityEngine.UI.Selectable: the base of the controls a pointer presses
// (Button, Toggle, Slider, InputField). It holds whether the control is interactable and
// whether a pointer is pressing it (between OnPointerDown and OnPointerUp, or until disabled).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		bool _interactable = true;
		bool pointerDown;

		public bool interactable {
			get { return _interactable; }
			set { _interactable = value; }
		}
		public Transition transition { get; set; } = Transition.ColorTint;
		public Animator animator { get { return GetComponent<Animator>(); } }

		/// Interactable, and not inside a CanvasGroup that turns interaction off.
		public virtual bool IsInteractable() {
			if (!_interactable) return false;
			for (var t = transform; t != null; t = t.parent) {
				var g = t.GetComponent<CanvasGroup>();
				if (g == null || !g.enabled) continue;
				if (!g.interactable) return false;
				if (g.ignoreParentGroups) break;
			}
			return true;
		}

		/// Whether a pointer is pressing the control now.
		protected bool IsPressed() { return IsActive() && pointerDown; }

		public virtual void OnPointerDown(PointerEventData eventData) {
			if (IsActive() && IsInteractable()) pointerDown = true;
		}
		public virtual void OnPointerUp(PointerEventData eventData) {
			pointerDown = false;
		}

		protected override void OnDisable() {
			pointerDown = false;
			base.OnDisable();
		}

		internal override void ResetState() { pointerDown = false; }
	}
}
