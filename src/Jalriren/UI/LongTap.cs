/*
 * Reports press, long tap and release for a UI element from Unity pointer-down events and UniRx
 * per-frame streams. A pointer down fires onPress, then races a hold timer against a watcher for
 * mouse-button-up or drift beyond the shared distance limit. If the watcher wins, the timer is
 * disposed and nothing more fires; if the timer wins, onLongTap and onLongTapScreenPos fire with
 * the press position, and the next mouse-button-up fires onRelease.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalriren.UI
{
    public class LongTap : MonoBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// Both statics are shared by every instance, so changing them affects all LongTap
        /// components; holdOnThreshold copies the default only when the field is initialised.
        /// </summary>
        public static float DEFAULT_HOLD_ON_THRESHOLD = .4f;
        public static float distanceThreshold = 30f;

        [SerializeField] private float holdOnThreshold = DEFAULT_HOLD_ON_THRESHOLD;

        private IDisposable _pointerDownSubscription;
        private IDisposable _pointerUpSubscription;
        private IDisposable _longTapCancelSubscription;

        private Vector2 _touchScreenPos = new Vector2(0f, 0f);
        public Action onLongTap;
        public Action onPress;
        public Action onRelease;

        public Action<float, float> onLongTapScreenPos;

        public void OnPointerDown(PointerEventData eventData)
        {
            _touchScreenPos = eventData.position;
            if (onPress != null) onPress();

            // First makes the timer emit once; its completion disposes the timer and the cancel
            // watcher, so a finished long tap can no longer be cancelled.
            _pointerDownSubscription = Observable.Timer(TimeSpan.FromSeconds(holdOnThreshold))
                .First()
                .Subscribe(_ =>
                {
                    if (onLongTap != null) onLongTap();
                    if (onLongTapScreenPos != null) onLongTapScreenPos(_touchScreenPos.x, _touchScreenPos.y);

                    // onRelease is only reported after a long tap has fired; Take(1) ends this
                    // watcher after the first button-up.
                    _pointerUpSubscription = this.UpdateAsObservable()
                        .Where(n => Input.GetMouseButtonUp(0))
                        .Take(1)
                        .Subscribe(n => { OnPointerReleased(); },
                            () => { _pointerUpSubscription.Dispose(); });
                }, () =>
                {
                    _pointerDownSubscription.Dispose();
                    _longTapCancelSubscription.Dispose();
                });

            // Checked every frame; a release or a drift of 30 units or more before the timer
            // elapses cancels the long tap.
            _longTapCancelSubscription = this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonUp(0) || distanceThreshold <= Vector2.Distance(_touchScreenPos, eventData.position))
                .First()
                .Subscribe(_ => { OnPointerCanceled(); });
        }

        private void OnPointerCanceled()
        {
            if (_pointerDownSubscription != null) _pointerDownSubscription.Dispose();
            if (_longTapCancelSubscription != null) _longTapCancelSubscription.Dispose();
        }

        private void OnPointerReleased()
        {
            if (onRelease != null) onRelease();
        }
    }
}
