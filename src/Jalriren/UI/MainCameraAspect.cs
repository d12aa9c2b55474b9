/*
 * Fits the camera viewport to the window once at Start, scaling viewport height by the window's
 * aspect divided by 16:9 while keeping full width.
 */
using UnityEngine;
using Jalriren.Util;

namespace Jalriren.UI
{
    public class MainCameraAspect : MonoBehaviour
    {
        private void Start()
        {
            float targetaspect = 16.0f / 9.0f;
            float windowaspect = (float)Screen.width / (float)Screen.height;
            float scaleheight = windowaspect / targetaspect;

            Camera camera = GetComponent<Camera>();

            // Without a Camera nothing is logged or changed.
            if (camera == null)
            {
                return;
            }

            Utils.Log("windowaspect:" + windowaspect, Utils.LogLevel.INFO);
            Utils.Log("scaleheight:" + scaleheight, Utils.LogLevel.INFO);

            Rect rect = camera.rect;
            rect.width = 1;
            rect.height = scaleheight;
            rect.x = 0;
            // Example for a 1920x1080 window: aspect 1.778, scaleheight 1, so y = 0.5 + 1.333 - 1
            // = 0.833.
            rect.y = 0.5f+0.75f*windowaspect-scaleheight;

            camera.rect = rect;
        }
    }
}
