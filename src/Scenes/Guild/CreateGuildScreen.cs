/*
 * Collects what a new guild needs: an icon picked on a separate screen, a public or private
 * setting, and a name. Initialize takes the icon master, which may be null, and creating a guild
 * requires one. Creating checks for an icon and a non-empty name and stops with a dialog if either
 * is missing, then calls the guild proxy. On success every screen is closed, and a dialog leads
 * into the new guild's screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Core;
using Scenes.Shared;
using Scenes.Guild;
using Jalriren.Extensions;

namespace Scenes.Guild
{
	public class CreateGuildScreen : ScreenBase
	{
        [SerializeField]
		private GuildIcon _guildIcon;
        [SerializeField]
        private GameObject _privateGO;
        [SerializeField]
        private GameObject _publicGO;
        [SerializeField]
        private GameObject _guildIconSelectScreen;
		[SerializeField]
		private GameObject _guildScreen;
		[SerializeField]
		private Text _inputField;
        
		private KeyRingMasterVO _guildIconKeyRingMaster;
        /// <summary>
        /// False means public. Each click flips it, and the two toggle objects are updated to
        /// match.
        /// </summary>
        private bool _isPrivate;


		// MARK: - publicメソッド

		public void Initialize(KeyRingMasterVO guildIconKeyRingMaster = null)
		{
			_guildIconKeyRingMaster = guildIconKeyRingMaster;
			_guildIcon.Initialize(guildIconKeyRingMaster);
            UpdatePrivateToggle();
		}

        public void OnClikGuildIcon()
        {
            var obj = Instantiate(_guildIconSelectScreen);
            var screen = obj.GetComponent<GuildIconSelectScreen>();
			// With no icon chosen yet, the select screen gets an empty path.
			var path = _guildIconKeyRingMaster == null ? string.Empty : _guildIconKeyRingMaster.asset_bundle_keyring_icon_path;
			screen.Initialize(path);
			ScreenManager.Open(screen, false, true, true);
        }

        public void OnClickPrivateToggle()
        {
            _isPrivate = !_isPrivate;
            UpdatePrivateToggle();
        }

        /// <summary>
        /// After this runs, exactly one of the two objects is active.
        /// </summary>
        public void UpdatePrivateToggle()
        {
            _privateGO.SetActive(_isPrivate);
            _publicGO.SetActive(!_isPrivate);
        }

		public void OnClickCreateGuildButton()
		{
			if (_guildIconKeyRingMaster == null)
			{
				var dialog = ConfirmDialog.Build("確認", "同盟アイコンを選択してください", null, "決定");
				DialogManager.Open(dialog);
				return;
			}

			// Only a zero-length name is refused; text made only of spaces passes this check.
			if (_inputField.text.Length == 0)
			{
				var dialog = ConfirmDialog.Build("確認", "同盟名を入力してください", null, "決定");
				DialogManager.Open(dialog);
				return;
			}

			// The policy comes from the public object's active state, not from _isPrivate: public
			// sends 0, private sends PRIVATE.
			GuildVO.POLICY policy = _publicGO.activeSelf ? GuildVO.POLICY.PUBLIC : GuildVO.POLICY.PRIVATE;
			App.proxy.guildProxy.CreateGuild(_inputField.text, (int)policy, _guildIconKeyRingMaster.asset_bundle_keyring_icon_path,
				(guildVO) =>
				{
					// All screens are closed before the confirmation dialog, and the guild screen
					// is built only when that dialog is confirmed.
					ScreenManager.CloseAllScreen();
					var dialog = ConfirmDialog.Build("確認", guildVO.name + "を作成しました。", () =>
					{
						var obj = Instantiate(_guildScreen);
				        var screen = obj.GetComponent<GuildScreen>();
				        screen.Initialize(guildVO);
                        ScreenManager.Open(screen, false, true, true);
					}, "決定");
					DialogManager.Open(dialog);
				}
			);
		}
	}
}
