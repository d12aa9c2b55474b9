/*
 * Shows one purchasable furniture item in the room editor's shop list. It looks up the currency
 * set on the entry, colours the price by whether the held currency covers it, and enables the buy
 * button only when the item is affordable and below its holding limit. It also manages a "New"
 * badge by recording shown item codes in ShownData. A tap passes the item code to the entry's
 * onClick, and a tap on a disabled entry shows why it cannot be bought.
 */
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared.BuildingList;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Garden.BuildingList
{
    /// <summary>
    /// 部屋編集で購入する家具のリスト項目クラス
    /// </summary>
    public class ShopBuildingListItem : BuildingListItem<ShopBuilidingListItemData>
    {
        /// <summary>
        /// 無効GameObject
        /// </summary>
        [SerializeField] GameObject _disableGO = null;
        /// <summary>
        /// ボタン
        /// </summary>
        [SerializeField] Button _button = null;
        /// <summary>
        /// 所持数テキスト
        /// </summary>
        [SerializeField] Text _haveNum = null;
        /// <summary>
        /// 価格テキスト
        /// </summary>
        [SerializeField] Text _priceNum = null;
        /// <summary>
        /// アイテムアイコン
        /// </summary>
        [SerializeField] ItemIconBase _itemIconBase = null;
        /// <summary> 新規表示GO </summary>
        [SerializeField] GameObject _newGO = null;

        /// <summary>
        /// 通貨マスター
        /// </summary>
        ItemMasterVO _currencyMaster = null;

        /// <summary>
        /// 表示情報更新
        /// </summary>
        public override void UpdateContent(ShopBuilidingListItemData data)
        {
            base.UpdateContent(data);
            // Theme entries get only the base drawing. Price, overlay, badge and activation below
            // are skipped, and _currencyMaster is not refreshed for them.
            if (!string.IsNullOrEmpty(data.themeCode))
            {
                return;
            }

            // _currencyMaster is cached here for OnClickDisable, which reads it later.
            _currencyMaster = MasterVO.Instance.ItemMasterDic[data.currencyCode];
            _itemIconBase.InitializeBase(_currencyMaster.code);
            // The price turns to the disabled colour when the held currency is below the price.
            // For example, holding 500 against a price of 800 colours it.
            _priceNum.color = 
                _currencyMaster.have_num >= data.itemMaster.gardenObjectMaster.price ?
                Color.black : Jalriren.StaticValue.UIStaticValues.DISABLE_TEXT_COLOR;

            // 購入できるかどうか
            if (_currencyMaster.have_num < data.itemMaster.gardenObjectMaster.price ||
                data.itemMaster.have_num >= data.itemMaster.gardenObjectMaster.limit)
            {
                // Only the holding limit shows the overlay. For example, have_num 3 with limit 3
                // shows it. A shortage of currency alone hides the overlay but still turns the
                // button off.
                if (data.itemMaster.have_num >= data.itemMaster.gardenObjectMaster.limit)
                {
                    _disableGO.FindDeep("Text").GetComponent<Text>().text = "所持上限";
                    _disableGO.SetActive(true);
                }
                else
                {
                    _disableGO.SetActive(false);
                }
                _button.interactable = false;
            }
            else
            {
                _button.interactable = true;
                _disableGO.SetActive(false);                
            }

            // New表示
            if (ShownData.Instance.building_item_codes_in_shop == null)
            {
                // The shown-codes list may be null, so it is created on first use before it is
                // searched.
                ShownData.Instance.building_item_codes_in_shop = new List<string>();
            }
            // 購入画面で表示済みのNew表示は消す
            if (ShownData.Instance.building_item_codes_in_shop.Contains(_data.itemCode))
            {
                _newGO.SetActive(false);
            }
            else
            {
                // The code is recorded the first time it is drawn, so any later redraw of the same
                // item hides the badge. ShopBuildingWindow.Close saves this list.
                ShownData.Instance.building_item_codes_in_shop.Add(_data.itemCode);

                // アップロード前に使ったアイテムはNew表示が消える
                if (App.core.items.Exists(a => a.item_code == _data.itemCode))
                {
                    // An item already present in the core item list never shows the badge, even
                    // the first time it is drawn.
                    _newGO.SetActive(false);
                }
                else
                {
                    _newGO.SetActive(true);
                }
            }
            
            // The price is formatted with comma separators, and the held count is prefixed with a
            // multiplication sign.
            _priceNum.text = Utils.ConvertIntegerToCommaString(data.itemMaster.gardenObjectMaster.price);
            _haveNum.text = "×" + data.itemMaster.have_num;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// クリックした時のコールバック
        /// </summary>
        public void OnClick()
        {
            // Entries without data or without a click delegate ignore taps.
            if (_data == null || _data.onClick == null)
            {
                return;
            }

            _data.onClick.Invoke(_data.itemCode);
        }

        /// <summary>
        /// 無効をクリックした時のコールバック
        /// </summary>
        public void OnClickDisable()
        {
            // The holding limit is checked before the currency. An item that is both at its limit
            // and unaffordable shows only the limit message, and an entry failing neither check
            // shows nothing.
            if (data.itemMaster.have_num >= data.itemMaster.gardenObjectMaster.limit)
            {
                Jalriren.SceneController.ShortMessage.Show("これ以上購入することができません");
            }
            else if (_currencyMaster.have_num < data.itemMaster.gardenObjectMaster.price)
            {
                Jalriren.SceneController.ShortMessage.Show(_currencyMaster.name + "が足りません");
            }
        }
    }
}
