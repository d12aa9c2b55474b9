/*
 * Tests raid matching and raid battles over the real Faye server that the fixture runs, with a
 * second Faye client playing the server and the other players. Join creates a matching and waits
 * for the /matching/7001 subscription; the observer then publishes on that channel. A
 * scene_load_info there sets up the raid battle and its channels, and the observer subscribes to
 * the battle's command channel to read the sally the client sends. Observers are disconnected and
 * the battle and matching channels are closed in finally blocks, so later tests start without a
 * matching or a raid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;
using Xunit;

namespace Game.Tests
{
	/// Raids through MatchingProxy and the real Faye server: the matching channel, then the
	/// battle channels that a matching's scene_load_info opens, RealtimeBattleProxy's commands and
	/// BattleEventHandler. A second Faye client plays the server and the other players.
	[Collection("client")]
	public class RaidTests
	{
		readonly ClientFixture client;
		public RaidTests(ClientFixture client) { this.client = client; }

		Faye.Client Observer()
		{
			// A separate client on the same Faye server, used to publish messages and to listen.
			return new Faye.Client(client.Servers.FayeUrl, null, new Faye.Logger(Faye.Logger.LogLevel.Error));
		}

		bool RunUntil(Faye.Client observer, Func<bool> done)
		{
			// The observer handles its own traffic only when HandleMessage runs, so it is pumped
			// on every frame of the wait.
			return client.RunUntil(() => { observer.HandleMessage(); return done(); });
		}

		static Faye.Message Data(string json)
		{
			// Copies each top-level field of the parsed JSON into a Faye.Message; ToList takes the
			// keys once, before the loop starts.
			var data = JsonMapper.ToObject(json);
			var message = new Faye.Message();
			foreach (var field in data.Keys.ToList()) message[field] = data[field];
			return message;
		}

		MatchingVO Join()
		{
			MatchingVO joined = null;
			App.proxy.matchingProxy.Join(7001, new List<int> { 1 }, new List<int>(), m => joined = m);
			// Both the callback and the /matching/7001 subscription are awaited, so messages
			// published next are not lost.
			Assert.True(client.RunUntil(() => joined != null && client.Servers.Subscribed.Contains("/matching/7001")));
			return joined;
		}

		[Fact]
		public void RaidMatchingIsCreatedJoinedReadiedPolledStampedAndQuitAndHearsPlayersJoin()
		{
			client.EnsureSignedIn();
			MatchingVO created = null;
			App.proxy.matchingProxy.Create("11019", new List<int> { 1, 2 }, new List<int>(), "", "Join me", "", m => created = m);
			// The matching created here gets id 7000, and the test waits for its channel
			// subscription as well.
			Assert.True(client.RunUntil(() => created != null && client.Servers.Subscribed.Contains("/matching/7000")));
			Assert.Same(created, App.core.currentMatchingVO);
			// A new matching has one player, the creator.
			Assert.Equal((7000, 1), (created.id, created.reactiveRaidPlayerVOs.Count));
			var sent = client.Server.Requests.Last(r => r.Path == "/api/matchings.json");
			// unit_ids[] goes as "1,2", unlike the JSON arrays the battle calls send.
			Assert.Equal(("11019", "1,2", "Join me"), (sent.Form["code"], sent.Form["unit_ids[]"], sent.Form["comment"]));
			Assert.Null(sent.Form["secret_key"]);
			var quit = false;
			App.proxy.matchingProxy.Quit(() => quit = true);
			Assert.True(client.RunUntil(() => quit));
			// Quit clears the current matching once its callback has run.
			Assert.Null(App.core.currentMatchingVO);

			var joined = Join();
			Assert.Same(joined, App.core.currentMatchingVO);
			// The joined matching lists player 2 first and then this player, 1.
			Assert.Equal(new[] { 2, 1 }, joined.reactiveRaidPlayerVOs.Select(p => p.playerVO.id));
			var observer = Observer();
			try
			{
				// A join command whose units array starts with null; the null slot must survive as
				// a null party unit.
				observer.Publish("/matching/7001", Data("{\"command_type\": \"join\", \"player\": {\"id\": 3, \"name\": \"Third\", \"rank\": 2}, \"units\": [null, {\"id\": 301, \"player_id\": 3, \"unit_code\": \"102\", \"job_level\": 2}]}"));
				Assert.True(RunUntil(observer, () => joined.reactiveRaidPlayerVOs.Any(p => p.playerVO.id == 3)));
				var third = joined.reactiveRaidPlayerVOs.Single(p => p.playerVO.id == 3);
				Assert.Null(third.partyUnitVOs[0]);
				Assert.Equal("102", third.partyUnitVOs[1].unit_code);
				// member_count follows the join: two players before it, three after.
				Assert.Equal(3, joined.member_count);
			}
			finally
			{
				observer.Disconnect();
				observer.Dispose();
			}

			// All three calls are issued without waiting, and the counter reaches 3 only when each
			// callback has run.
			var steps = 0;
			App.proxy.matchingProxy.SetReady(0, new List<int> { 1 }, new List<int>(), joined, () => steps++);
			App.proxy.matchingProxy.Poll(() => steps++);
			App.proxy.matchingProxy.Stamp("stamp_hello", () => steps++);
			Assert.True(client.RunUntil(() => steps == 3));
			var ready = client.Server.Requests.Last(r => r.Path == "/api/matchings/set_ready.json");
			// SetReady sends ready as "true", and sends the unit ids as a JSON array.
			Assert.Equal(("true", "0", "[1]"), (ready.Form["ready"], ready.Form["party_kind"], ready.Form["unit_ids"]));
			Assert.Equal("7001", client.Server.Requests.Last(r => r.Path == "/api/matchings/poll.json").Form["matching_id"]);
			Assert.Equal("stamp_hello", client.Server.Requests.Last(r => r.Path == "/api/matchings/stamp.json").Form["stamp_name"]);

			quit = false;
			App.proxy.matchingProxy.Quit(() => quit = true);
			Assert.True(client.RunUntil(() => quit));
			Assert.Null(App.core.currentMatchingVO);
			// without a matching, poll sends nothing
			var polls = client.Server.Requests.Count(r => r.Path == "/api/matchings/poll.json");
			App.proxy.matchingProxy.Poll(() => steps++);
			Assert.Equal(polls, client.Server.Requests.Count(r => r.Path == "/api/matchings/poll.json"));
		}

		[Fact]
		public void RaidBattleOpenedByTheMatchingChannelPublishesCommandsAndTakesEventsFromTheBattleChannels()
		{
			client.EnsureSignedIn();
			var matching = Join();
			var observer = Observer();
			try
			{
				// A scene_load_info on the matching channel carries the battle, the other players'
				// parties and the raid flag, and the client builds the raid battle from it.
				observer.Publish("/matching/7001", Data(@"{""command_type"": ""scene_load_info"", ""info"": {
					""battle"": {""id"": 8001, ""owner_id"": 2, ""enemy_group_codes"": [11019]},
					""other_parties"": [{""player_id"": 2, ""player_name"": ""Friend"", ""player_rank"": 3,
						""units"": [{""id"": 201, ""player_id"": 2, ""name"": ""Swordswoman"", ""unit_code"": ""101"", ""job_level"": 3, ""active_abilities"": []}]}],
					""raid_flag"": true}}"));
				// Waits for currentRaidBattle, which the client sets once it has handled the
				// message.
				Assert.True(RunUntil(observer, () => App.core.currentRaidBattle != null));
				var battle = App.core.currentBattleVO;
				Assert.Equal((8001, BattleVO.BattleType.RAID), (battle.id, battle.battleType));
				// The enemies of group 11019 get battle indexes 1 and 2.
				Assert.Equal(new[] { 1, 2 }, battle.enemy_unitVOs.Select(e => e.battle_index));
				// The other party's unit is stored under its player, id 2.
				Assert.Equal(201, Assert.Single(battle.GetBattlePartyVO(2).unitVOs).id);
				Assert.Equal(MatchingVO.STATUS_IN_BATTLE, matching.reactiveStatus.Value);
				Assert.Equal(7001, App.core.currentRaidBattle.matchingId);
				// The battle's info channel and the player's own battle channel are opened by the
				// scene_load_info, not by the test.
				Assert.True(client.RunUntil(() => client.Servers.Subscribed.Contains("/battle/8001/info")
					&& client.Servers.Subscribed.Contains("/players/1/battle")));

				var commands = new List<JsonData>();
				var listening = false;
				// The last callback runs once the subscription is confirmed, and the test waits
				// for it before any command is sent.
				observer.Subscribe("/battle/8001/command", json => commands.Add(json["data"]), () => listening = true);
				Assert.True(RunUntil(observer, () => listening));
				var accepted = false;
				// The sortie's callback runs only when a sally_accept arrives on the player's
				// battle channel, published below.
				App.core.currentRaidBattle.SortieCmd(() => accepted = true, null);
				Assert.True(RunUntil(observer, () => commands.Count == 1));
				var sally = commands[0];
				Assert.Equal(("sally", 1, App.loader.client_id), ((string)sally["command_type"], (int)sally["player_id"], (string)sally["client_id"]));
				// The command carries the client's current battle_message_id.
				Assert.Equal(App.core.battle_message_id, (int)sally["battle_message_id"]);

				observer.Publish("/players/1/battle", Data("{\"info_type\": \"sally_accept\"}"));
				Assert.True(RunUntil(observer, () => accepted));
				observer.Publish("/battle/8001/info", Data("{\"info_type\": \"battle_result\", \"info\": {\"won\": true}}"));
				// A battle_result on the info channel starts the raid battle.
				Assert.True(RunUntil(observer, () => App.core.currentRaidBattle.isBattleStarted));
				// the raid's first battle message only starts it; a player not joined yet is not finished by it
				Assert.False(App.core.currentRaidBattle.IsBattleServerFinished);
			}
			finally
			{
				observer.Disconnect();
				observer.Dispose();
				// Closes the battle channels, then the matching channel, and clears the core
				// references so that later tests start without a matching or a raid.
				App.proxy.realtimeBattleProxy.CloseBattleCh();
				App.proxy.fayeProxy.CloseMatchingCh(7001);
				App.core.currentMatchingVO = null;
				App.core.currentRaidBattle = null;
			}
		}

		[Fact]
		public void ABattleEnteredWhileAnEarlierBattlesChannelsAreStillHeldOpensItsOwnChannels()
		{
			client.EnsureSignedIn();
			var proxy = App.proxy.realtimeBattleProxy;
			try
			{
				// Opening a second battle while the channels of the first are still open must
				// still subscribe to the second battle's channels.
				proxy.OpenBattleCh(new BattleVO { id = 8101 });
				Assert.True(client.RunUntil(() => client.Servers.Subscribed.Contains("/battle/8101/info")));
				proxy.OpenBattleCh(new BattleVO { id = 8102 });
				Assert.True(client.RunUntil(() => client.Servers.Subscribed.Contains("/battle/8102/info")));
			}
			finally
			{
				// Closes whatever battle channels the test opened.
				proxy.CloseBattleCh();
			}
		}
	}
}
