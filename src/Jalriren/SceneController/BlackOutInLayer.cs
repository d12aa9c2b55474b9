/*
 * Fades a full-layer CanvasGroup in to black and back out by tweening its alpha with Go over 0.3
 * seconds. BlackOut raises alpha from 0 to 1 and marks the layer as blacked out. BlackIn lowers
 * alpha to 0 and deactivates the object when the fade ends. The CanvasGroup and both tween configs
 * are created on first use and reused on every later call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController {
    public class BlackOutInLayer : MonoBehaviour {

        const float DURATION = 0.3f;

        CanvasGroup _canvasGroup;
        GoTweenConfig _outConfig;
        GoTweenConfig _inConfig;
        bool _blackOut;

        CanvasGroup canvasGroup {
            get {
                if (_canvasGroup == null) {
                    _canvasGroup = GetComponent<CanvasGroup>();
                }
                return _canvasGroup;
            }
        }

        GoTweenConfig outConfig {
            get {
                if (_outConfig == null) {
                    _outConfig = new GoTweenConfig();
                    // Starting each fade-out at alpha 0 makes it run the full 0 to 1 ramp, even if
                    // a fade-in was cut short.
                    _outConfig.onBegin(tween => {
                        canvasGroup.alpha = 0;
                        canvasGroup.gameObject.SetActive(true);
                    });
                    _outConfig.floatProp("alpha", 1);
                }
                return _outConfig;
            }
        }

        GoTweenConfig inConfig {
            get {
                if (_inConfig == null) {
                    _inConfig = new GoTweenConfig();
                    _inConfig.floatProp("alpha", 0);
                    _inConfig.onBegin(tween => {
                        canvasGroup.gameObject.SetActive(true);
                    });
                }
                return _inConfig;
            }
        }

        public bool IsBlackOut {
            get {
                return _blackOut;
            }
        }

        public void BlackOut(Action onComplete = null) {
            _blackOut = true;

            // The config is shared, so each call sets its completion handler again before the
            // tween starts.
            outConfig.onComplete(tween => {
                if (onComplete != null) {
                    onComplete();
                }
            });

            Go.to(canvasGroup, DURATION, outConfig);
        }

        public void BlackOutNowait() {
            canvasGroup.alpha = 1;
        }

        public void BlackIn(Action onComplete = null) {
            _blackOut = false;

            inConfig.onComplete(tween => {
                if (onComplete != null) {
                    onComplete();
                }

                // The layer is deactivated after the caller's callback, once it is fully
                // transparent, so it no longer covers the screen.
                canvasGroup.gameObject.SetActive(false);
            });

            Go.to(canvasGroup, DURATION, inConfig);
        }

    }

}
