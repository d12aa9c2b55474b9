/*
 * Picks the large room icon for a garden code: "white", "red", "blue" and "green" map to their own
 * textures, and any other code, including null, falls back to the white one.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Core;

namespace Scenes.Shared.Icon
{
	public class RoomIcon : MonoBehaviour
	{
		[SerializeField] private RawImage _image;

		public void Set(string gardenCode)
		{
            switch (gardenCode)
            {
                case "white":
                    _image.texture = App.uiAssets.whiteRoomIcon;
                    break;
                case "red":
                    _image.texture = App.uiAssets.redRoomIcon;
                    break;
                case "blue":
                    _image.texture = App.uiAssets.blueRoomIcon;
                    break;
                case "green":
                    _image.texture = App.uiAssets.greenRoomIcon;
                    break;
                // Unknown codes reuse the white icon instead of keeping the previous texture.
                default:
                    _image.texture = App.uiAssets.whiteRoomIcon;
                    break;
            }
        }
	}
}
