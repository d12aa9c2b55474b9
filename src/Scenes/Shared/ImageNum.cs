/*
 * Draws numbers as rows of sprite images under this object. Each Create method turns its value
 * into a list of codes ordered from the rightmost character, where 0 to 9 are digits and 100 and
 * 101 mark the dot and the seconds sign, pads it with zeros and passes it to DisplayNum.
 * DisplayNum places one child Image per position, keyed by slot number from the right, reusing and
 * re-showing children from earlier calls after they were all hidden, and sets this object's width
 * to the total. The last value is cached so that CreateNum and CreateNumWithSecond skip redrawing
 * an unchanged number; Dispose clears children, slots and cache.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared
{
    public class ImageNum : MonoBehaviour
    {
        [SerializeField] private FONT _font = FONT.DEFAULT;
        [SerializeField] private int _space;

        /// <summary>
        /// Slot 1 is always the rightmost character, whichever alignment drew it.
        /// </summary>
        private Dictionary<int, RectTransform> _createdNumRT = new Dictionary<int, RectTransform>();
        /// <summary>
        /// -1 means nothing has been drawn.
        /// </summary>
        private float _cachedNum = -1;

        public int num
        {
            // Truncates a fractional value, so 3.75 reads as 3.
            get { return (int)_cachedNum; }
        }

        public float floatnum
        {
            get { return _cachedNum; }
        }

        /// <summary>
        /// Kept above 9 so they cannot collide with digit codes.
        /// </summary>
        private const int KindNum_Dot = 100;
        private const int KindNum_Second = 101;

        public void CreateNum(int a_num, ALIGNMENT align = ALIGNMENT.RIGHT, int zeroPadDigit = 0)
        {
            // The compare is against a float, so CreateNum(12) is skipped after
            // CreatefloatNum(12f) too.
            if (_cachedNum == a_num) return;

            _createdNumRT.ForEach(a => a.Value.gameObject.SetActive(false));

            var numList = CreateIntgerList(a_num);
            // Zeros go at the end of the list, the leftmost side, giving leading zeros: 7 with
            // zeroPadDigit 3 becomes [7,0,0], drawn as 007.
            while (numList.Count < zeroPadDigit)
            {
                numList.Add(0);
            }

            DisplayNum(numList, align);
            _cachedNum = a_num;
        }

        public void CreatefloatNum(float a_num, ALIGNMENT align = ALIGNMENT.RIGHT, int zeroPadDigit = 0, int requestDigits = 1)
        {
            // No cache check here, so float values always redraw.
            _createdNumRT.ForEach(a => a.Value.gameObject.SetActive(false));

            // Example for 3.25 with two digits: CreateFloatList gives [100,2,5], reversed
            // [5,2,100], then adding 3 gives [5,2,100,3], drawn as 3.25. Padding counts the dot
            // and fraction digits too.
            var numList = CreateFloatList(a_num, requestDigits);
            numList.Reverse();
            numList.AddRange(CreateIntgerList(Mathf.FloorToInt(a_num)));
            while (numList.Count < zeroPadDigit)
            {
                numList.Add(0);
            }

            DisplayNum(numList, align);
            _cachedNum = a_num;
        }

        public void CreateNumWithSecond(int a_num, ALIGNMENT align = ALIGNMENT.RIGHT, int zeroPadDigit = 0)
        {
            if (_cachedNum == a_num) return;

            _createdNumRT.ForEach(a => a.Value.gameObject.SetActive(false));

            var numList = new List<int>();
            // The seconds code goes first so it is drawn rightmost: 45 becomes [101,5,4].
            numList.Add(KindNum_Second);
            numList.AddRange(CreateIntgerList(a_num));
            while (numList.Count < zeroPadDigit)
            {
                numList.Add(0);
            }

            DisplayNum(numList, align);
            _cachedNum = a_num;
        }

        private List<int> CreateFloatList(float num, int requestDigits)
        {
            var result = new List<int>();
            // The fractional part is taken in decimal, so each multiply by ten below stays exact.
            var zansa = (decimal)num % 1;

            result.Add(KindNum_Dot);

            for (int i = 0; i < requestDigits; i++)
            {
                // Once the remainder is used up the rest are zeros: 2.5 with three digits gives
                // 5,0,0.
                if (zansa == 0)
                {
                    result.Add(0);
                }
                else
                {
                    // Digits are truncated, not rounded.
                    int answer = (int)(zansa * 10);

                    result.Add(answer);
                    zansa *= 10;
                    zansa %= 1;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds digits least significant first, so 120 gives [0,2,1]; zero gives [0] and a
        /// negative number gives an empty list.
        /// </summary>
        private List<int> CreateIntgerList(int num)
        {
            var result = new List<int>();
            if (num != 0)
            {
                while (num > 0)
                {
                    var w = num % 10;
                    result.Add(w);
                    num /= 10;
                }
            }
            else
            {
                result.Add(0);
            }
            return result;
        }

        private void DisplayNum(List<int> numList, ALIGNMENT align)
        {
            float posX = 0f;
            // Right and centre alignment place codes in list order from the right edge with
            // growing negative offsets, slot i + 1.
            if (align == ALIGNMENT.RIGHT || align == ALIGNMENT.CENTER)
            {
                for (var i = 0; i < numList.Count; i++)
                {
                    InstantiateDigit(numList[i], -1f * posX, i + 1, align);
                    posX += GetSizeDelta(numList[i]).x + _space;
                }
            }
            else
            {
                // Left alignment reverses to draw from the left edge; slot Count - i keeps slot 1
                // on the rightmost character.
                numList.Reverse();
                for (var i = 0; i < numList.Count; i++)
                {
                    InstantiateDigit(numList[i], posX, numList.Count - i, align);
                    posX += GetSizeDelta(numList[i]).x + _space;
                }
            }
            // The width includes one trailing space: 12 in the default font with space 2 gives 22
            // + 2 + 17 + 2 = 43.
            transform.GetRectTransform().sizeDelta = new Vector2(posX, transform.GetRectTransform().sizeDelta.y);
        }

        public void SetColor(Color color)
        {
            // Applies to every slot created so far, hidden ones too; slots created later keep the
            // Image default colour.
            _createdNumRT.ForEach(a => a.Value.GetComponent<Image>().color = color);
        }

        private void InstantiateDigit(int num, float posX, int digit, ALIGNMENT align)
        {
            RectTransform rt = null;
            Image image = null;
            // A child is created only for a slot not seen before; existing ones are reused and
            // shown again.
            if (!_createdNumRT.Keys.Contains(digit))
            {
                var Go = new GameObject();
                rt = Go.AddComponent<RectTransform>();
                rt.SetParent(transform, false);
                image = Go.AddComponent<Image>();
                _createdNumRT.Add(digit, rt);
            }
            else
            {
                rt = _createdNumRT[digit];
                image = rt.GetComponent<Image>();
                rt.gameObject.SetActive(true);
            }

            Sprite sprite = null;
            switch (num)
            {
                case KindNum_Dot:
                    sprite = App.uiAssets.defaultDot;
                    break;
                case KindNum_Second:
                    sprite = App.uiAssets.defaultSecond;
                    break;
                default:
                    // Digit codes index the font's sprite array directly.
                    sprite = GetTextures()[num];
                    break;
            }

            rt.sizeDelta = GetSizeDelta(num);
            switch (align)
            {
                case ALIGNMENT.RIGHT:
                    rt.pivot = rt.anchorMax = rt.anchorMin = new Vector2(1f, 0.5f);
                    break;
                case ALIGNMENT.LEFT:
                    rt.pivot = rt.anchorMax = rt.anchorMin = new Vector2(0f, 0.5f);
                    break;
                // Centre uses the same right-edge pivot and anchor as right alignment.
                case ALIGNMENT.CENTER:
                    rt.pivot = rt.anchorMax = rt.anchorMin = new Vector2(1f, 0.5f);
                    break;
            }

            // With right alignment posX is negative, moving each character left from the right
            // edge.
            rt.anchoredPosition = Vector2.right * posX;
            image.sprite = sprite;
        }

        private Sprite[] GetTextures()
        {
            switch (_font)
            {
                case FONT.DEFAULT:
                    return App.uiAssets.defaultNums;
                case FONT.MP:
                    return App.uiAssets.mpNums;
                case FONT.DEMI:
                    return App.uiAssets.demiNums;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Dot and seconds are drawn with the default font's sprites in every font, so they take
        /// the default font's sizes. Digits index the font's width table with num.
        /// </summary>
        private Vector2 GetSizeDelta(int num)
        {
            Vector2 fontWidth = Vector2.zero;
            Vector2 fontHeight = Vector2.zero;

            switch (num == KindNum_Dot || num == KindNum_Second ? FONT.DEFAULT : _font)
            {
                case FONT.DEFAULT:
                    switch (num)
                    {
                        case KindNum_Dot:
                            fontWidth = Vector2.right * ImageNumSize.defaultDotWidth;
                            fontHeight = Vector2.up * ImageNumSize.defaultFontHeight;
                            break;
                        case KindNum_Second:
                            fontWidth = Vector2.right * ImageNumSize.defaultSecondWidth;
                            fontHeight = Vector2.up * ImageNumSize.defaultFontHeight;
                            break;
                        default:
                            fontWidth = Vector2.right * ImageNumSize.defaultFontWidth[num];
                            fontHeight = Vector2.up * ImageNumSize.defaultFontHeight;
                            break;
                    }
                    break;
                case FONT.MP:
                    fontWidth = Vector2.right * ImageNumSize.mpFontWidth[num];
                    fontHeight = Vector2.up * ImageNumSize.mpFontHeight;
                    break;
                case FONT.DEMI:
                    fontWidth = Vector2.right * ImageNumSize.demiFontWidth[num];
                    fontHeight = Vector2.up * ImageNumSize.demiFontHeight;
                    break;
                default:

                    break;
            }

            // Width goes into x and height into y; digit 1 in the default font gives (17, 40).
            return fontWidth + fontHeight;
        }

        /// <summary>
        /// Resetting the cache to -1 makes sure the next Create call draws even if the number is
        /// unchanged.
        /// </summary>
        public void Dispose()
        {
            transform.DestroyAllChild();
            _createdNumRT.Clear();
            _cachedNum = -1;
        }

        public enum FONT
        {
            DEFAULT = 1,
            MP,
            DEMI
        }

        public enum ALIGNMENT
        {
            RIGHT = 1,
            LEFT,
            CENTER
        }

        /// <summary>
        /// Widths are indexed by digit 0 to 9 and, like the heights, are sprite sizes in UI units.
        /// </summary>
        public class ImageNumSize
        {
            public static float[] defaultFontWidth = new float[] { 25, 17, 22, 22, 24, 22, 22, 21, 23, 23 };
            public static float defaultFontHeight = 40;
            public static float defaultSlashWidth = 20;
            public static float defaultDotWidth = 10;
            public static float defaultSecondWidth = 20;

            public static float[] mpFontWidth = new float[] { 15, 9, 14, 14, 14, 14, 14, 14, 14, 15 };
            public static float mpFontHeight = 18;

            public static float[] demiFontWidth = new float[] { 24, 14, 20, 20, 21, 21, 21, 20, 21, 22 };
            public static float demiFontHeight = 29;
        }
    }
}
