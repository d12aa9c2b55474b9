// Stand-in for UniRx's extensions for Unity's UI controls: a Slider's or Toggle's value as a
// stream (its current value when subscribed, then each onValueChanged), and SubscribeToText,
// which shows each item of a stream in a Text.
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class UnityUIComponentExtensions
	{
		public static ObservableStream<float> OnValueChangedAsObservable(this Slider slider) {
			return Observable.Stream(Rx.Create<float>(observer => {
				observer.OnNext(slider.value);
				UnityAction<float> call = observer.OnNext;
				slider.onValueChanged.AddListener(call);
				return () => slider.onValueChanged.RemoveListener(call);
			}));
		}

		public static ObservableStream<bool> OnValueChangedAsObservable(this Toggle toggle) {
			return Observable.Stream(Rx.Create<bool>(observer => {
				observer.OnNext(toggle.isOn);
				UnityAction<bool> call = observer.OnNext;
				toggle.onValueChanged.AddListener(call);
				return () => toggle.onValueChanged.RemoveListener(call);
			}));
		}

		public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text) {
			return ObservableExtensions.Subscribe(source, x => text.text = x == null ? null : x.ToString());
		}
	}
}
