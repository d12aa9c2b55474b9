/*
 * Shows the front, middle or rear position icon and, when a label text is assigned, the matching
 * label.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Shared.Icon
{
	public class PositionIcon : MonoBehaviour
	{
		[SerializeField] private RawImage _image;
		[Header("Option")][SerializeField] private Text _labelText;

		/// <summary>
		/// Starts at 0, so a first call with position 0 returns early; calls with the same value
		/// skip the work.
		/// </summary>
		private int _position;

		public void SetIcon(int position)
		{
			if (_position == position)
				return;

			_position = position;

			var asset = App.uiAssets;
			// A value outside the three cases updates _position but leaves the image and label
			// unchanged.
			switch ((UnitMasterVO.POSITION_TYPE)position)
			{
			case UnitMasterVO.POSITION_TYPE.FRONT:
				_image.texture = asset.frontIcon;
				if (_labelText != null)
				{
					_labelText.text = "前衛";
				}
				break;

			case UnitMasterVO.POSITION_TYPE.MIDDLE:
				_image.texture = asset.middleIcon;
				if (_labelText != null)
				{
					_labelText.text = "中衛";
				}
				break;

			case UnitMasterVO.POSITION_TYPE.REAR:
				_image.texture = asset.rearIcon;
				if (_labelText != null)
				{
					_labelText.text = "後衛";
				}
				break;
			}
		}
	}
}
