// Stand-in for Unity's UnityEngine.UI.Slider: a value between 0 and 1 (Unity's default range); a
// change of value raises onValueChanged with the new one.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		float _value;
		SliderEvent _onValueChanged = new SliderEvent();

		public SliderEvent onValueChanged {
			get { return _onValueChanged; }
			set { _onValueChanged = value; }
		}
		public virtual float value {
			get { return _value; }
			set { Set(value); }
		}

		void Set(float input) {
			var v = Mathf.Clamp01(input);
			if (v == _value) return;
			_value = v;
			_onValueChanged.Invoke(v);
		}
	}
}
