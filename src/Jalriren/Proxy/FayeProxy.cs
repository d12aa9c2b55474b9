/*
 * Manages the realtime Faye messaging connections: one main client for the player, matching,
 * guild, chat and system channels, and a second client created for each battle. Each incoming
 * message on a channel is handed to a newly built event handler, along with the public callback
 * fields. CreateClient must run before any other call, and HandleMessage must keep being called so
 * both clients process their traffic. Entering a battle closes the matching list and chat
 * channels, and leaving it reopens them. The battle entry, exit and publish methods are private;
 * callers reach them only through the delegates given to RealtimeBattleProxy.
 */
using System;
using System.Collections.Generic;
using Faye;
using LitJson;
using UnityEngine;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.Proxy.Faye;

namespace Jalriren.Proxy
{
	public class FayeProxy : BaseProxy
	{
		public delegate void FayeCallback ();

		// チャット接続先
		const string WORLD_CHAT_CH = "/chat/world";
		const string BEGINNER_CHAT_CH = "/chat/beginner";
		
		// バトル接続先
		private global::Faye.Client _client = null;
		/// <summary>
		/// Separate connection used only while in a battle; CreateBattleClientFor creates it and
		/// DisposeBattleClient drops it.
		/// </summary>
		private global::Faye.Client _battleClient = null;
		/// <summary>
		/// Battle that the current battle client belongs to, compared by id to decide whether the
		/// client can be reused.
		/// </summary>
		private BattleVO _battleVO = null;
		/// <summary>
		/// Set only once the player battle channel subscription succeeds, so a non-null value is
		/// what lets CloseBattleCh run its teardown.
		/// </summary>
		private string _battleInfoCh = null;
		/// <summary>
		/// Kept so CloseGuildCh knows which channel to leave; a second OpenGuildCh overwrites it.
		/// </summary>
		private string _guildCh = null;
		private RealtimeBattleProxy _realtimeBattleProxy = null;

		//マッチング参加メッセージ
		public Action onUpdateMember;
		//マッチング部屋数メッセージ
		public Action onRoomCountChange;
		//スタンプメッセージ
		public Action<int,string> onStampReceive;
		//PTトランザクションメッセージ
		public Action<RaidPlayerVO> onChangePartyReceive;
		//ホームバナーの変更
		public Action<List<HomeBannerVO>> onHomeBannerChange;
		//チャットメッセージがきた
		public Action<MessageVO> onReceiveChatMessage;
			
		public bool HasClient { get { return _client != null; } }

		public void CreateClient()
		{
			Debug.Log("App.serverConfig.fayeHost:" + App.serverConfig.fayeHost);
            // Development builds log at DEBUG and other builds log only errors; the battle client
            // later reuses this same logger.
            global::Faye.Logger.LogLevel logLevel = App.Instance.IsDevelopmentBuild ? global::Faye.Logger.LogLevel.DEBUG : global::Faye.Logger.LogLevel.ERROR;
            global::Faye.Logger logger = new global::Faye.Logger(logLevel);
            _client = new global::Faye.Client(App.serverConfig.fayeHost, null, logger);
			// Connection state events are routed to OnTrigger, which only logs them.
			_client.onTrigger = OnTrigger;
		}

		public void Reset()
		{
		}

		/// <summary>
		/// Lets the clients process pending messages; the main client must exist, and the battle
		/// client is pumped only while one is held.
		/// </summary>
		public void HandleMessage()
		{
			_client.HandleMessage ();
			if (_battleClient != null) { _battleClient.HandleMessage (); }
		}

		public void Disconnect()
		{
			// The battle client is fully disposed, while the main client is only disconnected and
			// kept for reuse.
			DisposeBattleClient();
			
			if (_client == null) {
				return;
			}

			_client.Disconnect ();
		}
		
		public void Dispose()
		{
			// Disconnects first, then releases the main client and nulls it so HasClient reports
			// false.
			Disconnect();
			
			if (_client == null) {
				return;
			}

			_client.Dispose();
			_client = null;
		}

		private void OnTrigger(string eventName)
		{
			// Any event other than transport up or down is ignored.
			switch (eventName) {
			case "transport:up":
				Debug.Log ("Faye: CONNECTION:UP");
				break;
			case "transport:down":
				Debug.LogError("Faye: CONNECTION:DOWN");
				break;
			}
		}

