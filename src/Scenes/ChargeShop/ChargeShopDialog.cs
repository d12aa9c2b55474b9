/*
 * Runs the gem shop dialog and its Google Play purchase flow. Initialize starts billing setup as a
 * coroutine, then sorts packs into gem rows (packs with no items) and pack cards, each wired to
 * OnClickPackItem. A click opens the one-time or daily confirmation depending on
 * subscribable_days. Confirming asks the server to prepare the payment with the saved age bracket,
 * and only status 0 goes on to StartPaymentForAndroid, which refuses unless the store inventory
 * query succeeded. UpdateShop clears both lists and reloads them through Initialize.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ChargeShop
{
    public class ChargeShopDialog : DialogBase
    {
        /// <summary>
        /// Outcome of the store inventory query. It stays None until one of the two query events
        /// fires.
        /// </summary>
        private enum InventoryStatus
        {
            None,
            Succeeded,
            Faild,
        }

        /// <summary>
        /// Finds the live dialog by searching under the App object for the name Unity gives
        /// instantiated copies. It returns null when no such object exists.
        /// </summary>
        public static ChargeShopDialog Instance
        {
            get
            {
                var obj = App.Instance.gameObject.FindDeep("ChargeShopDialog(Clone)");
                if (obj != null)
                    return obj.GetComponent<ChargeShopDialog>();
                return null;
            }
        }

        [SerializeField] Text _gemHaveNumText;
        [SerializeField] GameObject _itemPackPrefab;
        [SerializeField] Transform _itemPackContent;
        [SerializeField] GameObject _gemPrefab;
        [SerializeField] Transform _gemContent;
        [SerializeField] GameObject _selectAgeDialogPrefab;
        [SerializeField] GameObject _buyConfirmDialogPrefab;
        [SerializeField] GameObject _buyDailyConfirmDialogPrefab;

        private List<PaymentShopVO> _packList = new List<PaymentShopVO>();
        /// <summary>
        /// Because the field is static, a result set while one dialog instance is open is still
        /// seen by later instances.
        /// </summary>
        private static InventoryStatus _inventoryStatus;

        public void Initialize(List<PaymentShopVO> paymentShopVOs)
        {
            // Billing setup runs alongside the list build, because the coroutine yields before the
            // store replies.
            InitPayment(paymentShopVOs);

            // The list is kept so that the prepare-payment callback can pass it on to
            // StartPayment.
            _packList = paymentShopVOs;

            // The held gem count is formatted with group separators, so 12345 shows as "12,345"
            // under a culture that uses commas.
            _gemHaveNumText.text = App.core.playerVO.power.ToString("N0");
            foreach (PaymentShopVO paymentShopVO in paymentShopVOs)
            {
                // A pack with no items is a plain gem bundle and goes into the gem list. Anything
                // else becomes a pack card. In C# 5 and later the foreach variable is fresh on
                // each pass, so each row's lambda opens its own pack.
                if (paymentShopVO.pack_items.Count == 0)
                {
                    var newItem = GameObject.Instantiate(_gemPrefab).GetComponent<ChargeGemItem>();
                    newItem.SetData(paymentShopVO, () =>
                    {
                        OnClickPackItem(paymentShopVO);
                    });
                    newItem.transform.SetParent(_gemContent, false);
                }
                else
                {
                    var newItem = GameObject.Instantiate(_itemPackPrefab).GetComponent<ChargePackItem>();
                    newItem.SetData(paymentShopVO, () =>
                    {
                        OnClickPackItem(paymentShopVO);
                    });
                    newItem.transform.SetParent(_itemPackContent, false);
                }
            }
        }

        public void OnClickAgeSelectButton()
        {
            AgeSelectDialog ageSelectDialog = GameObject.Instantiate(_selectAgeDialogPrefab).GetComponent<AgeSelectDialog>();
            // The callback is empty, so choosing an age from here only saves the bracket.
            ageSelectDialog.Initialize(() =>
            {
            });
            DialogManager.Open(ageSelectDialog, true);
        }

        public void OnClickTermButton()
        {
            string url = ServerConfig.Instance.siteHost + "/terms";
            App.webView.Show(url, "利用規約");
        }

        public void OnClickSCTLButton()
        {
            string url = ServerConfig.Instance.siteHost + "/trade";
            App.webView.Show(url, "特定商取引法に基づく表示");
        }

        /// <summary>
        /// A pack whose subscribable_days is zero gets the one-time confirmation, and any other
        /// value gets the daily one. Both send the confirmed pack to OnClickDecideButton.
        /// </summary>
        public void OnClickPackItem(PaymentShopVO paymentShopVO)
        {
            if (paymentShopVO.subscribable_days == 0)
            {
                var dialog = GameObject.Instantiate(_buyConfirmDialogPrefab).GetComponent<ChargeShopConfirmDialog>();
                dialog.Initialize(paymentShopVO, () =>
                {
                    OnClickDecideButton(paymentShopVO);
                });
                DialogManager.Open(dialog, true);
            }
            else
            {
                var dialog = GameObject.Instantiate(_buyDailyConfirmDialogPrefab).GetComponent<ChargeShopDailyConfirmDialog>();
                dialog.Initialize(paymentShopVO, () =>
                {
                    OnClickDecideButton(paymentShopVO);
                });
                DialogManager.Open(dialog, true);
            }
        }

        private void OnClickDecideButton(PaymentShopVO vo)
        {
            // The age bracket sent is whatever AgeVerification holds at that moment, as saved by
            // AgeSelectDialog.
            App.proxy.paymentShopProxy.PreparePayment(vo.code, AgeVerification.Instance.ageType, json =>
            {
                OnPreparePayment(json, _packList, vo);
            }
            );
        }

        private void OnPreparePayment(JsonData json, List<PaymentShopVO> vos, PaymentShopVO vo)
        {
            ConfirmDialog dialog;

            // A reply without a "status" key is treated as a malformed response. It is logged and
            // shown as an error, and nothing further happens.
            if (json.Keys.Contains("status") == false)
            {
                Debug.unityLogger.LogError("PowerItem", "preparePayment result is error ");
                dialog = ConfirmDialog.Build("エラー", "サーバからの応答が正しくありません。運営サポートに問い合わせてください。", null, "決定");
                DialogManager.Open(dialog, true);
                return;
            }

            int status = (int)json["status"];

            // Status 101 reports an age restriction and 102 a purchase-count limit. Status 0
            // starts the store purchase. Any other value is logged and shown as a generic server
            // error.
            switch (status)
            {
                case 101:
                    dialog = ConfirmDialog.Build("エラー", "年齢制限のため、このアイテムを購入できません。", null, "決定");
                    DialogManager.Open(dialog, true);
                    break;

                case 102:
                    dialog = ConfirmDialog.Build("エラー", "購入回数の上限を超えているため、このアイテムを購入できません。", null, "決定");
                    DialogManager.Open(dialog, true);
                    break;

                case 0:
                    StartPayment(vos, vo);
                    break;

                default:
                    Debug.unityLogger.LogError("PowerItem", "status is error: " + status);
                    dialog = ConfirmDialog.Build("エラー", "サーバからの応答が正しくありません。運営サポートに問い合わせてください。", null, "決定");
                    DialogManager.Open(dialog, true);
                    break;
            }
        }

        private void InitPayment(List<PaymentShopVO> vos)
        {
            //UI表示も起動させるため、コルーチンを利用
            StartCoroutine(InitForAndroid(vos));
        }

        /// <summary>
        /// Hands the chosen pack to the Android purchase path.
        /// </summary>
        private void StartPayment(List<PaymentShopVO> vos, PaymentShopVO vo)
        {
            StartPaymentForAndroid(vo);
        }

        
        #region Android

        /// <summary>
        /// Shows the connection modal for the whole setup and hides it at the end. If the billing
        /// object is still inactive, it keeps the billing manager across scene loads, activates the
        /// object, waits one frame and initialises Google billing. It then waits frame by frame
        /// until a query event changes the status and afterwards removes both handlers. If the
        /// object is already active, it only requests a new inventory query.
        /// </summary>
        IEnumerator InitForAndroid(List<PaymentShopVO> vos)
        {
            SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);

            string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
        
            var InAppBillingGO = App.Instance.gameObject.FindDeep("InAppBilling", true);
            // The listener is given the current pack list before either branch runs.
            InAppBillingGO.GetComponent<Prime31.AppIABEventListener>().SetPowerItemVOList(vos);
            if (InAppBillingGO.activeSelf == false)
            {

                UnityEngine.Object.DontDestroyOnLoad(Prime31.AbstractManager.getPrime31ManagerGameObject());
				InAppBillingGO.SetActive(true);
                yield return null;

                Prime31.GoogleIAB.init(key);

                _inventoryStatus = InventoryStatus.None;

                Prime31.GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
                Prime31.GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;

                while (_inventoryStatus == InventoryStatus.None)
                {
                    yield return null;
                }

                Prime31.GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
                Prime31.GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
            }
            else
            {
                // Requests an inventory query for every pack's Android product ID. This branch
                // leaves _inventoryStatus as it is.
                Prime31.GoogleIAB.queryInventory(vos.Select(a => a.android_product_id).ToArray());
            }

            SceneLoader.Instance.HideHTTPConnectionModal(false);
        }

        private void QueryInventorySucceededEvent(List<Prime31.GooglePurchase> purchases, List<Prime31.GoogleSkuInfo> skus)
        {
            Debug.unityLogger.Log("GoogleIAB.init: " + "QueryInventorySucceededEvent");

            _inventoryStatus = InventoryStatus.Succeeded;
        }

        private void QueryInventoryFailedEvent(string error)
        {
            Debug.unityLogger.LogError("Error", "GoogleIAB.init: " + "QueryInventoryFailedEvent");
            _inventoryStatus = InventoryStatus.Faild;
        }

        /// <summary>
        /// Shows a store-connection error and stops unless the inventory query succeeded. Otherwise
        /// it calls purchaseProduct with the pack's Android product ID and passes the player's id
        /// as a string in the second argument.
        /// </summary>
        private void StartPaymentForAndroid(PaymentShopVO vo)
        {
            if (_inventoryStatus != InventoryStatus.Succeeded)
            {
                ConfirmDialog dialog = ConfirmDialog.Build("エラー", "ストアとの接続に失敗しました。\n通信環境をご確認のうえ、時間をおいてから再度お試しください。", null, "決定");
                DialogManager.Open(dialog, true);
                return;
            }

            Debug.unityLogger.Log("課金開始 name:" + vo.name + " productID:" + vo.android_product_id);
            
            Prime31.GoogleIAB.purchaseProduct(vo.android_product_id, App.core.playerVO.id.ToString());
        }
        
        #endregion
        
        #region UpdateUI
        
        /// <summary>
        /// Destroys every row in both lists, then reloads the pack list through the proxy, which
        /// hands the result to Initialize and so starts billing setup again. Unity's Destroy takes
        /// effect at the end of the frame, so the loops still visit every child.
        /// </summary>
        public void UpdateShop()
        {
            foreach(Transform item in _itemPackContent)
            {
                Destroy(item.gameObject);
            }
            foreach(Transform item in _gemContent)
            {
                Destroy(item.gameObject);
            }

            App.proxy.paymentShopProxy.Load(Initialize);
        }

        #endregion
    }
}
