/*
 * Tests the gacha proxy against the fixture's game server. It checks the price each draw type
 * takes from the player's power, the drawn units, weapons and items added to the client's state,
 * refusals, and rewards the masters do not know. The constructor signs in, and xUnit builds the
 * class anew for each test, so every test starts signed in. Balance pins power to a known amount
 * before each draw, so the price can be checked as a difference.
 */
using System;
using System.Linq;
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.VO;
using Xunit;

namespace Game.Tests
{
	/// Gacha (GachaProxy): draws paid from the balance, results added, unknown rewards dropped.
	[Collection("client")]
	public class GachaTests
	{
		readonly ClientFixture client;
		public GachaTests(ClientFixture client)
		{
			this.client = client;
			client.EnsureSignedIn();
		}

		static void Balance(int power)
		{
			// With paid power at zero, the tests expect power to read exactly this amount.
			App.core.playerVO.free_power = power;
			App.core.playerVO.paid_power = 0;
		}

		[Fact]
		public void ATenShotTakesTenTimesThePriceAndAddsTheDrawnUnitWeaponAndItems()
		{
			// Removes the unit and weapon this draw adds, so a rerun on the shared client starts
			// clean.
			App.core.unitVOs.RemoveAll(u => u.unit_code == "1103");
			App.core.playerVO.weapons.RemoveAll(w => w.id == 902);
			Balance(1000);
			var bouquets = InventoryProxy.GetItemTotalNum("5001");

			var done = false;
			App.proxy.gachaProxy.UpdateGachaInfos(() => done = true);
			Assert.True(client.RunUntil(() => done));
			// Refreshing gacha infos is expected to fill two gachas, the first with count 3.
			Assert.Equal(new[] { 1, 7 }, App.core.playerVO.gachas.Select(g => g.gacha_code));
			Assert.Equal(3, App.core.playerVO.gachas[0].count);

			GachaResultVO result = null;
			App.proxy.gachaProxy.GachaTenShot(1, r => result = r);
			Assert.True(client.RunUntil(() => result != null));
			Assert.Equal("1", client.Server.Requests.Last(r => r.Path == "/api/gachas/ten_shot.json").Form["gacha_code"]);
			// Ten draws at 50 each: 1000 - 500 = 500.
			Assert.Equal(1000 - 50 * 10, App.core.playerVO.power);
			var knight = App.core.unitVOs.Single(u => u.unit_code == "1103");
			Assert.Equal(901, knight.id);
			Assert.Equal(1, knight.max_weapon_count);
			Assert.Contains(App.core.playerVO.weapons, w => w.id == 902 && w.weapon_code == "2");
			Assert.Equal(bouquets + 7, InventoryProxy.GetItemTotalNum("5001"));
			// The third result carries no item, and code 9999 must appear nowhere in the
			// inventory.
			Assert.Null(result.items[2].item);
			Assert.DoesNotContain(App.core.items, i => i.item_code == "9999");
		}

		/// <summary>
		/// Each draw pays 50 per draw: single and select draw once, and five draws five times
		/// (250).
		/// </summary>
		[Theory]
		[InlineData("single", 50)]
		[InlineData("five", 250)]
		[InlineData("select", 50)]
		public void EachDrawTakesThePriceTimesItsDrawCount(string draw, int taken)
		{
			Balance(1000);
			GachaResultVO result = null;
			Action<GachaResultVO> got = r => result = r;
			switch (draw) {
				case "single": App.proxy.gachaProxy.Gacha(1, got); break;
				case "five": App.proxy.gachaProxy.GachaFiveShot(1, got); break;
				case "select": App.proxy.gachaProxy.GachaSelect(1, new System.Collections.Generic.List<string> { "1101" }, got); break;
			}
			Assert.True(client.RunUntil(() => result != null));
			Assert.Equal(1000 - taken, App.core.playerVO.power);
		}

		[Fact]
		public void ARefusedDrawTakesNothingAndShowsTheServersMessage()
		{
			Balance(1000);
			SceneParts.CloseDialogs();
			// Error code 1 with a message is expected to open a confirm dialog with that text
			// instead of calling back.
			client.Server.SetAnswer("/api/gachas.json", "{}", 1, "This gacha has ended.");
			GachaResultVO result = null;
			try {
				App.proxy.gachaProxy.Gacha(1, r => result = r);
				Assert.True(client.RunUntil(SceneParts.ConfirmDialogOpen), "no dialog opened");
			} finally {
				client.Server.SetAnswer("/api/gachas.json", null);
			}
			Assert.Equal("This gacha has ended.", SceneParts.ConfirmDialogText());
			Assert.True(SceneParts.ConfirmOpenDialog());
			// The callback must not run and no power may be spent.
			Assert.Null(result);
			Assert.Equal(1000, App.core.playerVO.power);
		}

		[Fact]
		public void RewardsUnknownToTheMastersAreDroppedAndAnOwnedUnitIsNotAddedTwice()
		{
			var owned = App.core.unitVOs.Single(u => u.id == 1);
			// Set so the test can see that drawing an already owned unit clears the flag instead
			// of adding a copy.
			owned.empty_flg = true;
			// Clears weapons with these ids that earlier runs may have left.
			App.core.playerVO.weapons.RemoveAll(w => w.id >= 903 && w.id <= 905);
			var units = App.core.unitVOs.Count;
			var weapons = App.core.playerVO.weapons.Count;
			Balance(1000);
			// Five entries: an unknown unit code, a unit of code 101 that the player already owns,
			// an unknown weapon code, a weapon with id 0, and an item entry with no code.
			client.Server.SetAnswer("/api/gachas.json", "{\"items\": ["
				+ "{\"unit\": {\"id\": 903, \"unit_code\": \"9999\", \"job_level\": 1, \"grade\": 1}, \"quantity\": 1},"
				+ "{\"unit\": {\"id\": 904, \"unit_code\": \"101\", \"job_level\": 1, \"grade\": 1}, \"quantity\": 1},"
				+ "{\"weapon\": {\"id\": 903, \"weapon_code\": \"99\", \"level\": 1}, \"quantity\": 1},"
				+ "{\"weapon\": {\"id\": 0, \"weapon_code\": \"2\", \"level\": 1}, \"quantity\": 1},"
				+ "{\"item\": {\"item_code\": \"\", \"num\": 1}, \"quantity\": 1}"
				+ "], \"stopper_items\": null}");
			GachaResultVO result = null;
			try {
				App.proxy.gachaProxy.Gacha(1, r => result = r);
				Assert.True(client.RunUntil(() => result != null));
			} finally {
				client.Server.SetAnswer("/api/gachas.json", null);
			}
			Assert.Null(result.items[0].unit);
			Assert.Null(result.items[2].weapon);
			Assert.All(result.items, r => Assert.Null(r.item));
			// No unit is added and the weapon count stays the same.
			Assert.Equal(units, App.core.unitVOs.Count);
			Assert.False(owned.empty_flg);
			Assert.Equal(weapons, App.core.playerVO.weapons.Count);
			// The single draw's 50 is still taken, even though every reward was dropped.
			Assert.Equal(950, App.core.playerVO.power);
		}
	}
}
