/*
 * Tints a unit's chip sprite by writing one offset colour to its ChipController every frame, from
 * Update through SetColor. Init must run first, because StartFadeIn and StartFadeOut write to the
 * controller directly. Fade-in takes priority over fade-out, and fade-out over the poison pulse.
 * SetColor still runs every frame, so while a fade is active the poison RGB is held, not cleared.
 * A fade-out ends by calling its callback once.
 */
using System;
using Jalriren.Util;
using UnityEngine;

namespace Jalriren.Battle.Unit
{
    public class ColorEffect : MonoBehaviour
    {
        public static Color CollapseColor = new Color(0.384313738f, 0.380392164f, 0.2784314f, 1f);
        
        private Color _offsetColor = Color.black;

        private bool _isPoison;
        private bool _isCollapse;

        /// <summary>
        /// Poison pulse factor. It starts at 0 and rises, so it takes 3 s (0.9 / 0.3) to reach the
        /// top. After that it swings between 0.4 and 0.9, which takes about 1.67 s each way.
        /// </summary>
        private float _diffRate;
        private bool _diffUping = true;
        
        private bool _isFadeIn;
        private bool _isFadeOut;

        private ChipController _chipController;
        private Action _onEndFadeOut;

        private const float UP_DOWN_ELEMENT = 0.3f;

        public void Init(ChipController chipController)
        {
            _chipController = chipController;
        }

        void Update()
        {
            if (_isFadeIn)
            {
                UpdateFadeIn();
            }
            else if (_isFadeOut)
            {
                UpdateFadeOut();
            }
            else if (_isPoison)
            {
                UpdatePoison();
            }

            SetColor();
        }

        private void SetColor()
        {
            if (_chipController != null)
            {
                _chipController.color = _offsetColor;
            }
        }

        /// <summary>
        /// The rate grows by deltaTime, so the pulse speed does not depend on frame rate. Only RGB
        /// is scaled; alpha keeps whatever a fade left.
        /// </summary>
        private void UpdatePoison()
        {
            float diff = (UP_DOWN_ELEMENT * Time.deltaTime);
            if (_diffUping)
            {
                _diffRate += diff;
                if (_diffRate >= 0.9f)
                {
                    _diffRate = 0.9f;
                    _diffUping = false;
                }
            }
            else
            {
                _diffRate -= diff;
                if (_diffRate <= 0.4f)
                {
                    _diffRate = 0.4f;
                    _diffUping = true;
                }
            }

            _offsetColor.r = 0.75686276f * _diffRate;
            _offsetColor.g = 0.14901961f * _diffRate;
            _offsetColor.b = 0.9843137f * _diffRate;
        }

        private void UpdateFadeIn()
        {
            // The step is added per frame, not scaled by deltaTime, so going from clear to opaque
            // takes 11 frames: 10 steps reach 0.9765625, and the 11th crosses 1.
            _offsetColor.a += 0.09765625f;
            if (_offsetColor.a >= 1)
            {
                _isFadeIn = false;
            }
        }

        private void UpdateFadeOut()
        {
            _offsetColor.a -= 0.09765625f;
            if (_offsetColor.a <= 0)
            {
                _isFadeOut = false;
                if (_onEndFadeOut != null)
                {
                    _onEndFadeOut();
                    // Cleared after the call so a later fade-out that is given no callback cannot
                    // fire the old one.
                    _onEndFadeOut = null;
                }
            }
        }

        /// <summary>
        /// Black has alpha 1, so this also leaves the chip fully opaque.
        /// </summary>
        void ResetColor()
        {
            _offsetColor = Color.black;
            SetColor();
        }

        public void StartPoison()
        {
            _isPoison = true;
        }

        public void StopPoison()
        {
            // Returning early here leaves a colour set by a fade untouched when the unit was not
            // poisoned.
            if (!_isPoison)
            {
                return;
            }

            _isPoison = false;
            ResetColor();
        }

        public void StartFadeIn()
        {
            _isFadeIn = true;
            _isFadeOut = false;
            _chipController.color = _offsetColor = Color.clear;
        }

        public void StartFadeOut(Action onEndFadeOut)
        {
            _isFadeOut = true;
            _isFadeIn = false;
            _chipController.color = _offsetColor = Color.black;
            _onEndFadeOut = onEndFadeOut;
        }
    }
}
