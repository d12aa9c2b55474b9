/*
 * Drives BattleProxy, SoloBattle, RaidBattle, BattleEventHandler and the raid list filter directly
 * against App.core, checking results in memory and in the test server's request log. App.core,
 * RaidFilterStatus and Time.timeScale are shared with every other test in the collection, so each
 * test saves what it changes and restores it in finally. BattleScene builds the minimal GameObject
 * tree that a battle's rules reach and puts it into BaseBattle's private _managers field by
 * reflection, so a battle runs without loading the battle scene.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Jalriren.Battle;
using Jalriren.Battle.Unit;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Proxy.Faye;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// The battle rules: BattleProxy's parsing and result rules, the exp rule, the
	/// BaseBattle/SoloBattle/RaidBattle state machine and message rules, and the raid list filter.
	[Collection("client")]
	public class BattleRuleTests
	{
		readonly ClientFixture client;
		public BattleRuleTests(ClientFixture client) { this.client = client; }

		/// The battle scene's managers, as far as the rules below reach them.
		internal static ManagerContainer BattleScene(BaseBattle battle)
		{
			var scene = new GameObject("SoloBattle");
			var managers = scene.AddComponent<ManagerContainer>();
			var units = new GameObject("UnitManager");
			// Children are parented with worldPositionStays false so they take the scene object's
			// transform.
			units.transform.SetParent(scene.transform, false);
			managers.unitManager = units.AddComponent<BattleUnitManager>();
			var ui = new GameObject("UIManager");
			ui.transform.SetParent(scene.transform, false);
			managers.uiManager = ui.AddComponent<Jalriren.Battle.UI.BattleUIManager>();
			managers.uiManager.buffEffectManager = ui.AddComponent<Jalriren.Battle.UI.BuffEffectManager>();
			managers.uiManager.upperUnitInfoManager = ui.AddComponent<Jalriren.Battle.UI.UpperUnitInfoManager>();
			// The field is reached by name, so if it is renamed GetField returns null and SetValue
			// throws a NullReferenceException.
			typeof(BaseBattle).GetField("_managers", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(battle, managers);
			return managers;
		}

		[Fact]
		public void BattleStartNumbersEnemiesByGroupGivesEachPlayerOnePartyAndKeepsTheCurrentRaidAndMatching()
		{
			client.EnsureSignedIn();
			var parties = App.core.selectedPartyVOs;
			// Three selected parties, the second of them empty; the originals are put back in
			// finally.
			App.core.selectedPartyVOs = new List<PartyVO> {
				new PartyVO { party_units = { new PartyUnitVO { unit_id = 1, unit_index = 0 }, new PartyUnitVO { unit_id = 2, unit_index = 1 } } },
				new PartyVO(),
				new PartyVO { party_units = { new PartyUnitVO { unit_id = 3, unit_index = 0 } } },
			};
			try
			{
				App.core.currentRaidBattle = null;
				App.core.currentMatchingVO = null;
				const string unit = "{\"player_id\": 2, \"unit_code\": \"101\", \"job_level\": 1, \"active_abilities\": []";
				App.proxy.battleProxy.ParseBattleStart(JsonMapper.ToObject(@"{
					""battle"": {""id"": 601, ""owner_id"": 1, ""enemy_group_codes"": [11019, 11011]},
					""other_parties"": [
						{""player_id"": 2, ""player_name"": ""Friend"", ""units"": [" + unit + @", ""id"": 201}]},
						{""player_id"": 2, ""player_name"": ""Friend"", ""units"": [" + unit + @", ""id"": 202}]},
						{""player_id"": 1, ""player_name"": ""Player"", ""units"": [" + unit + @", ""id"": 203}]}],
					""raid_flag"": false,
					""matching"": {""id"": 9, ""owner_id"": 1, ""raid_code"": 1, ""players_json"": []}}"));
				var battle = App.core.currentBattleVO;
				// Enemies are numbered by group: the first group (11019) gives 1 and 2, and the
				// second group (11011) starts at 11, so the group's position sets the tens.
				Assert.Equal(new[] { 1, 2, 11 }, battle.enemy_unitVOs.Select(e => e.battle_index));
				Assert.Equal(new[] { "Slime", "Wolf", "Slime" }, battle.enemy_unitVOs.Select(e => e.name));
				// Of the three selected parties, two appear for player 1 with indices 1 and 2, and
				// the first carries units 1 and 2. Player 2 appears once, with index -1 and only
				// the first of its other_parties (unit 201); the second entry for player 2 and the
				// entry for player 1 add no party.
				Assert.Equal(new[] { (1, 1), (1, 2), (2, -1) }, battle.battle_partyVOs.Select(p => (p.player_id, p.party_index)));
				Assert.Equal(new[] { 1, 2 }, battle.battle_partyVOs[0].unitVOs.Select(u => u.id));
				Assert.Equal(201, Assert.Single(battle.battle_partyVOs[2].unitVOs).id);
				// With raid_flag false, currentRaidBattle stays null and the answer's matching
				// becomes current.
				Assert.Null(App.core.currentRaidBattle);
				Assert.Equal(9, App.core.currentMatchingVO.id);

				var raid = new RaidBattle();
				App.core.currentRaidBattle = raid;
				App.proxy.battleProxy.ParseBattleStart(JsonMapper.ToObject(@"{
					""battle"": {""id"": 602, ""owner_id"": 2, ""enemy_group_codes"": [11011]},
					""other_parties"": [], ""raid_flag"": true, ""matching"": {""id"": 10, ""players_json"": []}}"));
				Assert.Equal(602, App.core.currentBattleVO.id);
				// With raid_flag true and a raid already current, the same raid object is kept and
				// the matching stays at id 9 rather than the answer's 10.
				Assert.Same(raid, App.core.currentRaidBattle);
				Assert.Equal(9, App.core.currentMatchingVO.id);

				var called = false;
				var kept = App.core.currentBattleVO;
				// An answer with no battle calls the given callback and leaves the current battle
				// untouched.
				App.proxy.battleProxy.ParseBattleStart(JsonMapper.ToObject("{}"), () => called = true);
				Assert.True(called);
				Assert.Same(kept, App.core.currentBattleVO);
			}
			finally
			{
				App.core.selectedPartyVOs = parties;
				App.core.currentRaidBattle = null;
				App.core.currentMatchingVO = null;
			}
		}

		[Fact]
		public void BattleResultTakesTheRequiredItemOnlyWhenHeldAndReplacesOrClearsTheBounties()
		{
			client.EnsureSignedIn();
			var player = App.core.playerVO;
			var coins = App.core.items.First(i => i.item_code == "3101");
			var held = coins.num;
			var money = player.money;
			var bounties = new List<BountyVO> { new BountyVO() };
			App.proxy.battleProxy.UpdateAfterBattleResult(Result("3101", 5, bounties));
			Assert.Equal(held - 5, coins.num);
			// The result's own list object becomes the player's, and the player's money is left as
			// it was.
			Assert.Same(bounties, player.displayable_bounties);
			Assert.Equal(money, player.money);

			var count = App.core.items.Count;
			// Item 1003 is not held here: its required count adds no entry to the items, and a
			// null bounty list leaves displayable_bounties empty, not null.
			App.proxy.battleProxy.UpdateAfterBattleResult(Result("1003", 1, null));
			Assert.Equal(count, App.core.items.Count);
			Assert.Empty(player.displayable_bounties);
		}

		/// <summary>
		/// Copies the player's current chapter codes into the result, so only the item and bounty
		/// fields differ from the player's state.
		/// </summary>
		static BattleResultVO Result(string requiredItem, int requiredNum, List<BountyVO> bounties)
		{
			var player = App.core.playerVO;
			return new BattleResultVO {
				required_item_code = requiredItem, required_item_num = requiredNum, displayable_bounties = bounties,
				current_common_chapter_code = player.current_common_chapter_code,
				current_saturnael_chapter_code = player.current_saturnael_chapter_code,
				current_beelzebub_chapter_code = player.current_beelzebub_chapter_code,
				current_azazel_chapter_code = player.current_azazel_chapter_code,
				current_samael_chapter_code = player.current_samael_chapter_code,
			};
		}

		[Theory]
		[InlineData(2, 1, 0, 500, 2, 50)]  // the max level (the player's rank) keeps its required exp, the rest is lost
		[InlineData(3, 2, 10, 20, 2, 30)]  // short of the next level the exp is only added
		public void UnitExpCarriesUpToTheMaxLevel(int rank, int level, int exp, int gained, int newLevel, int newExp)
		{
			client.EnsureSignedIn();
			var player = App.core.playerVO;
			var unit = App.core.unitVOs.First(u => u.id == 1);
			var before = (player.rank, unit.job_level, unit.exp);
			try
			{
				player.rank = rank;
				unit.job_level = level;
				unit.exp = exp;
				// Unit 1's level is capped by player.rank; rank, level and exp are shared state,
				// so all three are restored in finally.
				App.proxy.battleProxy.UpdateUnitExp(new List<int> { 1 }, gained);
				Assert.Equal((newLevel, newExp), (unit.job_level, unit.exp));
			}
			finally
			{
				(player.rank, unit.job_level, unit.exp) = before;
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SoloBattleFinishedByTheServerReportsItAndEndsWithItsOwnWinOrLoss(bool won)
		{
			client.EnsureSignedIn();
			// Saves the shared battle state and Time.timeScale in one tuple, so finally can
			// restore them in a single assignment.
			var before = (App.core.currentBattleVO, App.core.currentRaidBattle, Time.timeScale);
			App.core.currentBattleVO = new BattleVO { battleType = BattleVO.BattleType.SOLO, quest_code = "11011" };
			App.core.currentRaidBattle = null;
			var battle = new SoloBattle();
			App.core.currentSoloBattle = battle;
			var scene = BattleScene(battle);
			try
			{
				// Counted before and after, so only this battle's report is checked.
				int Finishes() => client.Server.Requests.Count(r => r.Path == "/api/battles/finish.json");
				var finishes = Finishes();
				battle.BattleResult(won);
				// BattleResult marks the battle as finished for the server at once, whether it was
				// won or lost.
				Assert.True(battle.IsBattleServerFinished);
				if (won)
				{
					// a win waits for the server's battle_finished before it reports
					for (var i = 0; i < 10; i++) Assert.NotEqual(BaseBattle.ReturnStatus.WON, battle.OnEnterFrame());
					// No finish request is sent while the win waits.
					Assert.Equal(finishes, Finishes());
					battle.BattleFinished();
				}
				var status = BaseBattle.ReturnStatus.STAY;
				// Pumps frames until the status is past CANNOT_PAUSE; the values after it in the
				// enum are the ending ones, here WON or LOSE.
				Assert.True(client.RunUntil(() => (status = battle.OnEnterFrame()) > BaseBattle.ReturnStatus.CANNOT_PAUSE));
				Assert.Equal(won ? BaseBattle.ReturnStatus.WON : BaseBattle.ReturnStatus.LOSE, status);
				Assert.Equal(finishes + 1, Finishes());
				// the server's result says won; the battle's own outcome is what is kept
				Assert.Equal(won, App.core.currentBattleVO.battleResultVO.won);
				// the win's BGM load has ended (the stand-in CDN lacks it, so it ends in the load's error dialog)
				if (won) Assert.True(client.RunUntil(() => App.core.isCancelLoadAssetBundle
					|| SceneLoader.Instance.assetBundleNameToAssetMap.ContainsKey(AssetBundlePaths.bgm_path + "bgm_battle_win01")));
			}
			finally
			{
				// Clears any load error left by the missing win BGM, then destroys the tree
				// BattleScene built.
				AssetTests.UndoLoadError();
				Object.Destroy(scene.gameObject);
				App.core.currentSoloBattle = null;
				(App.core.currentBattleVO, App.core.currentRaidBattle, Time.timeScale) = before;
			}
		}

		static JsonData Message(double time, string data)
		{
			// The time is written with "R" and the invariant culture, so it keeps its exact value
			// and a dot decimal separator in any locale.
			return JsonMapper.ToObject("{\"time\": " + time.ToString("R", CultureInfo.InvariantCulture) + ", \"data\": " + data + "}");
		}

		[Fact]
		public void BattleMessagesApplyToASoloBattleAtOnceButToARaidOnlyOnceItStartedAndWasJoined()
		{
			client.EnsureSignedIn();
			var battleVO = App.core.currentBattleVO;
			try
			{
				App.core.currentBattleVO = new BattleVO { battleType = BattleVO.BattleType.SOLO };
				App.core.currentRaidBattle = null;
				var solo = new SoloBattle();
				App.core.currentSoloBattle = solo;
				// A message stamped 100 s in the past makes the solo battle's offset about 100;
				// the range 99 to 102 allows for rounding and elapsed time. A later message
				// stamped 50 s earlier leaves the offset as it was, so the first message sets it.
				var serverTime = Utils.UnixTime() - 100;
				new BattleEventHandler("battleCh", Message(serverTime, "{\"info_type\": \"battle_result\", \"info\": {\"won\": true}}"));
				Assert.True(solo.IsBattleServerFinished);
				Assert.InRange(solo.unixTimeOffset, 99, 102);
				var offset = solo.unixTimeOffset;
				new BattleEventHandler("battleCh", Message(serverTime - 50, "{\"info_type\": \"combo\", \"info\": {}}"));
				Assert.Equal(offset, solo.unixTimeOffset);

				App.core.currentBattleVO = new BattleVO { battleType = BattleVO.BattleType.RAID };
				var raid = new RaidBattle();
				App.core.currentRaidBattle = raid;
				// A raid message with no info_type does not start the raid.
				new BattleEventHandler("battleCh", Message(serverTime, "{\"info\": {}}"));
				Assert.False(raid.isBattleStarted);
				// Sent twice: a battle_result starts the raid, but neither the first nor a
				// repeated one marks it finished for the server.
				for (var i = 0; i < 2; i++)
				{
					new BattleEventHandler("battleCh", Message(serverTime, "{\"info_type\": \"battle_result\", \"info\": {\"won\": true}}"));
					Assert.True(raid.isBattleStarted);
					Assert.False(raid.IsBattleServerFinished);
				}
			}
			finally
			{
				App.core.currentSoloBattle = null;
				App.core.currentRaidBattle = null;
				App.core.currentBattleVO = battleVO;
			}
		}

		[Theory]
		[InlineData("", "", "", true)]           // no filters: any raid open to the player counts
		[InlineData("other", "", "", false)]     // another clan's raid never counts
		[InlineData("", "Wolf", "1", true)]
		[InlineData("", "Wolf=false", "1", false)]
		[InlineData("", "Wolf", "1=false", false)]
		[InlineData("", "Wolf", "", false)]      // once a filter is set, the difficulty must be in it too
		[InlineData("", "Slime", "1", false)]
		public void RaidListCountsOnlyRaidsOfThePlayersClanThatPassBothFilters(string clan, string bosses, string difficulties, bool exists)
		{
			client.EnsureSignedIn();
			var filter = RaidFilterStatus.Instance;
			try
			{
				// Filter rows are written as name or name=false; the part before = is the key, and
				// its value is false only for =false.
				foreach (var boss in bosses.Split(',').Where(b => b.Length > 0))
					filter.raidBattleFilter[boss.Split('=')[0]] = !boss.EndsWith("=false");
				foreach (var difficulty in difficulties.Split(',').Where(d => d.Length > 0))
					filter.raidDifficultFilter[int.Parse(difficulty.Split('=')[0])] = !difficulty.EndsWith("=false");
				// An empty list must report no raids before the single raid is added.
				App.core.currentMatchingList.Clear();
				App.core.UpdateExistenceMatchingList();
				Assert.False(App.core.isExistenceMatchingList.Value);
				// Each row's filters are judged against this one raid, code 1: Wolf with
				// difficulty 1 passes, while Slime, Wolf=false or 1=false does not.
				App.core.currentMatchingList.Add(new MatchingVO { id = 1, raid_code = 1, clan_code = clan });
				App.core.UpdateExistenceMatchingList();
				Assert.Equal(exists, App.core.isExistenceMatchingList.Value);
			}
			finally
			{
				// Clearing both filters and the list gives later tests the unfiltered, empty
				// state, and the final update recomputes the existence flag for it.
				filter.raidBattleFilter.Clear();
				filter.raidDifficultFilter.Clear();
				App.core.currentMatchingList.Clear();
				App.core.UpdateExistenceMatchingList();
			}
		}
	}
}
