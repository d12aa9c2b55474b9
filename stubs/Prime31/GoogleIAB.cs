// Stand-in for Prime31's GoogleIAB (Google Play in-app billing): a store where nothing gets paid.
// Billing is reported supported after init; a purchase the client starts fails as cancelled by
// the user, and the inventory holds no purchase. Only a test's own call, TestMarkPurchased, puts
// a purchase in the inventory and reports it bought; consuming takes it out. Every answer comes
// as a GoogleIABManager event one frame later.
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIAB
	{
		// Google Play billing response codes.
		const int RESPONSE_USER_CANCELED = 1;
		const int RESPONSE_BILLING_UNAVAILABLE = 3;
		const int RESPONSE_ITEM_ALREADY_OWNED = 7;

		static bool bound;
		static readonly List<GooglePurchase> inventory = new List<GooglePurchase>();

		/// Test-only: records a paid purchase of the product in the inventory and raises
		/// purchaseSucceededEvent with it, as the store does when the player has paid. Nothing in
		/// the client calls it.
		public static GooglePurchase TestMarkPurchased(string productId, string developerPayload) {
			var purchase = new GooglePurchase(productId, developerPayload);
			inventory.Add(purchase);
			GoogleIABManager.AnswerPurchaseSucceeded(purchase);
			return purchase;
		}

		public static void init(string publicKey) {
			bound = true;
			GoogleIABManager.AnswerBillingSupported();
		}

		public static void unbindService() {
			bound = false;
		}

		public static void queryInventory(string[] skus) {
			if (!bound) {
				GoogleIABManager.AnswerQueryInventoryFailed("Billing service is not set up");
				return;
			}
			var owned = inventory.FindAll(p => System.Array.IndexOf(skus, p.productId) >= 0);
			GoogleIABManager.AnswerQueryInventorySucceeded(owned, new List<GoogleSkuInfo>());
		}

		public static void purchaseProduct(string sku, string developerPayload) {
			if (!bound)
				GoogleIABManager.AnswerPurchaseFailed("Billing service is not set up", RESPONSE_BILLING_UNAVAILABLE);
			else if (inventory.Exists(p => p.productId == sku))
				GoogleIABManager.AnswerPurchaseFailed("Item already owned: " + sku, RESPONSE_ITEM_ALREADY_OWNED);
			else
				GoogleIABManager.AnswerPurchaseFailed("User canceled: " + sku + " was not paid", RESPONSE_USER_CANCELED);
		}

		public static void consumeProduct(string sku) {
			var purchase = inventory.Find(p => p.productId == sku);
			if (purchase == null) {
				GoogleIABManager.AnswerConsumePurchaseFailed("Item not owned: " + sku);
				return;
			}
			inventory.Remove(purchase);
			GoogleIABManager.AnswerConsumePurchaseSucceeded(purchase);
		}
	}
}
