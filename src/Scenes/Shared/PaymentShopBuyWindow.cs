/*
 * Paid shop window. Initialize runs after the age check: it loads products through
 * paymentShopProxy and builds one tile per product. Products without pack_items go to the currency
 * list; the rest go to the pack grid. Tapping a tile opens a confirm window, and deciding asks the
 * server to prepare the payment with the age type. A status of 0 starts a coroutine that brings up
 * Google Play billing through Prime31, then requests the purchase with the player id. UpdateShop
 * destroys all tiles and reloads; Dispose releases the tiles before destroying the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using LitJson;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Scenes.PaymentShop;

namespace Scenes.Shared
{
	public class PaymentShopBuyWindow : DialogBase
	{
		[SerializeField]
		private GameObject _SCTLWindowPrefab;

		[SerializeField]
		private GameObject _termsWindowPrefab;

		[SerializeField]
		private GameObject _paymentItemPackPrefab;

        [SerializeField]
		private Transform _itemPackContent;

		[SerializeField]
		private GameObject _paymentPowerItemPrefab;

		[SerializeField]
		private Transform _powerContent;

		[SerializeField]
		private GameObject _paymentPackConfirmWindowPrefab;

		[SerializeField]
		private GameObject _paymentShopAgeWindow;

		private int _ageType;

		/// <summary>
		/// Result of the first inventory query; it stays None while the coroutine waits.
		/// </summary>
		private enum InventoryStatus
		{
			None,
			Succeeded,
			Faild,
		}

		private InventoryStatus _inventoryStatus;
		//レイアウト情報を取得する 
		[SerializeField]
		private GridLayoutGroup _itemPackContentLayout;
		 
		/// <summary>
		/// Tiles are tracked in these lists so UpdateShop can destroy them.
		/// </summary>
		private List<PaymentPackItem> _paymentPackItemList = new List<PaymentPackItem>();

		private List<PaymentPowerItem> _paymentPowerItemList = new List<PaymentPowerItem>();

		/// <summary>
		/// Full product list from the last load; it is handed to the billing listener and used for
		/// the inventory query.
		/// </summary>
		private List<PaymentShopVO> _packList = new List<PaymentShopVO>();

		/// <summary>
		/// Searches under App for the name Unity gives an instantiated copy of this prefab. Returns
		/// null when none is found.
		/// </summary>
		public static PaymentShopBuyWindow Instance
		{
			get
			{
				//App内のPaymentShopBuyWindow(Clone)を探す
				var go = App.Instance.gameObject.FindDeep("PaymentShopBuyWindow(Clone)");
				if (go != null)
				{
					return go.GetComponent<PaymentShopBuyWindow>();
				}
				return null;
			}
		}
		
		//年齢を認証後、最初に入る処理
		public void Initialize(int ageType)
		{
			_ageType = ageType;
			App.proxy.paymentShopProxy.Load((packList) =>
			{
				_packList = packList;
				// Counts pack tiles only; currency tiles do not affect the grid height.
				var packCount = 0;
				foreach(var vo in packList)
				{
					// An empty pack_items list marks a currency-only product.
					if (vo.pack_items.Count == 0)
					{
						var paymentPowerItem = Instantiate(_paymentPowerItemPrefab).GetComponent<PaymentPowerItem>();
						// Each lambda captures the vo of its own iteration, since a foreach
						// variable is fresh per iteration in C#.
						paymentPowerItem.SetData(vo, () =>
						{
							OpenConfirmWindow(vo);
						});
						paymentPowerItem.transform.SetParent(_powerContent, false);
						_paymentPowerItemList.Add(paymentPowerItem);
					} 
					else 
					{
						var paymentPackItem = Instantiate(_paymentItemPackPrefab).GetComponent<PaymentPackItem>();
						paymentPackItem.SetData(vo, () =>
						{
							OpenConfirmWindow(vo);
						});
						paymentPackItem.transform.SetParent(_itemPackContent, false);
						_paymentPackItemList.Add(paymentPackItem);
						packCount += 1;
					}
				}
		
                //行数に足りないパックが存在した場合、行の高さ調節
				if(packCount < _itemPackContentLayout.constraintCount + 1)
				{
					_itemPackContent.GetComponent<LayoutElement>().minHeight = 0;
				}
			});
		}

		//購入ボタンを押した時
		public void OpenConfirmWindow(PaymentShopVO vo)
		{
			var paymentPackConfirmWindow = Instantiate(_paymentPackConfirmWindowPrefab).GetComponent<PaymentPackConfirmWindow>();
			paymentPackConfirmWindow.Initialize(vo, () =>
			{
				OnClickDecideButton(vo);
			});
			DialogManager.Open(paymentPackConfirmWindow);
		}

		public void OnClickSCTLWindowButton()
		{
			var SCTLWindow = Instantiate(_SCTLWindowPrefab).GetComponent<SCTLWindow>();
			DialogManager.Open(SCTLWindow);
		}

		public void OnClickTermsWindowButton()
		{
			var termsWindow = Instantiate(_termsWindowPrefab).GetComponent<PaymentTermsWindow>();
			DialogManager.Open(termsWindow);
		}

		public void OnClickCancelButton()
		{
			Close();
		}

		private void OnClickDecideButton(PaymentShopVO vo)
		{
			// The stored age type is sent with the product code, and the reply is handled in
			// OnPreparePayment.
			App.proxy.paymentShopProxy.PreparePayment(vo.code, _ageType, json => OnPreparePayment(json, _packList, vo));
		}

		//年齢制限等が選択できるように
		public void OnClickAgeButton()
		{
			// This window is closed and the age window opens in its place; confirming there
			// creates a new buy window.
			var paymentShopAgeWindow = Instantiate(_paymentShopAgeWindow).GetComponent<PaymentShopAgeWindow>();
			//現在開いてるPaymentBuyWindowを非表示
			Close();
			DialogManager.Open(paymentShopAgeWindow);
		}

		private void OnPreparePayment(JsonData json, List<PaymentShopVO> vos, PaymentShopVO vo)
		{
			// A reply without a status key gets the same error dialog as an unknown status.
			if (!json.Keys.Contains("status"))
			{
				Debug.unityLogger.LogError("PowerItem", "preparePayment result is error ");
				var confirmDialog = ConfirmDialog.Build("エラー", "サーバからの応答が正しくありません。運営サポートに問い合わせてください。", null, "決定");
				DialogManager.Open(confirmDialog);
				return;
			}

			var status = (int)json["status"];
			// Only 0 proceeds to billing; every other value just opens an error dialog.
			switch (status)
			{
				case 0:
					StartPayment(vos, vo);
					break;
				//年齢制限
				case 101:
					var newAgeVerificaitonDialog = ConfirmDialog.Build("エラー", "年齢制限のため、このアイテムを購入できません。", null, "決定");
					DialogManager.Open(newAgeVerificaitonDialog);
					break;
				//購入限度
				case 102:
					var overLimitedConfirmDialog = ConfirmDialog.Build("エラー", "購入回数の上限を超えているため、このアイテムを購入できません。", null, "決定");
					DialogManager.Open(overLimitedConfirmDialog);
					break;

				default:
					Debug.unityLogger.LogError("PowerItem", "status is error: " + status);
					var errorDialog = ConfirmDialog.Build("エラー", "サーバからの応答が正しくありません。運営サポートに問い合わせてください。", null, "決定");
					DialogManager.Open(errorDialog);
					break;
			}
		}

        //課金処理を開始する
		private void StartPayment(List<PaymentShopVO> vos, PaymentShopVO vo)
		{
			// Billing runs as a coroutine on this window, so it stops if the window's object is
			// destroyed or deactivated.
			StartCoroutine(InitAndStartForAndroid(vos, vo));
		}

		//課金の初期化をしてから購入を開始します。
		private IEnumerator InitAndStartForAndroid(List<PaymentShopVO> vos, PaymentShopVO vo)
		{
			// This method hides the modal only on inventory failure.
			SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);

			string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			var InAppBillingGO = App.Instance.FindDeep("InAppBilling", true);

			//必要な商品情報を渡す
			InAppBillingGO.GetComponent<AppIABEventListener>().SetPowerItemVOList(vos);

			// An inactive billing object means billing has not been set up yet. It is activated,
			// given one frame, and initialized. The coroutine then polls each frame until an
			// inventory event sets the status.
			if (!InAppBillingGO.activeSelf)
			{
				// Keeps the Prime31 manager object alive across scene loads.
				DontDestroyOnLoad(Prime31.AbstractManager.getPrime31ManagerGameObject());
				InAppBillingGO.SetActive(true);
				yield return null;
				GoogleIAB.init(key);

				_inventoryStatus = InventoryStatus.None;
				//商品情報一覧取得完了時の分岐
				GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
				GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
				//GooglePlayストアへの商品確認へのコールバックがきます
				while (_inventoryStatus == InventoryStatus.None)
				{
					yield return null;
				}
				// Handlers are removed once a result arrives, so later inventory events no longer
				// change the status.
				GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
				GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;

				// On failure the modal is hidden and no purchase is started.
				if (_inventoryStatus == InventoryStatus.Faild)
				{
                    SceneLoader.Instance.HideHTTPConnectionModal(false);
					yield break;
				}

			}
			else
			{
				// When billing is already active, the inventory query for all product ids is sent
				// without waiting for its result.
				GoogleIAB.queryInventory(vos.Select(a => a.android_product_id).ToArray());
			}

			StartPaymentForAndroid(vos, vo);
		}

		//商品確認成功コールバック 商品情報一覧をgooglePlayストアへ取得
		private void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			_inventoryStatus = InventoryStatus.Succeeded;
		}
		//失敗コールバック
		private void QueryInventoryFailedEvent(string error)
		{
			_inventoryStatus = InventoryStatus.Faild;
		}

		//ユーザにより欲しいアイテムを指定
		private void StartPaymentForAndroid(List<PaymentShopVO> vos, PaymentShopVO vo)
		{
			Debug.Log("課金開始 name:" + vo.name + " productID:" + vo.android_product_id);
            // The player id is passed as the second argument of the purchase request.
            GoogleIAB.purchaseProduct(vo.android_product_id, App.core.playerVO.id.ToString());
		}

        //購入アイテムの一覧を更新するのみ
		public void UpdateShop()
		{
			foreach (var packItem in _paymentPackItemList)
			{
				// DestroyImmediate removes the old tiles at once, before Initialize adds new ones
				// to the same containers.
				DestroyImmediate(packItem.gameObject);
			}
            //要素を削除
			_paymentPackItemList.Clear();

			foreach (var powerItem in _paymentPowerItemList)
			{
				DestroyImmediate(powerItem.gameObject);
			}
			_paymentPowerItemList.Clear();
			// Reloads products with the age type from the last Initialize.
			Initialize(_ageType);
		}

		protected override void Dispose()
		{
			base.Dispose();
			// Walks the container children and calls each tile's own Dispose so their icon
			// subscriptions are released.
			foreach (Transform packItemTransform in _itemPackContent)
			{
				var packItem = packItemTransform.GetComponent<PaymentPackItem>();
				if (packItem != null)
				{
					packItem.Dispose();
				}
			}

			foreach (Transform powerItemTransform in _powerContent)
			{
				var powerItem = powerItemTransform.GetComponent<PaymentPowerItem>();
				if (powerItem != null)
				{
					powerItem.Dispose();
				}
			}

			Destroy(gameObject);
		}
	}
}
