using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Shared.BuildingList;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// A quest started through QuestPlayer.PlayQuest (opening story, then BattleProxy.Start), its
	/// battle through BattleProxy.Status/Finish and the result applied as the battle scene applies it
	/// (UpdateAfterBattleResult); the speed ticket's rewards and unit exp; the reward icon of a quest.
	[Collection("client")]
	public class QuestBattleTests
	{
		readonly ClientFixture client;
		public QuestBattleTests(ClientFixture client) { this.client = client; }

		[Fact]
		public void AQuestStartedFromItsScreenPlaysItsStoryThenItsBattlePaysTheRewardsAndClearsTheQuest()
		{
			client.EnsureSignedIn();
			var player = App.core.playerVO;
			// With its record removed from player.quests, quest 11012 reads as not cleared, which
			// the next assertions rely on.
			player.quests.RemoveAll(q => q.quest_code == "11012");
			var quest = MasterVO.Instance.QuestMasterDic["11012"];
			Assert.False(quest.isCleared);
			var money = player.money;
			// The global menu recovers AP each second while it is under the maximum; the next recovery is
			// put off so that AP moves by the battle's cost alone.
			player.nextApRecoveryAt = App.Now.AddHours(1);
			// Money, AP, souls and the story request count are read before the quest so that the
			// changes can be compared against them.
			var ap = player.ap;
			var souls = Jalriren.Proxy.InventoryProxy.GetItemTotalNum("2001");
			var storyAsked = client.Server.Requests.Count(r => r.Path == "/api/stories/300102.json");
			// A fresh BattleVO has no quest_code, so the wait below sees the change only when the
			// start's answer arrives.
			App.core.currentBattleVO = new BattleVO();

			// As the quest screen starts it: the opening story plays, and its end starts the battle.
			QuestPlayer.Instance.PlayQuest(quest, new List<int> { 1, 2 }, new List<int>());
			Assert.True(client.RunUntil(() => StoryManager.Instance.IsStoryPlaying()), "the opening story did not start");
			var story = StoryManager.Instance.FindDeep("StoryPlayer", true).GetComponent<StoryPlayer>();
			// Each frame taps the story player to move the story on; the battle starts only at the
			// story's end, and the loop stops once the current battle carries the quest code.
			Assert.True(client.RunUntil(() => { story.OnPointerClick(null); return App.core.currentBattleVO.quest_code == "11012"; }), "the battle did not start");
			// The story for the quest is fetched exactly once.
			Assert.Equal(storyAsked + 1, client.Server.Requests.Count(r => r.Path == "/api/stories/300102.json"));
			var sent = client.Server.Requests.Last(r => r.Path == "/api/battles/start.json");
			Assert.Equal("11012", sent.Form["code"]);
			// Unit ids are sent as a JSON array, "[1,2]", while party_kind goes as a plain "0".
			Assert.Equal("[1,2]", sent.Form["unit_ids"]);
			Assert.Equal("0", sent.Form["party_kind"]);
			var battle = App.core.currentBattleVO;
			Assert.Equal(501, battle.id);
			Assert.Equal(new[] { 11011 }, battle.iEnemyGroupCodes);
			// Single also fails if the answer produced more than one enemy.
			var enemy = Assert.Single(battle.enemy_unitVOs);
			Assert.Equal(("Slime", 300, 1), (enemy.name, enemy.max_hp, enemy.battle_index));

			BattleStatusVO status = null;
			App.proxy.battleProxy.Status(s => status = s);
			Assert.True(client.RunUntil(() => status != null));
			Assert.Equal((int)BattleStatusVO.Status.Finished, status.status);

			var finished = false;
			App.proxy.battleProxy.Finish(() => finished = true);
			Assert.True(client.RunUntil(() => finished));
			var result = App.core.currentBattleVO.battleResultVO;
			Assert.True(result.won);
			Assert.Equal(42, result.total_time);
			Assert.Equal("11012", result.questResultVO.quest.quest_code);
			Assert.Equal(50, result.reward.money);
			// the item entry without a reward_item is dropped
			Assert.Equal("2001", Assert.Single(result.reward.battleRewardItemVOs).item_code);

			// Applied as the battle scene applies it; the assertions that follow read the player's
			// state, not the result.
			App.proxy.battleProxy.UpdateAfterBattleResult(result);
			// Money grows by 150 here, of which the reward's money is 50.
			Assert.Equal(money + 50 + 100, player.money);
			// AP falls by the battle's 5 alone, since recovery was put off before the battle.
			Assert.Equal(ap - 5, player.ap);
			Assert.Equal(souls + 2, Jalriren.Proxy.InventoryProxy.GetItemTotalNum("2001"));
			// Clearing the quest moves the player's chapter to "2".
			Assert.Equal("2", player.current_common_chapter_code);
			// Exactly one record of the quest is added back, and the master then reads it as
			// cleared.
			Assert.Single(player.quests, q => q.quest_code == "11012");
			Assert.True(quest.isCleared);
		}

		[Fact]
		public void TheBattleStartCallbackSeesTheRewardOfTheStartAnswer()
		{
			client.EnsureSignedIn();
			BattleRewardVO reward = null;
			// Starts with no support units; the callback reads the reward, which must already be
			// set on the current battle when it runs.
			App.proxy.battleProxy.Start("11011", 0, new List<int> { 1 }, null, false, () => reward = App.core.currentBattleVO.battleResultVO.reward);
			Assert.True(client.RunUntil(() => reward != null));
			Assert.Equal(50, reward.money);
		}

		[Fact]
		public void QuestBattleRefusedByTheServerRunsTheErrorCallbackAndKeepsTheCurrentBattle()
		{
			client.EnsureSignedIn();
			var before = new BattleVO();
			App.core.currentBattleVO = before;
			client.Server.SetAnswer("/api/battles/start.json", "{}", 1, "Not enough AP");
			try
			{
				var started = false;
				var refused = false;
				App.proxy.battleProxy.Start("11011", 0, new List<int> { 1 }, null, false, () => started = true, www => refused = true);
				Assert.True(client.RunUntil(() => refused));
				Assert.False(started);
				// Same, not Equal: a refused start must not replace the current battle.
				Assert.Same(before, App.core.currentBattleVO);
				// With null support units, the support_unit_ids field is left out of the form.
				Assert.Null(client.Server.Requests.Last(r => r.Path == "/api/battles/start.json").Form["support_unit_ids"]);
			}
			finally
			{
				client.Server.SetAnswer("/api/battles/start.json", null);
			}
		}

		[Fact]
		public void SpeedTicketGivesEveryListedUnitTheExpOfAllRewardsAndUsesUpTheTickets()
		{
			client.EnsureSignedIn();
			var player = App.core.playerVO;
			var rank = player.rank;
			// Rank is set to 3 for this test and restored in finally.
			player.rank = 3;
			try
			{
				var unit = App.core.unitVOs.First(u => u.id == 1);
				// Unit 1 starts at level 1 with no exp so that the exp worked number below has a
				// known base.
				unit.job_level = 1;
				unit.exp = 0;
				var other = App.core.unitVOs.First(u => u.id == 2);
				var otherLevel = other.job_level;
				var otherExp = other.exp;
				// Five speed tickets (item 1901) are added before the runs.
				App.proxy.inventoryProxy.AddItemVO("1901", 5);
				var money = player.money;
				player.nextApRecoveryAt = App.Now.AddHours(1);
				var ap = player.ap;

				List<BattleRewardVO> rewards = null;
				// Uses tickets on quest 11011 for three runs with unit 1 only and no support
				// units.
				App.proxy.battleProxy.UseSpeedTicket(new List<int> { 1 }, new List<int>(), "11011", 3, r => rewards = r);
				Assert.True(client.RunUntil(() => rewards != null));

				// One reward per run, and the money (+30) and AP (-6) are the totals for all three
				// runs.
				Assert.Equal(3, rewards.Count);
				Assert.Equal(money + 30, player.money);
				Assert.Equal(ap - 6, player.ap);
				// Five tickets were added, and the count ends at 2 after the three runs.
				Assert.Equal(2, Jalriren.Proxy.InventoryProxy.GetItemTotalNum("1901"));
				// 60 exp in all: level 1 needs 0 and level 2 needs 50, so 10 are left at level 3
				Assert.Equal((3, 10), (unit.job_level, unit.exp));
				// Unit 2 was not listed, so its level and exp stay as they were.
				Assert.Equal((otherLevel, otherExp), (other.job_level, other.exp));
				var sent = client.Server.Requests.Last(r => r.Path == "/api/battles/use_speed_ticket.json");
				// num goes as the string "3", and unit_ids as a JSON array.
				Assert.Equal(("11011", "3", "[1]"), (sent.Form["quest_code"], sent.Form["num"], sent.Form["unit_ids"]));
			}
			finally
			{
				player.rank = rank;
			}
		}

		[Fact]
		public void AClaimedGardenObjectRewardIconIsGrayedOut()
		{
			client.EnsureSignedIn();
			// The icon and its building icon are built by hand, and their private fields are set
			// by name through SceneParts.SetField.
			var iconGO = new GameObject("RewardItemIcon");
			iconGO.AddComponent<RectTransform>();
			var icon = iconGO.AddComponent<RewardItemIcon>();
			var building = new GameObject("BuildingIcon").AddComponent<BuildingIcon>();
			var chip = new GameObject("chip").AddComponent<Image>();
			var chipF = new GameObject("chip_f").AddComponent<Image>();
			SceneParts.SetField(building, "_chipImage", chip);
			SceneParts.SetField(building, "_chipFImage", chipF);
			SceneParts.SetField(icon, "_buildingIcon", building);
			SceneParts.SetField(icon, "_checkGO", new GameObject("Check"));
			SceneParts.SetField(icon, "_numText", new GameObject("Num").AddComponent<Text>());

			// Called with true as its last argument, the icon grays both chip images of its
			// building icon.
			icon.Initialize("17001", 128, true);
			Assert.Equal(Color.gray, chip.color);
			Assert.Equal(Color.gray, chipF.color);
			// Both objects were made outside any scene, so they are destroyed here and do not stay
			// around for later tests.
			Object.Destroy(iconGO);
			Object.Destroy(building.gameObject);
		}
	}
}
