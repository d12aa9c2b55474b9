/*
 * Coroutine to run through StartCoroutine: it waits for the end of the frame so rendering is done,
 * then copies the whole screen into a new texture and passes it to the callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Jalriren.Util
{
    public class ScreenShot
    {
        public static IEnumerator Take(Action<Texture2D> onTakeCallBack)
        {
            yield return new WaitForEndOfFrame();

            var texture = new Texture2D(Screen.width, Screen.height);
            texture.ReadPixels(new Rect(0,0, Screen.width, Screen.height ), 0, 0);
            texture.Apply();
            onTakeCallBack(texture);
        }
    }
}
