/*
 * Confirmation dialog for a one-time purchase. Initialize writes the pack name into the question,
 * shows the paid and bonus gem rows only when their amounts are nonzero, shows the price, and adds
 * one ChargeShopConfirmListItem per pack item. OnClickPurchaseButton closes the dialog first and
 * then runs the handler given to Initialize.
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
    public class ChargeShopConfirmDialog : DialogBase
    {
        [SerializeField] Text _packNameText;
        [SerializeField] GameObject _getGemListItemGO;
        [SerializeField] Text _getGemListItemNumText;
        [SerializeField] GameObject _getBonusGemListItemGO;
        [SerializeField] Text _getBonusGemListItemNumText;
        [SerializeField] GameObject _getItemListItemPrefab;
        [SerializeField] Transform _getItemParent;
        [SerializeField] Text _priceText;

        private Action _onClick;

        public void Initialize(PaymentShopVO paymentShopVO, Action onClick)
        {
            _onClick = onClick;

            _packNameText.text = paymentShopVO.name + "を購入しますか？";
            // Each gem row is hidden when its amount is zero, but its text is still written either
            // way.
            _getGemListItemGO.SetActive(paymentShopVO.add_charge_point != 0);
            _getGemListItemNumText.text = "ジェム " + "×" + paymentShopVO.add_charge_point;
            _getBonusGemListItemGO.SetActive(paymentShopVO.add_free_point != 0);
            _getBonusGemListItemNumText.text = "ジェム(ボーナス) " + "×" + paymentShopVO.add_free_point;
            _priceText.text = "￥" + paymentShopVO.price;

            // Each new row is parented with worldPositionStays false, so it takes on the layout of
            // the item container and not its prefab position.
            foreach(ItemVO item in paymentShopVO.pack_items){
                var listItem = GameObject.Instantiate(_getItemListItemPrefab).GetComponent<ChargeShopConfirmListItem>();
                listItem.Initialize(item);
                listItem.transform.SetParent(_getItemParent, false);
            }
        }

        public void OnClickPurchaseButton()
        {
            Close();
            _onClick();
        }
    }
}
