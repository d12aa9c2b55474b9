/*
 * Shows a stamp image loaded from an asset bundle and can report clicks along with the stamp's
 * master record. Awake must run before Initialize, because Awake finds the child image and the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Shared.Icon
{
	public class StampIcon : MonoBehaviour
	{
		private RawImage _stampRawImage;
		private Button _button;
		private StampMasterVO _stampMasterVO;

		private System.IDisposable _loadSub;

		private void Awake()
		{
			var image = this.FindDeep ("Image", true);
			if (image != null)
			{
				_stampRawImage = image.GetComponent<RawImage>();
			}

			_button = GetComponent<Button>();
		}

		public void Initialize(StampMasterVO stampMasterVO, System.Action<StampMasterVO> onClick = null)
		{
			_stampMasterVO = stampMasterVO;

			DisposeLoadSubscription();

			if (_stampRawImage != null)
			{
				_stampRawImage.enabled = false;
				_loadSub = SceneLoader.Instance.LoadAssetBundleAsync (_stampMasterVO.asset_path,
					(asset) => {
						if(_stampRawImage != null)
						{
							_stampRawImage.enabled = true;
							_stampRawImage.texture = (Texture2D)asset;
						}

						DisposeLoadSubscription();
					});
			}

			// Without onClick the existing listeners are kept; with one, all of them are replaced,
			// so repeated calls do not stack handlers.
			if (_button != null && onClick != null)
			{
				_button.onClick.RemoveAllListeners ();
				_button.onClick.AddListener(delegate
				{
					onClick(_stampMasterVO);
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
	}
}
