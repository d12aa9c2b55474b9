/*
 * Shows a clan's name and its asynchronously loaded icon from the clan master; either UI element
 * may be left unassigned. An unknown clan code changes nothing, and a pending load is cancelled by
 * a new Set or on destroy.
 */
using System;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared
{
	public class ClanInfo : MonoBehaviour
	{
		private IDisposable _loadSubScription;

		[SerializeField]
		private RawImage _image;

		[SerializeField]
		private Text _nameText;

		public void Set(string clanCode)
		{
			if (MasterVO.Instance.ClanMasterDic.ContainsKey(clanCode))
			{
				ClanMasterVO vo = MasterVO.Instance.ClanMasterDic[clanCode];
				if (_image != null)
				{
					// The image stays hidden until its texture arrives.
					_image.enabled = false;
					DisposeLoadingImage();
					_loadSubScription = SceneLoader.Instance.LoadAssetBundleAsync(vo.icon_path, delegate(UnityEngine.Object asset)
					{
						_image.texture = (asset as Texture2D);
						_image.enabled = true;
						DisposeLoadingImage();
					});
				}
				if (_nameText != null)
				{
					_nameText.text = vo.name;
				}
			}
		}

		private void DisposeLoadingImage()
		{
			if (_loadSubScription != null)
			{
				_loadSubScription.Dispose();
				_loadSubScription = null;
			}
		}

		private void OnDestroy()
		{
			DisposeLoadingImage();
		}
	}
}
