/*
 * Shows the label frame colour for a soul enhancement. SetByCode turns an enhancement code into a
 * level through EnhancementMasterVO. SetByLevel turns that level into a grade colour through
 * EnhancementGradeMasterVO and picks the matching texture.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;

namespace Scenes.Shared.Icon
{
	public class SoulRankLabel : MonoBehaviour
	{
		[SerializeField] private RawImage _labelImage;

		public void SetByCode(int enhancementCode)
		{
			int level = EnhancementMasterVO.GetEnhanceLevel (enhancementCode);
			SetByLevel(level);
		}

		public void SetByLevel(int enhancementLevel)
		{
			var asset = App.uiAssets;
			var color = EnhancementGradeMasterVO.GetEnhanceColor(enhancementLevel);

			// A colour outside these six cases keeps the previous texture.
			switch (color)
			{
			case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.WHITE:
				_labelImage.texture = asset.whiteLabel;
				break;

			case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.BRONZE:
				_labelImage.texture = asset.bronzeLabel;
				break;

			case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.SILVER:
				_labelImage.texture = asset.silberLabel;
				break;

			case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.GOLD:
				_labelImage.texture = asset.goldLabel;
				break;

			// The lapis lazuli grade is drawn with the purple label texture.
			case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.LAPISLAZULI:
				_labelImage.texture = asset.purpleLabel;
				break;

			case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.RAINBOW:
				_labelImage.texture = asset.rainbowLabel;
				break;
			}
		}
	}
}
