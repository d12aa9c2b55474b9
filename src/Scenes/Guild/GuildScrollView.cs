/*
 * Lists guilds in a table view and opens a guild's detail screen when a row's detail button is
 * pressed. Init wraps each GuildVO with the shared click handler. The click handler fetches the
 * full guild before deciding what to show.
 */
namespace Scenes.Guild
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Jalriren.UI;
	using Jalriren.VO;
	using Jalriren.SceneController;
	using Jalriren.Core;

	/// <summary>
	/// ギルドリスト画面の一覧用データ.
	/// </summary>
	public class GuildListItemData
	{
		public GuildVO guildVO;
		public Action<GuildVO> onClickDetailButton;
	}

    /// <summary>
    /// ギルドリスト用スクロールビュー.
    /// </summary>
    public class GuildScrollView : TableViewController<GuildListItemData>
    {
	    #region Inspector
	    [SerializeField] private GameObject _guildScreenPrefab;
		[SerializeField] private float _cellHeightAtIndex = 90f;
		[SerializeField] private float _cellWidthAtIndex = 830f;
		#endregion

		#region メソッド

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="vos">requestの値.</param>
		public void Init(List<GuildVO> vos)
		{
			// Rows are rebuilt from scratch on every call, in the order of the given list; an
			// empty list yields an empty table.
			var dataProvider = new List<GuildListItemData>();
			foreach (GuildVO vo in vos)
			{

				var item = new GuildListItemData();
				item.guildVO = vo;
				item.onClickDetailButton = this.OnClickGuildListItem;
				dataProvider.Add(item);
			}
			this.tableData = dataProvider;
			this.UpdateContents(true);
		}

		/// <summary>
		/// ギルドリスト項目がクリックされた時の処理.
		/// </summary>
		private void OnClickGuildListItem(GuildVO guildVO)
		{
			// The row's VO is not used directly. The guild is reloaded by id so the detail screen
			// gets current data, and a guild that is no longer active gets an already-disbanded
			// notice instead.
			App.proxy.guildProxy.Load (guildVO.id, (detailGuildVO) => {
				if (detailGuildVO.active) {
					var guildScreen = (Instantiate (this._guildScreenPrefab) as GameObject).GetComponent<GuildScreen> ();
					guildScreen.Initialize (detailGuildVO);
					ScreenManager.Open (guildScreen, false, true);
				} else {
					var dialog = ConfirmDialog.Build("確認", "すでに解散済みの同盟です", null, "決定");
					DialogManager.Open(dialog);
				}
			});
		}
		#endregion

		/// <summary>
		/// セルの高さを取得.
		/// </summary>
		protected override float CellHeightAtIndex(int index)
		{
			// Every row uses the same inspector height and width, whatever the index.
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
