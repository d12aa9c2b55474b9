/*
 * Runs a callback after a delay as a coroutine hosted on App.Instance, once or repeatedly every
 * period. The constructor starts the timer at once; Cancel stops it, and Fire stops it and then
 * calls the callback, so a periodic timer does not run on after Fire.
 */
using System;
using System.Collections;
using UnityEngine;
using Jalriren.Core;

namespace Jalriren.Util
{
    public class GameTimer
    {
        private Coroutine _coroutine;
        private Action _callback;

        public GameTimer(float seconds, Action callback, bool periodic)
        {
            _callback = callback;
            _coroutine = App.Instance.StartCoroutine(WaitAndExec(seconds, callback, periodic));
        }

        public void Cancel()
        {
            App.Instance.StopCoroutine(_coroutine);
        }

        public void Fire() {
            App.Instance.StopCoroutine(_coroutine);
            _callback();
        }

        private IEnumerator WaitAndExec(float seconds, Action callback, bool periodic) {
            int count = 0;
            while (periodic || (!periodic && count == 0)) {
                yield return new WaitForSeconds(seconds);
                callback();
				count++;
            }
		}
	}
}
