/*
 * A black RawImage overlay that is shown or hidden by activating its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Battle.UI
{
	public class Loading : MonoBehaviour
	{
		public Loading ()
		{
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}
		
		public void Hide()
		{
			gameObject.SetActive(false);
		}

        public void SetAlphaColor(float alpha)
        {
            // Keeps the colour black and changes only the alpha, from 0 (clear) to 1 (opaque).
            GetComponent<RawImage>().color = new Color (0,0,0, alpha);
        }
	}
}
