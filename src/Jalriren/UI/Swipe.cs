/*
 * Detects one swipe per drag. OnBeginDrag records the time and the press position. OnEndDrag
 * measures the gesture's duration and distance, and if the gesture was quick and long enough,
 * calls the callback for its dominant direction. A null callback leaves that direction ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalriren.UI
{
    public class Swipe: UIBehaviour, IBeginDragHandler,
        IDragHandler, IEndDragHandler
    {

        public delegate void OnSwipe();

        public OnSwipe onSwipeUp;
        public OnSwipe onSwipeDown;
        public OnSwipe onSwipeLeft;
        public OnSwipe onSwipeRight;

        private Vector2 _fingerStartPos = Vector2.zero;
        const float MAX_SWIPE_TIME = 0.5f;
        const float MIN_SWIPE_DIST = 50.0f;
        float _fingerStartTime = 0;
        public float maxSwipeTime = 0.5f;
        public float minSwipeDist = 50.0f;

        protected override void Awake()
        {}

        // Use this for initialization
        protected override void Start()
        {}

        // Update is called once per frame
        void Update()
        {

        }

        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            _fingerStartTime = Time.time;
            // pressPosition is where the pointer first went down, so the distance counts from the
            // initial touch rather than from where dragging began.
            _fingerStartPos = eventData.pressPosition;
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
        }

        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            float gestureTime = Time.time - _fingerStartTime;
            float gestureDist;

            gestureDist = (eventData.position - _fingerStartPos).magnitude;
            // Drags lasting longer than maxSwipeTime, 0.5 seconds by default, are not swipes.
            if (gestureTime > maxSwipeTime)
            {
                return;
            }

            //swipeしていない場合は何もしない
            if (gestureDist < minSwipeDist)
            {
                return;
            }

            //最初のタッチと最後のタッチの位置ベクトル
            Vector2 direction = eventData.position - _fingerStartPos;
            Vector2 swipeType = Vector2.zero;

            //X方向への変化量の方が大きかったら
            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
            {
                //X方向の出力を有効に
                swipeType = Vector2.right * Mathf.Sign(direction.x);
            }
            else
            {
                //Y方向の出力を有効に
                swipeType = Vector2.up * Mathf.Sign(direction.y);
            }

            //取得したX方向の入力が0ではなかったら左右どちらかに入力が入っている
            if (swipeType.x != 0.0f)
            {
                //取得した値が0より大きかったら
                if (swipeType.x > 0.0f)
                {
                    if (onSwipeRight != null)
                        onSwipeRight();
                }
                else
                {
                    if (onSwipeLeft != null)
                        onSwipeLeft();
                }
            }

            //取得したY方向の入力が0ではなかったら上下どちらかに入力が入っている
            if (swipeType.y != 0.0f)
            {
                //取得した値が0より大きかったら
                if (swipeType.y > 0.0f)
                {
                    if (onSwipeUp != null)
                        onSwipeUp();
                }
                else
                {
                    if (onSwipeDown != null)
                        onSwipeDown();
                }
            }
        }
    }
}
