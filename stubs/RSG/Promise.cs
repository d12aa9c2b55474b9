// Stand-in for the RSG promise library: a promise settled once by Resolve or Reject, running its
// handlers synchronously, in the order they were added, when it settles (or at once when added
// to a settled promise). Only the members the client calls.
using System;
using System.Collections.Generic;

namespace RSG.Utils
{
	public class Promise<T> : IPromise<T>
	{
		enum State { Pending, Resolved, Rejected }

		State state = State.Pending;
		T value;
		Exception error;
		List<Action<T>> resolveHandlers = new List<Action<T>>();
		List<Action<Exception>> rejectHandlers = new List<Action<Exception>>();

		public Promise() { }

		/// Only the first Resolve or Reject settles the promise; later ones are ignored.
		public void Resolve(T value) {
			if (state != State.Pending) return;
			state = State.Resolved;
			this.value = value;
			var handlers = resolveHandlers;
			resolveHandlers = null;
			rejectHandlers = null;
			foreach (var handler in handlers) handler(value);
		}

		public void Reject(Exception error) {
			if (state != State.Pending) return;
			state = State.Rejected;
			this.error = error;
			var handlers = rejectHandlers;
			resolveHandlers = null;
			rejectHandlers = null;
			foreach (var handler in handlers) handler(error);
		}

		public IPromise<TNext> Then<TNext>(Func<T, IPromise<TNext>> onResolved) {
			var next = new Promise<TNext>();
			OnResolved(v => {
				IPromise<TNext> result;
				try {
					result = onResolved(v);
				} catch (Exception e) {
					next.Reject(e);
					return;
				}
				result.Done(next.Resolve);
				result.Catch(next.Reject);
			});
			OnRejected(next.Reject);
			return next;
		}

		public IPromise<T> Done(Action<T> onResolved) {
			OnResolved(onResolved);
			return this;
		}

		public IPromise<T> Done(Action onResolved) {
			OnResolved(v => onResolved());
			return this;
		}

		public IPromise<T> Catch(Action<Exception> onRejected) {
			OnRejected(onRejected);
			return this;
		}

		void OnResolved(Action<T> handler) {
			if (state == State.Pending) resolveHandlers.Add(handler);
			else if (state == State.Resolved) handler(value);
		}

		void OnRejected(Action<Exception> handler) {
			if (state == State.Pending) rejectHandlers.Add(handler);
			else if (state == State.Rejected) handler(error);
		}
	}
}
