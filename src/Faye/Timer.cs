/*
 * Runs a callback once after a delay on Unity's main thread, ignoring the time scale. It returns a
 * handle, and disposing that handle before the delay ends cancels the callback.
 */
using System;
using UniRx;

namespace Faye
{
	public class Timer
	{
		public static IDisposable FromMilliseconds(float milliseoconds, Action callback)
		{
			// Example: 1500 ms becomes 1.5 seconds.
			return Timer.FromSeconds(milliseoconds / 1000f, callback);
		}

		public static IDisposable FromSeconds(float seconds, Action callback)
		{
			IScheduler scheduler = UniRx.Scheduler.MainThreadIgnoreTimeScale;

			return UniRx.Observable.Timer(System.TimeSpan.FromSeconds(seconds), scheduler)
				.Subscribe(_ => callback());
		}
	}
}
