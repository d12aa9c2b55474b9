// Stand-in for UniRx's Disposable and its AddTo extension: Disposable.Empty is System.Reactive's;
// AddTo(component) disposes a subscription when the component's GameObject is destroyed.
using System;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
	public static class Disposable
	{
		public static IDisposable Empty { get { return System.Reactive.Disposables.Disposable.Empty; } }
	}

	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable {
			if (gameObjectComponent == null || gameObjectComponent.gameObject == null) {
				disposable.Dispose();
				return disposable;
			}
			ObservableTriggerExtensions.Trigger<ObservableDestroyTrigger>(gameObjectComponent.gameObject).AddDisposableOnDestroy(disposable);
			return disposable;
		}
	}
}
