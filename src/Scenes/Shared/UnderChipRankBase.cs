/*
 * Shows a chip background texture chosen by soul grade colour, an empty base, or nothing at all.
 * Set(UnitVO) looks up the grade from the unit's enhancement level and passes it to Set(grade),
 * which maps each colour to a texture from the shared UI assets.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;

namespace Scenes.Shared
{
    public class UnderChipRankBase : MonoBehaviour
    {
        [SerializeField] private RawImage _image;

        public void Set(UnitVO unitVO)
        {
            // The unit's enhancement level must be a key in the grade dictionary.
            EnhancementGradeMasterVO.SOUL_GRADE_COLOR grade = (EnhancementGradeMasterVO.SOUL_GRADE_COLOR)App.core.enhancemetnGradeMasterDic[unitVO.enhancement_level].grade;
            Set(grade);
        }

        public void SetEmpty()
        {
            _image.texture = App.uiAssets.emptyBase;
            _image.enabled = true;
        }

        public void Clear()
        {
            // Hides the image but keeps its texture; Set or SetEmpty shows it again.
            _image.enabled = false;
        }

        public void Set(EnhancementGradeMasterVO.SOUL_GRADE_COLOR grade)
        {
            UITextureAssets uiAssets = App.uiAssets;
            switch (grade)
            {
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.WHITE:
                    _image.texture = uiAssets.whiteBase;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.BRONZE:
                    _image.texture = uiAssets.bronzeBase;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.SILVER:
                    _image.texture = uiAssets.silverBase;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.GOLD:
                    _image.texture = uiAssets.goldBase;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.LAPISLAZULI:
                    // LAPISLAZULI uses the purple base texture.
                    _image.texture = uiAssets.purpleBase;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.RAINBOW:
                    _image.texture = uiAssets.rainbowBase;
                    break;
            }

            // A grade with no case keeps the previous texture but still enables the image.
            _image.enabled = true;
        }
    }
}
