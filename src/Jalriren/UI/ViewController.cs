/*
 * Base for UI view components on a RectTransform object; the RectTransform is looked up on first
 * use and kept.
 */
using System;
using UnityEngine;

namespace Jalriren.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ViewController : MonoBehaviour
    {
        private RectTransform cachedRectTransform;

        public RectTransform CachedRectTransform
        {
            get
            {
                if (cachedRectTransform == null)
                {
                    cachedRectTransform = GetComponent<RectTransform>();
                }
                return cachedRectTransform;
            }
        }

        /// <summary>
        /// Subclasses may override this; here it is always empty and the setter ignores the value.
        /// </summary>
        public virtual String Title
        {
            get { return String.Empty; }
            set { }
        }
    }
}
