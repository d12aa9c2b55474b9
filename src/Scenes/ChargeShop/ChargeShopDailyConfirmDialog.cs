/*
 * Confirmation dialog for a daily subscription pack. Initialize fills the same gem, bonus and
 * price rows as the one-time dialog. It also makes the buy button interactable only when the pack
 * is purchasable, builds a title from the day count and the daily reset time, and adds a
 * description of how daily items are received and how buying again extends the period.
 * OnClickPurchaseButton closes the dialog and runs the handler. OnClickPurchaseButtonWhenInActive
 * only shows a short "already purchased" message.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine;
using UnityEngine.UI;

using Scenes.Shared.Icon;

using Jalriren.VO;

namespace Scenes.ChargeShop
{
    public class ChargeShopDailyConfirmDialog : DialogBase
    {
        [SerializeField] Text _packNameText;
        [SerializeField] GameObject _getGemListItemGO;
        [SerializeField] Text _getGemListItemNumText;
        [SerializeField] GameObject _getBonusGemListItemGO;
        [SerializeField] Text _getBonusGemListItemNumText;
        [SerializeField] Text _titleText;
        [SerializeField] GameObject _getItemListItemPrefab;
        [SerializeField] Transform _getItemParent;
        [SerializeField] Text _descriptionText;
        [SerializeField] Text _priceText;
        [SerializeField] Button _buyButton;

        private Action _onClick;

        public void Initialize(PaymentShopVO paymentShopVO, Action onClick)
        {
            _onClick = onClick;

            _buyButton.interactable = paymentShopVO.purchasable;

            _packNameText.text = paymentShopVO.name;
            _getGemListItemGO.SetActive(paymentShopVO.add_charge_point != 0);
            _getGemListItemNumText.text = "ジェム " + "×" + paymentShopVO.add_charge_point;
            _getBonusGemListItemGO.SetActive(paymentShopVO.add_free_point != 0);
            _getBonusGemListItemNumText.text = "ジェム(ボーナス) " + "×" + paymentShopVO.add_free_point;
            _priceText.text = "￥" + paymentShopVO.price;
            // The reset time is parsed from the server's reset string, and only its hour and
            // minute are used, zero-padded, so 5:00 shows "05:00". DateTime.Parse throws if the
            // string is not a parsable date.
            var date = DateTime.Parse(App.core.gameInfoVO.date_time_string_to_reset_day);
            _titleText.text = "・" + paymentShopVO.subscribable_days + "日間、ログイン時に入手(" + date.Hour.ToString("00") + ":" + date.Minute.ToString("00") + "更新)";
            foreach(ItemVO item in paymentShopVO.pack_items){
                var listItem = GameObject.Instantiate(_getItemListItemPrefab).GetComponent<ChargeShopConfirmListItem>();
                listItem.Initialize(item);
                listItem.transform.SetParent(_getItemParent, false);
                // Each row is moved to the end, and the description's parent is then moved after
                // all of them, so the description block always ends the list.
                listItem.transform.SetAsLastSibling();
            }
            _descriptionText.text = "※ログイン時に入手できるアイテムは「贈り物」から受け取れます。ログインしなかった日の分は受け取れませんのでご注意下さい。"
                        + "\n※" + paymentShopVO.name + "は、期間終了3日前から再び購入でき、期間が" + paymentShopVO.subscribable_days + "日延長されます。";
            _descriptionText.transform.parent.SetAsLastSibling();
        }

        public void OnClickPurchaseButton()
        {
            Close();
            _onClick();
        }


        public void OnClickPurchaseButtonWhenInActive()
        {
            ShortMessage.Show("購入済みです");
        }
    }
}
