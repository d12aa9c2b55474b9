/*
 * Fills in a support unit's summary card: name, kind icon, job level, grade, face icon, and rarity
 * and soul-grade frame textures chosen from App.uiAssets. The displayed cost is the unit's cost
 * scaled by a per-mille ratio from the game info and rounded down.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;
using Jalriren.Core;
using Jalriren.VO;
using System;
using Scenes.Shared.Icon;

namespace Scenes.Shared
{
	public class SupportUnitInfo : MonoBehaviour
	{
		[SerializeField] private SimpleUnitIcon _faceIcon = null;
		[SerializeField] private RawImage _rarityIcon = null;
		[SerializeField] private UnitKindIcon _kindIcon = null;
        [SerializeField] private Text _name = null;
        [SerializeField] private Text _level = null;
		[SerializeField] private ImageNum _cost  = null;
		[SerializeField] private ImageNum _gradeLevel  = null;
        [SerializeField] private RawImage _colorFrame = null;


        public void Set(UnitVO unitVO)
        {
            _name.text = unitVO.unitMaster.name;
            _kindIcon.Set(unitVO.unitMaster.kind);
            _level.text = unitVO.job_level.ToString();
            // The ratio is in thousandths and the division is done in double, so a cost of 30 with
            // a ratio of 750 gives 22.5, which floors to 22; a ratio of 1000 leaves the cost
            // unchanged.
            var cost = (int)Math.Floor(unitVO.cost * (App.core.gameInfoVO.support_unit_cost_ratio / 1000d));
			_cost.CreateNum(cost, ImageNum.ALIGNMENT.CENTER);
			Color yellowColor;
			ColorUtility.TryParseHtmlString("#FFE162FF", out yellowColor);
			// The cost digits are tinted with a fixed color parsed from the hex literal.
			_cost.SetColor(yellowColor);
			_gradeLevel.CreateNum( unitVO.grade, ImageNum.ALIGNMENT.RIGHT);

			_faceIcon.Set(unitVO.unit_code);
			SetRarityTexture(unitVO.unitMaster);
            SetSoulColorFrame(unitVO);
        }

		/// <summary>
		/// Rarity values 1 to 5 each pick one icon texture; any other value leaves the previous
		/// texture in place, which matters when the card is reused for another unit.
		/// </summary>
		private void SetRarityTexture( UnitMasterVO unitMaster )
		{
			switch(unitMaster.rarity)
			{
				case 1:
					_rarityIcon.texture = App.uiAssets.nRarityIcon;
					break;
				case 2:
					_rarityIcon.texture = App.uiAssets.rRarityIcon;
					break;
				case 3:
					_rarityIcon.texture = App.uiAssets.srRarityIcon;
					break;
                case 4:
                    _rarityIcon.texture = App.uiAssets.srmRarityIcon;
                    break;
                case 5:
                    _rarityIcon.texture = App.uiAssets.legendRarityIcon;
                    break;
            }
		}

        /// <summary>
        /// Works the same way for the frame: a soul grade color not listed here keeps whatever
        /// texture the frame had before.
        /// </summary>
        private void SetSoulColorFrame(UnitVO unitVO)
        {
            switch (unitVO.soulGradeColor)
            {

                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.WHITE:
                    _colorFrame.texture = App.uiAssets.rankWhite;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.BRONZE:
                    _colorFrame.texture = App.uiAssets.rankBronze;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.SILVER:
                    _colorFrame.texture = App.uiAssets.rankSilber;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.GOLD:
                    _colorFrame.texture = App.uiAssets.rankGold;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.LAPISLAZULI:
                    _colorFrame.texture = App.uiAssets.rankPurple;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.RAINBOW:
                    _colorFrame.texture = App.uiAssets.rankRaibow;
                    break;
            }
        }
    }
}
