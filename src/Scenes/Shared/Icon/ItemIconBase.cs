/*
 * Loads a plain item's icon texture from an asset bundle by item code. The image stays disabled
 * until the load callback assigns the texture. The component holds one pending subscription and
 * disposes it before a new load, after the load completes and on destroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;

namespace Scenes.Shared.Icon
{
	public class ItemIconBase : MonoBehaviour
	{
		[SerializeField] private RawImage _itemIconRawImage;

		public RawImage itemIconRawImage
		{
			get
			{
				return _itemIconRawImage;
			}
		}

		private IDisposable _loadSub;

		public void InitializeBase(string itemCode)
		{
			var itemMasterVO = MasterVO.Instance.ItemMasterDic[itemCode];
			SetItemIcon(itemMasterVO);
		}

		private void SetItemIcon(ItemMasterVO itemMasterVO)
		{
			DisposeLoadSubscription();

			string path = itemMasterVO.asset_bundle_icon_path;
			// Item kinds 999 and 110 get the soulMask material; every other kind sets it to null,
			// so a reused icon loses an earlier mask.
			_itemIconRawImage.material = (itemMasterVO.kind == 999 || itemMasterVO.kind == 110 ? App.materials.soulMask : null);

			SetItemIcon(path);
		}

		private void SetItemIcon(string path)
		{
			// Without an image, nothing loads and no subscription is kept.
			if (_itemIconRawImage != null)
			{
				_itemIconRawImage.enabled = false;

				_loadSub = SceneLoader.Instance.LoadAssetBundleAsync (path,
				                                                      (asset) => {
                    _itemIconRawImage.enabled = true;
                    _itemIconRawImage.texture = (Texture2D)asset;
                    DisposeLoadSubscription();
                });
			}
		}

        private void DisposeLoadSubscription()
        {
            if (_loadSub != null)
            {
                _loadSub.Dispose();
                _loadSub = null;
            }
        }

		private void OnDestroy()
		{
			DisposeLoadSubscription ();
		}
	}
}
