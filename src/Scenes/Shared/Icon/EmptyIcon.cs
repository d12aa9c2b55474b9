/*
 * Shows the shared empty-slot texture when isEmpty is true and hides the image otherwise; the
 * texture is reassigned on every call.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Core;

namespace Scenes.Shared.Icon
{
	public class EmptyIcon : MonoBehaviour
	{
		[SerializeField] private RawImage _image;

		public void SetIcon(bool isEmpty)
		{
			var asset = App.uiAssets;
			_image.texture = asset.emptyIcon;

			if (isEmpty)
			{
				_image.gameObject.SetActive(true);
			}
			else {
				_image.gameObject.SetActive(false);
			}
		}
	}
}
