// Stand-in for Prime31's GoogleIABManager: the billing events the client listens to. The store
// stand-in (GoogleIAB) queues its answers here and they are raised from this component's Update,
// one frame after the call, as the device's answers would arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GoogleIABManager : AbstractManager
	{
		public static event Action billingSupportedEvent;
		/// <summary>
		/// Nothing in this stub raises billingNotSupportedEvent or
		/// purchaseCompleteAwaitingVerificationEvent, because no Answer method queues them;
		/// listeners to these two events never run here, unlike Prime31's manager, which raises
		/// them when the device sends those answers.
		/// </summary>
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		readonly Queue<Action> answers = new Queue<Action>();

		static void Answer(Action raise) {
			var go = getPrime31ManagerGameObject();
			var manager = go.GetComponent<GoogleIABManager>();
			if (manager == null) manager = go.AddComponent<GoogleIABManager>();
			manager.answers.Enqueue(raise);
		}

		void Update() {
			// Answers queued while these are raised wait for the next frame.
			for (int n = answers.Count; n > 0; n--) answers.Dequeue()();
		}

		internal static void AnswerBillingSupported() {
			Answer(() => { if (billingSupportedEvent != null) billingSupportedEvent(); });
		}

		internal static void AnswerQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
			Answer(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); });
		}

		internal static void AnswerQueryInventoryFailed(string error) {
			Answer(() => { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); });
		}

		internal static void AnswerPurchaseSucceeded(GooglePurchase purchase) {
			Answer(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); });
		}

		internal static void AnswerPurchaseFailed(string error, int response) {
			Answer(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); });
		}

		internal static void AnswerConsumePurchaseSucceeded(GooglePurchase purchase) {
			Answer(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); });
		}

		internal static void AnswerConsumePurchaseFailed(string error) {
			Answer(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); });
		}
	}
}
