/*
 * Animates this object's scale, its Text color and the effect color of every Outline on it from
 * the From values to the To values over CycleTime seconds. It then holds at the end or, with
 * IsLoop, restarts. Start calls Initialize, which can be called again to replay the animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
    public class UIWaveText : MonoBehaviour
    {
        [SerializeField] public Vector2 FromScale = Vector2.zero;
        [SerializeField] public Vector2 ToScale = Vector2.one;
        [SerializeField] public Color FromTextColor = Color.white;
        [SerializeField] public Color ToTextColor = Color.clear;
        [SerializeField] public Color FromOutlineColor = Color.white;
        [SerializeField] public Color ToOutlineColor = Color.clear;
        [SerializeField] public float CycleTime = 1f;
        [SerializeField] public bool IsLoop;

        float _elapsedTime;
        Text _text;
        Outline[] _outLines;

        void Awake()
        {
            _text = GetComponent<Text>();
            // Outlines are cached once here; any added later are not animated.
            _outLines = GetComponents<Outline>();
        }

        void Start()
        {
            Initialize();
        }

        void Update()
        {
            _elapsedTime += Time.deltaTime;
            // Lerp clamps t to 0..1, so past CycleTime without IsLoop the To values stay.
            // Assigning a Vector2 to localScale sets z to 0.
            var t = _elapsedTime / CycleTime;
            transform.localScale = Vector2.Lerp(FromScale, ToScale, t);
            if (_text != null) _text.color = Color.Lerp(FromTextColor, ToTextColor, t);
            foreach (var outline in _outLines)
            {
                outline.effectColor = Color.Lerp(FromOutlineColor, ToOutlineColor, t);
            }

            if (IsLoop && _elapsedTime >= CycleTime)
            {
                // Modulo carries the overshoot into the next cycle, e.g. CycleTime 1 and elapsed
                // 1.02 restart at 0.02.
                _elapsedTime %= CycleTime;
            }
        }

        public void Initialize()
        {
            transform.localScale = FromScale;
            if (_text != null) _text.color = FromTextColor;
            foreach (var outline in _outLines)
            {
                outline.effectColor = FromOutlineColor;
            }

            _elapsedTime = 0;
        }
    }
}
