/*
 * Searches players by name and id so they can be invited into a guild. Init gives the scroll view
 * the guild and an empty result list, so nothing shows until the first search. Each search
 * replaces the list and toggles the no-results notice.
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
	/// プレイヤー検索画面.
	/// </summary>
	public class SearchPlayerScreen : ScreenBase
	{
		#region Inspector
		[SerializeField] private SearchPlayerScrollView _scrollView;
		[SerializeField] private InputField				_nameInput;
		[SerializeField] private InputField				_idInput;

		[SerializeField] private GameObject				_nonPlayerSearchedGO;
        #endregion

        #region パブリックメソッド

        public void Init(GuildVO guildVOs) {
			this._scrollView.Init (guildVOs, new List<PlayerVOBase>());
			this._nonPlayerSearchedGO.SetActive (false);
		}


		/// <summary>
		/// プレイヤー検索ボタン.
		/// </summary>
		public void OnClickSearchButton()
		{
			// Both fields are sent as typed. Init must have run first so the scroll view holds a
			// guild.
			App.proxy.guildProxy.SearchPlayers (this._nameInput.text, this._idInput.text, UpdateScrollViewAfterSearch);
		}

		public void UpdateScrollViewAfterSearch(List<PlayerVOBase> playerVOs) {
			this._scrollView.UpdatePlayerVOs (playerVOs);
			this._nonPlayerSearchedGO.SetActive (playerVOs.Count == 0);
		}
		#endregion
	}
}