		// playerチャンネルの接続
		public void OpenPlayerCh(System.Action onSuccess = null)
		{			
			// A fresh PlayerEventHandler is built from each message and not stored; onSuccess is
			// forwarded to the subscription.
			_client.Subscribe (App.core.playerVO.player_ch,
				(JsonData json) => {
					new PlayerEventHandler (json);
				}, onSuccess);
		}

		public void ClosePlayerCh() {
			string ch = App.core.playerVO.player_ch;
			// With no player channel there is nothing to leave.
			if (ch == null) { return; }

			_client.Unsubscribe (ch, (JsonData json) => {
				Utils.Log ("Unsubscribe player_ch: " + ch);
			});
		}

		private void OpenPlayerBattleCh(System.Action onSuccess = null)
		{
			// The battle client must already exist; OpenBattleCh guarantees this by creating it
			// first.
			_battleClient.Subscribe(App.core.playerVO.player_battle_ch,
			                 (JsonData json) => {
				new BattleEventHandler("playerBattleCh", json);
			},onSuccess);
		}
		
		// バトルへ入った時
		private void OpenBattleCh(BattleVO battleVO, System.Action onSuccess = null)
		{
			CreateBattleClientFor (battleVO);
			// The info channel is subscribed only after the player battle channel succeeds, so
			// onSuccess fires after both; for battle id 12 the channel is "/battle/12/info". The
			// matching list and chat are closed right away, without waiting for either
			// subscription.
			OpenPlayerBattleCh(() => {
				_battleInfoCh = "/battle/" + battleVO.id + "/info";
				_battleClient.Subscribe(_battleInfoCh,
				                        (JsonData json) => {
					new BattleEventHandler("battleCh", json);
				},onSuccess);
			});
			CloseMatchingListCh ();
			CloseChatCh();
		}

		private void CloseBattleCh()
		{
			// Returns early when no battle info channel is set, so a battle is torn down only
			// once.
			if (_battleInfoCh == null) { return;	}
			_battleInfoCh = null;
			DisposeBattleClient();
			// Restores the channels that OpenBattleCh closed.
			OpenMatchingListCh();
			OpenChatCh();
		}
		
		private void CreateBattleClientFor(BattleVO battleVO)
		{
			// Entering a different battle while one is held disposes the old client, so that a new
			// one is made for the new battle below.
			if (_battleVO != null && _battleVO.id != battleVO.id) {
				DisposeBattleClient();
			}

			_battleVO = battleVO;
			// A battle may name its own server; otherwise the shared configured host is used.
			var fayeUrl = battleVO.private_faye_url ?? ServerConfig.Instance.fayeHost;

			// A client still held is kept, so re-entering battle 5 reuses it, while entering
			// battle 6 after battle 5 builds a new one because the old one was disposed above. The
			// main client must exist, since its logger is reused.
			_battleClient = _battleClient ?? new global::Faye.Client (fayeUrl, null, _client.logger);
		}

		private void DisposeBattleClient()
		{
			if (_battleClient == null) {
				return;
			}

			// Disconnects before disposing, then clears both fields so the next battle builds a
			// fresh client.
			_battleClient.Disconnect();
			_battleClient.Dispose();
			
			_battleClient = null;
			_battleVO = null;
		}

		// マッチングリストの接続
		public void OpenMatchingListCh(System.Action onSuccess = null)
		{
			//リストのクリア
			App.core.currentMatchingList.Clear();
			App.core.UpdateExistenceMatchingList();

			// The local list was emptied just above, so it is rebuilt only from new messages. The
			// clan raid channel, when the player has one, uses the same handler and callbacks, and
			// onSuccess is passed to both subscriptions.
			_client.Subscribe ("/matching/list/general", 
                               (JsonData json) => {
                                    new MatchingEventHandler("matchingListCh", json, onUpdateMember, onRoomCountChange, onStampReceive, onChangePartyReceive);
			}, onSuccess);
			if (!string.IsNullOrEmpty(App.core.playerVO.clan_raid_ch)) {

				_client.Subscribe (App.core.playerVO.clan_raid_ch, 
              (JsonData json) => { 
				   new MatchingEventHandler("matchingListCh", json, onUpdateMember, onRoomCountChange, onStampReceive, onChangePartyReceive);
			      }, onSuccess);
			}
		}

		// マッチングリストの切断
		public void CloseMatchingListCh()
		{
			//リストのクリア
			App.core.currentMatchingList.Clear();
			App.core.UpdateExistenceMatchingList();

			// The unsubscribe callbacks are empty; the clan raid channel is left under the same
			// condition it was joined.
			_client.Unsubscribe ("/matching/list/general",  (JsonData json) => { });
			if (!string.IsNullOrEmpty(App.core.playerVO.clan_raid_ch)) {
				_client.Unsubscribe (App.core.playerVO.clan_raid_ch, (JsonData json) => { });
			}
		}

