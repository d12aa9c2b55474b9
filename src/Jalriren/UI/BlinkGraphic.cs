/*
 * Makes a UI graphic pulse its alpha and, optionally, its RGB between the colour captured by
 * Initialize and goalRatio times that colour. Awake finds the MaskableGraphic on this object and
 * captures its colour. Update advances _sec only while the graphic is enabled and feeds it to the
 * cosine formulas. SetLimitSec jumps straight to the dim end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;
using System;
namespace Jalriren.UI
{
	public class BlinkGraphic : MonoBehaviour
	{
		private MaskableGraphic _graphic;
		private Color _originalColor = new Color (0, 0, 0);
		private float _sec;
		public bool _alphaVibration = true;
		public bool _colorVinration;
		[SerializeField]
		private float _vibrationSec = 0.5f;
		public float goalRatio = 0.5f;

		public float sec {
			get { return _sec; }
			set { _sec = value; }
		}

		void Awake ()
		{
			_graphic = transform.GetComponent<MaskableGraphic> ();
			if (_graphic == null) {
				return;
			}
			Initialize ();
		}


		public void Initialize ()
		{
			if (_graphic == null) {
				_graphic = transform.GetComponent<MaskableGraphic> ();
			}
			_originalColor = _graphic.color;
			_sec = 0;
		}

		// Update is called once per frame
		void Update ()
		{
			if (_graphic == null) {
				return;
			}
			if (!_graphic.enabled) {
				return;
			}
			_sec += Time.deltaTime;

			if (_alphaVibration) {
				AlphaVibration ();
			}

			if (_colorVinration) {
				ColorVibration ();
			}
		}

		void ColorVibration ()
		{
			// Each channel is original*((1+goalRatio)/2 +
			// (1-goalRatio)/2*cos(π·_sec/_vibrationSec)). With goalRatio 0.5, red 1 and
			// _vibrationSec 0.5, red is 1 at _sec 0, 0.5 at _sec 0.5 and back to 1 at _sec 1.0, so
			// a full cycle is twice _vibrationSec.
			var r = (1 + goalRatio) * 0.5f * _originalColor.r + (1 - goalRatio) * 0.5f * _originalColor.r * Mathf.Cos ((float)Math.PI / _vibrationSec * _sec);
			var g = (1 + goalRatio) * 0.5f * _originalColor.g + (1 - goalRatio) * 0.5f * _originalColor.g * Mathf.Cos ((float)Math.PI / _vibrationSec * _sec);
			var b = (1 + goalRatio) * 0.5f * _originalColor.b + (1 - goalRatio) * 0.5f * _originalColor.b * Mathf.Cos ((float)Math.PI / _vibrationSec * _sec);
			_graphic.color = new Color (r, g, b, _graphic.color.a);
		}

		void AlphaVibration ()
		{
			var a = (1 + goalRatio) * 0.5f * _originalColor.a + (1 - goalRatio) * 0.5f * _originalColor.a * Mathf.Cos ((float)Math.PI / _vibrationSec * _sec);
			_graphic.color = new Color (_graphic.color.r, _graphic.color.g, _graphic.color.b, a);
		}

		public void SetLimitSec ()
		{
			sec = _vibrationSec;
			AlphaVibration ();
		}
	}
}
