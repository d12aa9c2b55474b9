/*
 * Fills a unit header with name, kind icon, rarity label and faction icon. Both Set overloads
 * write the same four widgets, from a master directly or from a unit's master.
 */
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;

using Jalriren.Core;
using Jalriren.VO;

namespace Scenes.Shared
{
    public class UnitInfo : MonoBehaviour
    {
        [SerializeField] private UnitKindIcon _kindIcon;
        [SerializeField] private Text _unitName;
        [SerializeField] private RawImage _rarityImage;
        [SerializeField] private ForceIcon _forceIcon;

        public void Set(UnitMasterVO unitMaster)
        {
            _unitName.text = unitMaster.name;
            _kindIcon.Set(unitMaster.kind);
            SetRarityTexture(unitMaster);
            _forceIcon.SetIcon(unitMaster.group);
        }

        public void Set(UnitVO unitVO)
        {
            _unitName.text = unitVO.unitMaster.name;
            _kindIcon.Set(unitVO.unitMaster.kind);
            SetRarityTexture(unitVO.unitMaster);
            _forceIcon.SetIcon(unitVO.unitMaster.group);
        }

        /// <summary>
        /// Rarity 1 to 5 map to labels in rising order. Any other value leaves the texture from an
        /// earlier call in place.
        /// </summary>
        private void SetRarityTexture(UnitMasterVO unitMaster)
        {
            switch (unitMaster.rarity)
            {
                case 1:
                    _rarityImage.texture = App.uiAssets.nRarityLabel;
                    break;
                case 2:
                    _rarityImage.texture = App.uiAssets.rRarityLabel;
                    break;
                case 3:
                    _rarityImage.texture = App.uiAssets.srRarityLabel;
                    break;
                case 4:
                    _rarityImage.texture = App.uiAssets.srmRarityLabel;
                    break;
                case 5:
                    _rarityImage.texture = App.uiAssets.legendRarityLabel;
                    break;
            }
        }
    }
}
