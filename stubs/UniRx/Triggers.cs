// Stand-in for UniRx's UniRx.Triggers: UpdateAsObservable and OnDestroyAsObservable, streams of a
// GameObject's Update and OnDestroy messages, raised by trigger components added to the object.
// The engine stand-in sends the messages, so a trigger follows its object as a script would:
// Update while active and enabled, OnDestroy when the object is destroyed.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx.Triggers
{
	public static class ObservableTriggerExtensions
	{
		/// Emits on each Update of the component's GameObject; completes when it is destroyed.
		public static ObservableStream<Unit> UpdateAsObservable(this Component component) {
			if (component == null || component.gameObject == null) return Observable.Empty<Unit>();
			return Trigger<ObservableUpdateTrigger>(component.gameObject).UpdateAsObservable();
		}

		/// Emits once and completes when the component's GameObject is destroyed (at once if it
		/// already is).
		public static ObservableStream<Unit> OnDestroyAsObservable(this Component component) {
			if (component == null || component.gameObject == null) return Observable.Return(Unit.Default);
			return Trigger<ObservableDestroyTrigger>(component.gameObject).OnDestroyAsObservable();
		}

		internal static T Trigger<T>(GameObject gameObject) where T : Component {
			var trigger = gameObject.GetComponent<T>();
			if (trigger == null) trigger = gameObject.AddComponent<T>();
			return trigger;
		}
	}

	public class ObservableUpdateTrigger : MonoBehaviour
	{
		Subject<Unit> update;

		void Update() { update?.OnNext(Unit.Default); }
		void OnDestroy() { update?.OnCompleted(); }

		internal ObservableStream<Unit> UpdateAsObservable() {
			return Observable.Stream(update ??= new Subject<Unit>());
		}

		/// A copy made by Instantiate has its own stream, as Unity leaves it unserialized.
		internal override void ResetForCopy(GameObject go) {
			base.ResetForCopy(go);
			update = null;
		}
	}

	public class ObservableDestroyTrigger : MonoBehaviour
	{
		bool called;
		Subject<Unit> onDestroy;
		List<IDisposable> disposeOnDestroy;

		void OnDestroy() {
			if (called) return;
			called = true;
			if (disposeOnDestroy != null) foreach (var d in disposeOnDestroy) d.Dispose();
			disposeOnDestroy = null;
			onDestroy?.OnNext(Unit.Default);
			onDestroy?.OnCompleted();
		}

		internal ObservableStream<Unit> OnDestroyAsObservable() {
			if (called || this == null) return Observable.Return(Unit.Default);
			return Observable.Stream(onDestroy ??= new Subject<Unit>());
		}

		/// Disposes the disposable when the GameObject is destroyed (at once if it already is).
		internal void AddDisposableOnDestroy(IDisposable disposable) {
			if (called || this == null) { disposable.Dispose(); return; }
			(disposeOnDestroy ??= new List<IDisposable>()).Add(disposable);
		}

		internal override void ResetForCopy(GameObject go) {
			base.ResetForCopy(go);
			called = false;
			onDestroy = null;
			disposeOnDestroy = null;
		}
	}
}
