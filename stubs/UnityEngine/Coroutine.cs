// Stand-in for Unity's coroutine types: Coroutine and the yield instructions a coroutine may wait
// on. EngineLoop resumes each coroutine once what it waits for is done.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal object waitingOn;
		internal int resumeFrame;
		internal float resumeTime;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}
		internal void Stop() {
			done = true;
			owner.coroutines.Remove(this);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	/// An operation that finishes in a later frame (scene loads, asset loads).
	public class AsyncOperation : YieldInstruction
	{
		bool _isDone;
		public bool isDone { get { return _isDone; } }
		/// <summary>
		/// Progress is only 0 or 1 here, where Unity reports values in between while the operation
		/// runs.
		/// </summary>
		public float progress { get { return _isDone ? 1f : 0f; } }
		/// <summary>
		/// A handler added after the operation has finished is never called here; Unity calls it at
		/// once.
		/// </summary>
		public event Action<AsyncOperation> completed;

		protected internal void Finish() {
			if (_isDone) return;
			_isDone = true;
			completed?.Invoke(this);
		}
	}
}
