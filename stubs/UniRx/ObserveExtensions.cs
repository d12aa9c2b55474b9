// Stand-in for UniRx's ObserveEveryValueChanged: a stream of a value read from an object once a
// frame (after the behaviours' Update of the engine stand-in's frame), given when subscribed and
// then whenever it differs from the last one given. It completes when the object is gone: a
// destroyed UnityEngine.Object, or any other object once it has been garbage collected (it is
// held only weakly).
using System;
using System.Collections.Generic;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class ObserveExtensions
	{
		/// useDefaultEqualityComparer chooses, in UniRx, between EqualityComparer<T>.Default and
		/// Unity's own comparers for its value types, which compare alike; both settings compare
		/// with EqualityComparer<T>.Default here.
		public static ObservableStream<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector, FrameCountType frameCountType = FrameCountType.Update, bool useDefaultEqualityComparer = false) where TSource : class {
			var target = Target(source);
			var comparer = EqualityComparer<TProperty>.Default;
			return Observable.Stream(Rx.Create<TProperty>(observer => {
				var first = target();
				if (first == null) {
					observer.OnCompleted();
					return Disposable.Empty;
				}
				var last = propertySelector(first);
				first = null;
				observer.OnNext(last);
				return FrameLoop.NextUpdates().Subscribe(frame => {
					var current = target();
					if (current == null) {
						observer.OnCompleted();
						return;
					}
					var value = propertySelector(current);
					if (comparer.Equals(last, value)) return;
					last = value;
					observer.OnNext(value);
				});
			}));
		}

		/// The observed object while it lives, null after.
		static Func<TSource> Target<TSource>(TSource source) where TSource : class {
			if (source is UnityEngine.Object) return UnityTarget(source);
			return WeakTarget(new WeakReference<TSource>(source));
		}
		static Func<TSource> UnityTarget<TSource>(TSource source) where TSource : class {
			return () => (source as UnityEngine.Object) == null ? null : source;
		}
		static Func<TSource> WeakTarget<TSource>(WeakReference<TSource> weak) where TSource : class {
			return () => weak.TryGetTarget(out var alive) ? alive : null;
		}
	}
}
