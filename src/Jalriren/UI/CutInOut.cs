/*
 * Slides and fades a UI panel in or out with GoKit tweens, optionally trailing fading copies of
 * itself. Position tweens drive the Value of a ReactiveProperty, and a subscription set up in
 * Awake writes that value to the RectTransform's anchoredPosition. Alpha tweens act on the
 * CanvasGroup directly. Each new tween first destroys the previous one of its kind, and the
 * instant methods destroy both so a running tween cannot overwrite the value they set.
 */
using System;
using UnityEngine;
using UniRx;
namespace Jalriren.UI
{
	[RequireComponent(typeof(CanvasGroup))]
	public class CutInOut : MonoBehaviour
	{
		private const float FADE_IN_ANCHORED_POSX = -300;
		private const float FADE_OUT_ANCHORED_POSX = -1024;

		GoTween _posTween;
		GoTween _alphaTween;

		CanvasGroup _canvasGroup;
		private CanvasGroup canvasGroup {
			get {
				if (_canvasGroup == null) {
					_canvasGroup = transform.GetComponent<CanvasGroup> ();
				}
				return _canvasGroup;
			}
		}

		private RectTransform rectTransform {
			get { return transform as RectTransform; }
		}

		ReactiveProperty<Vector2> _anchoredPos = new ReactiveProperty<Vector2> ();

		System.IDisposable _afterImageSubscrption;

		private void Awake()
		{
			_anchoredPos.Value = rectTransform.anchoredPosition;
			_anchoredPos.Subscribe (a =>  {
				rectTransform.anchoredPosition = a;
			});
		}
			
		public void StartFadeIn (float duration, Vector2 to, bool createAfterImage = false)
		{
			anchoredPosTo (duration, to).play ();
			alphaTo (duration, 1f).play ();

			if (createAfterImage) {
				CreateAfterImagesSubscription (duration);
			}
		}

		public void FadeInNoTime (Vector2 to)
		{
			DisposePosTween ();
			DisposeAlphaTween ();
			_anchoredPos.Value = to;
			canvasGroup.alpha = 1;
		}

		public void StartFadeOut (float duration, Vector2 to)
		{
			anchoredPosTo (duration, to).play ();
			alphaTo (duration, 0f).play ();
		}

		public void FadeOutNoTime (Vector2 to)
		{
			DisposePosTween (); 
			DisposeAlphaTween ();
			_anchoredPos.Value = to;
			canvasGroup.alpha = 0;
		}

		/// <summary>
		/// 全ての子スプライトを削除
		/// </summary>
		public void ClearChild ()
		{
			foreach (Transform child in transform) {
				Destroy (child.gameObject);
			}
		}

		private GoTween anchoredPosTo (float duration, Vector2 pos)
		{
			DisposePosTween ();
			var config = new GoTweenConfig ();
			config.easeType = GoEaseType.CubicOut;
			config.vector2Prop ("Value", pos);

			// Resyncs the property from the actual position so the tween starts where the panel is
			// now, even if something else moved it.
			_anchoredPos.Value = (transform as RectTransform).anchoredPosition;

			_posTween = Go.to (_anchoredPos, duration, config);
			_posTween.setOnCompleteHandler (t => {
				_posTween.destroy ();
			});
			_posTween.play ();

			return _posTween;
		}

		private GoTween alphaTo (float duration, float alpha)
		{
			DisposeAlphaTween ();
			GoTweenConfig config = new GoTweenConfig ();
			config.floatProp ("alpha", alpha);
			_alphaTween = Go.to (canvasGroup, duration, config);

			_alphaTween.setOnCompleteHandler (t => {
				_alphaTween.destroy ();
			});
			_alphaTween.play ();

			return _alphaTween;
		}

		void CreateAfterImagesSubscription (float duration)
		{			
			if (_afterImageSubscrption != null) {
				_afterImageSubscrption.Dispose();
				_afterImageSubscrption = null;
			}
			// Fires four times, one quarter of duration apart: with duration 0.4 a copy appears at
			// 0.1, 0.2, 0.3 and 0.4 s. AddTo ties the subscription to this object's lifetime.
			_afterImageSubscrption = Observable.Interval (System.TimeSpan.FromSeconds (duration / 4)).Take (4).Subscribe (_ => {
				CreateAfterImage ();
			}).AddTo (this);
		}

		void CreateAfterImage ()
		{
			// The clone copies this whole object, children included, and is placed under the same
			// parent at the same anchored position. It is half transparent and first among
			// siblings, so it draws behind the original. It fades to zero in place over 0.5 s and
			// is destroyed just after.
			var afterImage = Instantiate (gameObject);
			afterImage.transform.SetParent (transform.parent, false);
			(afterImage.transform as RectTransform).anchoredPosition = (transform as RectTransform).anchoredPosition;
			afterImage.GetComponent<CanvasGroup> ().alpha = 0.5f;
			afterImage.transform.SetAsFirstSibling ();
			afterImage.GetComponent<CutInOut> ().StartFadeOut (0.5f, (afterImage.transform as RectTransform).anchoredPosition);
			Destroy (afterImage.gameObject, 0.51f);
		}

		void DisposePosTween ()
		{
			if (_posTween != null) {
				_posTween.destroy ();
				_posTween = null;
			}
		}

		void DisposeAlphaTween ()
		{
			if (_alphaTween != null) {
				_alphaTween.destroy ();
				_alphaTween = null;
			}
		}

		void OnDestroy ()
		{
			DisposeAlphaTween ();
			DisposePosTween ();
		}

	}
}
