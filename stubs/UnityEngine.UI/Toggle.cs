// Stand-in for Unity's UnityEngine.UI.Toggle and ToggleGroup: an on/off control that flips when
// clicked and raises onValueChanged with its new state; in a group, turning one on turns the
// others off, and the last one on stays on unless the group allows all off.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		bool _isOn;
		ToggleGroup _group;
		ToggleGroup registered;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn {
			get { return _isOn; }
			set { Set(value); }
		}

		/// The group the toggle belongs to; it takes part while the toggle is enabled.
		public ToggleGroup group {
			get { return _group; }
			set {
				_group = value;
				Register(isActiveAndEnabled ? value : null);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData) {
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}

		protected override void OnEnable() {
			base.OnEnable();
			Register(_group);
		}
		protected override void OnDisable() {
			Register(null);
			base.OnDisable();
		}

		/// Joins a group (leaving the one it was in); one that is on turns the others off.
		void Register(ToggleGroup g) {
			if (registered != null) registered.toggles.Remove(this);
			registered = g;
			if (g == null) return;
			g.toggles.Add(this);
			if (_isOn) g.NotifyToggleOn(this);
		}

		internal void Set(bool value) {
			if (_isOn == value) return;
			_isOn = value;
			if (registered != null && registered.isActiveAndEnabled) {
				if (_isOn) registered.NotifyToggleOn(this);
				else if (!registered.allowSwitchOff && !registered.AnyTogglesOn()) {
					_isOn = true;
					return;
				}
			}
			onValueChanged.Invoke(_isOn);
		}

		internal override void ResetState() {
			base.ResetState();
			registered = null;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		internal List<Toggle> toggles = new List<Toggle>();

		/// Whether every toggle of the group may be off at once.
		public bool allowSwitchOff { get; set; }

		public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }

		/// Turns every other toggle of the group off.
		internal void NotifyToggleOn(Toggle toggle) {
			foreach (var t in toggles.ToArray())
				if (t != toggle) t.Set(false);
		}

		internal override void ResetState() {
			base.ResetState();
			toggles = new List<Toggle>();
		}
	}
}
