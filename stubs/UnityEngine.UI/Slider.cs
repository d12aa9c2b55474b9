// Stand-in for Unity's UnityEngine.UI.Slider: a value between minValue and maxValue (whole
// numbers only if wholeNumbers is set); a change of value raises onValueChanged with the new one.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		float _value, _minValue, _maxValue = 1f;
		bool _wholeNumbers;
		SliderEvent _onValueChanged = new SliderEvent();

		public SliderEvent onValueChanged {
			get { return _onValueChanged; }
			set { _onValueChanged = value; }
		}
		public float minValue {
			get { return _minValue; }
			set { _minValue = value; Set(_value); }
		}
		public float maxValue {
			get { return _maxValue; }
			set { _maxValue = value; Set(_value); }
		}
		public bool wholeNumbers {
			get { return _wholeNumbers; }
			set { _wholeNumbers = value; Set(_value); }
		}
		public virtual float value {
			get { return _value; }
			set { Set(value); }
		}

		void Set(float input) {
			var v = Mathf.Clamp(input, _minValue, _maxValue);
			if (_wholeNumbers) v = Mathf.Round(v);
			if (v == _value) return;
			_value = v;
			_onValueChanged.Invoke(v);
		}
	}
}
