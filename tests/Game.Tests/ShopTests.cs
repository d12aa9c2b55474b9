/*
 * Tests the shop and inventory proxies against the test server: loading a shop's items, buying
 * with each currency, a refused purchase, the purchase limit, and the soul and gold coin exchanges
 * followed by an inventory reload. Purchases that should succeed go through the Buy helper. It
 * sets a canned reward answer on the shops path and clears it afterwards, so only those purchases
 * receive it.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.VO;
using Xunit;

namespace Game.Tests
{
	/// The shop (ShopProxy load, buy, exchanges) and the inventory (InventoryProxy).
	[Collection("client")]
	public class ShopTests
	{
		/// <summary>
		/// The canned purchase answer: two of item 4001 and no units or weapons, matching the
		/// ticket's quantity of 2.
		/// </summary>
		const string Reward = "{\"item\": {\"item_code\": \"4001\", \"num\": 2}, \"units\": [], \"weapons\": []}";

		readonly ClientFixture client;
		public ShopTests(ClientFixture client) { this.client = client; }

		/// <summary>
		/// Loads the shop with the given code and waits on the run loop for the proxy's callback;
		/// the test fails if it never comes.
		/// </summary>
		List<ShopItemVO> LoadShop(int code)
		{
			List<ShopItemVO> items = null;
			App.proxy.shopProxy.Load(code, vos => items = vos);
			Assert.True(client.RunUntil(() => items != null), "the shop did not load");
			return items;
		}

		/// <summary>
		/// Buys with the Reward answer in place and waits for the purchase callback. The override
		/// is cleared even when the wait fails.
		/// </summary>
		void Buy(ShopItemVO item, string currencyCode)
		{
			var bought = false;
			client.Server.SetAnswer("/api/shops.json", Reward);
			try {
				App.proxy.shopProxy.Buy(item, currencyCode, () => bought = true);
				Assert.True(client.RunUntil(() => bought), "the purchase did not finish");
			} finally {
				client.Server.SetAnswer("/api/shops.json", null);
			}
		}

		[Fact]
		public void BuyingAddsTheItemTakesThePriceAndTheReloadedInventoryHoldsTheServersCounts()
		{
			client.EnsureSignedIn();
			var items = LoadShop(1);
			Assert.Equal("1", client.Server.Requests.Last(r => r.Path == "/api/shops.json").Query["shop_code"]);
			var ticket = items.Single(i => i.id == 11);
			// Item 11 is the ticket: two of 4001 for a price of 30, with a limit of 3 and one
			// already bought.
			Assert.Equal(("4001", 2, 30, 3, 1), (ticket.item_code, ticket.quantity, ticket.price, ticket.limit_count, ticket.buy_count));

			// The shop screen pays in the shop master's currency (gold coins here).
			var currency = MasterVO.Instance.ShopMasterDic[1].currency_item_code;
			var tickets = InventoryProxy.GetItemTotalNum("4001");
			var coins = InventoryProxy.GetItemTotalNum(currency);
			Buy(ticket, currency);
			// The last POST to the shops path is the purchase, and it names the shop item by its
			// id.
			Assert.Equal("11", client.Server.Requests.Last(r => r.Path == "/api/shops.json" && r.Method == "POST").Form["shop_item_id"]);
			Assert.Equal(tickets + 2, InventoryProxy.GetItemTotalNum("4001"));
			// The canned answer carries no balance, so the 30 coins are taken by the client
			// itself.
			Assert.Equal(coins - 30, InventoryProxy.GetItemTotalNum(currency));

			// Souls held are exchanged on the server; the reload then takes the server's counts and
			// drops what the server no longer lists.
			App.proxy.inventoryProxy.AddItemVO("2001", 6);
			// Six souls were just added so that the soul exchange has something to convert.
			bool souls = false, goldCoins = false, reloaded = false;
			App.proxy.shopProxy.ExchangeSouls(() => souls = true);
			App.proxy.shopProxy.ExchangeGoldCoins(() => goldCoins = true);
			// Both exchanges are started before waiting, so the wait needs both flags.
			Assert.True(client.RunUntil(() => souls && goldCoins), "the exchanges did not finish");
			Assert.Contains(client.Server.Requests, r => r.Method == "POST" && r.Path == "/api/shops/exchange_souls.json");
			Assert.Contains(client.Server.Requests, r => r.Method == "POST" && r.Path == "/api/shops/exchange_gold_coins.json");
			App.proxy.inventoryProxy.LoadInventory(() => reloaded = true);
			Assert.True(client.RunUntil(() => reloaded), "the inventory did not load");
			// These are fixed counts from the server's inventory answer, not sums of the local
			// changes above.
			Assert.Equal(26, InventoryProxy.GetItemTotalNum(currency));
			Assert.Equal(3, InventoryProxy.GetItemTotalNum("4001"));
			// Item 2001 is gone because the reloaded list does not name it, though six were added
			// locally.
			Assert.DoesNotContain(App.core.items, i => i.item_code == "2001");
		}

		[Fact]
		public void APurchaseTheServerRefusesChangesNoCountAndShowsItsMessage()
		{
			client.EnsureSignedIn();
			// Leftover dialogs are closed so the refusal's dialog is the one found open.
			SceneParts.CloseDialogs();
			var ticket = LoadShop(1).Single(i => i.id == 11);
			var tickets = InventoryProxy.GetItemTotalNum("4001");
			var coins = InventoryProxy.GetItemTotalNum("3101");
			var bought = false;
			// Status 1 with the message "Sold out" makes the purchase a refusal.
			client.Server.SetAnswer("/api/shops.json", "{}", 1, "Sold out");
			try {
				App.proxy.shopProxy.Buy(ticket, "3101", () => bought = true);
				// The wait ends on the error dialog rather than on bought.
				Assert.True(client.RunUntil(SceneParts.ConfirmDialogOpen), "no error dialog opened");
			} finally {
				client.Server.SetAnswer("/api/shops.json", null);
			}
			Assert.Equal("Sold out", SceneParts.ConfirmDialogText());
			SceneParts.ConfirmOpenDialog();
			// Confirming the error dialog does not call the purchase callback, and neither count
			// moves.
			Assert.False(bought);
			Assert.Equal(tickets, InventoryProxy.GetItemTotalNum("4001"));
			Assert.Equal(coins, InventoryProxy.GetItemTotalNum("3101"));
		}

		[Theory]
		[InlineData(0, 99, true)]
		[InlineData(3, 2, true)]
		[InlineData(3, 3, false)]
		public void AShopItemCanBeBoughtUntilItsLimitAndALimitOfZeroIsNone(int limit, int bought, bool available)
		{
			// A limit of 0 means no limit, so 99 bought is still allowed; otherwise buying stays
			// open while buy_count is below the limit (2 of 3 yes, 3 of 3 no).
			Assert.Equal(available, new ShopItemVO { limit_count = limit, buy_count = bought }.isPuchaseAvailable());
		}

		/// Mana is the player's money, power stones the player's power, gold coins an inventory
		/// entry: each purchase lowers the balance the shop screens check the price against.
		[Theory]
		[InlineData("1001")]
		[InlineData("1002")]
		[InlineData("3101")]
		public void APurchaseLowersTheBalanceOfTheCurrencyPaidIn(string currencyCode)
		{
			client.EnsureSignedIn();
			var ticket = LoadShop(1).Single(i => i.id == 11);
			var currency = MasterVO.Instance.ItemMasterDic[currencyCode];
			// The price is added first so the balance can pay for one ticket in any of the three
			// currencies.
			App.proxy.inventoryProxy.AddItemVO(currencyCode, ticket.price);
			// have_num is read again after the buy, so the check uses the balance the shop screens
			// see.
			var balance = currency.have_num;
			Buy(ticket, currencyCode);
			Assert.Equal(balance - ticket.price, currency.have_num);
		}
	}
}
