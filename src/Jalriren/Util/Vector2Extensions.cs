using UnityEngine;

namespace Jalriren.Util
{
    public static class Vector2Extensions
    {
        /// <summary>
        /// The point of the rectangle's local space under this screen position, as seen by camera.
        /// </summary>
        public static Vector2 ScreenToRectanglePos(this Vector2 self, Camera camera, RectTransform rect)
        {
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, self, camera, out localPos);
            return localPos;
        }
    }
}
