/*
 * Drives the market proxy against the fixture's game server and checks both what the client sends
 * and what changes in the player's state. Each test signs in once through the fixture, calls a
 * proxy method, and pumps frames with RunUntil until its callback fires. Wait and Run wrap that
 * pattern for callbacks with and without a value. All tests share one client, so they read
 * balances before acting and compare differences rather than absolute counts. Any answer
 * overridden with SetAnswer is reset in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.VO;
using LitJson;
using Xunit;

namespace Game.Tests
{
	/// The player market (BazaarProxy): listings, selling and cancelling, buying, expanding.
	[Collection("client")]
	public class BazaarTests
	{
		/// <summary>
		/// Item codes used throughout; the tests expect Soul to trade in mana (currency "1") and
		/// Sword to trade in market coins (currency "12").
		/// </summary>
		const string Soul = "2001", Sword = "16001";

		readonly ClientFixture client;
		public BazaarTests(ClientFixture client) { this.client = client; }

		/// <summary>
		/// Returns the value the callback delivers. A callback that passes null looks the same as
		/// no answer, so it fails the test once RunUntil's time limit runs out.
		/// </summary>
		T Wait<T>(Action<Action<T>> call) where T : class
		{
			T result = null;
			call(r => result = r);
			Assert.True(client.RunUntil(() => result != null), "no answer came");
			return result;
		}

		/// <summary>
		/// Works like Wait for calls whose callback carries no value; the flag only flips once the
		/// proxy invokes the callback.
		/// </summary>
		void Run(Action<Action> call)
		{
			var done = false;
			call(() => done = true);
			Assert.True(client.RunUntil(() => done), "the call did not finish");
		}

		List<MarketItemVO> SellList()
		{
			return Wait<List<MarketItemVO>>(cb => App.proxy.bazaarProxy.GetSellList(cb));
		}

		[Fact]
		public void ListingsCountsMinimumPriceOwnListingsAndHistoryAreParsed()
		{
			client.EnsureSignedIn();
			var index = Wait<List<MarketItemVO>>(cb => App.proxy.bazaarProxy.GetIndex(Soul, cb));
			// The item code must travel as the item_code query parameter of the listings request.
			Assert.Equal(Soul, client.Server.Requests.Last(r => r.Path == "/api/markets.json").Query["item_code"]);
			Assert.Equal(new[] { 31, 33 }, index.Select(l => l.id));
			Assert.Equal((Soul, 3, 100, "Seller"), (index[0].item_code, index[0].count, index[0].price, index[0].seller_name));
			Assert.Equal(DateTime.Parse("2024-01-02T10:00:00+09:00"), index[0].display_at);

			var counts = Wait<JsonData>(cb => App.proxy.bazaarProxy.GetBazaarList(cb));
			// GetBazaarList yields raw JSON keyed by item code, so the count is read with an
			// explicit cast.
			Assert.Equal(4, (int)counts[Soul]);
			var minimum = Wait<MarketItemVO>(cb => App.proxy.bazaarProxy.GetMinimumuPrice(Soul, cb));
			Assert.Equal(100, minimum.price);
			Assert.Equal(new[] { 41, 42 }, SellList().Select(l => l.id));
			var log = Wait<List<MarketLogVO>>(cb => App.proxy.bazaarProxy.GetLog(Soul, cb)).Single();
			Assert.Equal((1, 100, "Seller", "Player"), (log.count, log.price, log.seller_name, log.buyer_name));
		}

		[Fact]
		public void ListingMovesItemsAndWeaponsOutOfThePlayersHandsAndCancellingBringsThemBack()
		{
			client.EnsureSignedIn();
			// Stocks two extra items first, so listing two cannot fail for lack of stock whatever
			// earlier tests left; the total read next is the baseline.
			App.proxy.inventoryProxy.AddItemVO(Soul, 2);
			var souls = InventoryProxy.GetItemTotalNum(Soul);
			App.core.playerVO.weapons.Add(new WeaponVO { id = 95, weapon_code = "1", level = 1 });

			Run(cb => App.proxy.bazaarProxy.SellItem(Soul, 2, 90, cb));
			var sold = client.Server.Requests.Last(r => r.Path == "/api/markets/sell_item.json").Form;
			Assert.Equal((Soul, "2", "90"), (sold["item_code"], sold["count"], sold["price"]));
			// Listing takes the items out of the inventory at once; cancelling listing 41 below
			// must restore the same total.
			Assert.Equal(souls - 2, InventoryProxy.GetItemTotalNum(Soul));
			Run(cb => App.proxy.bazaarProxy.SellWeapon(95, 40, cb));
			Assert.DoesNotContain(App.core.playerVO.weapons, w => w.id == 95);

			var listings = SellList();
			Run(cb => App.proxy.bazaarProxy.Cancel(listings.Single(l => l.id == 41), cb));
			Assert.Equal(souls, InventoryProxy.GetItemTotalNum(Soul));
			Run(cb => App.proxy.bazaarProxy.Cancel(listings.Single(l => l.id == 42), cb));
			// The test expects the returned weapon under id 77, not the 95 that was listed.
			Assert.Contains(App.core.playerVO.weapons, w => w.id == 77 && w.weapon_code == "1");
		}

		[Fact]
		public void BuyingPaysThePriceWithTaxInTheListingsCurrencyAndExpandingRaisesTheListingLimit()
		{
			client.EnsureSignedIn();
			var listing = Wait<List<MarketItemVO>>(cb => App.proxy.bazaarProxy.GetIndex(Soul, cb)).Single(l => l.id == 31);
			// Sets money so the purchase is affordable: 2 × 100 plus 10% tax is 220.
			App.core.playerVO.money = 1000;
			var souls = InventoryProxy.GetItemTotalNum(Soul);
			Run(cb => App.proxy.bazaarProxy.Buy(listing, 2, cb, () => { }));
			Assert.Equal("2", client.Server.Requests.Last(r => r.Path == "/api/markets/31/buy.json").Form["count"]);
			Assert.Equal(1000 - 220, App.core.playerVO.money);
			Assert.Equal(souls + 2, InventoryProxy.GetItemTotalNum(Soul));

			// Built by hand rather than fetched; only id, code, count and price are set.
			var sword = new MarketItemVO { id = 32, item_code = Sword, count = 1, price = 40 };
			App.proxy.inventoryProxy.AddItemVO("12", 100);
			var coins = InventoryProxy.GetItemTotalNum("12");
			Run(cb => App.proxy.bazaarProxy.Buy(sword, 1, cb, () => { }));
			// A weapon is paid in currency "12": 40 × 1 plus 10% tax gives 44, taken from the
			// coins stocked above.
			Assert.Equal(coins - 44, InventoryProxy.GetItemTotalNum("12"));
			Assert.Contains(App.core.playerVO.weapons, w => w.id == 78);

			var limit = App.core.playerVO.max_market_item_count;
			var power = App.core.playerVO.power;
			Run(cb => App.proxy.bazaarProxy.Expand(cb));
			// Expanding adds the masters' step to the listing limit and costs the masters' point
			// price in power.
			Assert.Equal(limit + App.core.gameInfoVO.market_item_count_to_be_expanded, App.core.playerVO.max_market_item_count);
			Assert.Equal(power - App.core.gameInfoVO.point_to_expand_market_item_count, App.core.playerVO.power);
		}

		[Fact]
		public void APurchaseTheServerRefusesShowsItsMessageAndMovesNothing()
		{
			client.EnsureSignedIn();
			SceneParts.CloseDialogs();
			var listing = Wait<List<MarketItemVO>>(cb => App.proxy.bazaarProxy.GetIndex(Soul, cb)).Single(l => l.id == 31);
			var money = App.core.playerVO.money;
			var souls = InventoryProxy.GetItemTotalNum(Soul);
			bool bought = false, refused = false;
			// Makes the buy endpoint answer with error code 1 and this message; Buy's second
			// callback is the one expected to run.
			client.Server.SetAnswer("/api/markets/31/buy.json", "{}", 1, "Already sold");
			try {
				App.proxy.bazaarProxy.Buy(listing, 1, () => bought = true, () => refused = true);
				Assert.True(client.RunUntil(() => refused), "the refusal did not reach the caller");
			} finally {
				// Clears the override even when the wait fails, because every later test uses the
				// same server.
				client.Server.SetAnswer("/api/markets/31/buy.json", null);
			}
			Assert.False(bought);
			Assert.Equal("Already sold", SceneParts.ShortMessageText());
			// Neither money nor stock may change when the server refuses.
			Assert.Equal((money, souls), (App.core.playerVO.money, InventoryProxy.GetItemTotalNum(Soul)));
		}

		/// The tax (10% in the masters) is added to price times count; weapons trade in market
		/// coins, everything else in mana; only unequipped level-1 weapons can be listed.
		[Fact]
		public void PriceWithTaxCurrencyByKindAndListableWeapons()
		{
			client.EnsureSignedIn();
			Assert.Equal(10, App.core.gameInfoVO.market_tax);
			// 100 × 3 = 300, plus 10% gives 330.
			Assert.Equal(330, new MarketItemVO { price = 100, count = 3 }.priceWithMargin);
			// 5 × 3 = 15, plus 10% is 16.5, which the test expects rounded up to 17.
			Assert.Equal(17, new MarketItemVO { price = 5, count = 3 }.priceWithMargin);
			Assert.Equal("12", MarketItemVO.GetCurrencyMaster(Sword).code);
			Assert.Equal("1", MarketItemVO.GetCurrencyMaster(Soul).code);

			var sword = MasterVO.Instance.ItemMasterDic[Sword];
			// Baseline count of listable swords, so the three additions below are measured as a
			// difference.
			var listable = sword.have_num_in_bazaar;
			var added = new[] {
				new WeaponVO { id = 96, weapon_code = "1", level = 1, unit_id = 0 },
				new WeaponVO { id = 97, weapon_code = "1", level = 2, unit_id = 0 },
				new WeaponVO { id = 98, weapon_code = "1", level = 1, unit_id = 1 },
			};
			App.core.playerVO.weapons.AddRange(added);
			try {
				// Only weapon 96 (level 1, no unit) should count; 97 is level 2 and 98 is held by
				// unit 1.
				Assert.Equal(listable + 1, sword.have_num_in_bazaar);
			} finally {
				// Removes the added weapons so the shared player state is as before for other
				// tests.
				foreach (var w in added) App.core.playerVO.weapons.Remove(w);
			}
		}
	}
}
