// Stand-in for UniRx's UniRx.Observable: the stream factories and operators the client calls.
// System.Reactive does the work; the time operators run on UniRx's main-thread schedulers and the
// frame operators (NextFrame, DelayFrame) count the engine stand-in's frames.
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using UniRx.Triggers;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class Observable
	{
		internal static ObservableStream<T> Stream<T>(IObservable<T> source) {
			return source as ObservableStream<T> ?? new ReactiveStream<T>(source);
		}

		public static ObservableStream<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) {
			return Stream(Rx.Create(subscribe));
		}
		public static ObservableStream<T> Return<T>(T value) {
			return Stream(Rx.Return(value));
		}
		public static ObservableStream<T> Empty<T>() {
			return Stream(Rx.Empty<T>());
		}

		/// Emits 0 once dueTime of game time has passed, then completes.
		public static ObservableStream<long> Timer(TimeSpan dueTime) {
			return Timer(dueTime, Scheduler.DefaultSchedulers.TimeBasedOperations);
		}
		public static ObservableStream<long> Timer(TimeSpan dueTime, IScheduler scheduler) {
			return Stream(Rx.Timer(dueTime, scheduler));
		}
		/// Emits 0, 1, 2 ... each time period of game time has passed.
		public static ObservableStream<long> Interval(TimeSpan period) {
			return Stream(Rx.Interval(period, Scheduler.DefaultSchedulers.TimeBasedOperations));
		}
		/// Emits once on the next frame, then completes.
		public static ObservableStream<Unit> NextFrame(FrameCountType frameCountType) {
			return Stream(Rx.Select(Rx.Take(FrameLoop.NextUpdates(), 1), _ => Unit.Default));
		}

		public static ObservableStream<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) {
			return Stream(Rx.Where(source, predicate));
		}
		public static ObservableStream<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) {
			return Stream(Rx.Select(source, selector));
		}
		public static ObservableStream<T> Take<T>(this IObservable<T> source, int count) {
			return Stream(Rx.Take(source, count));
		}
		/// The first item, then completion; an error if the source completes empty.
		public static ObservableStream<T> First<T>(this IObservable<T> source) {
			return Stream(Rx.FirstAsync(source));
		}
		/// Resubscribes after an error, retryCount subscriptions in all.
		public static ObservableStream<T> Retry<T>(this IObservable<T> source, int retryCount) {
			return Stream(Rx.Retry(source, retryCount));
		}
		public static ObservableStream<T> Catch<T, TException>(this IObservable<T> source, Func<TException, IObservable<T>> errorHandler) where TException : Exception {
			return Stream(Rx.Catch(source, errorHandler));
		}
		public static ObservableStream<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime, IScheduler scheduler) {
			return Stream(Rx.Delay(source, dueTime, scheduler));
		}
		/// Subscribes to the source once dueTime of game time has passed.
		public static ObservableStream<T> DelaySubscription<T>(this IObservable<T> source, TimeSpan dueTime) {
			return Stream(Rx.DelaySubscription(source, dueTime, Scheduler.DefaultSchedulers.TimeBasedOperations));
		}

		/// Passes each notification on frameCount frames after the frame it came in.
		public static ObservableStream<T> DelayFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType) {
			return Stream(Rx.Create<T>(observer => {
				var pending = new Queue<KeyValuePair<long, Notification<T>>>();
				var frames = FrameLoop.Updates.Subscribe(frame => {
					while (pending.Count > 0 && pending.Peek().Key <= frame) pending.Dequeue().Value.Accept(observer);
				});
				var items = Rx.Materialize(source).Subscribe(n => pending.Enqueue(new KeyValuePair<long, Notification<T>>(Time.frameCount + frameCount, n)));
				return new CompositeDisposable(frames, items);
			}));
		}

		/// Completes when the target's GameObject is destroyed.
		public static ObservableStream<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) {
			return Stream(Rx.TakeUntil(source, target.OnDestroyAsObservable()));
		}
	}
}
