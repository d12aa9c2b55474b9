/*
 * Shows a unit's rarity by picking one of five rarity textures from the shared UI texture assets
 * and assigning it to a serialized RawImage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.Icon {
    /// <summary>
    /// レアリティアイコン
    /// </summary>
    public class RarityIcon : MonoBehaviour {
        //-------------------------------------------------------
        // Variables
        //-------------------------------------------------------
        [SerializeField]
        private RawImage _image = null;

        //-------------------------------------------------------
        // Public Methods
        //-------------------------------------------------------
        public void SetIcon(int rarity) {
            // Rarity 1 to 5 map onto the n, r, sr, srm and legend textures in that order. Any
            // other value, such as 0 or 6, falls through to the same texture as rarity 1. The
            // image field is used without a null check, so it must be assigned in the inspector.
            UITextureAssets textureAssets = Jalriren.Core.App.uiAssets;
            if(rarity == 1) {
                _image.texture = textureAssets.nRarityIcon;
            }else if(rarity == 2) {
                _image.texture = textureAssets.rRarityIcon;
            }else if(rarity == 3) {
                _image.texture = textureAssets.srRarityIcon;
            }else if(rarity == 4) {
                _image.texture = textureAssets.srmRarityIcon;
            }else if(rarity == 5) {
                _image.texture = textureAssets.legendRarityIcon;
            }else {
                _image.texture = textureAssets.nRarityIcon;
            }
        }
    }
}
