/*
 * Bobs a UI element about the anchored position it had at Awake, along y or, with _isSide, along
 * x. It writes the result through a ReactiveProperty subscribed to the RectTransform.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jalriren.UI
{
	public class HarmonicMove : MonoBehaviour
	{
		[SerializeField]
		bool _isReverse;
		[SerializeField]
		bool _isSide;

		private Vector2 _basePos = default (Vector2);

		[SerializeField]
		float _sec;
		[SerializeField]
		float _upAndDownRadius = 5;
		[SerializeField]
		float _frequency = 1;

		ReactiveProperty<Vector2> _anchoredPos = new ReactiveProperty<Vector2> (Vector2.zero);

		private RectTransform rectTransform {
			get { return transform as RectTransform; }
		}

		private void Awake()
		{
			_anchoredPos.Value = _basePos = rectTransform.anchoredPosition;
			_anchoredPos.Subscribe(a => {
				rectTransform.anchoredPosition = a;
			});
		}
	
		// Update is called once per frame
		void Update () {
			if (_isSide) {
				// The offset is radius·sin(2π·_sec·_frequency), negated when reversed: with radius
				// 5 and frequency 1 it is +5 at 0.25 s and −5 at 0.75 s.
				_anchoredPos.Value = new Vector2 (_basePos.x + _upAndDownRadius * Mathf.Sin (2 * Mathf.PI * _sec * _frequency * (_isReverse ? -1 : 1)), _basePos.y);
			} else {
				_anchoredPos.Value = new Vector2 (_basePos.x, _basePos.y + _upAndDownRadius * Mathf.Sin (2 * Mathf.PI * _sec * _frequency * (_isReverse ? -1 : 1)));
			}

			_sec += Time.deltaTime;
		}

		/// <summary>
		/// The phase is _sec times frequency, so changing frequency mid-motion moves the element to
		/// a new point on its wave at once.
		/// </summary>
		public void SetFrequency(float frequency){
			_frequency = frequency;
		}
	}
}
