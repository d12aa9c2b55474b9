/*
 * Runs purchases through PaymentShopProxy and the client's Google billing handling. The store
 * marks a purchase as paid only when the test calls GoogleIAB.TestMarkPurchased. OpenStore loads
 * the packs and brings the InAppBilling object up; once that object is active, later calls skip
 * the inventory wait. Credit shows up as changes in paid_power and free_power. Receipts are
 * counted by path over the whole request log, so each test compares against a count taken before
 * its purchase. Answers for after_payment are replaced per status code and reset in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// The paid shop (PaymentShopProxy, the billing listener and PaymentChecker under
	/// InAppBilling, the age chosen before paying) against the store stand-in, which leaves every
	/// purchase unpaid unless the test marks it paid.
	[Collection("client")]
	public class PaymentTests
	{
		const string AfterPaymentPath = "/api/payment_shops/after_payment.json";

		readonly ClientFixture client;
		public PaymentTests(ClientFixture client) { this.client = client; }

		/// <summary>
		/// The player's id as text is the developer payload sent with every purchase.
		/// </summary>
		string Payload { get { return App.core.playerVO.id.ToString(); } }

		/// <summary>
		/// Counts every receipt the server has seen since the fixture started, so tests take a
		/// baseline first.
		/// </summary>
		int AfterPaymentsSent() { return client.Server.Requests.Count(r => r.Path == AfterPaymentPath); }

		/// Loads the packs and, as the buy window does before the first purchase, hands them to the
		/// billing listener, wakes the billing object and waits for the store's inventory.
		List<PaymentShopVO> OpenStore()
		{
			client.EnsureSignedIn();
			// Closes leftover dialogs so that the dialog waits below only see dialogs opened by
			// this test.
			SceneParts.CloseDialogs();
			List<PaymentShopVO> packs = null;
			App.proxy.paymentShopProxy.Load(vos => packs = vos);
			Assert.True(client.RunUntil(() => packs != null), "the packs did not load");

			var billing = App.Instance.FindDeep("InAppBilling", true);
			// The listener gets the pack list before any purchase event reaches it.
			billing.GetComponent<AppIABEventListener>().SetPowerItemVOList(packs);
			// Only the first call wakes billing and waits for the store's inventory after init.
			if (!billing.activeSelf) {
				var ready = false;
				Action<List<GooglePurchase>, List<GoogleSkuInfo>> onInventory = (purchases, skus) => ready = true;
				GoogleIABManager.queryInventorySucceededEvent += onInventory;
				billing.SetActive(true);
				GoogleIAB.init("key");
				Assert.True(client.RunUntil(() => ready), "the store's inventory was not read");
				// Unsubscribes so the handler does not keep firing in later tests.
				GoogleIABManager.queryInventorySucceededEvent -= onInventory;
			}
			return packs;
		}

		[Fact]
		public void AnUnpaidPurchaseGrantsNothingAndAPaidOneIsCreditedAfterTheServerChecksItsReceipt()
		{
			var packs = OpenStore();
			var gems = packs.Single(p => p.code == 101);
			var starter = packs.Single(p => p.code == 102);
			Assert.Equal(("gem_100", 100, 10), (gems.android_product_id, gems.add_charge_point, gems.add_free_point));
			Assert.Equal(("4001", 5), (starter.pack_items.Single().item_code, starter.pack_items.Single().num));
			Assert.Equal(DateTime.Parse("2030-01-01T00:00:00+09:00"), starter.end_at);

			// The age the player chose is kept on the device and sent with the purchase.
			AgeVerification.Instance.ageType = 2;
			AgeVerification.Instance.Save();
			// The choice is stored as JSON under the AgeVerification key in PlayerPrefs.
			Assert.Contains("\"ageType\":2", PlayerPrefs.GetString("AgeVerification", ""));
			JsonData prepared = null;
			App.proxy.paymentShopProxy.PreparePayment(gems.code, AgeVerification.Instance.ageType, json => prepared = json);
			Assert.True(client.RunUntil(() => prepared != null), "the payment was not prepared");
			var prepare = client.Server.Requests.Last(r => r.Path == "/api/payment_shops/prepare_payment.json").Form;
			Assert.Equal(("101", "2", "2"), (prepare["shop_code"], prepare["age_type"], prepare["os_type"]));
			Assert.Equal(0, (int)prepared["status"]);

			var paid = App.core.playerVO.paid_power;
			var free = App.core.playerVO.free_power;
			var sent = AfterPaymentsSent();
			// A purchase the test has not marked paid fails in the store: a dialog shows, no
			// receipt is sent and neither power value changes.
			GoogleIAB.purchaseProduct(gems.android_product_id, Payload);
			Assert.True(client.RunUntil(SceneParts.ConfirmOpenDialog), "the store's failure was not shown");
			Assert.Equal(sent, AfterPaymentsSent());
			Assert.Equal((paid, free), (App.core.playerVO.paid_power, App.core.playerVO.free_power));

			// Once marked paid, the receipt carries the purchase token and order id, and the
			// pack's 100 paid and 10 free points are credited.
			var purchase = GoogleIAB.TestMarkPurchased(gems.android_product_id, Payload);
			Assert.True(client.RunUntil(SceneParts.ConfirmOpenDialog), "the purchase was not completed");
			var receipt = client.Server.Requests.Last(r => r.Path == AfterPaymentPath).Form;
			Assert.Equal(("gem_100", purchase.purchaseToken, "2", Application.version),
				(receipt["product_id"], receipt["purchase_token"], receipt["os_type"], receipt["client_version"]));
			Assert.Contains(purchase.orderId, receipt["receipt_data"]);
			Assert.Equal((paid + 100, free + 10), (App.core.playerVO.paid_power, App.core.playerVO.free_power));
		}

		/// 304 is the failure group (an error dialog), 999 a status the client does not know (no
		/// dialog): both consume the purchase, so reading the store again sends no receipt.
		[Theory]
		[InlineData(304)]
		[InlineData(999)]
		public void AReceiptTheServerRejectsIsConsumedAndNotCredited(int status)
		{
			OpenStore();
			var power = (App.core.playerVO.paid_power, App.core.playerVO.free_power);
			var sent = AfterPaymentsSent();
			client.Server.SetAnswer(AfterPaymentPath, "{\"status\": " + status + "}");
			try {
				GoogleIAB.TestMarkPurchased("gem_100", Payload);
				Assert.True(client.RunUntil(() => AfterPaymentsSent() == sent + 1), "no receipt was sent");
				// Status 999 opens no dialog, so this wait is capped at one second and its result
				// is ignored.
				client.RunUntil(SceneParts.ConfirmOpenDialog, 1);
				// Reads the store again: a purchase left unconsumed would be sent again here and
				// raise the receipt count.
				GoogleIAB.queryInventory(new[] { "gem_100" });
				// Only keeps the client running for half a second to let any resend happen.
				client.RunUntil(() => false, 0.5);
			} finally {
				client.Server.SetAnswer(AfterPaymentPath, null);
			}
			Assert.Equal(sent + 1, AfterPaymentsSent());
			Assert.Equal(power, (App.core.playerVO.paid_power, App.core.playerVO.free_power));
		}

		[Fact]
		public void APendingReceiptIsSentAgainOnConfirmAndCreditedOnceWhenTheServerAcceptsIt()
		{
			OpenStore();
			var paid = App.core.playerVO.paid_power;
			var sent = AfterPaymentsSent();
			// Status 305 makes the client offer to send the receipt again instead of crediting it.
			client.Server.SetAnswer(AfterPaymentPath, "{\"status\": 305}");
			try {
				GoogleIAB.TestMarkPurchased("gem_100", Payload);
				Assert.True(client.RunUntil(SceneParts.ConfirmDialogOpen), "the resend was not offered");
			} finally {
				// The usual answer is put back before the resend is confirmed, so the second try
				// is accepted.
				client.Server.SetAnswer(AfterPaymentPath, null);
			}
			Assert.Equal(paid, App.core.playerVO.paid_power);
			// Confirming the offer sends the same receipt again.
			Assert.True(SceneParts.ConfirmOpenDialog());
			Assert.True(client.RunUntil(SceneParts.ConfirmOpenDialog), "the purchase was not completed");
			var receipts = client.Server.Requests.Where(r => r.Path == AfterPaymentPath).Skip(sent).ToList();
			Assert.Equal(2, receipts.Count);
			// Both receipts carry the same purchase token, so the resend is the same purchase and
			// not a new one.
			Assert.Equal(receipts[0].Form["purchase_token"], receipts[1].Form["purchase_token"]);
			// Credited once: 100 paid points for one purchase despite two receipts.
			Assert.Equal(paid + 100, App.core.playerVO.paid_power);
		}

		[Fact]
		public void BuyingApAddsTheGamesApForItsPowerPrice()
		{
			client.EnsureSignedIn();
			App.core.playerVO.ap = 0;
			// the global menu's AP recovery is put off, so AP moves by the purchase alone
			App.core.playerVO.nextApRecoveryAt = App.Now.AddHours(1);
			var power = App.core.playerVO.power;
			var done = false;
			App.proxy.paymentShopProxy.BuyAP(() => done = true);
			Assert.True(client.RunUntil(() => done), "the AP purchase did not finish");
			// Starting from 0 AP, the AP equals exactly the paid_ap amount from the game info.
			Assert.Equal(App.core.gameInfoVO.paid_ap, App.core.playerVO.ap);
			Assert.Equal(power - App.core.gameInfoVO.paid_ap_power, App.core.playerVO.power);
		}
	}
}
