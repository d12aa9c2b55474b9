using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
    /// <summary>
    /// A graphic over the screen that fades it out: Range 0 leaves the screen clear and 1 covers it
    /// fully in the graphic's colour. Range is kept between 0 and 1 and drawn as the colour's
    /// alpha, so it can be tweened by name ("Range").
    /// </summary>
    public class FadeImage : MaskableGraphic
    {
        [SerializeField]
        private float _range;

        public float Range
        {
            get { return _range; }
            set
            {
                _range = Mathf.Clamp01(value);
                var c = color;
                c.a = _range;
                color = c;
            }
        }
    }
}
