/*
 * Binds one home banner entry to a button and a web-loaded texture, and releases both when the
 * item is disposed.
 */
using System;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home {
	public class HomeBannerListItem : MonoBehaviour {
		[SerializeField]
		Button _button;

		[SerializeField]
		WWWTexture _wwwTexture;

		public void Initialize( HomeBannerVO banner, Action<HomeBannerVO> onClick ) {
			// Listeners are cleared first so that a reused item does not also fire the callback of
			// a banner it showed earlier.
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener( () => onClick( banner ) );
			_wwwTexture.SetTexture( banner.bannerURL );
		}

		public void Dispose() {
			_button.onClick.RemoveAllListeners();
			_wwwTexture.Dispose();
		}
	}
}
