/*
 * Once Initialize supplies a non-zero base scale, squashes the object in each 1-second cycle. x
 * shrinks and y grows by up to 0.05 over the first 0.1 s, then the scale returns to the base by
 * 0.2 s and stays there for the rest of the cycle, with z held at 1.
 */
using UnityEngine;

namespace Jalriren.UI
{
	public class ConvulsionsMove : MonoBehaviour {

		private float _sec;

		Vector3 _baseScale;
		// Use this for initialization
		public void Initialize (Vector3 baseScale) {
			this._baseScale = baseScale;
		}
		
		// Update is called once per frame
		void Update () {
			if (_baseScale == default (Vector3)) {
				return;
			}

			if (_sec < 0.1f) {
				transform.localScale = new Vector3 (_baseScale.x - _sec * 0.5f, _baseScale.y + _sec * 0.5f, 1.0f);
			} else if (_sec < 0.2f) {
				transform.localScale = new Vector3 (_baseScale.x - 0.05f + _sec * 0.25f, _baseScale.y + 0.05f - _sec * 0.25f, 1.0f);
			}

			_sec += Time.deltaTime;

			if (_sec > 1.0f) {
				_sec = 0;
			}
		}
	}
}
