/*
 * Loads a garden object's icon texture from an asset bundle into a child RawImage named Icon,
 * which is found lazily on first use. Both overloads dispose any pending load subscription and
 * hide the image until the texture arrives. The item-master overload also sets the RectTransform
 * size from the object's data, while the path overload leaves size and position unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Sound;
using Jalriren.Core;

namespace Scenes.Shared
{
    /// <summary>
    /// シーン用の箱庭オブジェクトのアイコンスクリプト。
    /// </summary>
    public class GardenObjectIcon : MonoBehaviour {

        RawImage _gardenObjectImage;
        /// <summary>
        /// The search runs again on each access until the Icon child is found; without that child
        /// the getter returns null.
        /// </summary>
        RawImage gardenObjectImage{
            get{
                if(_gardenObjectImage == null)
                {
                    GameObject iconGO = this.FindDeep("Icon");
                    if (iconGO != null)
                    {
                        _gardenObjectImage = iconGO.GetComponent<RawImage>();
                    }
                }

                return _gardenObjectImage ;
            }
        }

        System.IDisposable _loadSub;

        public void SetGardenObjectIcon(Jalriren.VO.ItemMasterVO itemMasterVO){
            DisposeLoadSubscription();
            gardenObjectImage.enabled = false;
            _loadSub = SceneLoader.Instance.LoadAssetBundleAsync(itemMasterVO.asset_bundle_icon_path, 
                delegate (UnityEngine.Object asset) {
                    // The texture, the visibility and the size are set here.
                    gardenObjectImage.texture = asset as Texture2D;
                    gardenObjectImage.enabled = true;              
                    Jalriren.VO.GardenObjectVO masterVO  = new Jalriren.VO.GardenObjectVO(itemMasterVO,0);
                    // Codes whose last six digits are 111111 (for example, 3111111 % 1000000 =
                    // 111111) get a fixed 115.2 × 115.2 size (64 × 1.8) and are shifted up by 15.
                    if(masterVO.parameter_code % 1000000  == 111111){
                        (gardenObjectImage.transform as RectTransform).sizeDelta = new Vector2(64f,64f) * 1.8f;// 素材の大きさが 64 * 64 のため
                        (gardenObjectImage.transform as RectTransform).anchoredPosition =  new Vector2(0f,15f);// 表示位置がおかしいので補正
                    }else{
                        // Otherwise the longer side is scaled to 128 with the aspect ratio kept.
                        // For example, 256 × 128 px gives blockSize 2 and a size of 128 × 64, and
                        // 64 × 32 px gives blockSize 0.5 and also 128 × 64.
                        float longSize = masterVO.texPixel.x > masterVO.texPixel.y ?  masterVO.texPixel.x :  masterVO.texPixel.y;
                        float blockSize = longSize/(128/1f); // texPixelの単位(px)を、width,heightの単位(layoutUnit)に近づける. layoutUnitは128px.
                        (gardenObjectImage.transform as RectTransform).sizeDelta = new Vector2(masterVO.texPixel.x /blockSize ,masterVO.texPixel.y / blockSize);
                    }
                }
            );
        }

        public void SetGardenObjectIcon(string asset_bundle_icon_path){
            DisposeLoadSubscription();
            gardenObjectImage.enabled = false;
            _loadSub = SceneLoader.Instance.LoadAssetBundleAsync( asset_bundle_icon_path, 
                delegate (UnityEngine.Object asset) {
                    gardenObjectImage.enabled = true;
                    gardenObjectImage.texture = asset as Texture2D;
                }
            );
        }

        void DisposeLoadSubscription() {
            if (_loadSub != null) {
                _loadSub.Dispose();
                _loadSub = null;
            }
        }
    }
}
