// Stand-in for UniRx's ObservableWWW and WWWErrorException: a download with the engine
// stand-in's WWW as a stream. Subscribing starts the request; each frame until it is done the
// progress is reported; then the WWW is given and the stream completes, or, when the WWW has an
// error, the stream ends with a WWWErrorException. Unsubscribing disposes the WWW.
using System;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class ObservableWWW
	{
		public static ObservableStream<WWW> GetWWW(string url, IProgress<float> progress = null) {
			return Observable.Stream(Rx.Create<WWW>(observer => {
				var www = new WWW(url);
				var frames = FrameLoop.Updates.Subscribe(_ => {
					progress?.Report(www.progress);
					if (!www.isDone) return;
					if (!string.IsNullOrEmpty(www.error)) {
						observer.OnError(new WWWErrorException(www));
						return;
					}
					observer.OnNext(www);
					observer.OnCompleted();
				});
				return new CompositeDisposable(frames, www);
			}));
		}
	}

	public class WWWErrorException : Exception
	{
		public WWWErrorException(WWW www) : base(www.url + ": " + www.error) { WWW = www; }

		public WWW WWW { get; private set; }
	}
}
