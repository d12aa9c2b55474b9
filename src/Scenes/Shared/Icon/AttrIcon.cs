/*
 * Maps combat attributes to icon textures from App.uiAssets. Set applies the icon to an attached
 * RawImage, and GetAttributeTexture returns it for a raw integer value. The two mappings agree on
 * the eight listed attributes and differ only for other values.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;

namespace Scenes.Shared.Icon
{
	public class AttrIcon : MonoBehaviour
	{
		[SerializeField] private RawImage _image;


		public void Set(GameInfoVO.ATTR attr)
		{
			var uiAssets = App.uiAssets;
			// STRIKE, CUT and SPEAR each have their own icon here. GetAttributeTexture gives each
			// of them its own icon.
			switch (attr)
			{
				case GameInfoVO.ATTR.STRIKE:
					this._image.texture = uiAssets.iconAttrCrash;
					break;
				case GameInfoVO.ATTR.CUT:
					this._image.texture = uiAssets.iconAttrCut;
					break;
				case GameInfoVO.ATTR.SPEAR:
					this._image.texture = uiAssets.iconAttrPierce;
					break;
				case GameInfoVO.ATTR.FIRE:
					this._image.texture = uiAssets.iconAttrFire;
					break;
				case GameInfoVO.ATTR.WATER:
					this._image.texture = uiAssets.iconAttrWater;
					break;
				case GameInfoVO.ATTR.WIND:
					this._image.texture = uiAssets.iconAttrWind;
					break;
				case GameInfoVO.ATTR.HOLY:
					this._image.texture = uiAssets.iconAttrLight;
					break;
				case GameInfoVO.ATTR.CURSE:
					this._image.texture = uiAssets.iconAttrDark;
					break;
				// Any other attribute falls back to the strike icon rather than leaving the image
				// empty.
				default:
					this._image.texture = uiAssets.iconAttrCrash;
					break;
			}
		}

		/// <summary>
		/// The attribute arrives as an int and is compared against the ATTR values cast to int. An
		/// unlisted number returns null, so callers get no texture instead of a fallback.
		/// </summary>
		public static Texture2D GetAttributeTexture(int attributeNum)
		{
			switch (attributeNum)
			{
				case (int)GameInfoVO.ATTR.STRIKE:
					return App.uiAssets.iconAttrCrash;
				case (int)GameInfoVO.ATTR.CUT:
					return App.uiAssets.iconAttrCut;
				case (int)GameInfoVO.ATTR.SPEAR:
					return App.uiAssets.iconAttrPierce;
				case (int)GameInfoVO.ATTR.FIRE:
					return App.uiAssets.iconAttrFire;
				case (int)GameInfoVO.ATTR.WATER:
					return App.uiAssets.iconAttrWater;
				case (int)GameInfoVO.ATTR.WIND:
					return App.uiAssets.iconAttrWind;
				case (int)GameInfoVO.ATTR.HOLY:
					return App.uiAssets.iconAttrLight;
				case (int)GameInfoVO.ATTR.CURSE:
					return App.uiAssets.iconAttrDark;
				default:
					return null;
			}
		}
	}
}
