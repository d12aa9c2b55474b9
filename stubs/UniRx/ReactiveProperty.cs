// Stand-in for UniRx's ReactiveProperty<T>: a value whose observers get its current value when
// they subscribe and then every change; setting an equal value notifies no one. Dispose
// completes the observers, and a later subscriber gets only the completion; the value can
// still be read and set. The changes go out through a System.Reactive Subject.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
	public class ReactiveProperty<T> : ObservableStream<T>, IDisposable
	{
		readonly Subject<T> changes = new Subject<T>();
		T value;
		bool disposed;

		public ReactiveProperty() : this(default(T)) { }
		public ReactiveProperty(T initialValue) { value = initialValue; }

		public T Value {
			get { return value; }
			set {
				if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
				this.value = value;
				changes.OnNext(value);
			}
		}

		public override IDisposable Subscribe(IObserver<T> observer) {
			if (disposed) {
				observer.OnCompleted();
				return System.Reactive.Disposables.Disposable.Empty;
			}
			var subscription = changes.Subscribe(observer);
			observer.OnNext(value);
			return subscription;
		}

		public void Dispose() {
			if (disposed) return;
			disposed = true;
			changes.OnCompleted();
		}
	}
}
