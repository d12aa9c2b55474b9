/*
 * Shows the emblem of a unit group, with optional label and face images, using textures from
 * App.uiAssets.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Shared.Icon
{
	public class ForceIcon : MonoBehaviour
	{
		[SerializeField] private RawImage _image;
		[Header("Option")][SerializeField] private RawImage _labelImage;
		[Header("Option")][SerializeField] private RawImage _faceImage;

		/// <summary>
		/// Holds the last group shown and starts at 0, so a first call with group 0 returns early
		/// and keeps the prefab's textures.
		/// </summary>
		private int _group;

		public void SetIcon(int group)
		{
			// Repeated calls with the same group skip reassigning the textures.
			if (_group == group)
				return;

			_group = group;

			var asset = App.uiAssets;
			// A group outside the four cases still updates _group but changes no texture.
			switch ((UnitMasterVO.GROUP)group)
			{
			case UnitMasterVO.GROUP.SATURNAEL:
				_image.texture = asset.saturnaelIcon;
				// The label and face images are optional and are skipped when unassigned.
				if (_labelImage != null)
				{
					_labelImage.texture = asset.saturnaelLabelImage;
				}
				if (_faceImage != null)
				{
					_faceImage.texture = asset.saturnaelFaceIcon;
				}
				break;

			case UnitMasterVO.GROUP.BEELZEBUB:
				_image.texture = asset.beelzebubIcon;
				if (_labelImage != null)
				{
					_labelImage.texture = asset.beelzebubLabelImage;
				}
				if (_faceImage != null)
				{
					_faceImage.texture = asset.beelzebubFaceIcon;
				}
				break;

			case UnitMasterVO.GROUP.AZAZEL:
				_image.texture = asset.azazelIcon;
				if (_labelImage != null)
				{
					_labelImage.texture = asset.azazelLabelImage;
				}
				if (_faceImage != null)
				{
					_faceImage.texture = asset.azazelFaceIcon;
				}
				break;

			case UnitMasterVO.GROUP.SAMAEL:
				_image.texture = asset.samaelIcon;
				if (_labelImage != null)
				{
					_labelImage.texture = asset.samaelLabelImage;
				}
				if (_faceImage != null)
				{
					_faceImage.texture = asset.samaelFaceIcon;
				}
				break;
			}
		}
	}
}
