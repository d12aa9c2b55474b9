// Stand-in for Unity's UnityEngine.EventSystems event data and handler interfaces: what a pointer
// press, click or drag hands to the components that implement the handlers.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		/// Where the pointer is now, in screen pixels.
		public Vector2 position { get; set; }
		/// Where the pointer went down.
		public Vector2 pressPosition { get; set; }
		/// How far the pointer moved since the last event.
		public Vector2 delta { get; set; }
	}

	/// One hit of EventSystem.RaycastAll.
	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	/// Stands in for the component that forwards a scene's pointer events to listeners set in the
	/// editor; the client only turns it on and off.
	public class EventTrigger : MonoBehaviour { }
}
