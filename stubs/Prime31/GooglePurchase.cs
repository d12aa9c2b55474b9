// Stand-in for Prime31's GooglePurchase and GoogleSkuInfo: a purchase as the Play store reports
// it, and a product's store details (the store stand-in knows no product details, so it lists
// none).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Prime31
{
	public class GooglePurchase
	{
		public enum PurchaseState
		{
			Purchased = 0,
		}

		public string packageName;
		public string orderId;
		public string productId;
		public string developerPayload;
		public string type;
		public long purchaseTime;
		public PurchaseState purchaseState;
		public string purchaseToken;
		public string originalJson;

		internal GooglePurchase(string productId, string developerPayload) {
			this.packageName = "";
			this.orderId = "TEST." + Guid.NewGuid().ToString("N");
			this.productId = productId;
			this.developerPayload = developerPayload;
			this.type = "inapp";
			this.purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			this.purchaseState = PurchaseState.Purchased;
			this.purchaseToken = Guid.NewGuid().ToString("N");
			this.originalJson = JsonSerializer.Serialize(new Dictionary<string, object> {
				{ "orderId", orderId },
				{ "packageName", packageName },
				{ "productId", productId },
				{ "purchaseTime", purchaseTime },
				{ "purchaseState", (int)purchaseState },
				{ "developerPayload", developerPayload },
				{ "purchaseToken", purchaseToken },
			});
		}

		public override string ToString() {
			return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId + ", purchaseState: " + purchaseState;
		}
	}

	public class GoogleSkuInfo
	{
	}
}
