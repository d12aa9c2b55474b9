/*
 * Checks the event, vote, bingo, achievement, bounty, title and block proxies against the
 * fixture's game server. Each test signs in once and runs proxy calls to their callbacks through
 * the fixture. It then compares the request the client sent, read with Sent, and the resulting
 * player state. Answers overridden with SetAnswer are cleared in a finally block, so later tests
 * on the shared client get the server's default answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.VO;
using Xunit;

namespace Game.Tests
{
	/// Events and missions (EventProxy, VoteProxy, BingoProxy, BountyProxy, AchievementProxy,
	/// TitleProxy, BlockProxy).
	[Collection("client")]
	public class EventTests
	{
		readonly ClientFixture client;
		public EventTests(ClientFixture client) { this.client = client; }

		[Fact]
		public void AnEventIsTakenIntoThePlayerAVoteIsCountedAndAchievementsInAnAnswerAreUpdated()
		{
			client.EnsureSignedIn();
			// Puts the event in the player's list at area 1 before loading, so Load is expected to
			// update this entry rather than add another.
			App.core.playerVO.events.Add(new EventVO { event_code = 6901, current_area_code = 1 });

			EventVO loaded = null;
			App.proxy.eventProxy.Load(6901, e => loaded = e);
			Assert.True(client.RunUntil(() => loaded != null));
			// Load must hand back the entry the player already holds, now at area 3.
			Assert.Same(loaded, App.core.playerVO.events.Single(a => a.event_code == 6901));
			Assert.Equal(3, App.core.playerVO.current_event_area_code(6901));

			// Tops up vote tickets so three can be spent whatever earlier tests used.
			App.proxy.inventoryProxy.AddItemVO("6901", 10);
			var tickets = InventoryProxy.GetItemTotalNum("6901");
			client.Call(cb => App.proxy.voteProxy.Vote("6901", (int)KindVO.Unit, "101", 3, cb));
			var form = client.Sent("/api/votes/vote.json").Form;
			// KindVO.Unit is sent as "1"; all four values travel as form fields.
			Assert.Equal(new[] { "6901", "1", "101", "3" }, new[] { form["vote_code"], form["kind"], form["kind_code"], form["amount"] });
			Assert.Equal(tickets - 3, InventoryProxy.GetItemTotalNum("6901"));

			List<VoteVO> votes = null;
			var lastReceived = -1;
			// The callback receives the vote rows and the last received value; -1 means not yet
			// answered.
			App.proxy.voteProxy.Load("6901", (v, last) => { votes = v; lastReceived = last; });
			Assert.True(client.RunUntil(() => votes != null));
			Assert.Equal("6901", client.Sent("/api/votes.json").Query["vote_code"]);
			Assert.Equal(new[] { "101", "1" }, votes.Select(a => a.kind_code));
			Assert.Equal(new[] { 37, 5 }, votes.Select(a => a.amount));
			Assert.Equal(120, lastReceived);

			// Any answer read through BaseProxy takes its "updated_achievements".
			App.core.playerVO.achievements = new List<AchievementVO> { new AchievementVO { id = 1, achievement_code = "6901", status = 1 } };
			// Kept to prove the update happens in place on the held object.
			var held = App.core.playerVO.achievements[0];
			// Two updates: one for the held achievement (status 2) and one for a code the player
			// does not have yet.
			client.Server.SetAnswer("/api/quests/deliver.json", "{\"updated_achievements\": [{\"id\": 1, \"achievement_code\": \"6901\", \"status\": 2, \"kind_amount\": 1}, {\"id\": 3, \"achievement_code\": \"6902\", \"status\": 1, \"kind_amount\": 2}]}");
			try {
				// Delivery only carries the answer here; what is checked is the achievements
				// update in that answer.
				client.Call(cb => App.proxy.questProxy.Delivery("11011", cb));
			} finally {
				client.Server.SetAnswer("/api/quests/deliver.json", null);
			}
			Assert.Equal(new[] { "6901", "6902" }, App.core.playerVO.achievements.Select(a => a.achievement_code));
			// The existing entry is updated, not replaced, and the new one is appended.
			Assert.Same(held, App.core.playerVO.achievements[0]);
			Assert.Equal((int)AchievementVO.STATUS.ACHIEVED, held.status);
			Assert.Equal(2, App.core.playerVO.achievements[1].kind_amount);
		}

		[Fact]
		public void OnlyEventsInsideTheirPeriodAreOpenAndAnEventNotLoadedHasNoArea()
		{
			client.EnsureSignedIn();
			// The test expects 6901 to be open and 6902 closed, judged by their periods.
			Assert.True(App.core.eventMasterDic[6901].isOpen);
			Assert.False(App.core.eventMasterDic[6902].isOpen);
			Assert.True(EventMasterVO.IsOpenAnyEvent());
			// Removes any loaded copy, so the query takes the not-loaded path, which gives -1.
			App.core.playerVO.events.RemoveAll(a => a.event_code == 6902);
			Assert.Equal(-1, App.core.playerVO.current_event_area_code(6902));
		}

		[Fact]
		public void BingoCardsKeepTheStateOfTheirLinesAndCellsAndAnEmptyCardFollowsTheMaster()
		{
			client.EnsureSignedIn();
			List<BingoVO> bingos = null;
			List<BingoResultItemVO> rewards = null;
			var nextBadge = false;
			App.proxy.bingoProxy.LoadBingos((b, r, n) => { bingos = b; rewards = r; nextBadge = n; });
			// Waits on bingos only; the rewards and the badge flag arrive in the same callback.
			Assert.True(client.RunUntil(() => bingos != null));

			var bingo = bingos.Single();
			Assert.Equal(6901, bingo.bingo_code);
			Assert.Equal(DateTime.Parse("2024-01-02T09:00:00+09:00"), bingo.left_column_completed_at);
			Assert.Equal(DateTime.Parse("2024-01-02T09:05:00+09:00"), bingo.left_column_reward_received_at);
			Assert.Equal(DateTime.Parse("2024-01-02T09:00:00+09:00"), bingo.top_row_completed_at);
			// Steps not reached keep DateTime's default value.
			Assert.Equal(default(DateTime), bingo.top_row_reward_received_at);
			Assert.Equal(default(DateTime), bingo.completed_at);
			// Cells are in row order, three per row: cells 0–2 give the completed top row, and
			// cells 0, 3 and 6 give the completed left column.
			Assert.Equal(new[] { true, true, true, true, false, false, true, false, false }, bingo.cells.Select(a => a.IsCompleted()));
			Assert.Equal(new[] { true, false, false, true, false, false, false, false, false }, bingo.cells.Select(a => a.IsSeen()));
			Assert.Equal("Cell 5", bingo.cells[4].master.title);
			// The answer's null reward entry is skipped.
			Assert.Equal("2001", rewards.Single().item_code);
			Assert.True(nextBadge);

			List<BingoResultItemVO> received = null;
			// Fetching one bingo's rewards sends its code as the bingo_code query.
			App.proxy.bingoProxy.LoadRewards(6901, (r, n) => received = r);
			Assert.True(client.RunUntil(() => received != null));
			Assert.Equal("6901", client.Sent("/api/bingos.json").Query["bingo_code"]);
			Assert.Single(received);

			var empty = App.proxy.bingoProxy.BuildEmptyBingoVO(6901);
			// Cell codes count up from 690101, with row = index / 3 and column = index % 3; for
			// example, index 4 is 690105 at row 1, column 1.
			Assert.Equal(Enumerable.Range(690101, 9), empty.cells.Select(a => a.bingo_cell_code));
			Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 2, 2, 2 }, empty.cells.Select(a => a.row));
			Assert.Equal(new[] { 0, 1, 2, 0, 1, 2, 0, 1, 2 }, empty.cells.Select(a => a.column));
			Assert.DoesNotContain(empty.cells, a => a.IsCompleted());
		}

		[Fact]
		public void LoadedAchievementsReplaceTheListTheMastersReadAndACompletedOneGivesItsReward()
		{
			client.EnsureSignedIn();
			var master = MasterVO.Instance.AchievementMasterDic["6901"];
			App.core.playerVO.achievements = new List<AchievementVO> { new AchievementVO { id = 1, achievement_code = "6901", status = 1 } };
			// Reset before reading master.status so it reflects the list set just above.
			AchievementMasterVO.CachesReset();
			Assert.Equal((int)AchievementVO.STATUS.UNACHIEVED, master.status);

			client.Call(cb => App.proxy.achievementProxy.LoadAchievements(cb));
			Assert.Equal(new[] { "6901", "6902" }, App.core.playerVO.achievements.Select(a => a.achievement_code));
			// After loading, the list is replaced and the master reports the loaded status.
			Assert.Equal((int)AchievementVO.STATUS.ACHIEVED, master.status);
			Assert.Equal(77, App.core.playerVO.displayable_bounties.Single().id);

			var souls = InventoryProxy.GetItemTotalNum("2001");
			var rank = 0;
			App.proxy.achievementProxy.Complete(master.achievement, r => rank = r);
			// rank stays 0 until the callback runs, so 0 means no answer yet.
			Assert.True(client.RunUntil(() => rank != 0));
			Assert.Equal("POST", client.Sent("/api/achievements/1/complete.json").Method);
			Assert.Equal((int)AchievementVO.STATUS.COMPLETED, master.status);
			Assert.Equal(souls + 2, InventoryProxy.GetItemTotalNum("2001"));
			// The callback's value must equal the player's GetWillRank.
			Assert.Equal(App.core.playerVO.GetWillRank, rank);
		}

		[Fact]
		public void ACompletedBountyGivesItsRewardAndTitlesAndBlocksAreSent()
		{
			client.EnsureSignedIn();
			// Built by hand with status ACHIEVED; Complete is expected to move this same object to
			// COMPLETED.
			var bounty = new BountyVO { id = 77, bounty_code = "6901", status = (int)BountyVO.STATUS.ACHIEVED };
			var souls = InventoryProxy.GetItemTotalNum("2001");
			client.Call(cb => App.proxy.bountyProxy.Complete(bounty, cb));
			Assert.Equal("POST", client.Sent("/api/bounties/77/complete.json").Method);
			Assert.Equal((int)BountyVO.STATUS.COMPLETED, bounty.status);
			Assert.Equal(souls + 3, InventoryProxy.GetItemTotalNum("2001"));

			client.Call(cb => App.proxy.titleProxy.Set("6901", cb));
			Assert.Equal("6901", client.Sent("/api/titles/set_title.json").Form["title_code"]);
			Assert.Equal("6901", App.core.playerVO.title_code);
			client.Call(cb => App.proxy.titleProxy.Remove(cb));
			Assert.Equal("", App.core.playerVO.title_code);

			client.Call(cb => App.proxy.blockProxy.Block(9, BlockVO.REASONS.CHEAT, cb));
			var form = client.Sent("/api/blocks.json").Form;
			// The blocked player id and the CHEAT reason, sent as "2", go as form fields.
			Assert.Equal(new[] { "9", "2" }, new[] { form["id"], form["reason"] });
		}
	}
}
