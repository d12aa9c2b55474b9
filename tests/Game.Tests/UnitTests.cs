/*
 * Drives the unit proxies of a signed-in client and checks both the requests the server received
 * (client.Sent) and the cached units, money and items in App.core. Each test waits for its
 * callback with client.RunUntil. Tests that need a refusal or a particular answer override one
 * route with Server.SetAnswer and clear it with null in finally, so the shared server goes back to
 * its usual answers even when an assertion fails. The sort, filter and number tests build their UI
 * components by hand and fill their serialized fields through SceneParts.SetField. They then check
 * the orders and sizes these components give.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.VO;
using LitJson;
using Scenes.Shared.UnitList;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// Units (UnitProxy, EnhancementProxy, EvoloveProxy, AvatarProxy) and the unit list's sort
	/// and filter (SortStatus, FilterStatus); the numbers of its skill info (ImageNum).
	[Collection("client")]
	public class UnitTests
	{
		readonly ClientFixture client;
		/// <summary>
		/// Sign-in is ensured in the constructor, which xUnit runs for each test, so every test
		/// starts signed in.
		/// </summary>
		public UnitTests(ClientFixture client)
		{
			this.client = client;
			client.EnsureSignedIn();
		}

		/// <summary>
		/// Single also asserts that the cache holds exactly one unit with that id; it throws on
		/// none or on duplicates.
		/// </summary>
		static UnitVO Unit(int id) { return App.core.unitVOs.Single(u => u.id == id); }

		[Fact]
		public void LevelUpWithMoneySpendsTheMoneyAndAnAvatarTakesTheUnitFromTheAnswer()
		{
			var unit = Unit(1);
			// Money is read before the call so the expectation is relative: 120 less than whatever
			// the player had.
			var money = App.core.playerVO.money;
			var done = false;
			App.proxy.unitProxy.LevelUpWithMoney(unit, 120, 3, (u, voice) => done = true);
			Assert.True(client.RunUntil(() => done));
			Assert.Equal("120", client.Sent("/api/units/1/level_up_with_money.json").Form["money"]);
			Assert.Equal(money - 120, App.core.playerVO.money);
			Assert.Equal(3, unit.job_level);
			Assert.Equal(0, unit.exp);

			done = false;
			// Unit 1 is looked up again after the call rather than through the local variable, and
			// its job level reads 1 from the answer, not the 3 set just before.
			App.proxy.avatarProxy.SetAvatar(1, 7, () => done = true);
			Assert.True(client.RunUntil(() => done));
			Assert.Equal("1", client.Sent("/api/avatars/7/equip").Form["unit_id"]);
			Assert.Equal(7, Unit(1).avatar_id);
			Assert.Equal(1, Unit(1).job_level);
			Assert.Equal(new List<int> { 1 }, Unit(1).unlocked_active_ability_positions);
		}

		[Fact]
		public void AFavouriteIsSetOnlyWhenTheServerAgrees()
		{
			var unit = Unit(1);
			// Clearing the flag first lets the successful call be seen setting it.
			unit.favorited = false;
			var done = false;
			App.proxy.unitProxy.SetFavorite(unit, () => done = true);
			Assert.True(client.RunUntil(() => done));
			Assert.True(unit.favorited);

			bool failed = false, unfavourited = false;
			// An answer with status 1 and a message makes the unfavorite call fail, so only the
			// failure callback runs and the flag stays set.
			client.Server.SetAnswer("/api/units/1/unfavorite.json", "{}", 1, "Not now.");
			try {
				App.proxy.unitProxy.SetUnFavorite(unit, () => unfavourited = true, www => failed = true);
				Assert.True(client.RunUntil(() => failed));
			} finally {
				client.Server.SetAnswer("/api/units/1/unfavorite.json", null);
			}
			Assert.False(unfavourited);
			Assert.True(unit.favorited);
		}

		[Fact]
		public void PresentsEnhancementAndEvolutionTakeTheirItemsAndRaiseTheUnit()
		{
			var unit = Unit(1);
			// The starting grade, enhancement and weapon count are fixed so the values after each
			// step are exact.
			unit.grade = 1;
			unit.enhancement_code = 0;
			unit.max_weapon_count = 1;
			App.proxy.inventoryProxy.AddItemVO("5001", 1);
			App.proxy.inventoryProxy.AddItemVO("5002", 3);
			// Totals are read after the items are added, so each expectation below is a difference
			// from this baseline.
			var bouquets = InventoryProxy.GetItemTotalNum("5001");
			var crystals = InventoryProxy.GetItemTotalNum("5002");
			var souls = InventoryProxy.GetItemTotalNum("20101");

			var done = false;
			App.proxy.unitProxy.Present(unit, new List<string> { "5001" }, voice => done = true);
			Assert.True(client.RunUntil(() => done));
			Assert.Equal(bouquets - 1, InventoryProxy.GetItemTotalNum("5001"));
			Assert.Equal(souls + 1, InventoryProxy.GetItemTotalNum("20101"));

			done = false;
			var steps = new List<EnhancementMasterVO> { App.core.enhancementMasterDic[1011] };
			App.proxy.enhancementProxy.Update(unit, 1011, steps, (u, voice) => done = true);
			Assert.True(client.RunUntil(() => done));
			// The enhancement code goes in the form; the master entry 1011 also lifts the weapon
			// count from 1 to 2.
			Assert.Equal("1011", client.Sent("/api/enhancements/0.json").Form["enhancement_code"]);
			Assert.Equal(crystals - 3, InventoryProxy.GetItemTotalNum("5002"));
			Assert.Equal(1, unit.enhancement_level);
			Assert.Equal(2, unit.max_weapon_count);

			done = false;
			App.proxy.evolveProxy.Evolve(unit, 1, 1, (u, voice) => done = true);
			Assert.True(client.RunUntil(() => done));
			// Evolving takes back the item the present gave, returning its total to the starting
			// count.
			Assert.Equal(souls, InventoryProxy.GetItemTotalNum("20101"));
			Assert.Equal(2, unit.grade);
		}

		[Fact]
		public void AUnitAnswerReplacesTheCachedUnitOfItsIdOrAddsANewOne()
		{
			// Removing unit 950 first makes the count exact on every run, since the test adds it
			// below.
			App.core.unitVOs.RemoveAll(u => u.id == 950);
			var count = App.core.unitVOs.Count;
			var proxy = App.proxy.avatarProxy;

			var replaced = proxy.UpdateUnitVO(JsonMapper.ToObject("{\"id\": 2, \"player_id\": 1, \"unit_code\": \"102\", \"job_level\": 2, \"grade\": 1, \"rarity\": 2, \"unlocked_active_ability_positions\": [1, 2], \"active_abilities\": []}"));
			// Unit 2 is already cached, so the answer replaces it and the returned object is the
			// one now in the list.
			Assert.Same(replaced, Unit(2));
			Assert.Equal(2, Unit(2).job_level);
			Assert.Equal(new List<int> { 1, 2 }, Unit(2).unlocked_active_ability_positions);

			var added = proxy.UpdateUnitVO(JsonMapper.ToObject("{\"id\": 950, \"player_id\": 1, \"unit_code\": \"1101\", \"job_level\": 1, \"grade\": 1, \"rarity\": 3}"));
			Assert.Equal(count + 1, App.core.unitVOs.Count);
			Assert.Same(added, Unit(950));
			// The added unit is removed so later tests see the cache as before.
			App.core.unitVOs.Remove(added);

			// The unequip answer may still name the avatar; the client clears it on its unit.
			var done = false;
			client.Server.SetAnswer("/api/avatars/unequip", "{\"id\": 1, \"player_id\": 1, \"unit_code\": \"101\", \"job_level\": 1, \"grade\": 1, \"rarity\": 1, \"avatar_id\": 7}");
			try {
				proxy.ResetAvatar(1, () => done = true);
				Assert.True(client.RunUntil(() => done));
			} finally {
				client.Server.SetAnswer("/api/avatars/unequip", null);
			}
			Assert.Equal(0, Unit(1).avatar_id);
		}

		[Fact]
		public void TheUnitListIsSortedAndFilteredByTheStatusSavedOnTheDevice()
		{
			var swordswoman = new UnitVO { id = 9001, unit_code = "101", job_level = 1, grade = 1 };   // cost 5, front
			var archer = new UnitVO { id = 9002, unit_code = "102", job_level = 1, grade = 1 };        // cost 5, middle, less power
			var lancer = new UnitVO { id = 9003, unit_code = "1101", job_level = 1, grade = 1 };       // cost 8, front, group 1
			var priestess = new UnitVO { id = 9004, unit_code = "1102", job_level = 1, grade = 1, favorited = true }; // cost 6, rear, group 2
			var units = new List<UnitVO> { lancer, priestess, swordswoman, archer };

			var balloonGO = new GameObject("UnitSortBalloon");
			var sort = balloonGO.AddComponent<UnitSortBalloon>();
			var favourites = new GameObject("FavoriteToggle").AddComponent<Toggle>();
			SceneParts.SetField(sort, "_favoriteToggle", favourites);
			SceneParts.SetField(sort, "_ascendingGO", new GameObject("Ascending"));
			SceneParts.SetField(sort, "_decendingGO", new GameObject("Descending"));
			var filter = balloonGO.AddComponent<UnitFilterBalloon>();

			SortStatus.Instance.unit_sort_type = (int)UnitSortBalloon.TYPE.COST;
			SortStatus.Instance.unit_sort_is_ascending = true;
			// The archer and the swordswoman share cost 5 and ascending puts the archer first;
			// descending below is the exact reverse.
			Assert.Equal(new[] { archer, swordswoman, priestess, lancer }, sort.GetSortedList(units));
			// The switch flips the order and saves it, which ReadBack shows by reading the saved
			// status into a new instance.
			sort.OnClickSwitchAscendingButton();
			var saved = ClientFixture.ReadBack<SortStatus>();
			Assert.Equal((int)UnitSortBalloon.TYPE.COST, saved.unit_sort_type);
			Assert.False(saved.unit_sort_is_ascending);
			Assert.Equal(new[] { lancer, priestess, swordswoman, archer }, sort.GetSortedList(units));
			favourites.isOn = true;
			// With favourites on, the favorited priestess moves to the front and the rest keep
			// their descending cost order.
			Assert.Equal(new[] { priestess, lancer, swordswoman, archer }, sort.GetSortedList(units));

			FilterStatus.Instance.unit_group = 0;
			FilterStatus.Instance.unit_position = (int)UnitMasterVO.POSITION_TYPE.REAR;
			FilterStatus.Instance.Save();
			ClientFixture.ReadBack<FilterStatus>();
			// Only the priestess stands in the rear; passing false returns the list without
			// filtering.
			Assert.Equal(new[] { priestess }, filter.GetFilteredList(units, true));
			Assert.Equal(units, filter.GetFilteredList(units, false));
			FilterStatus.Instance.unit_group = (int)UnitMasterVO.GROUP.SAMAEL;
			FilterStatus.Instance.unit_position = 0;
			FilterStatus.Instance.Save();
			ClientFixture.ReadBack<FilterStatus>();
			// Filtering by group alone leaves only the lancer.
			Assert.Equal(new[] { lancer }, filter.GetFilteredList(units, true));
			// Destroying the object removes both balloons added to it.
			Object.Destroy(balloonGO);
		}

		[Fact]
		public void ASkillTimeInTheMpFontIsLaidOutWithTheDefaultSecondsSign()
		{
			client.EnsureSignedIn();
			var numGO = new GameObject("ImageNum");
			// The RectTransform is added first because the test reads the laid-out width from it.
			numGO.AddComponent<RectTransform>();
			var imageNum = numGO.AddComponent<Scenes.Shared.ImageNum>();
			SceneParts.SetField(imageNum, "_font", Scenes.Shared.ImageNum.FONT.MP);
			var mpNums = App.uiAssets.mpNums;
			// Ten empty sprites stand in for the MP digits, so the widths come from the defaults;
			// the original array is put back in finally.
			App.uiAssets.mpNums = new Sprite[10];
			try
			{
				imageNum.CreateNumWithSecond(5);
				// The seconds sign at its default width of 20, then the 5 of the MP font at 14.
				Assert.Equal(34f, numGO.GetRectTransform().sizeDelta.x);
			}
			finally
			{
				App.uiAssets.mpNums = mpNums;
				Object.Destroy(numGO);
			}
		}
	}
}
