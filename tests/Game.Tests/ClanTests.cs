/*
 * Exercises the clan proxy against the fixture's game server, checking the request fields it sends
 * and how each answer lands in the player's state. Each call returns through a callback, and the
 * test pumps frames until that callback's value is set. Tests that read the clan code set it
 * first, because the client is shared with other tests.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.VO;
using Xunit;

namespace Game.Tests
{
	/// Clans through ClanProxy (ranking, personal ranking, join, reward).
	[Collection("client")]
	public class ClanTests
	{
		readonly ClientFixture client;
		public ClanTests(ClientFixture client) { this.client = client; }

		[Fact]
		public void RankingRowsComeFromTheAnswerAndJoiningPutsTheClanCodeOnThePlayer()
		{
			client.EnsureSignedIn();
			// Clears the clan so the later check proves Join wrote it.
			App.core.playerVO.clan_code = "";

			int personal = -1;
			List<ClanRankingVO> rows = null;
			// The callback gets the player's own rank first and the ranking rows second; -1 and
			// null mean not answered yet.
			App.proxy.clanProxy.GetRanking((p, r) => { personal = p; rows = r; });
			Assert.True(client.RunUntil(() => rows != null));
			Assert.Equal(new[] { "6911", "6912" }, rows.Select(a => a.code));
			Assert.Equal(new[] { 1500, 900 }, rows.Select(a => a.point));
			Assert.Equal(new[] { 1, 2 }, rows.Select(a => a.ranking));
			Assert.Equal(12, personal);
			// Reading the ranking is also expected to fill the player's clan buff ratio.
			Assert.Equal(15, App.core.playerVO.clan_buff_ratio);

			string joined = null;
			App.proxy.clanProxy.Join("6911", code => joined = code);
			Assert.True(client.RunUntil(() => joined != null));
			Assert.Equal("6911", client.Server.Requests.Last(a => a.Path == "/api/clans/join.json").Form["clan_code"]);
			Assert.Equal("6911", joined);
			Assert.Equal("6911", App.core.playerVO.clan_code);
		}

		[Fact]
		public void AJoinAnswerWithoutAClanCodeLeavesThePlayersClanAsItWas()
		{
			client.EnsureSignedIn();
			App.core.playerVO.clan_code = "6912";
			// Replaces the join answer with an empty object, which carries no clan code.
			client.Server.SetAnswer("/api/clans/join.json", "{}");
			try {
				// Counts earlier join requests so the wait below ends on this test's request, not
				// an old one.
				var joins = client.Server.Requests.Count(a => a.Path == "/api/clans/join.json");
				var called = false;
				App.proxy.clanProxy.Join("6911", code => called = true);
				Assert.True(client.RunUntil(() => client.Server.Requests.Count(a => a.Path == "/api/clans/join.json") > joins));
				// The server answers in turn, so a ranking asked now is answered after the join.
				var after = false;
				App.proxy.clanProxy.GetRanking((p, r) => after = true);
				Assert.True(client.RunUntil(() => after));
				// The ranking has been answered, so the join answer has already been handled; a
				// callback that still has not run was never called.
				Assert.False(called);
				Assert.Equal("6912", App.core.playerVO.clan_code);
			} finally {
				client.Server.SetAnswer("/api/clans/join.json", null);
			}
		}

		[Fact]
		public void PersonalRankingAsksForTheShownClanBattlesCategoryAndReadsItsRows()
		{
			client.EnsureSignedIn();

			ClanRankingResultVO result = null;
			App.proxy.clanProxy.GetPersonalRanking("6911", r => result = r);
			Assert.True(client.RunUntil(() => result != null));
			var query = client.Server.Requests.Last(a => a.Path == "/api/clans/rankings.json").Query;
			// The test expects kind 5, the clan code as kind_code and category 6905 for a clan's
			// personal ranking.
			Assert.Equal("5", query["kind"]);
			Assert.Equal("6911", query["kind_code"]);
			Assert.Equal("6905", query["category"]);
			Assert.Equal(3, result.count);
			Assert.Equal(12, result.self_ranking.rank);
			Assert.Equal(new[] { "Ally", "Rival" }, result.rankings.Select(a => a.ranker_name));
			Assert.Equal(6905, result.self_rankings.Single().category);
		}

		[Fact]
		public void AReceivedRewardAddsItsItemsAndTheNextRewardFollowsTheReceivedPoint()
		{
			client.EnsureSignedIn();
			var souls = InventoryProxy.GetItemTotalNum("2001");
			var money = App.core.playerVO.money;

			List<RewardItemVO> rewards = null;
			// The reward code goes in the form field clan_reward_code.
			App.proxy.clanProxy.ReceiveReward("6902", r => rewards = r);
			Assert.True(client.RunUntil(() => rewards != null));
			Assert.Equal("6902", client.Server.Requests.Last(a => a.Path == "/api/clans/receive_reward.json").Form["clan_reward_code"]);
			Assert.Equal(2, rewards.Count);
			Assert.Equal(souls + 4, InventoryProxy.GetItemTotalNum("2001"));
			Assert.Equal(money + 250, App.core.playerVO.money);
			// The received point is stored on the player and drives the next-reward lookup below.
			Assert.Equal(300, App.core.playerVO.clan_last_received_point);

			// Rewards at 100, 300 and 500 points; past the last one only the repeating one is offered.
			var next = ClanRewardMasterVO.GetNextClanRewardMaster("6901", App.core.playerVO.clan_last_received_point);
			Assert.Equal("6903", next.code);
			Assert.Equal("6901", ClanRewardMasterVO.GetNextClanRewardMaster("6901", 0).code);
			// Worked case: with 100 points received the next reward is 6902, the 300-point one.
			Assert.Equal("6902", ClanRewardMasterVO.GetNextClanRewardMaster("6901", 100).code);
			Assert.Equal("6903", ClanRewardMasterVO.GetNextClanRewardMaster("6901", 800).code);
		}
	}
}
