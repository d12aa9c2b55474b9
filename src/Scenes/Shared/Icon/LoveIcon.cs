/*
 * Draws the love value as centred image digits through ImageNum.
 */
using UnityEngine;

namespace Scenes.Shared.Icon
{
	public class LoveIcon : MonoBehaviour
	{
		[SerializeField] ImageNum _imageNum;

		public void SetIcon(int love)
		{
			_imageNum.CreateNum(love, ImageNum.ALIGNMENT.CENTER);
		}
	}
}