		// 個別ルームの接続
		public void OpenMatchingCh(int matchingId)
		{
			// The channel name comes from MatchingCh, so room 42 gives "/matching/42"; no success
			// callback is taken.
			_client.Subscribe (MatchingCh (matchingId), 
			                   (JsonData json) => {
                                    new MatchingEventHandler("matchingInfoCh", json, onUpdateMember, onRoomCountChange, onStampReceive, onChangePartyReceive);
            });

		}

		// 個別ルームの切断
		public void CloseMatchingCh(int matchingId)
		{
			_client.Unsubscribe (MatchingCh (matchingId), (JsonData json) => { });
		}

		private string MatchingCh(int matchingId)
		{
			return "/matching/" + matchingId;
		}

		public void OpenGuildCh (int guild_id, System.Action onSuccess = null)
		{
			// Guild 3, for example, subscribes to "/guilds/3".
			_guildCh = "/guilds/" + guild_id;

			_client.Subscribe (_guildCh,
			                   (JsonData json) => {
				new GuildEventHandler ("battleCh", json);
			}, onSuccess);
		}

		public void CloseGuildCh ()
		{
			if (_guildCh == null) { return; }

			_client.Unsubscribe(_guildCh, (JsonData json) => {
				Utils.Log ("guild unsubscribe: " + _guildCh);
			});
			_guildCh = null;
		}

		// チャットルームの接続
		public void OpenChatCh(System.Action callback = null)
		{
			// The channels are world, beginner, the clan chat if the player has one, then the
			// private chat; all are subscribed in one call.
			var channelList = new List<string> ();
			channelList.Add (WORLD_CHAT_CH);
			channelList.Add(BEGINNER_CHAT_CH);

			// 所属している場合は所属クランチャットを接続する
			if (!string.IsNullOrEmpty (App.core.playerVO.clan_chat_ch)) {
				channelList.Add(App.core.playerVO.clan_chat_ch);
			}

			channelList.Add(App.core.playerVO.player_private_chat_ch);


			_client.Subscribe (channelList, 
			                   (JsonData json) => {new ChatEventHandler(json, onReceiveChatMessage);});
			// The callback runs right after the subscribe request is issued, not on subscription
			// success.
			if (callback != null) {callback();}
		}

		// チャットルームの切断
		public void CloseChatCh()
		{
			// Builds the same list as OpenChatCh, so the two must stay in step for every joined
			// channel to be left.
			var channelList = new List<string>();
			channelList.Add (WORLD_CHAT_CH);
			channelList.Add(BEGINNER_CHAT_CH);
			
			// 所属している場合は所属クランチャットを切断する
			if (!string.IsNullOrEmpty (App.core.playerVO.clan_chat_ch)) {
				channelList.Add(App.core.playerVO.clan_chat_ch);
			}
			
			channelList.Add(App.core.playerVO.player_private_chat_ch);


			// Each channel is unsubscribed with its own call.
			channelList.ForEach((string channel) => {
				_client.Unsubscribe (channel, (JsonData json) => { });
			});

		}

		// システムメッセージの接続
		public void OpenSystemCh(System.Action onSuccess = null)
		{
			_client.Subscribe("/system",
							 (JsonData json) => {
				// System messages go to SystemEventHandler along with the home banner callback.
				new SystemEventHandler(json, onHomeBannerChange);
			}, onSuccess);
		}

        private void Publish(string channelName, Message message)
        {
            // Sends over the battle client, so it works only while in a battle. A failed publish
            // opens a modal dialog whose confirm button returns to the title screen.
            _battleClient.Publish(channelName, message).Done(_ => { })
                .Catch(exception => {
                    string title = "サーバと切断";
                    string bodyMessage = "サーバとの接続が切れました。 \nタイトル画面に戻ります。";
                    var dialog = ConfirmDialog.Build(title, bodyMessage, App.ReturnToTitle, "決定");
                    DialogManager.Open(dialog, true);
                });
        }

		/*
		 * Create realtime battle proxy to handle communication between server and client.
		 */
		public RealtimeBattleProxy CreateRealtimeBattleProxy() {
            // The private battle methods are passed as delegates, so the battle proxy can enter,
            // leave and publish without direct access to the clients.
            return new RealtimeBattleProxy(OpenBattleCh, CloseBattleCh, Publish);
		}
	}
}
