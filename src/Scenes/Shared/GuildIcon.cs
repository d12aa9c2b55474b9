/*
 * Shows a guild key ring icon or, when no key ring is given, a "NonSelected" placeholder. Child
 * objects named "Icon" and "NonSelected" are looked up lazily through FindDeep and cached once
 * found, and every path tolerates their absence. The texture arrives through a one-item batch load
 * whose subscriptions are cancelled before each new load and after it completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;

namespace Scenes.Shared
{
	public class GuildIcon : MonoBehaviour
	{
		private RawImage _iconImage;
		private GameObject _nonSelectedGO;
		private List<IDisposable> _loadSubs;


		private RawImage iconImage
		{
			get
			{
				if (this._iconImage == null)
				{
					var go = this.FindDeep("Icon");
					if (go != null)
					{
						this._iconImage = go.GetComponent<RawImage>();
					}
				}

				return this._iconImage;
			}
		}


		private GameObject nonSelectedGO
		{
			get
			{
				if (this._nonSelectedGO == null)
				{
					this._nonSelectedGO = this.FindDeep("NonSelected");
				}

				return this._nonSelectedGO;
			}
		}


		public void Initialize(KeyRingMasterVO keyRingMasterVO)
		{
			if (keyRingMasterVO != null)
			{
				this.SetGuildIcon(keyRingMasterVO.asset_bundle_keyring_icon_path);

				if (this.nonSelectedGO != null)
				{
					this.nonSelectedGO.SetActive(false);
				}
			}
			else
			{
				// Cancels any pending load so it cannot re-enable the image after the image has
				// been hidden.
				DisposeLoadSubscription();
				if (this.iconImage != null)
				{
					this.iconImage.enabled = false;
				}
				if (this.nonSelectedGO != null)
				{
					this.nonSelectedGO.SetActive(true);
				}
			}

		}


		public void SetGuildIcon(string path)
		{
			DisposeLoadSubscription();

			if (this.iconImage != null)
			{
				// The batch loader takes a list, so the single path is wrapped in one and its
				// result is read back by the same key.
				var paths = new List<string>();
				paths.Add(path);
				this.iconImage.enabled = false;
				_loadSubs = SceneLoader.Instance.LoadAssetBundlesAsync(paths, assets =>
				{
					this.iconImage.enabled = true;
					this.iconImage.texture = (Texture2D) assets[path];
					DisposeLoadSubscription();
				});
			}

			// The placeholder shows for an empty path, even though a load for that path was still
			// started above.
			if (path == string.Empty && this.nonSelectedGO != null)
			{
				this.nonSelectedGO.SetActive(true);
			}
			else if (this.nonSelectedGO != null)
			{

				this.nonSelectedGO.SetActive(false);
			}
		}


		private void DisposeLoadSubscription()
		{
			if (_loadSubs != null)
			{
				foreach (var loadSubs in _loadSubs)
				{
					if (loadSubs != null)
					{
						loadSubs.Dispose();
					}
				}
				_loadSubs.Clear();
				_loadSubs = null;
			}
		}
	}
}
