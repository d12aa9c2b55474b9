/*
 * Checks the client side of rankings, the tower, speed runs and mage wars against a test server.
 * Each test signs in, drives a proxy call through the shared client fixture, and then reads two
 * things: the request the proxy sent, and the value objects it built from the server's canned
 * answer. Some tests change shared player state such as the tower list, the rank or the next
 * guardian battle time. Tests that override a path's answer clear the override in a finally block,
 * so later tests in the "client" collection get the usual answer.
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
	/// Rankings, the tower, speed runs and mage wars (RankingProxy, TowerProxy, SpeedRunProxy,
	/// MageWarsProxy).
	[Collection("client")]
	public class RankingTowerTests
	{
		/// <summary>
		/// The fixture shared by every class in the "client" collection; xUnit hands the same
		/// instance to each test class's constructor.
		/// </summary>
		readonly ClientFixture client;
		public RankingTowerTests(ClientFixture client) { this.client = client; }

		[Fact]
		public void RankingRowsAndTheTowerAfterAnAttackComeFromTheAnswers()
		{
			client.EnsureSignedIn();
			// Category 6901 covers tower ranks 1-10, as the next test checks; LoadRanking sends
			// its code as the category query value.
			var category = MasterVO.Instance.RankingCategoryMasterDic[6901];

			// A count of 0 is not sent at all: the query's count is null below, unlike the 50 that
			// the next test sends.
			var ranking = client.Call<RankingResultVO>(cb => App.proxy.rankingProxy.LoadRanking(category, "1", 0, cb));
			var query = client.Sent("/api/rankings.json").Query;
			// kind_code is the "1" passed in, and category is the master's code as text.
			Assert.Equal(new[] { "1", "1", "6901", null }, new[] { query["kind"], query["kind_code"], query["category"], query["count"] });
			Assert.Equal(4, ranking.count);
			Assert.Equal(12, ranking.self_ranking.rank);
			Assert.Equal(new[] { "Ally", "Rival" }, ranking.rankings.Select(a => a.ranker_name));
			// Every row carries the tower kind, the player's own row included.
			Assert.All(ranking.rankings.Concat(new[] { ranking.self_ranking }), a => Assert.Equal((int)RankingVO.KIND.TOWER, a.kind));
			Assert.Equal(DateTime.Parse("2024-01-01T09:00:00+09:00"), ranking.rankings[0].ranked_at);
			// The second row's ranked_at reads as DateTime.MaxValue, the same marker that a null
			// beginning_at gets in the next test.
			Assert.Equal(DateTime.MaxValue, ranking.rankings[1].ranked_at);
			Assert.Equal(DateTime.Parse("2024-01-01T04:00:00+09:00"), ranking.beginning_at);
			Assert.Equal(DateTime.Parse("2024-01-08T03:59:59+09:00"), ranking.end_at);

			// Cleared first, so that Single() below proves EnterTower put exactly the entered
			// tower into the player's list.
			App.core.playerVO.towers.Clear();
			var entered = client.Call<TowerVO>(cb => App.proxy.towerProxy.EnterTower("1", cb));
			Assert.Equal(1000, entered.current_wall_hp);
			// Assert.Same shows that the proxy stores the very object it hands to the callback.
			Assert.Same(entered, App.core.playerVO.towers.Single());

			// Step 103 is attacked with units 1 and 2; per the canned answer, the wall drops from
			// 1000 to 400 and unit 2 comes back dead.
			var attacked = client.Call<TowerVO>(cb => App.proxy.towerProxy.AttackWall("103", new List<int> { 1, 2 }, cb));
			var form = client.Sent("/api/towers/attack_wall.json").Form;
			Assert.Equal("103", form["step_code"]);
			// Both ids go under the array key unit_ids[], and the recorded form shows them as
			// "1,2".
			Assert.Equal("1,2", form["unit_ids[]"]);
			Assert.Equal(400, attacked.current_wall_hp);
			Assert.False(attacked.isDeadUnit(1));
			Assert.True(attacked.isDeadUnit(2));
			// Unit 1 is alive, so unit 2 alone makes the list count as holding a dead unit.
			Assert.True(attacked.isIncludeDeadUnit(new List<int> { 1, 2 }));
			// The attacked tower replaces the entered one instead of being added, so the list
			// still holds one entry.
			Assert.Same(attacked, App.core.playerVO.towers.Single());
		}

		[Fact]
		public void RankRangesPickTheCategoryAndRewardTiersAndMissingRanksAndDatesAreMarked()
		{
			client.EnsureSignedIn();

			// Tower categories: ranks 1-10 (6901) and 11-50 (6902); a rank in none falls back to
			// the first, a kind with none gives none.
			Assert.Equal(6901, RankingCategoryMasterVO.GetCategoryMaster((int)RankingVO.KIND.TOWER, 10).code);
			Assert.Equal(6902, RankingCategoryMasterVO.GetCategoryMaster((int)RankingVO.KIND.TOWER, 11).code);
			Assert.Equal(6902, RankingCategoryMasterVO.GetCategoryMaster((int)RankingVO.KIND.TOWER, 50).code);
			Assert.Equal(6901, RankingCategoryMasterVO.GetCategoryMaster((int)RankingVO.KIND.TOWER, 51).code);
			Assert.Null(RankingCategoryMasterVO.GetCategoryMaster(99, 1));
			// DefaultCategoryFor reads the player's rank at the call, so 30 is set only for that
			// call. Rank 30 lies in 11-50 and yields 6902; the rank is then set to 1.
			App.core.playerVO.rank = 30;
			var category = RankingCategoryMasterVO.DefaultCategoryFor(RankingVO.KIND.TOWER, App.core.playerVO);
			App.core.playerVO.rank = 1;
			Assert.Equal(6902, category.code);

			// Reward tiers for 6902: the first covers rank 1 only, the second ranks 2 to 10, and
			// the second has no items.
			var tiers = client.Call<List<RankingRewardMasterVO>>(cb => App.proxy.rankingProxy.LoadRankingRewards(category, "1", cb));
			Assert.Equal("6902", client.Sent("/api/rankings/reward.json").Query["category"]);
			Assert.Equal(new[] { 1, 2 }, tiers.Select(a => a.top_rank));
			Assert.Equal(new[] { 1, 10 }, tiers.Select(a => a.worst_rank));
			Assert.Equal(new[] { "2001", "1001" }, tiers[0].items.Select(a => a.item_code));
			Assert.Equal(new[] { 10, 5000 }, tiers[0].items.Select(a => a.amount));
			Assert.Empty(tiers[1].items);

			// A player out of the ranking and a period with no dates; a count asked for is sent.
			client.Server.SetAnswer("/api/rankings.json", "{\"count\": 5, \"self_ranking\": null, \"rankings\": [], \"beginning_at\": null, \"end_at\": null}");
			try {
				var ranking = client.Call<RankingResultVO>(cb => App.proxy.rankingProxy.LoadRanking(category, "1", 50, cb));
				Assert.Equal("50", client.Sent("/api/rankings.json").Query["count"]);
				Assert.Null(ranking.self_ranking);
				Assert.Empty(ranking.rankings);
				// A null beginning reads as MaxValue and a null end as MinValue, so the period
				// begins after it ends.
				Assert.Equal(DateTime.MaxValue, ranking.beginning_at);
				Assert.Equal(DateTime.MinValue, ranking.end_at);
			} finally {
				// Null drops the override, so other tests get the server's usual ranking answer
				// again.
				client.Server.SetAnswer("/api/rankings.json", null);
			}
		}

		[Fact]
		public void AnOpenedChestAddsItsRewardsAndRevivedUnitsGetTheirBaseHpAndMpBack()
		{
			client.EnsureSignedIn();
			// The canned tower holds one receivable chest with id 21 and two units that can be
			// revived.
			var tower = client.Call<TowerVO>(cb => App.proxy.towerProxy.EnterTower("1", cb));
			var chest = tower.chests.Single();
			Assert.True(chest.CanReceive());

			// The soul count is read before opening, so the check below holds whatever earlier
			// tests left in the inventory.
			var souls = InventoryProxy.GetItemTotalNum("2001");
			var items = client.Call<List<ItemVO>>(cb => App.proxy.towerProxy.OpenChest(chest.id, cb));
			Assert.Equal("21", client.Sent("/api/towers/open_chest.json").Form["tower_chest_id"]);
			var item = Assert.Single(items);
			Assert.Equal("2001", item.item_code);
			Assert.Equal(2, item.num);
			// OpenChest itself adds the returned items to the inventory: two more of 2001.
			Assert.Equal(souls + 2, InventoryProxy.GetItemTotalNum("2001"));

			var wounded = tower.units.Where(a => a.CanRevive).ToList();
			Assert.Equal(2, wounded.Count);
			var revived = false;
			// ReviveUnit calls back with no value, so the test waits on a flag instead of using
			// client.Call.
			App.proxy.towerProxy.ReviveUnit(tower, wounded, () => revived = true);
			Assert.True(client.RunUntil(() => revived));
			// The wounded units' ids, 11 and 12, are both posted under one array key.
			Assert.Equal("11,12", client.Sent("/api/towers/revive_unit.json").Form["tower_unit_id[]"]);
			foreach (var unit in wounded) {
				// Revived units get the HP and MP of their status without equipment.
				Assert.Equal(unit.unitVO.noEquipstatusVO.hp, unit.hp);
				Assert.Equal(unit.unitVO.noEquipstatusVO.mp, unit.mp);
				Assert.False(unit.CanRevive);
			}
			// Duration() makes the check hold whichever side of now the revive time falls, within
			// a minute.
			Assert.True((App.Now - tower.lastRevivedAt).Duration() < TimeSpan.FromMinutes(1));
		}

		[Fact]
		public void SpeedRunsAreReadWithTheirPeriodMissionAndEnemyGroups()
		{
			client.EnsureSignedIn();
			// The first run has a period, a mission and enemy groups; the second has none of them.
			var runs = client.Call<List<SpeedRunVO>>(cb => App.proxy.speedRunProxy.LoadSpeedRun(cb));
			Assert.Equal(new[] { 1, 2 }, runs.Select(a => a.code));
			var sprint = runs[0];
			Assert.Equal(new[] { 180000, 3, 95000 }, new[] { sprint.limit_time, sprint.party_num, sprint.best_time });
			Assert.Equal(DateTime.Parse("2024-01-05T04:00:00+09:00"), sprint.beginning_at);
			Assert.Equal(DateTime.Parse("2024-02-03T03:59:59+09:00"), sprint.end_at);
			// The mission's kind, value and job kind are compared together as one array.
			Assert.Equal(new[] { 1, 3, 2 }, new[] { sprint.current_mission.kind, sprint.current_mission.value, sprint.current_mission.job_kind });
			Assert.Equal(new[] { 10, 11 }, sprint.current_mission.excluded_attributes);
			Assert.Equal(new[] { 1, 2 }, sprint.enemy_group_codes);

			var open = runs[1];
			// Without dates, a run reads as open from MinValue to MaxValue, the reverse of the
			// ranking's null period.
			Assert.Equal(DateTime.MinValue, open.beginning_at);
			Assert.Equal(DateTime.MaxValue, open.end_at);
			// A run without a mission gives a null current_mission, but an empty enemy group list
			// rather than null.
			Assert.Null(open.current_mission);
			Assert.Empty(open.enemy_group_codes);
		}

		[Fact]
		public void MageWarsRankingAsksForTheForceAndPeriodAndTheReloadTakesTheRankingAndNextBattleTime()
		{
			client.EnsureSignedIn();
			// The arguments 2, true and 1 show up as kind 2, kind_code 2 and category 1; the call
			// below with false sends kind 1 instead.
			var rows = client.Call<List<RankingVO>>(cb => App.proxy.mageWarsProxy.LoadMageWarsRanking(2, true, 1, cb));
			var query = client.Sent("/api/rankings.json").Query;
			Assert.Equal(new[] { "2", "2", "1" }, new[] { query["kind"], query["kind_code"], query["category"] });
			Assert.Equal(new[] { 1, 2 }, rows.Select(a => a.rank));
			// rank is the place in the list, and ranker_rank is a separate value taken from each
			// row of the answer.
			Assert.Equal(new[] { 40, 38 }, rows.Select(a => a.ranker_rank));
			client.Call<List<RankingVO>>(cb => App.proxy.mageWarsProxy.LoadMageWarsRanking(2, false, 1, cb));
			Assert.Equal("1", client.Sent("/api/rankings.json").Query["kind"]);

			// An old next-battle time is set so the check below proves the reload overwrote it
			// with the answer's time.
			App.core.playerVO.guardian_battle_possible_at_as_date_time = new DateTime(2000, 1, 1);
			var reloaded = false;
			App.proxy.mageWarsProxy.ReloadMageRanking(() => reloaded = true);
			Assert.True(client.RunUntil(() => reloaded));
			var mage = App.core.playerVO.mage_ranking;
			// The weekly totals for the four forces are compared as one array in a fixed order.
			Assert.Equal(new[] { 10, 20, 30, 40 }, new[] { mage.weekly.samael, mage.weekly.beelzebub, mage.weekly.azazel, mage.weekly.satanael });
			Assert.Equal(9, mage.monthly.self_ranking.rank);
			Assert.NotNull(App.core.playerVO.battling_guardian);
			Assert.Equal(DateTime.Parse("2024-01-02T12:00:00+09:00"), App.core.playerVO.guardian_battle_possible_at_as_date_time);
		}
	}
}
