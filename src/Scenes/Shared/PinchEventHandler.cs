/*
 * Adds two-finger zoom to the scroll view through the delegates of PointerEventHandlerBase.
 * Initialize has to run to register them. The base calls _onPinchStart when a second finger lands
 * and _onPinchAction on drags during a pinch. The scale changes in a straight line with the change
 * in finger distance, is clamped to the min/max range, and the content is shifted so it scales
 * about the view's anchored position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared
{
    public class PinchEventHandler : PointerEventHandlerBase
    {
        public float multiPinchRate
        {
            set
            {
                _multiPinchRate = value;
            }
        }

        public float minScale
        {
            set
            {
                _minScale = value;
            }
        }

        public float maxScale
        {
            set
            {
                _maxScale = value;
            }
        }

        public void Initialize()
        {
            _onPinchStart = () =>
            {
                // Stores the state at pinch start, so each later step is computed from the start
                // rather than added frame by frame.
                _initialPinchScale = content.localScale;
                _initialPinchDistance = GetPinchDistance();
            };

            _onPinchAction = () =>
            {
                // Stops the ScrollRect's inertia so it does not move the content while it is being
                // rescaled.
                StopMovement();

                var currentScale = content.localScale;

                // Example: at start scale 1, fingers closing from 400 to 100 apart with a rate of
                // 1 give 1 + (100 - 400) / 1000 = 0.7. Spreading from 200 to 400 gives 1.2, which
                // the default maximum clamps to 1.0.
                var scale = _initialPinchScale.x + (GetPinchDistance() - _initialPinchDistance) / PINCH_RATE * _multiPinchRate;
                scale = Mathf.Clamp(scale, _minScale, _maxScale);
                content.GetRectTransform().localScale = Vector3.one * scale;

                var diffPosition = content.anchoredPosition - viewRect.anchoredPosition;
                // Scales the content's offset from the view by the ratio of new scale to old
                // scale. An offset of 100 at scale 1 becomes 70 at scale 0.7, so the view's point
                // stays fixed.
                diffPosition *= scale / currentScale.x;
                content.anchoredPosition = viewRect.anchoredPosition + diffPosition;


                // Keeps the scroll position inside the content after the change in scale.
                var x = Mathf.Clamp(normalizedPosition.x, 0, 1); // はみ出し防止 (0 ～ 1)
                var y = Mathf.Clamp(normalizedPosition.y, 0, 1);
                normalizedPosition = new Vector2(x, y);

            };
        }

        //ピンチの距離を測る処理
        float GetPinchDistance()
        {
            // With fewer than two touches the distance is 0.
            if (Input.touchCount < 2)
            {
                return 0f;
            }

            Touch oneTouch = Input.GetTouch(0);
            Touch twoTouch = Input.GetTouch(1);
            return Vector2.Distance(oneTouch.position, twoTouch.position);
        }

        const float PINCH_RATE = 1000;


        protected float _initialPinchDistance;
        protected Vector2 _initialPinchScale;//ピンチ開始時のScale


        private float _multiPinchRate = 1;//ピンチを強化するためのレート

        private float _minScale = 0.5f;
        private float _maxScale = 1.0f;
    }
}
