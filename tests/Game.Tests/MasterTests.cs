using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using Xunit;

namespace Game.Tests
{
	/// Master data and the book, over the masters the sign-in loads from the stand-in.
	[Collection("client")]
	public class MasterTests
	{
		readonly ClientFixture client;
		public MasterTests(ClientFixture client) { this.client = client; }

		[Fact]
		public void MastersAreLookedUpByCodeAndTheBookListsTheBookAchievementsWithThePlayersProgress()
		{
			client.EnsureSignedIn();
			var masters = MasterVO.Instance;
			// Unit and item masters are keyed by string codes, while the rank and weapon level
			// dictionaries use int keys.
			Assert.Equal("Swordswoman", masters.UnitMasterDic["101"].name);
			Assert.Equal("Mana", masters.ItemMasterDic["1001"].name);
			Assert.Equal(22, masters.PlayerRankMasterDic[2].max_ap);
			// The level attribute and weapon level tables take a second index after their key.
			Assert.Equal(20, masters.UnitLevelAttributeMasterDic["L1"][3].power);
			Assert.Equal(10, masters.WeaponLevelMasterDic[2][2].required_quantity);

			// What the book screen loads before its lists are built.
			var loaded = false;
			App.proxy.achievementProxy.LoadBookAchievements(() => loaded = true);
			Assert.True(client.RunUntil(() => loaded));
			var book = AchievementMasterVO.bookAchievements;
			Assert.Equal(new[] { "b101", "be0001" }, book.Select(a => a.code));
			Assert.Equal(new[] { (int)AchievementVO.STATUS.ACHIEVED, (int)AchievementVO.STATUS.UNACHIEVED }, book.Select(a => a.status));
			// Progress comes from the player's achievements: 1 for the achieved entry, 3 for the
			// unachieved one.
			Assert.Equal(new[] { 1, 3 }, book.Select(a => a.current_kind_amount));
		}

		[Fact]
		public void ADeliveryQuestAfterABattleQuestHasNoFirstContactEnemies()
		{
			client.EnsureSignedIn();
			// A delivery quest that requires quest 11011 has no first-contact enemies.
			var delivery = new QuestMasterVO { code = "d1", target_kind = (int)QuestMasterVO.TARGET_KIND.DELIVERY, target_codes = new List<string> { "d1" }, required_quest_codes = new List<string> { "11011" } };
			Assert.Null(delivery.sarchFirstContactEnemies);
		}

		[Fact]
		public void ADeliveryQuestHasNoSpecialDropsAndNoEnemiesToCount()
		{
			client.EnsureSignedIn();
			var delivery = new QuestMasterVO { code = "d1", target_kind = (int)QuestMasterVO.TARGET_KIND.DELIVERY, target_codes = new List<string> { "d1" } };
			Assert.False(delivery.isHaveSpecialQuest);
			Assert.False(delivery.isHaveUnitSpecialQuest);
			Assert.False(delivery.isHaveWeaponSpecialQuest);
			// An enemy code counts zero for a quest whose target is a delivery.
			Assert.Equal(0, delivery.GetEnemyNum("e0001"));
		}
	}
}
