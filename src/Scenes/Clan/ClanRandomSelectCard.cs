/*
 * Lets a card be dragged by touch and dropped on a target. A long tap starts the drag, and
 * LateUpdate moves the card to the first touch each frame and detects the release. A drop near
 * DRAGGABLE_POS tweens the card onto the target and then calls the completion callback; a drop
 * elsewhere puts the card back in its base parent. The isDragging callback from SetData is
 * checked, so a card starts dragging only when no other drag is reported.
 */
using Jalriren.Util;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Scenes.Clan
{
    public class ClanRandomSelectCard : MonoBehaviour
    {
        [SerializeField] private Transform _baseParent = null;
        [SerializeField] private Transform _draggingParent = null;
        [SerializeField] private Jalriren.UI.MyButton _myButton = null;
        [SerializeField] private GameObject _frontModal = null;

        private float LONG_TAP_THRESHORD = 0.01f;
        private const float DRAGGABLE_DIF = 80;

        private Vector2 DRAGGABLE_POS
        {
            get
            {
                return new Vector2(0, 122.7f);
            }
        }

        private bool _longDraggingThis = false;

        private Func<bool> _isLongDragging;
        private System.Action<bool> _onCardDrag;
        private System.Action _onComplete;

        public void SetData(Func<bool> isDragging, System.Action<bool> onCardDrag, System.Action onComplete)
        {
            _isLongDragging = isDragging;
            _onCardDrag = onCardDrag;
            _onComplete = onComplete;
            _myButton.SetLongTapThreshold(LONG_TAP_THRESHORD);
        }

        public void DragStart()
        {
            if (!_isLongDragging())
            {
                // Reparenting to _draggingParent makes the anchoredPosition set in Dragging
                // relative to that parent.
                transform.SetParent(_draggingParent);
                _longDraggingThis = true;
                _onCardDrag(true);
            }
        }

        private void Dragging()
        {
            Vector2 pos = Utils.ScreenToRectanglePos(GetTouchPosition(), Camera.main, _draggingParent.GetRectTransform());
            transform.GetRectTransform().anchoredPosition = pos;
        }

        private bool _prevDraggingThis = false;

        private void LateUpdate()
        {
            if (_longDraggingThis)
            {
                // Only touch input is read; once no touch remains, the drag ends.
                if (InputCheck())
                {
                    Dragging();
                }
                else
                {
                    _longDraggingThis = false;
                }
            }

            // A release is the frame where the drag flag goes from true to false.
            if (_prevDraggingThis && !_longDraggingThis)
            {
                // Released at (0, 60), the distance to (0, 122.7) is 62.7, which is under 80, so
                // the card snaps; released at (0, 40), the distance is 82.7 and the card goes
                // back.
                if (Vector2.Distance(this.GetRectTransform().anchoredPosition, DRAGGABLE_POS) < DRAGGABLE_DIF)
                {
                    var tween = this.GetRectTransform().anchoredPositionTo(0.3f, DRAGGABLE_POS, GoEaseType.Linear, false);
                    // The front modal turns on as soon as the snap starts, before the tween
                    // completes.
                    _frontModal.SetActive(true);
                    tween.setOnCompleteHandler((go) =>
                    {
                        this.GetRectTransform().anchoredPosition = DRAGGABLE_POS;
                        _onComplete();
                    });
                    tween.play();
                    _onCardDrag(false);
                }
                else
                {
                    transform.SetParent(_baseParent);
                    this.GetRectTransform().anchoredPosition = Vector2.zero;
                    _onCardDrag(false);
                }
            }

            _prevDraggingThis = _longDraggingThis;
        }

        private bool InputCheck()
        {
            return Input.touchCount > 0;
        }

        private Vector2 GetTouchPosition()
        {
            return Input.GetTouch(0).position;
        }
    }
}
