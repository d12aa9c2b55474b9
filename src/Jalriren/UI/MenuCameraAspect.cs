/*
 * Fits the camera viewport to the window once at Start, scaling viewport height by the window's
 * aspect divided by 1024:960 while keeping full width.
 */
using UnityEngine;
using Jalriren.Util;

namespace Jalriren.UI
{
    public class MenuCameraAspect : MonoBehaviour
    {
        private void Start()
        {
            float targetaspect = 1.0666667f; //1024/960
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
            // Example for a 1024x960 window: aspect 1.0667, scaleheight 1, so y = 0.5 - 0.8 =
            // -0.3.
            rect.y = 0.5f-0.75f*windowaspect;

            camera.rect = rect;
        }
    }
}
