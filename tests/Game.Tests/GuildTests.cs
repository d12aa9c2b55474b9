/*
 * Drives the guild and hunting proxies of a signed-in client against the fixture's server, and
 * checks both the requests they send and the state they leave on App.core. Several checks depend
 * on guild fields set by earlier calls in the same test: the creation sets the player's guild
 * before the search and join, and the join moves it again. Answers replaced with Server.SetAnswer
 * are reset with null in finally blocks so that later tests get the usual answers back. The last
 * test adds a hunt screen and a second Faye client, which publishes on the guild channel as
 * another member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Guild;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// Guilds through GuildProxy, hunting through HuntingProxy, and the guild's Faye channel.
	[Collection("client")]
	public class GuildTests
	{
		/// <summary>
		/// xUnit hands one fixture instance to every class in the "client" collection, so sign-in
		/// state, player fields and the server's request log carry over from one test to the next.
		/// </summary>
		readonly ClientFixture client;
		public GuildTests(ClientFixture client) { this.client = client; }

		[Fact]
		public void CreatingAGuildTakesItFromTheAnswerAndJoiningAFoundOneAddsThePlayerAsAMember()
		{
			client.EnsureSignedIn();
			// Puts the player in no guild, so the guild fields checked after CreateGuild can only
			// have come from the creation; Quit in the next test puts back this same name.
			App.core.playerVO.UpdateGuildInfo(0, "未所属");

			// The policy goes out as its int value, and PRIVATE is sent as "1", as the form check
			// shows.
			var created = client.Call<GuildVO>(cb => App.proxy.guildProxy.CreateGuild("Night Owls", (int)GuildVO.POLICY.PRIVATE, "guild_icon_2", cb));
			var form = client.Sent("/api/guilds.json").Form;
			Assert.Equal(new[] { "Night Owls", "1", "guild_icon_2" }, new[] { form["name"], form["policy"], form["icon_name"] });
			// The returned GuildVO is read from the server's answer rather than from the
			// arguments: its id, both members, their roles and the pending invitation all come
			// from the response.
			Assert.Equal(6901, created.id);
			Assert.True(created.is_private);
			Assert.Equal(2, created.member_count);
			Assert.Equal(new[] { "Player", "Ally" }, created.guild_member_vos.Select(a => a.player_vo.name));
			Assert.Equal(new[] { GuildMemberVO.OWNER, GuildMemberVO.MEMBER }, created.guild_member_vos.Select(a => a.role));
			Assert.True(created.am_i_owner);
			Assert.Equal(9, created.guild_invitation_vos.Single().recipient_id);
			Assert.Equal(DateTime.Parse("2024-01-02T10:00:00+09:00"), created.message_updated_at);
			// Creating a guild also points the player's own guild_id and guild_name at the new
			// guild.
			Assert.Equal(6901, App.core.playerVO.guild_id);
			Assert.Equal("Night Owls", App.core.playerVO.guild_name);

			// The search answer ends with a null entry, which is skipped.
			var found = client.Call<List<GuildVO>>(cb => App.proxy.guildProxy.SearchGuild("Early", "", cb));
			Assert.Equal("Early", client.Sent("/api/guilds/search.json").Query["name"]);
			var other = Assert.Single(found);
			// A guild whose answer has no message time gets DateTime.MinValue rather than an
			// error.
			Assert.Equal(DateTime.MinValue, other.message_updated_at);
			// The player now belongs to 6901, so the found guild 6902 is not theirs.
			Assert.False(other.is_my_guild);

			// The found VO is passed in as it is, and the join URL is built from its id.
			var joined = client.Call<GuildVO>(cb => App.proxy.guildProxy.Join(other, cb));
			Assert.Contains(client.Server.Requests, a => a.Method == "POST" && a.Path == "/api/guilds/6902/join.json");
			Assert.Equal(2, joined.member_count);
			// The joining member is App.core.playerVO itself, held by reference, and is appended
			// last with the MEMBER role.
			Assert.Same(App.core.playerVO, joined.guild_member_vos.Last().player_vo);
			Assert.Equal(GuildMemberVO.MEMBER, joined.guild_member_vos.Last().role);
			Assert.True(joined.is_my_guild);
			// Joining moves the player's guild fields from 6901 to 6902.
			Assert.Equal(6902, App.core.playerVO.guild_id);
			Assert.Equal("Early Birds", App.core.playerVO.guild_name);
		}

		[Fact]
		public void OfficersInvitationsKicksAndQuittingChangeTheGuildOnceTheServerAccepts()
		{
			client.EnsureSignedIn();
			// Sets a non-zero hunting status so that the reset to 0 by Quit at the end can be
			// seen.
			App.core.huntingStatus = (int)HuntingVO.STATUS.HUNTING;
			var guild = client.Call<GuildVO>(cb => App.proxy.guildProxy.Load(6901, cb));

			// Authorize changes the role of member 7 inside the VO that was passed in, so the same
			// guild object shows ADMIN afterwards.
			client.Call<GuildVO>(cb => App.proxy.guildProxy.Authorize(guild, 7, cb));
			Assert.Equal("7", client.Sent("/api/guilds/6901/authorize.json").Form["player_id"]);
			Assert.Equal(GuildMemberVO.ADMIN, guild.guild_member_vos.Single(a => a.player_vo.id == 7).role);

			var players = client.Call<List<PlayerVOBase>>(cb => App.proxy.guildProxy.SearchPlayers("Newbie", "", cb));
			Assert.Equal("Newbie", client.Sent("/api/guilds/search_players.json").Query["player_name"]);
			client.Call<GuildVO>(cb => App.proxy.guildProxy.InvitePlayer(guild, players.Single().id, cb));
			Assert.Equal("9", client.Sent("/api/guilds/6901/invite.json").Form["recipient_id"]);
			var invitation = guild.guild_invitation_vos.Last();
			// The new invitation records this guild, the player found by the search and the
			// signed-in player as its sender.
			Assert.Equal(new[] { 6901, 9, App.core.playerVO.id }, new[] { invitation.guild_id, invitation.recipient_id, invitation.sender_id });

			client.Call<GuildVO>(cb => App.proxy.guildProxy.Kick(guild, 7, cb));
			Assert.Equal("7", client.Sent("/api/guilds/6901/kick.json").Form["player_id"]);
			// Kick removes member 7 from the list held in place and brings member_count down to 1.
			Assert.DoesNotContain(guild.guild_member_vos, a => a.player_vo.id == 7);
			Assert.Equal(1, guild.member_count);

			// PUBLIC goes out as "0", where PRIVATE went out as "1".
			client.Call(cb => App.proxy.guildProxy.UpdatePolicy(6901, GuildVO.POLICY.PUBLIC, cb));
			Assert.Equal("0", client.Sent("/api/guilds/6901/policy.json").Form["policy"]);
			client.Call(cb => App.proxy.guildProxy.UpdateMessage(6901, "Hunt at nine", cb));
			Assert.Equal("Hunt at nine", client.Sent("/api/guilds/6901/message.json").Form["message"]);
			client.Call(cb => App.proxy.guildProxy.UpdateIconImage(6901, "guild_icon_3", cb));
			Assert.Equal("guild_icon_3", client.Sent("/api/guilds/6901/icon.json").Form["icon_name"]);

			// Quit clears guild_id, puts back the no-guild name and also resets huntingStatus to
			// 0.
			client.Call(cb => App.proxy.guildProxy.Quit(6901, cb));
			Assert.Equal(0, App.core.playerVO.guild_id);
			Assert.Equal("未所属", App.core.playerVO.guild_name);
			Assert.Equal(0, App.core.huntingStatus);
		}

		[Fact]
		public void HuntingIsReadWithItsNextStatusAndCoolTimeAndASupplySendsTheAmount()
		{
			client.EnsureSignedIn();
			HuntingVO hunting = null;
			var nextStatus = -1;
			// Load reports the hunting VO and the next status as separate callback arguments, and
			// RunUntil keeps the client running until the callback has fired.
			App.proxy.huntingProxy.Load((vo, next) => { hunting = vo; nextStatus = next; });
			Assert.True(client.RunUntil(() => hunting != null));
			Assert.Equal(new[] { 1, 2, 30, 5000, 800 }, new[] { hunting.hunting_code, hunting.status, hunting.item_num, hunting.enemy_hp, hunting.enemy_barrier_hp });
			Assert.Equal("Ally supplied 5", hunting.messages.Single().content);
			Assert.Equal(DateTime.Parse("2024-01-02T10:00:00+09:00"), hunting.messages.Single().published_at);
			// Unit 2 is reported as already used in this hunt.
			Assert.True(hunting.isUsedUnit(2));
			Assert.Equal(3, nextStatus);
			Assert.Equal(DateTime.Parse("2024-01-03T04:00:00+09:00"), hunting.next_huntable_at);
			// The loaded next_huntable_at still puts the hunting inside its cool time.
			Assert.True(hunting.inCoolTime);

			// Without next_status and next_huntable_at: status 0 and no cool time.
			client.Server.SetAnswer("/api/huntings.json", "{\"hunting\": {\"hunting_code\": 1, \"status\": 1, \"item_num\": 3}}");
			try {
				hunting = null;
				App.proxy.huntingProxy.Load((vo, next) => { hunting = vo; nextStatus = next; });
				Assert.True(client.RunUntil(() => hunting != null));
				Assert.Equal(0, nextStatus);
				Assert.False(hunting.inCoolTime);
				// With no messages key, messages is an empty list rather than null.
				Assert.Empty(hunting.messages);
			} finally {
				// A null answer puts the usual hunting answer back, which the supply below relies
				// on.
				client.Server.SetAnswer("/api/huntings.json", null);
			}

			// The returned VO is read from the answer. Its 35 items are the 30 loaded above plus
			// the 5 supplied, and its status becomes SUPPLYING.
			var supplied = client.Call<HuntingVO>(cb => App.proxy.huntingProxy.Supply(5, cb));
			Assert.Equal("5", client.Sent("/api/huntings/supply.json").Form["amount"]);
			Assert.Equal(35, supplied.item_num);
			Assert.Equal((int)HuntingVO.STATUS.SUPPLYING, supplied.status);
		}

		/// The hunt screen opens the guild's channel (FayeProxy.OpenGuildCh) as it wakes; a guild event
		/// published there by another member makes the client reload the hunting, one the player
		/// made himself does not.
		[Fact]
		public void AGuildEventFromAnotherMemberOnTheGuildChannelReloadsTheHuntingButNotThePlayersOwn()
		{
			client.EnsureSignedIn();
			// The guild id decides the channel name, so guild 6901 is heard on /guilds/6901.
			App.core.playerVO.UpdateGuildInfo(6901, "Night Owls");
			var screenGO = new GameObject("GuildHuntScreen");
			// Adding the component wakes the screen, and that is what opens the guild channel.
			var screen = screenGO.AddComponent<GuildHuntScreen>();
			// A second client on the same Faye server plays the other guild member.
			var other = new Faye.Client(client.Servers.FayeUrl, null, new Faye.Logger(Faye.Logger.LogLevel.ERROR));
			try {
				// Waits for the subscription first, so that the events below are not published
				// before anyone listens.
				Assert.True(client.RunUntil(() => client.Servers.Subscribed.Contains("/guilds/6901")));
				// Baseline count of hunting loads, since the screen may already have loaded once
				// on waking.
				var loads = client.Server.Requests.Count(a => a.Path == "/api/huntings.json");

				Publish(other, "/guilds/6901", App.core.playerVO.id);
				Publish(other, "/guilds/6901", 7);
				Assert.True(client.RunUntil(() => client.Server.Requests.Count(a => a.Path == "/api/huntings.json") > loads));
				// For one second no second reload may appear. Had the player's own event also
				// reloaded, the count would reach loads + 2.
				Assert.False(client.RunUntil(() => client.Server.Requests.Count(a => a.Path == "/api/huntings.json") > loads + 1, 1));
			} finally {
				// Takes the screen down before destroying its object. Unity's Destroy only acts at
				// the end of the frame.
				screen.UnSetScreenAvailable();
				UnityEngine.Object.Destroy(screenGO);
				other.Disconnect();
				other.Dispose();
			}
		}

		/// <summary>
		/// Publishes one hunting-status event as operatorId and waits until the server acknowledges
		/// it. The other client has no loop of its own, so each step of the wait calls
		/// HandleMessage on it.
		/// </summary>
		void Publish(Faye.Client other, string channel, int operatorId)
		{
			var data = new Faye.Message();
			data["command_type"] = "update_hunging_status";
			data["operator_id"] = operatorId;
			var published = false;
			other.Publish(channel, data).Done(() => published = true);
			Assert.True(client.RunUntil(() => { other.HandleMessage(); return published; }));
		}
	}
}
