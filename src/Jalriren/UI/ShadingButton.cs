/*
 * Extends the UI Button with press feedback. Awake gathers the images to recolor. A per-frame
 * observer then swaps their material between none, a gray-scale one when not interactable and a
 * bright one while held, and starts a scale-bounce chain on press and on release. Callbacks fire
 * at press, at release and when the release bounce ends. The canvas group starts transparent and
 * turns opaque on the first tick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UniRx.Triggers;
using Jalriren.Core;

namespace Jalriren.UI
{
    public class ShadingButton : Button
    {
        List<Image> _buttonImages;
        /// <summary>
        /// Target of the press and release scale tweens: the child named Image when found,
        /// otherwise the button's own transform.
        /// </summary>
        RectTransform _scaleRT;
        Text _text;
        /// <summary>
        /// Outline color captured at start and put back when the button becomes interactable again.
        /// </summary>
        Color _outlineColor;

        CanvasGroup _canvasGroup;
        GoTweenChain _currentChain;

        public Action onPressed;
        public Action onReleased;
        public Action endReleased;
        bool _preInteractive = true ;

        // Use this for initialization
        void Awake()
        {
            _buttonImages = new List<Image>();
            _canvasGroup = gameObject.GetComponent<CanvasGroup>();
            if ( _canvasGroup == null ) {
                _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            _canvasGroup.alpha = 0;

            var img = gameObject.transform.FindDeep("Image", true);
            if ( img != null ) {
                var imgCom = img.GetComponent<Image>();
                if ( imgCom != null ) {
                    // Clearing raycastTarget stops these images from intercepting pointer events,
                    // so clicks reach the button.
                    imgCom.raycastTarget = false;
                    _buttonImages.Add(img.GetComponent<Image>());
                }
                foreach (Image image in img.GetComponentsInChildren(typeof(Image))) {
                    image.raycastTarget = false;
                    _buttonImages.Add(image);
                }
                _scaleRT = img.transform as RectTransform;
            } else {
                var img1 = this.GetComponent<Image>();
                if ( img1 != null ) {
                    _buttonImages.Add( img1 );
                }
                _scaleRT = this.transform as RectTransform;
            }

            InitText();
            FixRectTransform();

            // pressed records that the press feedback has run, so press and release feedback each
            // fire once per press, not every frame.
            bool pressed = false;
            bool settedAlpha = false;

            // pressed解除をこのスクリプトで行っていることに注意(Update内でチェックしなくてはならない為）
            this.UpdateAsObservable().Subscribe(_ =>
            {
                if ( ! settedAlpha && _canvasGroup != null ) {
                    _canvasGroup.alpha = 1;
                    settedAlpha = true;
                }

                // While the button is interactable and not held, materials go back to none; while
                // it is held, the bright material set below stays.
                if ( interactable == true && ! IsPressed() ) {
                    foreach (Image image in _buttonImages) {
                        image.material = null;
                    }
                } else if ( interactable == false ) {
                    foreach (Image image in _buttonImages) {
                        image.material = App.materials.grayScele;
                    }
                }

                if ( IsPressed() == true && ! pressed && interactable == true ) {
                    foreach (Image image in _buttonImages) {
                        image.material = App.materials.bright;
                    }
                    OnPressedMove();
                    pressed = true;
                } else if ( IsPressed() == false ) {
                    // If interactable turns false while the button is held, no release feedback
                    // runs and pressed stays true, so the next press shows no press feedback but
                    // its release does.
                    if ( pressed == true && interactable == true ) {
                        foreach (Image image in _buttonImages) {
                            image.material = null;
                        }
                        OnReleaseMove();
                        pressed = false;
                    }
                }

                // outlineのカラーを無効化時に設定できる様にする
                if ( _preInteractive != interactable ) {
                    SetOutlineColor(interactable);
                }
                _preInteractive = interactable;
            });
        }

        void InitText()
        {
            var txt = gameObject.transform.FindDeep("Text", true);
            if ( txt != null ) {
                _text = txt.GetComponent<Text>();
            }

            if ( _text ) {
                var outline = _text.GetComponent<Outline>();
                if ( outline != null ) {
                    _outlineColor = outline.effectColor;
                }
            }
        }

        void SetOutlineColor(bool interactive)
        {
            // Nothing is restored without a Text or when no outline color was captured.
            if ( _text == null || _outlineColor == default(Color) ) {
                return;
            }
            var outlines = _text.GetComponents<Outline>();

            // A false argument leaves the outlines as they are.
            if ( interactive ) {
                foreach (var outline in outlines) {
                    outline.effectColor = _outlineColor;
                }
            }
        }

        void FixRectTransform()
        {
        }

        /// <summary>
        /// Fires onPressed, then replaces any running chain with a shrink to 0.85 and a recovery to
        /// 0.95, taking 0.1 seconds each.
        /// </summary>
        void OnPressedMove()
        {
            if ( onPressed != null ) {
                onPressed();
            }
            DisposeCurrentChain();
            _currentChain = new GoTweenChain();
            var onPressedTween1 = new GoTween(_scaleRT, 0.1f, new GoTweenConfig().scale(0.85f));
            var onPressedTween2 = new GoTween(_scaleRT, 0.1f, new GoTweenConfig().scale(0.95f));
            _currentChain.append(onPressedTween1);
            _currentChain.append(onPressedTween2);
            _currentChain.play();
            _currentChain.setOnCompleteHandler(t =>
            {
                DisposeCurrentChain();
            });
        }

        /// <summary>
        /// Fires onReleased, then bounces the scale to 1.15, 0.95 and 1 over 0.25 seconds.
        /// endReleased fires only if this chain completes without being replaced.
        /// </summary>
        void OnReleaseMove()
        {
            if ( onReleased != null ) {
                onReleased();
            }
            DisposeCurrentChain();
            _currentChain = new GoTweenChain();
            var onReleaseTween1 = new GoTween(_scaleRT, 0.1f, new GoTweenConfig().scale(1.15f));
            var onReleaseTween2 = new GoTween(_scaleRT, 0.1f, new GoTweenConfig().scale(0.95f));
            var onReleaseTween3 = new GoTween(_scaleRT, 0.05f, new GoTweenConfig().scale(1f));
            _currentChain.append(onReleaseTween1);
            _currentChain.append(onReleaseTween2);
            _currentChain.append(onReleaseTween3);
            _currentChain.play();
            _currentChain.setOnCompleteHandler(t =>
            {
                DisposeCurrentChain();
                if ( endReleased != null ) {
                    endReleased();
                }
            });
        }

        /// <summary>
        /// Destroys and drops the running chain, if any, so only one chain drives _scaleRT.
        /// </summary>
        void DisposeCurrentChain()
        {
            if ( _currentChain != null ) {
                _currentChain.destroy();
                _currentChain = null;
            }
        }
    }
}
