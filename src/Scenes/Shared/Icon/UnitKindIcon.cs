/*
 * Sets a unit kind icon's texture and label, either from a two-digit kind code or from a guardian
 * status kind. Both public methods pick a texture from the shared UI texture assets and pass it,
 * with a label, to the private Set. Set updates whichever of the image and text is assigned.
 */
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.Icon {
    /// <summary>
    /// 武器種類アイコン
    /// </summary>
    public class UnitKindIcon : MonoBehaviour {
        //-------------------------------------------------------
        // Variables
        //-------------------------------------------------------
        [SerializeField]
        private RawImage _image = null;

        [SerializeField]
        private Text _kindName = null;

        //-------------------------------------------------------
        // Public Methods
        //-------------------------------------------------------
        public void Set(string unitKind) {
            UITextureAssets textureAssets = Jalriren.Core.App.uiAssets;
            // Thirteen codes each pair one texture with a fixed label. Some textures are shared by
            // no two codes, so each code gets its own icon. A code outside these leaves the
            // current image and label unchanged.
            switch(unitKind){
                case "01": Set(textureAssets.shieldIcon, "盾"); break;
                case "02": Set(textureAssets.swordIcon, "剣"); break;
                case "03": Set(textureAssets.spearIcon, "槍"); break;
                case "11": Set(textureAssets.twinSwordIcon, "双剣"); break;
                case "12": Set(textureAssets.fistIcon, "拳"); break;
                case "13": Set(textureAssets.bowIcon, "弓銃"); break;
                case "21": Set(textureAssets.malletIcon, "大槌"); break;
                case "22": Set(textureAssets.largeSwordIcon, "大剣"); break;
                case "23": Set(textureAssets.sickleIcon, "大鎌"); break;
                case "31": Set(textureAssets.mageIcon, "魔導書"); break;
                case "32": Set(textureAssets.gemIcon, "宝珠"); break;
                case "41": Set(textureAssets.caneIcon, "魔杖"); break;
                case "42": Set(textureAssets.spilitIcon, "精霊"); break;
            }
        }

        /// <summary>
        /// GuardianStatusKind のアイテム効果NGから使う
        /// </summary>
        /// <param name="guardianStatusKind">Guardianステータス種別</param>
        public void SetGuardianIcon(StatusVO.KIND guardianStatusKind) {
            UITextureAssets textureAssets = Jalriren.Core.App.uiAssets;
            
            // The label is fetched from StatusVO for any kind, but only the five kinds below apply
            // it; any other kind changes nothing.
            string label = StatusVO.GetStatusGuardianRoleLabel(guardianStatusKind);
            switch (guardianStatusKind) {
                case StatusVO.KIND.HP: { Set (textureAssets.mageIcon  , label); break; }
                case StatusVO.KIND.PHYSICAL_OFFENCE: { Set(textureAssets.swordIcon, label); break; }
                // Both defence kinds share the shield texture, so only their labels can tell them
                // apart. HP uses the mage texture.
                case StatusVO.KIND.PHYSICAL_DEFENCE: { Set(textureAssets.shieldIcon, label); break; }
                case StatusVO.KIND.MAGICAL_OFFENCE: { Set(textureAssets.gemIcon , label); break; }
                case StatusVO.KIND.MAGICAL_DEFENCE: { Set(textureAssets.shieldIcon, label); break; }
            }
        }

        //-------------------------------------------------------
        // Private Methods
        //-------------------------------------------------------
        private void Set(Texture2D iconTexture, string kindName) {
            // Each part is checked separately, so a prefab with only an image or only a label
            // still works.
            if(_image != null){
                _image.texture = iconTexture;
            }
            if(_kindName != null) {
                _kindName.text = kindName;
            }
        }
    }
}
