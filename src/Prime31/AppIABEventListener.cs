/*
 * Receives Google Play billing events and turns them into receipt submissions or error dialogs.
 * OnEnable subscribes each handler to the GoogleIABManager events and OnDisable removes the same
 * set, so handlers run only while the component is enabled. Once billing is supported, the
 * inventory is queried for the Android product IDs of the list given through SetPowerItemVOList,
 * so that list must be set first. Completed purchases, and any unconsumed purchases the query
 * finds, become a JSON receipt that is handed with its token to the PaymentChecker on the same
 * GameObject. Each failure handler hides the HTTP connection modal and opens one error dialog with
 * the shared message.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using LitJson;
using UnityEngine;

namespace Prime31
{
	public partial class AppIABEventListener : MonoBehaviour
	{
		/// <summary>
		/// All four failure handlers show this one message, so changing it changes every billing
		/// error dialog.
		/// </summary>
		private const string ERROR_MESSAGE = "現在商品を購入することができません。\n時間をおいて再度お試しください。";
		/// <summary>
		/// The same list is used to query the inventory and is passed to
		/// PaymentChecker.AfterPayment with each productId; it is held by reference, not copied.
		/// </summary>
		private List<PaymentShopVO> _powerItemVOList;

		public void SetPowerItemVOList(List<PaymentShopVO> vos)
		{
			this._powerItemVOList = vos;
		}

		#region Event Listeners
		
	    void OnEnable()
		{
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}
		
		
		void OnDisable()
		{
			// Remove all event handlers
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}

		void billingSupportedEvent()
		{
			Debug.Log("billingSupportedEvent");

			// Only the product IDs in the list are queried; a null list makes Select throw before
			// any query is sent.
			GoogleIAB.queryInventory(this._powerItemVOList.Select(vo => vo.android_product_id).ToArray());
		}


		void billingNotSupportedEvent( string error )
		{
			Debug.Log( "billingNotSupportedEvent: " + error );

			var dialog = ConfirmDialog.Build("エラー", ERROR_MESSAGE, null, "決定");
			DialogManager.Open(dialog);
			SceneLoader.Instance.HideHTTPConnectionModal(false);
		}


		void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
		{
			Debug.Log( "queryInventorySucceededEvent. purchases: " + purchases.Count );

			// A purchase still in the inventory was paid but never consumed, so its receipt did
			// not reach the server: it is sent again, and the checker consumes it.
			var paymentChecker = this.GetComponent<global::PaymentChecker>();
			foreach (var purchase in purchases)
			{
				// The retry count is reset for each purchase, so every resend starts from a reset
				// count.
				paymentChecker.ResetRetryCount();
				paymentChecker.AfterPayment(this._powerItemVOList, purchase.productId, 
					this.toReceiptParam(purchase).ToJson(), purchase.purchaseToken);
			}
		}


		void queryInventoryFailedEvent( string error )
		{
			Debug.Log( "queryInventoryFailedEvent: " + error );
			SceneLoader.Instance.HideHTTPConnectionModal(false);
			var dialog = ConfirmDialog.Build("エラー", ERROR_MESSAGE, null, "決定");
			DialogManager.Open(dialog);
		}
		
		
		void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
		{
			// Only logs; the receipt is sent from purchaseSucceededEvent instead.
			Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
		}

		void purchaseSucceededEvent( GooglePurchase purchase )
		{
			Debug.Log( "purchaseSucceededEvent: " + purchase );

			SceneLoader.Instance.HideHTTPConnectionModal(false);
			
			var paymentChecker = this.GetComponent<global::PaymentChecker>();
			// In debug builds a yes/no dialog decides whether the receipt goes to the server;
			// choosing the second button sends nothing.
			if (Debug.isDebugBuild)
			{
				var checkDialog = YesNoDialog.Build("確認", "サーバにレシートを送信しますか？", () =>
				{
					paymentChecker.AfterPayment(this._powerItemVOList, purchase.productId, 
						this.toReceiptParam(purchase).ToJson(), purchase.purchaseToken);
				}, null, "決定", "戻る");
				DialogManager.Open(checkDialog);
			}
			else
			{
				// Release builds send at once after resetting the retry count.
				paymentChecker.ResetRetryCount();
				paymentChecker.AfterPayment(this._powerItemVOList, purchase.productId, 
					this.toReceiptParam(purchase).ToJson(), purchase.purchaseToken);
			}
		}

		/// <summary>
		/// Copies the purchase fields into a LitJson object whose ToJson output is the receipt
		/// string. purchaseState is cast to int because JsonData has no conversion from the enum.
		/// </summary>
		private JsonData toReceiptParam(GooglePurchase purchase)
		{
			var receiptParam = new JsonData();

			receiptParam["packageName"] = purchase.packageName;
			receiptParam["orderId"] = purchase.orderId;
			receiptParam["productId"] = purchase.productId;
			receiptParam["developerPayload"] = purchase.developerPayload;
			receiptParam["type"] = purchase.type;
			receiptParam["purchaseTime"] = purchase.purchaseTime;
			receiptParam["purchaseState"] = (int)purchase.purchaseState;
			receiptParam["purchaseToken"] = purchase.purchaseToken;
			receiptParam["originalJson"] = purchase.originalJson;

			return receiptParam;
		}
		

		void purchaseFailedEvent( string error, int response )
		{
			Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response );
			SceneLoader.Instance.HideHTTPConnectionModal(false);
			var dialog = ConfirmDialog.Build("エラー", ERROR_MESSAGE, null, "決定");
			DialogManager.Open(dialog);
		}


		void consumePurchaseSucceededEvent( GooglePurchase purchase )
		{
			// Only logs; nothing here updates the UI or sends anything.
			Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
		}


		void consumePurchaseFailedEvent( string error )
		{
			Debug.Log( "consumePurchaseFailedEvent: " + error );
			SceneLoader.Instance.HideHTTPConnectionModal(false);
			var dialog = ConfirmDialog.Build("エラー", ERROR_MESSAGE, null, "決定");
			DialogManager.Open(dialog);
		}

		#endregion

    }
}
