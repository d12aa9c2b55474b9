/*
 * Animates this object's scale, and a RawImage's color when one is present, from the From values
 * to the To values over CycleTime seconds. It then holds at the end or, with IsLoop, restarts;
 * Initialize replays it from the start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
    /// <summary>
    /// スケール＋色変更
    /// </summary>
    public class UIWaveGraphic : MonoBehaviour
    {
        [SerializeField] public Vector2 FromScale = Vector2.zero;
        [SerializeField] public Vector2 ToScale = Vector2.one;
        [SerializeField] public Color FromColor = Color.white;
        [SerializeField] public Color ToColor = Color.clear;
        [SerializeField] public float CycleTime = 1f;
        [SerializeField] public bool IsLoop;

        float _elapsedTime;
        RawImage _image;

        void Awake()
        {
            _image = GetComponent<RawImage>();
        }

        void Start()
        {
            Initialize();
        }

        void Update()
        {
            _elapsedTime += Time.deltaTime;
            // Vector2.Lerp and Color.Lerp clamp t to 0..1, so without IsLoop the To values stay.
            // Assigning a Vector2 to localScale sets z to 0.
            var t = _elapsedTime / CycleTime;
            // Transformとして、変更
            transform.localScale = Vector2.Lerp(FromScale, ToScale, t);
            if (_image != null) _image.color = Color.Lerp(FromColor, ToColor, t);

            if (IsLoop && _elapsedTime >= CycleTime)
            {
                // Modulo keeps the overshoot: CycleTime 1 and elapsed 1.02 restart at 0.02.
                _elapsedTime %= CycleTime;
            }
        }

        public void Initialize()
        {
            transform.localScale = FromScale;
            if (_image != null) _image.color = FromColor;

            _elapsedTime = 0;
        }
    }
}
