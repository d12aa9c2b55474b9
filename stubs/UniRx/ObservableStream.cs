// Stand-in for the observables UniRx hands out (its operators' results, ReactiveProperty): an
// IObservable<T> with UniRx's Subscribe(onNext, ...) forms as members. UniRx declares those forms
// as extension methods; here System.Reactive also declares them in namespace System, and a file
// importing both System and UniRx would find two equal matches, so every observable this
// stand-in returns is an ObservableStream<T> and its own Subscribe members are chosen first.
using System;

namespace UniRx
{
	public abstract class ObservableStream<T> : IObservable<T>
	{
		public abstract IDisposable Subscribe(IObserver<T> observer);

		public IDisposable Subscribe(Action<T> onNext) {
			return ObservableExtensions.Subscribe(this, onNext);
		}
		public IDisposable Subscribe(Action<T> onNext, Action<Exception> onError) {
			return ObservableExtensions.Subscribe(this, onNext, onError);
		}
		public IDisposable Subscribe(Action<T> onNext, Action onCompleted) {
			return ObservableExtensions.Subscribe(this, onNext, onCompleted);
		}
	}

	/// An observable built by System.Reactive, handed out as an ObservableStream.
	sealed class ReactiveStream<T> : ObservableStream<T>
	{
		readonly IObservable<T> source;

		internal ReactiveStream(IObservable<T> source) { this.source = source; }

		public override IDisposable Subscribe(IObserver<T> observer) { return source.Subscribe(observer); }
	}
}
