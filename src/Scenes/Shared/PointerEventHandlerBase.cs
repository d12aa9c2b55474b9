/*
 * A ScrollRect subclass that tracks whether a drag or a pinch is in progress and forwards pointer
 * events to protected delegate fields set by subclasses. Update starts a pinch when a second touch
 * begins and ends it only when every finger is lifted. During a pinch, drag events skip the
 * ScrollRect and go to the pinch action instead. A tap is reported only when no drag is active and
 * no touch remains.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Scenes.Shared
{
    public class PointerEventHandlerBase : ScrollRect, IPointerClickHandler, IPointerDownHandler
    {
        // ドラッグを開始した時の処理
        public override void OnBeginDrag(PointerEventData eventData)
        {
            // The drag flag is set even during a pinch, so the click that follows is suppressed.
            _draging = true;
            if (!_pinching)
            {
                base.OnBeginDrag(eventData);
                if (_onBeginDragAction != null)
                {
                    _onBeginDragAction(eventData);
                }
            }
        }

        // ドラッグしている時の処理
        public override void OnDrag(PointerEventData eventData)
        {
            _draging = true;
            if (!_pinching)
            {
                base.OnDrag(eventData);
                if (_onDragAction != null)
                {
                    _onDragAction(eventData);
                }
            }
            else
            {
                // The pinch action needs two touches. With one finger left after a pinch, dragging
                // does nothing until every finger is lifted.
                if (Input.touchCount < 2)
                {
                    return;
                }
                if (_onPinchAction != null)
                {
                    _onPinchAction();
                }
            }
        }

        // ドラッグを終了した時
        public override void OnEndDrag(PointerEventData eventData)
        {
            // The flag is cleared in either case. The base end-drag is skipped during a pinch
            // because the base begin-drag was also skipped.
            _draging = false;
            if (!_pinching)
            {
                base.OnEndDrag(eventData);
                if (_onEndDragAction != null)
                {
                    _onEndDragAction(eventData);
                }
            }
        }

        // タップが始まった時
        public void OnPointerDown(PointerEventData eventData)
        {
            // Pointer down is forwarded only when the handler is idle.
            if (!_pinching && !_draging && _onPointerDownAction != null)
            {
                _onPointerDownAction(eventData);
            }
        }

        // タップして離した時
        public void OnPointerClick(PointerEventData eventData)
        {
            // A click is ignored while any touch is still down or a drag is in progress. With
            // mouse input, touchCount is 0.
            if (Input.touchCount != 0 || _draging)
            {
                return;
            }

            if (_onPointerClickAction != null)
            {
                _onPointerClickAction(eventData);
            }
        }

        void Update()
        {
            if (Input.touchCount == 0)
            {
                // Going from two touches to one does not end the pinch. Only lifting every finger
                // does.
                _pinching = false;
            }
            if (Input.touchCount >= 2)
            {
                // A pinch starts only in the frame where the second finger lands, and that
                // triggers _onPinchStart once.
                if (Input.GetTouch(1).phase == TouchPhase.Began)
                {
                    _pinching = true;
                    if (_onPinchStart != null)
                    {
                        _onPinchStart();
                    }
                }
            }
        }

        bool _draging = false;
        bool _pinching = false;

        // ドラッグを開始した時の処理の登録用変数
        protected System.Action<PointerEventData> _onBeginDragAction;
        // ドラッグしている時の処理の登録用変数
        protected System.Action<PointerEventData> _onDragAction;
        // ドラッグを終了した時の処理の登録用変数
        protected System.Action<PointerEventData> _onEndDragAction;
        // タップが始まった時の処理の登録用変数
        protected System.Action<PointerEventData> _onPointerDownAction;
        // タップして離した時の処理の登録用変数
        protected System.Action<PointerEventData> _onPointerClickAction;
        /// <summary>
        /// The pinch delegates are called from Update and from OnDrag respectively.
        /// </summary>
        protected System.Action _onPinchStart;
        protected System.Action _onPinchAction;
    }
}
