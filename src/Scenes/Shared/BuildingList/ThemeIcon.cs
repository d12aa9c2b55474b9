/*
 * Shows a garden theme's icon. Set looks up the theme's bundle path, hides the image and starts an
 * async load, cancelling any load still pending so that a slower earlier request cannot replace
 * the newer icon.
 */
using System;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.BuildingList
{
	public class ThemeIcon : MonoBehaviour
	{
		private IDisposable _loadSubscription;

		[SerializeField]
		private RawImage _image;

		public void Set(string themeCode)
		{
			GardenThemeMasterVO gardenThemeMasterVO = MasterVO.Instance.GardenThemeMasterDic[themeCode];
			DisposeLoad();
			_image.enabled = false;
			_loadSubscription = SceneLoader.Instance.LoadAssetBundleAsync(gardenThemeMasterVO.asset_bundle_icon_path, delegate(UnityEngine.Object asset)
			{
				_image.enabled = true;
				_image.texture = (asset as Texture2D);
				DisposeLoad();
			});
		}

		private void DisposeLoad()
		{
			if (_loadSubscription != null)
			{
				_loadSubscription.Dispose();
				_loadSubscription = null;
			}
		}
	}
}
