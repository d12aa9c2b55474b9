/*
 * Uses the same garden-code mapping as RoomIcon but with the small texture set; unrecognised or
 * null codes fall back to the small white room icon.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Core;

namespace Scenes.Shared.Icon
{
	public class RoomSIcon : MonoBehaviour
	{
		[SerializeField] private RawImage _image;

		public void Set(string gardenCode)
		{
            switch (gardenCode)
            {
                case "white":
                    _image.texture = App.uiAssets.whiteRoomIconS;
                    break;
                case "red":
                    _image.texture = App.uiAssets.redRoomIconS;
                    break;
                case "blue":
                    _image.texture = App.uiAssets.blueRoomIconS;
                    break;
                case "green":
                    _image.texture = App.uiAssets.greenRoomIconS;
                    break;
                // Resetting to white here means a reused icon never keeps an earlier room's
                // texture.
                default:
                    _image.texture = App.uiAssets.whiteRoomIconS;
                    break;
            }
		}
    }
}
