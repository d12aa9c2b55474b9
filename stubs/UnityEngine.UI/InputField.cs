// Stand-in for Unity's UnityEngine.UI.InputField: an editable text. Setting text raises
// onValueChanged when it changes; a click (or ActivateInputField) starts editing, and the end of
// the edit (DeactivateInputField, or the field being disabled) raises onEndEdit with the text.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		string _text = "";
		bool editing;
		OnChangeEvent _onValueChanged = new OnChangeEvent();
		SubmitEvent _onEndEdit = new SubmitEvent();

		public OnChangeEvent onValueChanged {
			get { return _onValueChanged; }
			set { _onValueChanged = value; }
		}
		public SubmitEvent onEndEdit {
			get { return _onEndEdit; }
			set { _onEndEdit = value; }
		}

		public string text {
			get { return _text; }
			set {
				var v = value ?? "";
				if (v == _text) return;
				_text = v;
				_onValueChanged.Invoke(v);
			}
		}

		public void ActivateInputField() {
			if (IsActive() && IsInteractable()) editing = true;
		}
		public void DeactivateInputField() {
			if (!editing) return;
			editing = false;
			_onEndEdit.Invoke(_text);
		}

		public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }

		protected override void OnDisable() {
			DeactivateInputField();
			base.OnDisable();
		}

		internal override void ResetState() {
			base.ResetState();
			editing = false;
		}
	}
}
