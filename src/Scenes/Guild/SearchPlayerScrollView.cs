/*
 * Shows player search results, with invite buttons, for one guild. It keeps the guild and the
 * current players, and rebuilds every row whenever either changes. An accepted invitation returns
 * an updated guild, which refreshes the rows and is passed back to a GuildScreen sitting behind
 * this screen.
 */
namespace Scenes.Guild
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Jalriren.UI;
	using Jalriren.VO;
	using Jalriren.Core;
	using Jalriren.SceneController;

	/// <summary>
	/// プレイヤー検索結果一覧用データ.
	/// </summary>
	public class SearchPlayerData
	{
		public PlayerVOBase playerVO;
		public List<GuildInitationVO> guildInvitationVOs;
		public Action<PlayerVOBase> onClickInviteCallback;
	}

    /// <summary>
    /// プレイヤー検索結果一覧用スクロールビュー.
    /// </summary>
    public class SearchPlayerScrollView : TableViewController<SearchPlayerData>
    {
		#region プロパティー
	    /// <summary>
	    /// Both must be set through Init before UpdateScrollView runs, since it iterates the
	    /// players and reads the guild's invitations.
	    /// </summary>
	    private GuildVO _guildVO;
	    private List<PlayerVOBase> _playerVOs;
        #endregion

		#region Inspector
		[SerializeField] private float _cellHeightAtIndex = 90f;
		[SerializeField] private float _cellWidthAtIndex = 830f;
		#endregion

		#region メソッド

		public void Init(GuildVO guildVO, List<PlayerVOBase> playerVOs)
		{
			this._guildVO = guildVO;
			this._playerVOs = playerVOs;
			
			UpdateScrollView ();
		}

		public void UpdatePlayerVOs(List<PlayerVOBase> playerVOs) {
			this._playerVOs = playerVOs;

			UpdateScrollView ();
		}
		public void UpdataGuildVO(GuildVO guildVO) {
			this._guildVO = guildVO;

			UpdateScrollView ();

			// The screen one step back, as returned by ScreenManager.GetPreScreen(1), gets the new
			// VO only if it is a GuildScreen. Only its field is replaced; nothing there is
			// redrawn.
			var guildScreen = ScreenManager.GetPreScreen (1);

			if (guildScreen is GuildScreen) {
				(guildScreen as GuildScreen).guildVO = guildVO;
			}
		}

        public void UpdateScrollView()
		{
			var dataProvider = new List<SearchPlayerData>();
			foreach (PlayerVOBase playerVO in this._playerVOs)
			{
				var item = new SearchPlayerData();

				item.playerVO = playerVO;
				item.onClickInviteCallback = this.OnClickInviteButton;
				// Every row shares the current guild's invitation list, and each row checks that
				// list to decide whether to show 招待済み.
				item.guildInvitationVOs = this._guildVO.guild_invitation_vos;
				dataProvider.Add(item);
			}

			this.tableData = dataProvider;
			this.UpdateContents(true);
		}
		#endregion

		#region リストアイテム（プレイヤーカード）のコールバック

		/// <summary>
		/// 招待ボタンを押したときの処理.
		/// </summary>
		private void OnClickInviteButton(PlayerVOBase playerVO)
		{
			YesNoDialog dialog = YesNoDialog.Build("確認", playerVO.name + "をメンバーに招待しますか？", () =>
			{
				// The rows refresh only when the confirmation dialog's button is pressed, because
				// UpdataGuildVO runs in that dialog's callback.
				App.proxy.guildProxy.InvitePlayer (this._guildVO, playerVO.id, (guildVO) => {
					ConfirmDialog dialog1 = ConfirmDialog.Build("確認", playerVO.name + "をメンバーに招待しました", () => {
						this.UpdataGuildVO(guildVO);
					}, "決定");
					DialogManager.Open(dialog1);
				});
			}, null, "決定", "戻る");

			DialogManager.Open(dialog);
		}
		#endregion

		/// <summary>
		/// セルの高さを取得.
		/// </summary>
		protected override float CellHeightAtIndex(int index)
		{
			return _cellHeightAtIndex;
		}

		/// <summary>
		/// セルの幅を取得.
		/// </summary>
		protected override float CellWidthAtIndex(int index)
		{
			return _cellWidthAtIndex;
		}
	}
}
