// Stand-in for UniRx's schedulers (UniRx.IScheduler, UniRx.Scheduler, FrameCountType): Unity's
// main-thread schedulers run the work of System.Reactive's time operators (Timer, Interval,
// Delay ...) on the engine stand-in's frames, at the first frame whose game time (or, ignoring
// time scale, unscaled time) has reached the due time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	/// A scheduler System.Reactive's operators can run on.
	public interface IScheduler : System.Reactive.Concurrency.IScheduler
	{
	}

	/// Which of Unity's per-frame loops a frame-counting operator follows.
	public enum FrameCountType
	{
		Update
	}

	public static class Scheduler
	{
		internal static readonly IScheduler MainThread = new FrameScheduler(() => Time.time);

		/// Runs work on the main thread's frames after a span of unscaled time.
		public static readonly IScheduler MainThreadIgnoreTimeScale = new FrameScheduler(() => Time.unscaledTime);

		public static class DefaultSchedulers
		{
			/// The scheduler of the time operators called without one: the main thread, scaled time.
			public static IScheduler TimeBasedOperations { get { return MainThread; } }
		}
	}

	/// Work queued by due time on a clock that advances with the frames; each frame, after the
	/// behaviours' Update, runs the work that was due when the frame began its pass, in due order
	/// (work queued meanwhile waits for the next frame).
	sealed class FrameScheduler : IScheduler
	{
		static readonly DateTimeOffset start = DateTimeOffset.UnixEpoch;

		readonly Func<float> clock;
		readonly List<Work> queue = new List<Work>();

		internal FrameScheduler(Func<float> clock) {
			this.clock = clock;
			EngineLoop.Updated += RunDue;
		}

		public DateTimeOffset Now { get { return start + TimeSpan.FromSeconds(clock()); } }

		public IDisposable Schedule<TState>(TState state, Func<System.Reactive.Concurrency.IScheduler, TState, IDisposable> action) {
			return Schedule(state, TimeSpan.Zero, action);
		}
		public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<System.Reactive.Concurrency.IScheduler, TState, IDisposable> action) {
			return Schedule(state, dueTime - Now, action);
		}
		public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<System.Reactive.Concurrency.IScheduler, TState, IDisposable> action) {
			var work = new Work(this, clock() + (float)Math.Max(0d, dueTime.TotalSeconds), () => action(this, state));
			lock (queue) queue.Add(work);
			return work;
		}

		void RunDue() {
			float now = clock();
			List<Work> due;
			lock (queue) {
				due = queue.FindAll(w => w.due <= now);
				queue.RemoveAll(w => w.due <= now);
			}
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (var w in due) w.Run();
		}

		sealed class Work : IDisposable
		{
			readonly FrameScheduler owner;
			internal readonly float due;
			readonly Func<IDisposable> action;
			IDisposable inner;
			bool disposed;

			internal Work(FrameScheduler owner, float due, Func<IDisposable> action) {
				this.owner = owner;
				this.due = due;
				this.action = action;
			}

			internal void Run() {
				if (disposed) return;
				try { inner = action(); }
				catch (Exception e) { Debug.LogException(e); }
				if (disposed) inner?.Dispose();
			}

			public void Dispose() {
				if (disposed) return;
				disposed = true;
				lock (owner.queue) owner.queue.Remove(this);
				inner?.Dispose();
			}
		}
	}

	/// The engine stand-in's frames as a stream: Time.frameCount once a frame, after the
	/// behaviours' Update. An exception of an observer is logged and the frame goes on, as Unity
	/// does with a failing coroutine.
	static class FrameLoop
	{
		internal static readonly IObservable<long> Updates = System.Reactive.Linq.Observable.Create<long>(observer => {
			Action tick = () => {
				try { observer.OnNext(Time.frameCount); }
				catch (Exception e) { Debug.LogException(e); }
			};
			EngineLoop.Updated += tick;
			return () => EngineLoop.Updated -= tick;
		});

		/// The frames after the one running when subscribed.
		internal static IObservable<long> NextUpdates() {
			return System.Reactive.Linq.Observable.Defer(() => {
				long subscribedFrame = Time.frameCount;
				return System.Reactive.Linq.Observable.Where(Updates, frame => frame > subscribedFrame);
			});
		}
	}
}
