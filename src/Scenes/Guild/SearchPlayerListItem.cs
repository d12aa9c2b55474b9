/*
 * Draws one row of player search results with an invite button. The button's state depends on the
 * guild's invitation list carried in the row data, and pressing it forwards the player to the
 * row's callback.
 */
namespace Scenes.Guild
{
	using UnityEngine;
	using UnityEngine.UI;
	using Jalriren.UI;
	using Jalriren.VO;
	using Jalriren.Core;
	using Jalriren.SceneController;
	using Scenes.Shared;

	/// <summary>
	/// プレイヤー検索結果リスト項目.
	/// </summary>
	public class SearchPlayerListItem : TableViewCell<SearchPlayerData>
    {
		#region Inspector
		[SerializeField] private PlayerInfoAssignment _playerInfo;
		[SerializeField] private Button _inviteButton;
		[SerializeField] private Text _inviteButtonText;
		#endregion

		#region メンバー変数
	    private SearchPlayerData _data;
		#endregion

		#region メソッド

		/// <summary>
		/// 値のセット時.
		/// </summary>
		public override void UpdateContent(SearchPlayerData data)
		{
			this._data = data;
			this.gameObject.SetActive(true);
			this._playerInfo.SetData (this._data.playerVO);

			this.SetInviteButtonEnable();
		}

		private void SetInviteButtonEnable() {

			// Disabling the Button component stops clicks while keeping the button visible; the
			// label changes to 招待済み.
			if (IsAlreadyInvited ()) {
				this._inviteButton.enabled = false;
				this._inviteButtonText.text = "招待済み";
			} else {
				this._inviteButton.enabled = true;
				this._inviteButtonText.text = "招待";
			}

		}

		public bool IsAlreadyInvited() {
			// True when any invitation in the shared list names this player as its recipient.
			return this._data.guildInvitationVOs.Exists (a => a.recipient_id == this._data.playerVO.id);
		}

		/// <summary>
		/// 招待ボタンを押したときの処理.
		/// </summary>
		public void OnClickInviteButton()
		{
			// A row without a callback ignores the press.
			if (this._data.onClickInviteCallback != null) {
				this._data.onClickInviteCallback(this._data.playerVO);
			}
		}
		#endregion
    }
}
