/*
 * Loads the payment shop list and sends purchase-related requests. PreparePayment forwards the
 * shop code and age type, and AfterPayment forwards the store receipt, transaction id and client
 * version; both hand the raw JSON response back. BuyAP spends power for AP and updates the cached
 * player from gameInfoVO. Load builds PaymentShopVOs, including their pack items, from the
 * returned array.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Jalriren.VO;
using Jalriren.Core;

namespace Jalriren.Proxy
{
    public class PaymentShopProxy : BaseProxy
    {
        /// <summary>
        /// Sent as os_type in both PreparePayment and AfterPayment.
        /// </summary>
        private const int os_type = 2;

        public PaymentShopProxy()
        { }

        public void Load(Action<List<PaymentShopVO>> callback)
        {
            loader.GetJSON(url: "/api/payment_shops.json", data: null, callback: (JsonData json) =>
            {
                // callback is called without a null check, so it must be supplied.
                callback(BuildPaymentShopVOs(json));
            });
        }

        public void PreparePayment(int shop_code, int age_type, Action<JsonData> callback)
        {
            JsonData postData = new JsonData();
            postData["shop_code"] = shop_code;
            postData["age_type"] = age_type;
            postData["os_type"] = os_type;
            loader.PostJSON(url: "/api/payment_shops/prepare_payment.json", data: postData, callback: (JsonData json) =>
            {
                callback(json);
            });
        }

        public void AfterPayment(string productID, string receipt, string transactionID, string clientVersion, Action<JsonData> callback, AppLoader.ErrorCallback error_callback)
        {
            JsonData postData = new JsonData();
            // The transaction id is sent under the purchase_token key.
            postData["purchase_token"] = transactionID;
            postData["receipt_data"] = receipt;
            postData["product_id"] = productID;
            postData["os_type"] = os_type;
            postData["client_version"] = clientVersion;
            loader.PostJSON(url: "/api/payment_shops/after_payment.json", data: postData, callback: (JsonData json) =>
            {
                callback(json);
            }, error_callback: error_callback);
        }

        public void BuyAP(Action callback, AppLoader.ErrorCallback error_callback = null)
        {
            loader.PostJSON(url: "/api/payment_shops/buy_ap.json", callback: (JsonData json) =>
            {
                // After the server succeeds, the AP gain and power cost come from the cached
                // gameInfoVO, not from the response. For example, paid_ap 10 and paid_ap_power 5
                // add 10 AP and remove 5 power. The spend is reported to AppsFlyerManager before
                // the values change.
                int paid_ap_power = App.core.gameInfoVO.paid_ap_power;
                AppsFlyerManager.Instance.trackSpentingPower(AppsFlyerManager.SpentPowerType.Ap, paid_ap_power);
                App.core.playerVO.ap += App.core.gameInfoVO.paid_ap;
                App.core.playerVO.power -= App.core.gameInfoVO.paid_ap_power;
                callback();
            }, error_callback: error_callback);
        }

        private List<PaymentShopVO> BuildPaymentShopVOs(JsonData json)
        {
            List<PaymentShopVO> paymentShopVOs = new List<PaymentShopVO>();

            for (int i = 0; i < json.Count; i++)
            {
                PaymentShopVO paymentShopVO = BuildPaymentShopVO(json[i]);
                paymentShopVOs.Add(paymentShopVO);
            }

            return paymentShopVOs;
        }

        /// <summary>
        /// Each shop must have a pack_items array. Every entry becomes an ItemVO through
        /// BuildItemVO, and its num is overwritten with the entry's quantity.
        /// </summary>
        private PaymentShopVO BuildPaymentShopVO(JsonData json)
        {
            PaymentShopVO paymentShopVO = new PaymentShopVO();

            json2vo(paymentShopVO, json);

            JsonData jsonPackItem = json["pack_items"];
            List<ItemVO> itemVOList = new List<ItemVO>();

            for (int j = 0; j < jsonPackItem.Count; j++)
            {
                ItemVO item = BuildItemVO(jsonPackItem[j]);
                item.num = (int)jsonPackItem[j]["quantity"];
                // A JSON null end_at leaves the field unset. Otherwise DateTime.Parse reads the
                // text using the current culture.
                JsonData jd = json["end_at"];
                if (jd != null) {
                    paymentShopVO.end_at = DateTime.Parse(jd.ToString());
                }
                itemVOList.Add(item);
            }

            paymentShopVO.pack_items = itemVOList;

            return paymentShopVO;
        }
    }
}
