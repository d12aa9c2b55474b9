/*
 * Fills one pack entry with its icon, name and count; the icon loads asynchronously from an asset
 * bundle path.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Extensions;
using Scenes.Shared;
using Jalriren.Core;

namespace Scenes.PaymentShop
{
	public class PackItem : MonoBehaviour {

        #pragma warning disable 0649
        [SerializeField] private RawImage _icon;
        [SerializeField] private Text _nameText;
        [SerializeField] private Text _numText;
        #pragma warning restore 0649

        public void SetData(ItemVO itemVO) {
            string path = itemVO.master.asset_bundle_icon_path;
            // For kind −1, the path comes from the key ring master entry keyed by kind_code parsed
            // as an int. This throws if kind_code is not numeric or is missing from the
            // dictionary.
            if (itemVO.master.kind == -1) {
                    path = App.core.keyRingMasterDic[int.Parse(itemVO.master.kind_code)].asset_bundle_keyring_path;
            }
            SceneLoader.Instance.LoadAssetBundleAsync(path, (asset) => {
                // The load may finish after the item has been destroyed; Unity's null check on a
                // destroyed object then skips the assignment.
                if (_icon == null) return;
                _icon.texture = (Texture2D)asset;  
            });

            _nameText.text = itemVO.master.name;
            _numText.text = itemVO.num.ToString();
        }
    }
}
