/*
 * Pulses a UI graphic in a loop. Each frame the graphic is enabled, the clock advances, alpha
 * eases by cosine from its original value down to goalRatio of it, and scale ramps from _fromScale
 * to _toScale. Both restart once _cycleTime passes. Without a MaskableGraphic the component does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
    public class ScalingAlphaFadeOut : MonoBehaviour
    {

        MaskableGraphic _graphic;

        Color _originalColor = new Color(0, 0, 0);
        float _sec = 0;
        public float goalRatio = 0.5f;

        [SerializeField]
        float _cycleTime = 0.5f;
        [SerializeField]
        Vector2 _fromScale = new Vector2(0, 0);
        [SerializeField]
        Vector2 _toScale = new Vector2(1, 1);

        public float sec
        {
            get
            {
                return _sec;
            }
            set
            {
                _sec = value;
            }
        }

        void Awake()
        {
            _graphic = transform.GetComponent<MaskableGraphic>();

            if (_graphic == null) { return; }

            Initialize();
        }

        // Update is called once per frame
        void Update()
        {
            if (_graphic == null) { return; }
            if (_graphic.enabled == false) { return; }
            _sec += Time.deltaTime;
            AlphaVibration();
            ScalingObject();
        }

        public void Initialize()
        {
            if (_graphic == null)
            {
                _graphic = transform.GetComponent<MaskableGraphic>();
            }
            // Captures the color that later frames scale alpha from, and restarts the clock.
            _originalColor = _graphic.color;
            _sec = 0;
        }

        /// <summary>
        /// アルファの振動
        /// </summary>
        void AlphaVibration()
        {
            // With original alpha 1 and goalRatio 0.5, alpha is 1 at sec 0, 0.75 at half a cycle
            // and 0.5 at a full cycle; the reset below makes it jump back to 1.
            var alpha = (1 + goalRatio) * 0.5f * _originalColor.a + (1 - goalRatio) * 0.5f * _originalColor.a * Mathf.Cos(Mathf.PI / _cycleTime * sec);
            _graphic.color = new Color(_graphic.color.r, _graphic.color.g, _graphic.color.b, alpha);
        }

        /// <summary>
        /// スケールの一方並行移動
        /// </summary>
        void ScalingObject()
        {
            var t = sec / _cycleTime;
            // Vector2.Lerp clamps t to 1, so a frame where sec slightly overshoots the cycle shows
            // exactly _toScale.
            this.transform.localScale = Vector2.Lerp(_fromScale, _toScale, t);

            // AlphaVibration has already run with the overshooting time, so the restart of both
            // effects takes effect on the next frame.
            if ( sec > _cycleTime ) {
                _sec = 0;
            }
        }

    }

}
