// Stand-in for the RSG promise library: the promise interface, in RSG.Utils where the client
// imports it. Only the members the client calls.
using System;

namespace RSG.Utils
{
	public interface IPromise<T>
	{
		/// Runs onResolved with the value and follows the promise it returns; a rejection (or an
		/// exception thrown by onResolved) rejects the returned promise without calling it, so a
		/// chain of Then skips to its Catch.
		IPromise<TNext> Then<TNext>(Func<T, IPromise<TNext>> onResolved);

		/// Runs onResolved when the promise resolves (at once if it already has) and returns the
		/// same promise.
		IPromise<T> Done(Action<T> onResolved);
		IPromise<T> Done(Action onResolved);

		/// Runs onRejected when the promise is rejected (at once if it already was) and returns
		/// the same promise.
		IPromise<T> Catch(Action<Exception> onRejected);
	}
}
