/*
 * Draws a straight segment between two local points by stretching and rotating the attached
 * Image's RectTransform: the rect's height becomes the distance between the points, its width the
 * thickness, and it is centred on their midpoint. Setting either point redraws at once, while
 * Awake and every OnGUI call also redraw, which with ExecuteInEditMode keeps inspector edits
 * visible outside play mode. Colour is pushed to the Image both by its setter and on each redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Jalriren.UI
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(RectTransform))]
    public class Line : MonoBehaviour
    {
        private Image _image;
        private RectTransform _rectTransform;

        [SerializeField]
        private float _thickness = 10f;
        [SerializeField]
        private Vector2 _startingPoint = new Vector2(-50.0f, 0.0f);
        [SerializeField]
        private Vector2 _endPoint = new Vector2(50.0f, 0.0f);
        [SerializeField]
        private Color _color = Color.black;

        public float thickness
        {
            get
            {
                return _thickness;
            }
            set
            {
                // Zero or negative input falls back to 10; this setter does not redraw, so the new
                // width shows on the next Draw.
                if (value <= 0f)
                {
                    _thickness = 10f;
                    return;
                }
                _thickness = value;
            }
        }

        public Vector2 startingPoint
        {
            get
            {
                return _startingPoint;
            }
            set
            {
                _startingPoint = value;
                Draw();
            }
        }

        public Vector2 endPoint
        {
            get
            {
                return _endPoint;
            }

            set
            {
                _endPoint = value;
                Draw();
            }
        }

        public float length
        {
            get
            {
                return Vector2.Distance(startingPoint,endPoint);
            }
        }

        public Vector2[] points
        {
            set
            {
                // Needs at least two elements; each assignment triggers its own Draw, so setting
                // points draws twice.
                startingPoint = value[0];
                endPoint = value[1];
            
            }
            get
            {
                return new Vector2[] {startingPoint, endPoint};
            }
        }

        public Color color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                image.color = _color;
            }
        }

        private Image image
        {
            get
            {
                // Looked up once and cached, so later reads skip GetComponent.
                return _image ?? (_image = GetComponent<Image>());
            }
        }

        public RectTransform rectTransform
        {
            get
            {
                return _rectTransform ?? (_rectTransform = (transform as RectTransform));
            }
        }

        void Awake()
        {
            Draw();
        }

        /// <summary>
        /// OnGUI may run several times per frame; each call rebuilds the transform from the
        /// serialized fields.
        /// </summary>
        void OnGUI()
        {
            Draw();
        }

        private void Draw()
        {
            // Example with the defaults (-50,0) and (50,0): centre (0,0), size (10,100); direction
            // is -100 and dy 0, so Atan2 gives 180 degrees.
            var center = (startingPoint + endPoint) / 2;
            rectTransform.localPosition = center;

            rectTransform.sizeDelta = new Vector2(thickness, length);

            var direction = startingPoint.x - endPoint.x;
            var dy = startingPoint.y - endPoint.y;
            var angle = Mathf.Atan2(dy,direction) * Mathf.Rad2Deg;

            // Subtracting 90 turns the rect's vertical axis onto the segment; the default 180
            // becomes a 90 degree turn. This sets world rotation while position above is local.
            rectTransform.eulerAngles = new Vector3(0, 0, angle - 90);
            image.color = color;
        }

    }
}
