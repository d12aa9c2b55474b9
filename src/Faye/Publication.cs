/*
 * Wraps a Promise<int> so that callers can attach completion callbacks through Done, which passes
 * them straight to the promise.
 */
using System;
using RSG.Utils;
namespace Faye
{
	public class Publication
	{
		public Promise<int> promise;

		public Publication()
		{
			this.promise = new Promise<int>();
		}

		public IPromise<int> Done(Action callback)
		{
			return this.promise.Done(callback);
		}

		public IPromise<int> Done(Action<int> callback)
		{
			return this.promise.Done(callback);
		}
	}
}
