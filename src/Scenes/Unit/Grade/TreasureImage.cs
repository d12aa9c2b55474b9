/*
 * A draggable gift box. On release, the drop position decides between being taken and sliding back
 * to rest. Being taken plays the taken animation and runs the Initialize callback. UpdateStatus
 * ties dragging to the state, so the box can only be dragged in NORMAL.
 */
using System;
using Jalriren;
using Jalriren.UI;
using Jalriren.Util;
using UnityEngine;

namespace Scenes.Unit.Grade {
    public class TreasureImage : Draggable {
        public enum STATE {
            NORMAL,
            DISABLE,
            TAKED
        }

        /// <summary>
        /// Radius of the take zone, in the same anchored units as TAKE_CIRCLE_ANCHOR_POS.
        /// </summary>
        private const float TAKE_CIRCLE_R = 195;

        private static Vector2 DEFAULT_ANCHOR_POS =
            Vector2.zero;

        private static Vector2 TAKE_CIRCLE_ANCHOR_POS =
            new Vector2(410, 70);

        private Action _onTaked;

        [SerializeField] private Animator _animator;
        private                  GoTween  _returnToDefaultTween;

        public void Initialize(Action onTaked) {
            _onTaked       = onTaked;
            // Replaces the Draggable release handler, so Initialize must run before the first
            // drag.
            onPointerUp = (anchorPos) => {
                if (Utils.CircleIn(TAKE_CIRCLE_ANCHOR_POS, TAKE_CIRCLE_R, anchorPos)) {
                    UpdateStatus(STATE.TAKED);
                } else {
                    ReturnToDefaultPos(true);
                }
            };
        }

        public void UpdateStatus(STATE state) {
            ableToDrag = state == STATE.NORMAL;
            switch (state) {
                case STATE.NORMAL: {
                    _animator.Play("GiftBoxNormal");
                    break;
                }
                case STATE.DISABLE: {
                    _animator.Play("GiftBoxDisabled");
                    break;
                }
                case STATE.TAKED: {
                    _animator.Play("GiftBoxTaked");
                    // Runs on every switch to TAKED, so _onTaked must already be set.
                    _onTaked();
                    break;
                }
            }
        }

        public void ReturnToDefaultPos(bool tween) {
            // Any running tween is destroyed first, so an older return cannot override a new
            // tweened or instant move.
            DisposeTween();
            if (tween) {
                _returnToDefaultTween = transform.GetRectTransform().anchoredPositionTo(0.25f, DEFAULT_ANCHOR_POS, GoEaseType.CubicOut);
                // Releases the tween once it completes, leaving the field null for the next call.
                _returnToDefaultTween.setOnCompleteHandler((t) => {
                    DisposeTween();
                });
                _returnToDefaultTween.play();
            } else {
                transform.GetRectTransform().anchoredPosition = DEFAULT_ANCHOR_POS;
            }
        }

        private void DisposeTween() {
            if (_returnToDefaultTween != null) {
                _returnToDefaultTween.destroy();
                _returnToDefaultTween = null;
            }
        }
    }
}
