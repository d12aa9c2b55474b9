/*
 * Sends a completed store purchase's receipt to the server and acts on the returned status.
 * Transient statuses (0, 302, 303, 305) show an error and resend after confirmation. Failure
 * statuses consume the product and show an error. Status 400 consumes it, credits the matching
 * shop entry's points to the player and refreshes the shop if it is open. HTTP failures offer a
 * resend up to MAX_RETRY_COUNT times while the network is reachable, and the count goes back to
 * zero only through ResetRetryCount.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using LitJson;
using Prime31;

/// <summary>
/// Ensures that GetComponent&lt;VersionChecker&gt; in AfterPayment finds a component.
/// </summary>
[RequireComponent(typeof(VersionChecker))]
public class PaymentChecker : MonoBehaviour {
	
	public const int STATUS_RESIST = 0;//診断中
	public const int STATUS_LIMIT_PRICE_ERROR = 101;
	public const int STATUS_MAXIMUM_COUNT_ERROR = 102;
	public const int STATUS_OS_TYPE_DIFFERENCE = 201;
	public const int STATUS_OS_TYPE_ERROR = 202;
	public const int STATUS_SHOP_MASTER_CHECK_ERROR = 301;
	public const int STATUS_SHOP_MASTER_CHECK_SUCCESS = 302;
	public const int STATUS_RECIPT_SERVER_ERROR = 303;
	public const int STATUS_RECIEPT_FAILED = 304;
	public const int STATUS_RECEIPT_SUCCESS = 305;
	public const int STATUS_ADD_POINT_ERROR = 306;
	public const int STATUS_COMPLETE = 400;

	/// <summary>
	/// Counts HTTP failures across every AfterPayment call on this component, not per purchase.
	/// Failures 1 to 3 each offer a resend, and the fourth (4 &gt; 3) shows the restart message
	/// instead.
	/// </summary>
	int retryCount = 0;
	const int MAX_RETRY_COUNT = 3;

	public void ResetRetryCount(){
		retryCount = 0;
	}

	public void AfterPayment(List<PaymentShopVO> vos, string productID, string receipt, string transactionID) {
		// Shown before every send, including each resend.
		SceneLoader.Instance.ShowHTTPConnectionModal();
		string appVersion = GetComponent<VersionChecker>().GetVersion();
		App.proxy.paymentShopProxy.AfterPayment(productID, receipt, transactionID, appVersion, delegate(JsonData json) {
			Debug.Log("response success result:" + json.ToJson());
			if(json.Keys.Contains("status")){
				// A response without "status" takes the else branch below, which logs and
				// consumes.
				int status = (int)json["status"];
				switch(status){
				case STATUS_RESIST:
				case STATUS_SHOP_MASTER_CHECK_SUCCESS:
				case STATUS_RECIPT_SERVER_ERROR:
				case STATUS_RECEIPT_SUCCESS:
					{
						//一時通信エラー
						//case 0：診断中
						//case 302：マスタチェックに成功
						//case 303：成功したが、その他のエラー
						//case 305：レシート認証成功
						Confirm("エラー","購入に失敗したため、再度送信します。\nエラーコード:" + status, ()=> {
							// Resends for these statuses do not touch retryCount, so they can
							// repeat without limit.
							AfterPayment(vos, productID, receipt, transactionID);
						});
					}
					break;
				case STATUS_LIMIT_PRICE_ERROR:
				case STATUS_OS_TYPE_DIFFERENCE:
				case STATUS_OS_TYPE_ERROR:
				case STATUS_SHOP_MASTER_CHECK_ERROR:
				case STATUS_RECIEPT_FAILED:
				case STATUS_ADD_POINT_ERROR:
					{
						//購入失敗の為、初期画面へ
						//case 101：購入金額が上限に達している
						//case 201：端末ｘOSが違う
						//case 202：端末IDかOSがない
						//case 301：マスタチェックに失敗
						//case 304：レシート認証失敗
						//case 306：ポイント付与失敗
						Complete(productID, transactionID);
						// The product is consumed before the dialog opens, so the store purchase
						// is finished even though no points are granted.
						Confirm("エラー", "購入に失敗しました。\nエラーコード:" + status, ()=> {
							SceneLoader.Instance.HideHTTPConnectionModal();
						});
					}
					break;
				case STATUS_COMPLETE:
					{
						Complete(productID, transactionID);
						AppsFlyerManager.Instance.trackPurchase(vos, productID);
						Confirm("課金完了", "購入が完了しました。", ()=> {
							// The shop entry is matched by its Android product id. Points are
							// added locally only after the user closes the dialog.
							var m = vos.Find(a => a.android_product_id == productID);
							App.core.playerVO.paid_power += m.add_charge_point;
							App.core.playerVO.free_power += m.add_free_point;

							SceneLoader.Instance.HideHTTPConnectionModal();

							var screen = Scenes.ChargeShop.ChargeShopDialog.Instance;
							if(screen != null) screen.UpdateShop();
						});
					}
					break;
				default:
					{
						//定義外のエラー
						Debug.unityLogger.LogError("AfterPayment", "unknown status:" + status);
						// An unknown status is logged and consumed, with no dialog.
						Complete(productID, transactionID);
					}
					break;
				}
			}
			else{
				Debug.unityLogger.LogError("AfterPayment", "json parse error not found status");
				Complete(productID, transactionID);
			}
		}, delegate(WWW www) {
			Debug.unityLogger.LogWarning("AfterPayment", "response error");
			SceneLoader.Instance.HideHTTPConnectionModal();

			// A resend is offered only when the network is reachable. Otherwise the user is told
			// to restart.
			if(Application.internetReachability != NetworkReachability.NotReachable) {
				retryCount++;
				if(retryCount <= MAX_RETRY_COUNT) {
					YesNoConfirm("送信エラー", "エラーが発生しました。\nもう一度、サーバにレシートを送信しますか？", ()=> {
						AfterPayment(vos, productID, receipt, transactionID);
					});
				}
				else {
					Confirm("送信エラー", "エラーが発生しました。アプリの再起動後に再度、商品を購入する画面に移動してください。", null);
				}
			}
			else {
				Confirm("接続エラー", "ネットワーク接続エラーが発生しました。アプリの再起動後に再度、商品を購入する画面に移動してください。", null);
			}
		});
	}

	void YesNoConfirm(string title, string message, System.Action yesAction) {
		DialogManager.Open(YesNoDialog.Build(title, message, yesAction, null), true, false);
	}

	void Confirm(string title, string message, System.Action onConfirm = null) {
		DialogManager.Open(ConfirmDialog.Build(title, message, onConfirm), true, false);
	}

	void Complete(string productIdentifier, string transactionIdentifier) {
		// Consuming the product through GoogleIAB lets it be bought again.
		GoogleIAB.consumeProduct(productIdentifier);
	}
}
