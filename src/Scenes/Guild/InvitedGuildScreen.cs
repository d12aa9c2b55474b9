/*
 * Lists the guilds the player has been invited to through a GuildScrollView. It also offers a
 * route to the guild search screen, seeded with random guilds.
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
	/// ギルド招待画面.
	/// </summary>
	public class InvitedGuildScreen : ScreenBase
	{
		#region Inspector
	    [SerializeField] private GuildScrollView			_scrollView;
		[SerializeField] private GameObject					_searchGuildScreenPrefab;
		#endregion

		#region メソッド

		public void Initialize(List<GuildVO> guildVO)
		{
			this._scrollView.Init (guildVO);
		}

		public void OnClickSearchGuildButton() {
			// The search screen is created only once the random guild list arrives, so it opens
			// already populated.
			App.proxy.guildProxy.PickRandom ((randomGuildVOs) => {
				var searchGuildScreen=(Instantiate(this._searchGuildScreenPrefab)as GameObject).GetComponent<SearchGuildScreen>();
				searchGuildScreen.Init(randomGuildVOs);
				ScreenManager.Open(searchGuildScreen, false, true);
			});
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
