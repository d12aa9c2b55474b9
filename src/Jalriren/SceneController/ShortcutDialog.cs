/*
 * Shortcut menu that opens settings, account linking, tips, web pages and the support form, and
 * usually closes itself afterwards. Web pages are built from ServerConfig's site host and shown in
 * the app web view; the support form and the official site open in the external browser.
 * Initialize refreshes badges and, outside the home scene, adds a main menu footer whose reverse
 * animation plays when the dialog closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Scenes.Shared;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.Util;

namespace Jalriren.SceneController
{
	public class ShortcutDialog : DialogBase
	{
		[SerializeField] private GameObject _footer = null;
		[SerializeField] private Animator _footerAnimator = null;
		[SerializeField] private Transform _footerContainer = null;
		[SerializeField] private GameObject _mainMenuPrefab = null;
		[SerializeField] private GameObject _settingDialogPrefab = null;
		[SerializeField] private GameObject _socialLinkDialogPrefab = null;
		[SerializeField] private GameObject _tipsListDialogPrefab = null;

		/// <summary>
		/// Each opener instantiates the target dialog, initializes it before handing it to
		/// DialogManager, then closes this menu.
		/// </summary>
		public void OnClickSettingButton()
		{
			var dialog = Instantiate(_settingDialogPrefab).GetComponent<SettingDialog>();
			dialog.Initialize();
			DialogManager.Open(dialog);

			Close();
		}

		public void OnClickHelpButton()
		{
			var url = ServerConfig.Instance.siteHost + "/help";
			var title = "ヘルプ";
			App.webView.Show(url, title);

			Close();
		}

		public void OnClickLicenseButton()
		{
			var url = ServerConfig.Instance.siteHost + "/licenses";
			var title = "ライセンス";
			App.webView.Show(url, title);

			Close();
		}

		public void OnClickTermButton()
		{
			var url = ServerConfig.Instance.siteHost + "/terms";
			var title = "利用規約";
			App.webView.Show(url, title);

			Close();
		}

		public void OnClickPrivacyButton()
		{
			var url = ServerConfig.Instance.siteHost + "/privacy";
			var title = "個人情報保護方針";
			App.webView.Show(url, title);

			Close();
		}

		public void OnClickSocialLinkButton()
		{
			var dialog = Instantiate(_socialLinkDialogPrefab).GetComponent<SNSLinkDialog>();
			dialog.Initialize();
			DialogManager.Open(dialog);

			Close();
		}

        public void OnClickContactButton()
        {
            // Player name, OS and device model are URL-escaped first. Pairs are appended one by
            // one, each followed by an ampersand, and TrimEnd removes the last one, so "?a=1&b=2&"
            // becomes "?a=1&b=2".
            string url = ServerConfig.Instance.siteHost + "/supports?";
            PlayerVO player = Jalriren.Core.App.core.playerVO;
            var paramDict = new Dictionary<string, string>() {
                        { "display_id", player.display_id },
                        { "player_name", WWW.EscapeURL(player.name) },
                        { "device_os", WWW.EscapeURL(SystemInfo.operatingSystem) },
                        { "device_model", WWW.EscapeURL(App.deviceModel) }
                    };

            foreach (var n in paramDict)
            {
                url += n.Key + "=" + n.Value + "&";
            }
            url = url.TrimEnd('&');

            Application.OpenURL(url);

            Close();
        }

        public void OnClickOfficialSiteButton()
        {
            // Unlike the other buttons, this one leaves the menu open.
            Application.OpenURL(ServerConfig.Instance.siteHost);
        }

        public void OnClickTipsButton()
		{
			var dialog = Instantiate(_tipsListDialogPrefab).GetComponent<TipsListDialog>();
            dialog.Initialize();
			DialogManager.Open(dialog);

			Close();

		}

		public void Initialize()
		{
			App.core.badgeVO.UpdateAll();

			// The home scene gets no footer. In any other scene the menu is placed in the footer
			// container, drawn on the Overlay sorting layer, and given Close so that using it also
			// closes this dialog.
			if (SceneLoader.Instance.GetCurrentController().GetType() != typeof(HomeSceneController))
			{
				var mainMenu = Instantiate(_mainMenuPrefab, _footerContainer).GetComponent<MainMenu>();
				mainMenu.Initialize(Close);
				var canvas = mainMenu.GetComponent<Canvas>();
				canvas.sortingLayerName = "Overlay";
				_footer.SetActive(true);
			}
		}

		protected override System.Collections.IEnumerator CloseOperation(bool destroy)
		{
			// Sets the footer animator's Speed parameter to -1 and replays it, but only when
			// Initialize showed the footer; the base close runs in either case.
			if (_footer.activeSelf)
			{
				_footerAnimator.SetFloat("Speed", -1f);
				_footerAnimator.Play(-1, 1f, string.Empty);
			}
			return base.CloseOperation(destroy);
		}
	}

}
