// Stand-in for DOTween's Tweener (DG.Tweening): one value of a target moved from where it is when
// the tween starts (its first frame) to an end value over a duration, with DOTween's default ease
// (out-quad), on the engine's frames by the frame's (scaled) Time.deltaTime. It is killed when it
// completes (after its OnComplete runs), when Kill is called, or when its target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public sealed class Tweener
	{
		static readonly List<Tweener> active = new List<Tweener>();

		static Tweener() {
			EngineLoop.Updated += UpdateAll;
		}

		readonly UnityEngine.Object target;
		readonly float duration;
		readonly Func<Action<float>> startValues;
		Action<float> apply;
		float elapsed;
		bool killed;
		Action onComplete;

		/// start reads the start value when the tween starts and returns what sets the value at an
		/// eased progress from 0 to 1.
		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> start) {
			this.target = target;
			this.duration = duration;
			startValues = start;
			active.Add(this);
		}

		/// Runs the action when the tween reaches its end.
		public Tweener OnComplete(Action action) {
			onComplete = action;
			return this;
		}

		/// Stops the tween; with complete, it first jumps to its end and its OnComplete runs.
		public void Kill(bool complete = false) {
			if (killed) return;
			if (complete && !TargetGone()) Finish();
			killed = true;
			active.Remove(this);
		}

		bool TargetGone() { return !ReferenceEquals(target, null) && target == null; }

		void Step(float deltaTime) {
			if (TargetGone()) {
				Kill();
				return;
			}
			if (apply == null) apply = startValues();
			elapsed += deltaTime;
			if (elapsed >= duration) {
				Finish();
				Kill();
				return;
			}
			apply(OutQuad(elapsed / duration));
		}

		void Finish() {
			if (apply == null) apply = startValues();
			apply(1f);
			var action = onComplete;
			onComplete = null;
			action?.Invoke();
		}

		static float OutQuad(float t) { return -t * (t - 2f); }

		static void UpdateAll() {
			var deltaTime = Time.deltaTime;
			foreach (var t in active.ToArray()) {
				if (t.killed) continue;
				try {
					t.Step(deltaTime);
				} catch (Exception e) {
					Debug.LogException(e);
					t.Kill();
				}
			}
		}
	}
}
