/*
 * Searches guilds by name and id, and offers guild creation. Init shows an initial list, shows the
 * no-results notice when that list is empty, and shows either the create button or its gray
 * variant. Each search replaces the list through UpdateScrollViewAfterSearch.
 */
namespace Scenes.Guild
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;
	using Jalriren.Core;
	using Jalriren.VO;
	using Jalriren.SceneController;

	/// <summary>
	/// 同盟検索画面.
	/// </summary>
	public class SearchGuildScreen : ScreenBase
	{
		#region Inspector
		[SerializeField] private GuildScrollView	_scrollView;
		[SerializeField] private InputField			_nameInput;
		[SerializeField] private InputField			_idInput;

		[SerializeField] private GameObject			_createGuildScreenPrefab;
        [SerializeField] private GameObject         _grayCreateGuildButtonGO;
        [SerializeField] private GameObject         _createGuildButtonGO;
        [SerializeField] private GameObject         _nonGuildSearchedGO;
        #endregion

        #region メソッド

        public void Init(List<GuildVO> randomGuildVOs) {
			this._scrollView.Init (randomGuildVOs);
			this._nonGuildSearchedGO.SetActive (randomGuildVOs.Count == 0);

            // A guild_id of 0 means the player has no guild, so the real create button shows.
            // Otherwise the gray one shows, and pressing it only explains why creation is refused.
            // Init turns one of them on and turns neither off.
            if (App.core.playerVO.guild_id == 0) {
                this._createGuildButtonGO.SetActive(true);
            } else {
                this._grayCreateGuildButtonGO.SetActive(true);
            }
		}

		/// <summary>
		/// 同盟検索ボタン.
		/// </summary>
		public void OnClickSearchButton()
		{
			// Both fields are sent as typed, even when empty; the results arrive through
			// UpdateScrollViewAfterSearch.
			App.proxy.guildProxy.SearchGuild (this._nameInput.text, this._idInput.text, UpdateScrollViewAfterSearch);
		}

		public void UpdateScrollViewAfterSearch(List<GuildVO> guildVOs) {
			this._scrollView.Init (guildVOs);
			this._nonGuildSearchedGO.SetActive (guildVOs.Count == 0);
		}

		/// <summary>
		/// クリエイトボタンを押したときの処理.
		/// </summary>
		public void OnClickCreateGuildButton()
		{
			var createGuildScreen = (Instantiate (this._createGuildScreenPrefab) as GameObject).GetComponent<CreateGuildScreen>();
			createGuildScreen.Initialize(null);
			ScreenManager.Open(createGuildScreen, false, true);
		}

        public void OnClickGrayGreateGuildButton() {
            var dialog = ConfirmDialog.Build("確認", "既に同盟に所属しているため\n新たに同盟を作成することはできません", null, "決定");
            DialogManager.Open(dialog);
        }

		/// <summary>
		/// ヘルプボタンを押した時の処理.
		/// </summary>
		public void OnClickHelpButton()
		{
			App.webView.Show(ServerConfig.Instance.siteHost + "/help/show_010", "ヘルプ");
		}

		#endregion
	}
}
