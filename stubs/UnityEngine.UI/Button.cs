// Stand-in for Unity's UnityEngine.UI.Button: a Selectable that raises onClick when clicked
// (OnPointerClick, which the event system calls on a press and release over it) while it is
// active and interactable.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent _onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick {
			get { return _onClick; }
			set { _onClick = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData) {
			if (!IsActive() || !IsInteractable()) return;
			_onClick.Invoke();
		}
	}
}
