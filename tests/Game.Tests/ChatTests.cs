using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using LitJson;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// Chat messages from the Faye chat channels and the message API; group chats.
	[Collection("client")]
	public class ChatTests
	{
		/// <summary>
		/// The single fixture of the "client" collection; its client, servers and sign-in state
		/// outlive each test instance.
		/// </summary>
		readonly ClientFixture client;
		public ChatTests(ClientFixture client) { this.client = client; }

		[Fact]
		public void MessagesPublishedOnTheChatChannelsReachTheirListsAndAPersonalOneItsSendersTab()
		{
			client.EnsureSignedIn();
			// Turned on so that a message arriving while the chat window is closed shows in the
			// global menu's balloon, which the test reads further on.
			Settings.Instance.showChatBalloon = true;
			// A second Faye client that publishes as the game server does; leaving the using block
			// disconnects and disposes it.
			using (var server = new ChannelPublisher(client))
			{
				server.Publish("/chat/world", @"{""id"":201,""message_type"":1,""content"":""Raid at nine?"",""time"":""2024/01/01 20:30"",""player"":{""id"":2,""name"":""Rook"",""rank"":3}}");
				// Publish only waits for the Faye server to accept the message, not for the client
				// to receive it, so frames run until it appears in messageVOList.
				Assert.True(client.RunUntil(() => App.core.messageVOList.Any(a => a.id == 201)), "the world message did not arrive");
				var world = App.core.messageVOList.Single(a => a.id == 201);
				Assert.Equal("Raid at nine?", world.content);
				Assert.Equal("Rook", world.playerVOBase.name);
				// Only the hour and minute of the time field "2024/01/01 20:30" survive into
				// display_time.
				Assert.Equal("20:30", world.display_time);
				// With the chat window closed, the global menu's balloon shows it.
				Assert.Equal("Rook：Raid at nine?", App.Instance.FindDeep("ChatBalloon").FindDeep("Text").GetComponent<Text>().text);

				// A personal message on the player's private channel goes to the personal list only.
				server.Publish(App.core.playerVO.player_private_chat_ch, @"{""id"":202,""message_type"":10,""receive_player_id"":1,""content"":""Thanks for the help"",""time"":""2024/01/01 20:31"",""player"":{""id"":2,""name"":""Rook"",""rank"":3,""favorite_unit_code"":""101""}}");
				Assert.True(client.RunUntil(() => App.core.personalMessageVOList.Any(a => a.id == 202)), "the personal message did not arrive");
				// The personal message must not also land in the shared list that holds the world
				// message.
				Assert.DoesNotContain(App.core.messageVOList, a => a.id == 202);
				// It makes its sender's personal tab in the chat window, with the message cut short
				// and the badge lit.
				var tab = SceneLoader.Instance.chatWindow.FindDeep("TabContainer", true)
					.GetComponentsInChildren<PersonalTab>(true).Single(a => a.player_id == 2);
				Assert.Equal("Rook", tab.FindDeep("Name", true).GetComponent<Text>().text);
				// The shown message keeps nine characters and adds "..": "Thanks for the help"
				// becomes "Thanks fo..".
				Assert.Equal("Thanks fo..", tab.FindDeep("Message", true).GetComponent<Text>().text);
				Assert.True(tab.FindDeep("Badge", true).activeSelf);
				// The face texture arrives some frames after the tab is built, so the test waits
				// for it instead of checking it once.
				Assert.True(client.RunUntil(() => tab.FindDeep("FaceIcon", true).GetComponent<RawImage>().texture != null), "the sender's face did not load");
			}
		}

		[Fact]
		public void AClanMessageOnThePlayersClanChannelReachesTheBalloon()
		{
			client.EnsureSignedIn();
			Settings.Instance.showChatBalloon = true;
			var balloon = App.Instance.FindDeep("ChatBalloon").FindDeep("Text").GetComponent<Text>();
			// Closing the channels before clan_code changes and reopening them afterwards makes
			// OpenChatCh subscribe to the channel built from the new code, /chat/clan/6911.
			App.proxy.fayeProxy.CloseChatCh();
			App.core.playerVO.clan_code = "6911";
			App.proxy.fayeProxy.OpenChatCh();
			try
			{
				// Publishing before the subscription exists would lose the message, so the test
				// waits until the Faye server records it.
				Assert.True(client.RunUntil(() => client.Servers.Subscribed.Contains("/chat/clan/6911")));
				using (var server = new ChannelPublisher(client))
				{
					server.Publish("/chat/clan/6911", @"{""id"":211,""message_type"":4,""clan_code"":""6911"",""content"":""Clan raid now"",""player"":{""id"":2,""name"":""Rook"",""rank"":3}}");
					// On timeout the assertion message shows whatever text the balloon holds at
					// that point.
					Assert.True(client.RunUntil(() => balloon.text == "Rook：Clan raid now"), balloon.text);
				}
			}
			finally
			{
				// Put back in the same close, clear, reopen order so later tests see the player
				// without a clan.
				App.proxy.fayeProxy.CloseChatCh();
				App.core.playerVO.clan_code = "";
				App.proxy.fayeProxy.OpenChatCh();
			}
		}

		[Fact]
		public void TheChatButtonOpensTheWindowWithTheLoadedMessagesAndASecondTapClosesIt()
		{
			client.EnsureSignedIn();
			var menu = SceneLoader.Instance.globalMenu;
			var content = menu.chatWindow.FindDeep("ChatContent", true);
			var lists = menu.chatWindow.FindDeep("MessageListContainer", true);
			// The window opens on the world tab: the world list is the one shown.
			Func<IEnumerable<string>> shown = () => lists.GetComponentsInChildren<MessageListItem>()
				.Select(a => a.FindDeep("Name").GetComponent<Text>().text + ": " + a.FindDeep("Content").GetComponent<Text>().text);
			// The first tap opens the window on the world tab, and its list fills over the
			// following frames.
			menu.OnClickChatButton();
			Assert.True(client.RunUntil(() => shown().Any()), "the chat window showed no messages");
			// Exactly one list item is expected, shown as its Name and Content joined by ": ".
			Assert.Equal(new[] { "Rook: Anyone for the raid?" }, shown());

			menu.OnClickChatButton();
			// IsOpened turns false right after the second tap, but the content object goes
			// inactive only after more frames, so the test waits for that.
			Assert.False(menu.chatWindow.IsOpened);
			Assert.True(client.RunUntil(() => !content.activeSelf), "the chat window did not close");
		}

		[Fact]
		public void LoadedMessagesFollowTheChannelOrderAndASentMessageLeavesOutItsUnsetFields()
		{
			client.EnsureSignedIn();
			var done = false;
			// Load reports its end only through the callback, which the next line waits for.
			App.proxy.messageProxy.Load(() => done = true);
			Assert.True(client.RunUntil(() => done));
			Assert.Equal(new[] { 101, 102, 103 }, App.core.messageVOList.Select(a => a.id));
			Assert.Equal("Wren", App.core.messageVOList[1].playerVOBase.name);
			// Message 103 has no playerVOBase, so a message without a player still loads.
			Assert.Null(App.core.messageVOList[2].playerVOBase);

			// POSTs are counted beforehand so that the wait can tell the new request apart from
			// earlier ones.
			var sent = client.Server.Requests.Count(r => r.Path == "/api/messages.json" && r.Method == "POST");
			App.proxy.messageProxy.Create("Meet at the gate", MessageVO.Kinds.Group, group: 1);
			Assert.True(client.RunUntil(() => client.Server.Requests.Count(r => r.Path == "/api/messages.json" && r.Method == "POST") > sent));
			// The form field "message" holds the message as a JSON string, which is parsed back
			// here.
			var message = JsonMapper.ToObject(client.Server.Requests.Last(r => r.Path == "/api/messages.json").Form["message"]);
			// Only the set fields are sent, in this order; any field left unset by Create must be
			// absent.
			Assert.Equal(new[] { "content", "kind", "group" }, message.Keys);
			Assert.Equal("Meet at the gate", (string)message["content"]);
			Assert.Equal((int)MessageVO.Kinds.Group, (int)message["kind"]);
			Assert.Equal(1, (int)message["group"]);
		}

		[Fact]
		public void GroupChatsCreatedJoinedAndLeftAreTheChatsTheServerAnswers()
		{
			client.EnsureSignedIn();
			var created = false;
			App.proxy.groupChatProxy.Create("Night owls", () => created = true);
			Assert.True(client.RunUntil(() => created));
			var create = client.Server.Requests.Last(r => r.Path == "/api/group_chats.json");
			Assert.Equal("POST", create.Method);
			Assert.Equal("Night owls", create.Form["name"]);

			List<GroupChatVO> joined = null;
			App.proxy.groupChatProxy.Join(8, chats => joined = chats);
			Assert.True(client.RunUntil(() => joined != null));
			Assert.Equal("8", client.Server.Requests.Last(r => r.Path == "/api/group_chats/join.json").Form["group_chat_id"]);
			// After the join, currentGroupChatVOs holds the chats from the server's answer, 7 and
			// 8, rather than the previous list with 8 added.
			Assert.Equal(new[] { 7, 8 }, App.core.currentGroupChatVOs.Select(a => a.id));
			Assert.Equal("Night owls", App.core.currentGroupChatVOs[1].name);

			List<GroupChatVO> left = null;
			App.proxy.groupChatProxy.Leave(7, chats => left = chats);
			Assert.True(client.RunUntil(() => left != null));
			Assert.Equal("7", client.Server.Requests.Last(r => r.Path == "/api/group_chats/leave.json").Form["group_chat_id"]);
			// After leaving 7, the list is again the answer, and so are the other values: chat 8
			// now reports 4 members.
			Assert.Equal(new[] { 8 }, App.core.currentGroupChatVOs.Select(a => a.id));
			Assert.Equal(4, App.core.currentGroupChatVOs[0].members_count);
		}

		[Fact]
		public void AJoinTheServerRefusesGoesToTheErrorCallbackAndKeepsTheCurrentChats()
		{
			client.EnsureSignedIn();
			// The list reference is kept so that the test can check that the refused join does not
			// replace it.
			var current = App.core.currentGroupChatVOs;
			client.Server.SetAnswer("/api/group_chats/join.json", "{}", 1, "This group chat is full.");
			try
			{
				bool joined = false, refused = false;
				App.proxy.groupChatProxy.Join(9, chats => joined = true, www => refused = true);
				Assert.True(client.RunUntil(() => refused));
				Assert.False(joined);
				// Same, not Equal: the client must not build a new list on a refused join.
				Assert.Same(current, App.core.currentGroupChatVOs);
			}
			finally
			{
				client.Server.SetAnswer("/api/group_chats/join.json", null);
			}
		}
	}
}
