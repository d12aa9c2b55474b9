/*
 * Shows one guild's details and lets the player act on it according to their role. Initialize
 * stores the GuildVO, then fills the header, message board and policy toggle, rewires the message
 * input events, decides which buttons the player sees, and hands three member callbacks to the
 * member list before drawing it. Every server action goes through App.proxy.guildProxy with a
 * completion callback. That callback either writes the result back into the stored GuildVO or
 * replaces it, then redraws only the parts it touched. Disbanding, leaving, kicking, promoting and
 * joining each wait for a yes/no dialog first.
 */
namespace Scenes.Guild
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	using Jalriren.Core;
	using Jalriren.VO;
	using Jalriren.SceneController;
	using Scenes.Shared;

	/// <summary>
	/// ギルド画面.
	/// </summary>
	public class GuildScreen : ScreenBase
	{
		#region Inspector

		[SerializeField] private InputField _messageInput;
		[SerializeField] private GameObject			_startInputButtonGO;
		[SerializeField] private GameObject			_chatProfileWindowPrefab;
		[SerializeField] private GameObject			_searchPlayerScreenPrefab;
		[SerializeField] private GameObject			_searchGuildScreenPrefab;
		[SerializeField] private GameObject			_guildIconSelectScreenPrefab;
		[SerializeField] private Text				_guildNameHeaderText;
		[SerializeField] private GuildIcon			_guildIcon;
		[SerializeField] private Text				_displayIdText;

		[SerializeField] private Button				_privateButton;
		[SerializeField] private Button				_publicButton;

		[SerializeField] private Text				_messageUpdataAtText;
		[SerializeField] private Text				_memberCountText;
		[SerializeField] private GuildMemberScrollView				_scrollView;
		[SerializeField] private Button				_joinButton;
		[SerializeField] private Text 				_cannnotJoinText;

		[SerializeField] private GameObject			_quitButtonGO;
		[SerializeField] private GameObject			_deactivateButtonGO;
		[SerializeField] private GameObject			_searchPlayerButtonGO;

		#endregion

		#region メンバ変数

		/// <summary>
		/// Current guild state. Kick, promote and join results replace it entirely, while message
		/// and policy updates patch fields in place.
		/// </summary>
		private GuildVO _guildVO;

		#endregion

		#region プロパティー

		/// <summary>
		/// The setter only swaps the stored VO; no part of the screen is redrawn by it.
		/// </summary>
		public GuildVO guildVO {
			get { return _guildVO; }
			set { _guildVO = value; }
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="guildVO">パーティ情報.</param>
		public void Initialize(GuildVO guildVO)
		{
			//MyGuildの時は名前を変更する
			if(guildVO.is_my_guild==true){
				this.gameObject.name = "MyGuildScreen";
			}else{
				this.gameObject.name = "OtherGuildScreen";
			}
            
			this._guildVO = guildVO;
			this._guildNameHeaderText.text = guildVO.name;
			this._guildIcon.SetGuildIcon(guildVO.icon_name);
			this._displayIdText.text = guildVO.display_id;
			UpdatePolicyToggle ();
			UpdateMessage();

			// Listeners are cleared before adding, so a repeat Initialize (as joining does) leaves
			// one handler per event instead of stacking them.
			this._messageInput.onValueChanged.RemoveAllListeners();
			this._messageInput.onValueChanged.AddListener((_) => {
				DeleteSurrogateText();
			});

			this._messageInput.onEndEdit.RemoveAllListeners();
			this._messageInput.onEndEdit.AddListener((_)=>{
				OnEndEditMessage();
			});

			// Must run after _guildVO is set, since every visibility rule below reads it.
			InitFunctions();

			this._scrollView.InitActions (
				this.OnClickGuildMemberListItem,
				this.OnClickAuthorizeButton,
				this.OnClickKickButton
			);
			UpdateMemberScroll();
		}
		/// <summary>
		/// Applies the role rules. The leave button appears only for a member of this guild who is
		/// not admin. Disband, player search, message input and the icon button are admin-only.
		/// </summary>
		private void InitFunctions(){
			this._quitButtonGO.SetActive (this._guildVO.is_my_guild && !this._guildVO.am_i_admin);
			this._deactivateButtonGO.SetActive (this._guildVO.am_i_admin);
			this._searchPlayerButtonGO.SetActive (this._guildVO.am_i_admin);
			this._startInputButtonGO.SetActive (this._guildVO.am_i_admin);
			this._guildIcon.GetComponent<Button> ().enabled = this._guildVO.am_i_admin;

			// Cleared first so a reason left from an earlier Initialize does not linger once
			// joining becomes possible.
			this._cannnotJoinText.text = string.Empty;

			if (this._guildVO.is_my_guild == true) {
				this._joinButton.gameObject.SetActive (false);
				this._cannnotJoinText.gameObject.SetActive (false);
			} else {
				this._joinButton.gameObject.SetActive (true);

				// Reasons are checked in order and the first match wins: policy 1 with no
				// invitation naming this player, then the player already in a guild (non-zero
				// guild_id), then a full guild. For example, member_count 30 of max 30 with no
				// earlier match disables join and shows the full-guild notice.
				if (this._guildVO.policy == 1 &&
					this._guildVO.guild_invitation_vos.Exists (a => a.recipient_id == App.core.playerVO.id) == false) {
					this._joinButton.interactable = false;
					this._cannnotJoinText.text = "※非公開設定がされています";
				} else if (App.core.playerVO.guild_id != 0) {
					this._joinButton.interactable = false;
					this._cannnotJoinText.text = "※すでに他の同盟に所属しています";
				} else if (this._guildVO.member_count == this._guildVO.max_member_count) {
					this._joinButton.interactable = false;
					this._cannnotJoinText.text = "※同盟の最大人数に達しています";
				} else {
					this._joinButton.interactable = true;
				}
			}

			//ポリシー切り換え管理
			var amIAdmin=guildVO.am_i_admin;
			// Non-admins still see the current policy button, but its toggle image is hidden and
			// the button component is disabled, so it cannot be pressed.
			this._privateButton.FindDeep("ToggleImage", true).SetActive(amIAdmin);
			this._privateButton.enabled = amIAdmin;
			this._publicButton.FindDeep("ToggleImage", true).SetActive(amIAdmin);
			this._publicButton.enabled = amIAdmin;
		}

		private void UpdateMemberScroll(){
			// Renders, for example, 12 members out of 30 as メンバー数：12／30.
			this._memberCountText.text = "メンバー数：" + guildVO.member_count + "／" + guildVO.max_member_count;
			this._scrollView.UpdateScroll(this.guildVO.guild_member_vos);
		}
        
	    /// <summary>
	    /// Copies the stored message into the input field and shows its update date as month and
	    /// day, so February 12 becomes 2月12日. DateTime.MinValue is treated as never updated and
	    /// shows the placeholder.
	    /// </summary>
	    private void UpdateMessage()
		{
			this._messageInput.text = guildVO.message;

			if (guildVO.message_updated_at != DateTime.MinValue) {
				//「2月12日」の表示形式
				_messageUpdataAtText.text = guildVO.message_updated_at.Month + "月" + guildVO.message_updated_at.Day + "日";
			} else {
				//初期値は「--月--日」
				_messageUpdataAtText.text = "--月--日";
			}
		}

		/// <summary>
		/// Rebuilds the input text, keeping only chars that are not UTF-16 surrogates. Any
		/// character outside the Basic Multilingual Plane, such as most emoji, is dropped: a😀b
		/// becomes ab.
		/// </summary>
		private void DeleteSurrogateText() {
			string result = string.Empty;
			foreach(char inputChar in _messageInput.text.ToCharArray()) {
				if(!Char.IsSurrogate(inputChar)) {
					result += inputChar;
				}
			}
			this._messageInput.text = result;
		}
		/// <summary>
		/// Runs at every end of edit and posts the field text for the player's own guild id. On
		/// success the new message and the current App.Now string are stored on the VO before
		/// UpdateMessage redraws the date.
		/// </summary>
		private void OnEndEditMessage() {

			App.proxy.guildProxy.UpdateMessage (App.core.playerVO.guild_id, this._messageInput.text, () => {
				//伝言板を更新した時刻をローカルで保持しておく
                this._guildVO.message = this._messageInput.text;
				this._guildVO.message_updated_at_str = App.Now.ToString();

				UpdateMessage();

                var dialog = ConfirmDialog.Build("確認", "伝言板を更新しました。", null, "決定");
                DialogManager.Open(dialog);
            });
		}

		/// <summary>
		/// クリップボードに同盟IDをコピーする.
		/// </summary>
		public void OnClickCopyButton()
		{
			// Copies the shown display id, which Initialize filled from guildVO.display_id.
			UniClipboard.SetText(this._displayIdText.text);
			ConfirmDialog dialog = ConfirmDialog.Build("確認", "IDをコピーしました", null, "決定");
			DialogManager.Open(dialog);
		}

		public void OnClickGuildIcon() {
			// Opens the icon picker with the current icon name; InitFunctions enables this button
			// only for admins.
			var guildIconSelectScreen=(Instantiate(this._guildIconSelectScreenPrefab) as GameObject).GetComponent<GuildIconSelectScreen>();
			guildIconSelectScreen.Initialize(this._guildVO.icon_name);
			ScreenManager.Open(guildIconSelectScreen, false, true);
		}

		/// <summary>
		/// 同盟解散ボタンを押したときの処理.
		/// </summary>
		public void OnClickDeactivateButton()
		{
			// The second, final confirmation is built first so the first dialog's yes callback can
			// open it. Deactivate is called only after both yes presses, and on success every
			// screen is closed.
			YesNoDialog yesnoWindow2 = YesNoDialog.Build("確認", "一度解散した同盟は、元に戻すことはできません\n本当によろしいですか？", () =>
			{
				App.proxy.guildProxy.Deactivate (this._guildVO.id , () => {
					ConfirmDialog dialog = ConfirmDialog.Build("確認", this._guildVO.name  + "を解散しました", null, "決定");
					DialogManager.Open(dialog);
					ScreenManager.CloseAllScreen();
				});
			}, null, "決定", "戻る");

			YesNoDialog dialog1 = YesNoDialog.Build("確認", this._guildVO.name  + "を解散します\nよろしいですか？", () =>
			{
				DialogManager.Open(yesnoWindow2);
			}, null, "決定", "戻る");

			DialogManager.Open(dialog1);
		}

        /// <summary>
        /// 同盟退会ボタンを押した時の処理.
        /// </summary>
        public void OnClickQuitButton()
		{
			// Same two-step confirmation as disbanding; a successful Quit closes every screen.
			YesNoDialog yesnoWindow2 = YesNoDialog.Build("確認", "本当によろしいですか？", () =>
			{
				App.proxy.guildProxy.Quit (this._guildVO.id , () => {
					ConfirmDialog dialog = ConfirmDialog.Build("確認", this._guildVO.name  + "を抜けました", null, "決定");
					DialogManager.Open(dialog);
					ScreenManager.CloseAllScreen();
				});
			}, null, "決定", "戻る");
			
			YesNoDialog dialog1 = YesNoDialog.Build("確認", this._guildVO.name  + "を抜けます。\nよろしいですか？", () =>
			{
				DialogManager.Open(yesnoWindow2);
			}, null, "決定", "戻る");

			DialogManager.Open(dialog1);
		}

		private void OnClickGuildMemberListItem(PlayerVOBase playerVO) {
		}

		private void OnClickKickButton(PlayerVOBase playerVO) {
			YesNoDialog dialog1 = YesNoDialog.Build("確認", playerVO.name + "を同盟から退会させます\nよろしいですか？", () => {
				// The server returns an updated GuildVO, which replaces the stored one; only the
				// member count and list are redrawn.
				App.proxy.guildProxy.Kick (this._guildVO, playerVO.id , (guildVO) => {
					this._guildVO = guildVO;
					UpdateMemberScroll();

					ConfirmDialog dialog = ConfirmDialog.Build("確認", playerVO.name + "を同盟から退会させました", null, "決定");
					DialogManager.Open(dialog);
				});
			}, null, "決定", "戻る");
			
			DialogManager.Open(dialog1);
		}

		private void OnClickAuthorizeButton(PlayerVOBase playerVO) {
			YesNoDialog dialog1 = YesNoDialog.Build("確認", playerVO.name + "を幹部に任命します\nよろしいですか？", () => {
				// As with kicking, the returned VO replaces the stored one and only the member
				// area is redrawn.
				App.proxy.guildProxy.Authorize (this._guildVO, playerVO.id , (guildVO) => {
					this._guildVO = guildVO;
					UpdateMemberScroll();

					ConfirmDialog dialog = ConfirmDialog.Build("確認", playerVO.name + "を幹部に任命しました", null, "決定");
					DialogManager.Open(dialog);
				});
			}, null, "決定", "戻る");
			
			DialogManager.Open(dialog1);
		}

		public void OnClickSearchPlayerButton() {
			// The search screen receives the current VO so it can mark players who are already
			// invited.
			var searchPlayerScreen = (Instantiate (this._searchPlayerScreenPrefab) as GameObject).GetComponent<SearchPlayerScreen>();
			searchPlayerScreen.Init (this._guildVO);
			ScreenManager.Open (searchPlayerScreen, false, true);
		}

		public void OnClickOtherGuildButton() {
			// The guild search screen is created only after a random set of guilds has arrived,
			// which becomes its initial list.
			App.proxy.guildProxy.PickRandom ((randomGuildVOs) => {
				var searchGuildScreen = (Instantiate (this._searchGuildScreenPrefab) as GameObject).GetComponent<SearchGuildScreen> ();
				searchGuildScreen.Init (randomGuildVOs);
				ScreenManager.Open (searchGuildScreen, false, true);
			});
		}

		/// <summary>
		/// This button is shown while the guild is private, so pressing it switches the policy to
		/// PUBLIC. The VO is patched locally only after the server call succeeds, and then the
		/// toggle is redrawn.
		/// </summary>
		public void OnClickPrivateButton() {
			App.proxy.guildProxy.UpdatePolicy (App.core.playerVO.guild_id, GuildVO.POLICY.PUBLIC, () => {
				_guildVO.policy = (int)GuildVO.POLICY.PUBLIC;
				UpdatePolicyToggle ();
			});
		}
		/// <summary>
		/// Mirror of the private button: it is shown while the guild is public and switches it to
		/// PRIVATE.
		/// </summary>
		public void OnClickPublicButton() {
			App.proxy.guildProxy.UpdatePolicy (App.core.playerVO.guild_id, GuildVO.POLICY.PRIVATE, () => {
				_guildVO.policy = (int)GuildVO.POLICY.PRIVATE;
				UpdatePolicyToggle ();
			});
		}

		/// <summary>
		/// 同盟参加ボタン.
		/// </summary>
		public void OnClickJoinButton()
		{
			YesNoDialog dialog = YesNoDialog.Build("確認", this.guildVO.name + "に参加します\nよろしいですか？", () =>
			{
				// On success the screen is reinitialised with the returned VO, which recomputes
				// every button for the new membership. The stacks of earlier screens are then
				// cleared.
				App.proxy.guildProxy.Join (this._guildVO, (guildVO) => {
					var result = ConfirmDialog.Build("確認", guildVO.name + "に参加しました", null, "決定");
					DialogManager.Open(result);
				
					Initialize (guildVO);

					ScreenManager.ClearAllPreScreenStacks ();
				});
			}, null, "決定", "戻る");

			DialogManager.Open(dialog);
		}

		/// <summary>
		/// ポリシートグルの更新.
		/// </summary>
		public void UpdatePolicyToggle()
		{
			// Exactly one button shows whenever is_private and is_public are opposites; both flags
			// come from the VO.
			this._privateButton.gameObject.SetActive(this._guildVO.is_private);
			this._publicButton.gameObject.SetActive(this._guildVO.is_public);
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
