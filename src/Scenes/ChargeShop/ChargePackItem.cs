/*
 * Builds the shop card for an item pack. SetData tints the card for campaigns, fills the gem and
 * price labels and shows a countdown when the pack has an end time. It then shows either a
 * subscription day count or a remaining purchase count, or covers the card when neither applies.
 * Finally it adds one line-up row per pack item and starts an asynchronous icon load. OnClick
 * forwards to the handler given to SetData, and Dispose releases the icon load subscription, if
 * there is one, before destroying the card's GameObject.
 */
using System;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Scenes.Shared.Icon;
using Jalriren.SceneController;

namespace Scenes.ChargeShop
{
    public class ChargePackItem : MonoBehaviour
    {
        [SerializeField] private Text _titleText;
        [SerializeField] private Image _packBgImage;
        [SerializeField] private Color _packBgColorWhenCampaign;
        [SerializeField] private RawImage _packIconRawImage;
        [SerializeField] private Text _totalGemNumText;
        [SerializeField] private Text _gemNumText;
        [SerializeField] private Text _omakeGemNumText;
        [SerializeField] private Text _priceText;
        [SerializeField] private GameObject _limitNumGO;
        [SerializeField] private Text _limitNumText;
        [SerializeField] private GameObject _dailyNumGO;
        [SerializeField] private Text _dailyNumText;
        [SerializeField] private GameObject _remainingTimeGO;
        [SerializeField] private Text _remainingTimeText;
        [SerializeField] private GameObject _packItemPrefab;
        [SerializeField] private Transform _packItemContent;
        [SerializeField] private GameObject _disableCoverModalGO;
        [SerializeField] private Text _disableCoverLabelText;

        private Action _onClick;

        /// <summary>
        /// Handle returned by the icon load in SetData. Dispose keeps it so it can release it.
        /// </summary>
        private IDisposable _loadIconSubScription;

        public void SetData(PaymentShopVO paymentShopVO, Action onClick)
        {
            gameObject.SetActive(true);
            _onClick = onClick;

            // Campaign packs use the serialized campaign colour, and all others reset to white.
            _packBgImage.color = paymentShopVO.campaign ? _packBgColorWhenCampaign : Color.white;
            _titleText.text = paymentShopVO.name;
            _totalGemNumText.text = "×" + ((int)paymentShopVO.add_charge_point + (int)paymentShopVO.add_free_point);
            _gemNumText.text = "ジェム×" + paymentShopVO.add_charge_point;
            if (paymentShopVO.add_free_point != 0)
            {
                _omakeGemNumText.text = "＋ボーナス" + paymentShopVO.add_free_point;
            }
            else
            {
                _omakeGemNumText.text = string.Empty;
            }
            _priceText.text = "￥<color=#ffffffff>" + paymentShopVO.price + "</color>";

            //残り時間
            if (paymentShopVO.end_at.CompareTo(default(DateTime)) != 0)
            {
                _remainingTimeGO.SetActive(true);
                // Over 24 hours shows days, under 1 hour shows minutes, and anything else shows
                // hours. Each value rounds up by flooring and adding one, so 30 hours gives
                // floor(1.25+1)=2 days, 5.5 hours gives 6 hours, and 10.2 minutes gives 11
                // minutes.
                var aw = paymentShopVO.end_at - App.Now;
                if (aw.TotalHours > 24)
                {
                    _remainingTimeText.text = "あと" + (Mathf.FloorToInt((float)aw.TotalHours / 24 + 1)) + "日";
                }
                else if (aw.TotalHours < 1)
                {
                    _remainingTimeText.text = "あと" + (Mathf.FloorToInt((float)aw.TotalMinutes + 1)) + "分";
                }
                else
                {
                    _remainingTimeText.text = "あと" + (Mathf.FloorToInt((float)aw.TotalHours + 1)) + "時間";
                }
            }
            else
            {
                _remainingTimeGO.SetActive(false);
                _remainingTimeText.text = string.Empty;
            }

            //購入上限数
            _limitNumGO.SetActive(false);
            // Both badges start hidden, so at most one of the cases below turns a badge on.
            _dailyNumGO.SetActive(false);
            // Subscription packs show their day count. A nonzero remain_days also covers the card
            // with a "valid for N more days" label.
            if (paymentShopVO.subscribable_days != 0)
            {
                _dailyNumGO.SetActive(true);
                _dailyNumText.text = paymentShopVO.subscribable_days.ToString();
                if (paymentShopVO.remain_days != 0)
                {
                    _disableCoverModalGO.SetActive(true);
                    _disableCoverLabelText.text = "あと" + paymentShopVO.remain_days + "日有効";
                }
            }
            else if (paymentShopVO.maximum_count - paymentShopVO.current_count > 0)
            {
                _limitNumGO.SetActive(true);
                _limitNumText.text = (paymentShopVO.maximum_count - paymentShopVO.current_count).ToString() + "<size=20>個</size>";
            }
            else if (paymentShopVO.maximum_count != 0)
            {
                _disableCoverModalGO.SetActive(true);
                _disableCoverLabelText.text = "購入済み";
            }

            //パック内容
            foreach (ItemVO item in paymentShopVO.pack_items)
            {
                var newItem = GameObject.Instantiate(_packItemPrefab).GetComponent<ChargePackItemLineUp>();
                newItem.Initialize(item, paymentShopVO.subscribable_days != 0 ? true : false);
                newItem.transform.SetParent(_packItemContent, false);
            }

            // The icon stays hidden until the asset bundle arrives. The loaded asset is then cast
            // to Texture2D and shown.
            _packIconRawImage.enabled = false;
            _loadIconSubScription = SceneLoader.Instance.LoadAssetBundleAsync(
                paymentShopVO.icon_path,
                (asset) =>
                {
                    _packIconRawImage.texture = (Texture2D)asset;
                    _packIconRawImage.enabled = true;
                }
                );
        }

        public void OnClick()
        {
            _onClick();
        }

        /// <summary>
        /// Releases the icon load before destroying the card. The handle is set to null, so a
        /// second call skips the release.
        /// </summary>
        public void Dispose()
        {
            if (_loadIconSubScription != null)
            {
                _loadIconSubScription.Dispose();
                _loadIconSubScription = null;
            }

            Destroy(gameObject);
        }

    }
}
