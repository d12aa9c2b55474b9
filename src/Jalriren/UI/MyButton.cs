/*
 * Extends the Unity Button with a static press lock, click sounds, an inactive-click event and
 * long-click or long-drag detection. A pointer down claims the shared PressedButton slot, and
 * every other MyButton ignores down and click events until a click, pointer up or disable frees
 * it. Clicks on an interactable button run the normal click and play the shared sound chosen by
 * seKind; clicks on a non-interactable one raise onClickWhenInactive with an error sound. When
 * inspector listeners exist for onLongClick or onLongDrag, pointer down arms a long tap that
 * Update times frame by frame from the first touch, cancelling it when the touch ends or moves too
 * far.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Sound;

namespace Jalriren.UI
{
    public class MyButton : Button
    {
        /// <summary>
        /// Shared by all MyButtons: set on pointer down, cleared on click, on pointer up by the
        /// holder, and when the holder is disabled.
        /// </summary>
        public static MyButton PressedButton;

        public UnityEvent onLongClick;
        public UnityEvent onLongDrag;
        /// <summary>
        /// Initialised here so the inactive branch below always runs and plays the error sound
        /// unless this is set to null.
        /// </summary>
        public UnityEvent onClickWhenInactive = new UnityEvent();

        public SE_KIND seKind = SE_KIND.NONE;

        public enum SE_KIND
        {
            NONE,
            DECIDE,
            CANCEL,
            SLIDE,
            LOCK,
            SELECT
        }

        /// <summary>
        /// Screen-space drift from the start position that cancels a long tap.
        /// </summary>
        private const float limitDif = 30f;

        /// <summary>
        /// Seconds a touch must be held; changed only by SetLongTapThreshold.
        /// </summary>
        private float longTapThreshold = 0.6f;
        private float _longTapCount;
        private bool _isLongTap = false;

        private Vector2 _tapStartPosition = Vector2.zero;

        public override void OnPointerClick(PointerEventData eventData)
        {
            // Another button holds the press, so this click is dropped without sound or reset.
            if (PressedButton != null && PressedButton != this) return;

            if (!interactable)
            {
                if (onClickWhenInactive != null)
                {
                    onClickWhenInactive.Invoke();
                    SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.ERROR);
                }
            }
            else
            {
                base.OnPointerClick(eventData);
                switch (seKind)
                {
                    case SE_KIND.DECIDE:
                        SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.DECIDE);
                        break;
                    case SE_KIND.CANCEL:
                        SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.CANCEL);
                        break;
                    case SE_KIND.SLIDE:
                        SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SLIDE);
                        break;
                    case SE_KIND.LOCK:
                        SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.LOCK);
                        break;
                    case SE_KIND.SELECT:
                        SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
                        break;
                }
            }

            // Reset after every click that gets this far, active or not, so the next press starts
            // clean.
            PressedButton = null;
            _isLongTap = false;
            _longTapCount = 0;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (PressedButton != null && PressedButton != this) return;
            PressedButton = this;

            // GetPersistentEventCount counts only listeners set in the inspector, so listeners
            // added with AddListener alone do not arm the long tap.
            if ((onLongClick != null && onLongClick.GetPersistentEventCount() != 0) ||
                (onLongDrag != null && onLongDrag.GetPersistentEventCount() != 0))
            {
                _isLongTap = true;
                // Reads the first touch, or the pointer position when no touch is active, such as
                // a mouse press.
                _tapStartPosition = CheckTouch() ? GetTouchPosition() : eventData.position;
            }

            base.OnPointerDown(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // Only the holder releases the lock; a stray pointer up skips the base handler too.
            if (PressedButton != this) return;
            PressedButton = null;
            base.OnPointerUp(eventData);
        }

        private void Update()
        {
            // Same inspector-only test as in OnPointerDown, so buttons without long listeners do
            // no per-frame work.
            if ((onLongClick == null || onLongClick.GetPersistentEventCount() == 0) &&
                (onLongDrag == null || onLongDrag.GetPersistentEventCount() == 0))
            {
                return;
            }

            if (_isLongTap)
            {
                // Timing needs an active touch; a mouse press leaves touchCount at zero and ends
                // the long tap on the first frame.
                if (!CheckTouch())
                {
                    _isLongTap = false;
                    _longTapCount = 0;
                    return;
                }

                if (Vector2.Distance(_tapStartPosition, GetTouchPosition()) > limitDif)
                {
                    _isLongTap = false;
                    _longTapCount = 0;
                    return;
                }

                // With the default 0.6 seconds at 60 frames per second, the threshold is passed
                // after about 37 frames.
                _longTapCount += Time.deltaTime;

                // Long click wins when both events have listeners; it fires once and disarms.
                if (onLongClick != null && onLongClick.GetPersistentEventCount() != 0)
                {
                    if (_longTapCount > longTapThreshold)
                    {
                        onLongClick.Invoke();
                        _isLongTap = false;
                        _longTapCount = 0;
                    }
                }
                else if (onLongDrag != null && onLongDrag.GetPersistentEventCount() != 0)
                {
                    // Long drag stays armed and fires every frame past the threshold until the
                    // touch ends or drifts more than limitDif.
                    if (_longTapCount > longTapThreshold)
                    {
                        onLongDrag.Invoke();
                    }
                }
            }
        }

        public bool CheckTouch()
        {
            return (Input.touchCount == 0) ? false : true;
        }

        public Vector2 GetTouchPosition()
        {
            return Input.GetTouch(0).position;
        }

        /// <summary>
        /// Frees the lock so a disabled holder cannot block every other MyButton.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            if (PressedButton != null && PressedButton == this)
            {
                PressedButton = null;
            }
        }

        /// <summary>
        /// Stored as given, in seconds, with no range check.
        /// </summary>
        public void SetLongTapThreshold(float num)
        {
            longTapThreshold = num;
        }
    }
}
