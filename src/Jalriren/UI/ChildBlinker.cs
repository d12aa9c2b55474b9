/*
 * When there are at least two, blinks the active CanvasGroups under this object, its own included,
 * in a rotating wave of cosine alphas. One Update subscription drives them, and each
 * CreateBlinkSubscription call replaces it.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Jalriren.UI
{
	public class ChildBlinker : MonoBehaviour
	{

		List<System.IDisposable> _subscriptions = new List<System.IDisposable>();

		public void CreateBlinkSubscription ()
		{
			Dispose ();
			var canvasGroups = transform.GetComponentsInChildren<CanvasGroup> (false);
			var sec = 0f;
			var blinkObjNum = canvasGroups.Length;
			if (blinkObjNum < 2) {
				return;
			}
			_subscriptions.Add (transform.UpdateAsObservable ().Subscribe (_ => {
				sec += Time.deltaTime;
				for (var i = 0; i < blinkObjNum; i++) {
					// Phases are spread evenly: with 3 groups the offsets are 0, 2π/3 and 4π/3, so
					// each peaks in turn once per 2π seconds.
					canvasGroups [i].alpha = 2 * blinkObjNum * Mathf.Cos (sec + 2 * Mathf.PI / blinkObjNum * i);
				}
			}));
		}

		void Dispose ()
		{
			foreach (var subscription in _subscriptions) {
				subscription.Dispose ();
			}
			_subscriptions.Clear ();
		}
	}
}
