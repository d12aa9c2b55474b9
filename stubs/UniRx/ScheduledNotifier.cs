// Stand-in for UniRx's ScheduledNotifier<T>: an IProgress<T> whose reports go, as they are made,
// to the observers subscribed to it (a System.Reactive Subject).
using System;
using System.Reactive.Subjects;

namespace UniRx
{
	public class ScheduledNotifier<T> : ObservableStream<T>, IProgress<T>
	{
		readonly Subject<T> reports = new Subject<T>();

		public void Report(T value) { reports.OnNext(value); }

		public override IDisposable Subscribe(IObserver<T> observer) { return reports.Subscribe(observer); }
	}
}
