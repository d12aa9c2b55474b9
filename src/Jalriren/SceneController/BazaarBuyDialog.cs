/*
 * Shows a purchase confirmation for one bazaar listing and lets the player choose a quantity
 * before buying. Initialize fills the item, price and currency fields once and stores the
 * callbacks. OnClickChangeQuantityButton changes the quantity, and SetNums redraws the count and
 * cost that depend on it. OnClickBuyButton checks the cost against the held currency and then
 * passes the purchase to the bazaar proxy. The proxy's success or error path closes the dialog and
 * then invokes the matching stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.SceneController
{
    public class BazaarBuyDialog : DialogBase
    {
        [SerializeField] private ItemIcon _itemIcon;
        [SerializeField] private Text _itemNameText;
        [SerializeField] private Text _singlePriceText;
        [SerializeField] private Text _priceText;
        [SerializeField] private Text _bazaarMarginText;

        [SerializeField] private GameObject _currencyHaveNumManaIconGO;
        [SerializeField] private GameObject _currencyHaveNumCoinIconGO;
        [SerializeField] private Text _currencyHaveNumText;
        [SerializeField] private GameObject _currencyExpendNumManaIconGO;
        [SerializeField] private GameObject _currencyExpendNumCoinIconGO;
        [SerializeField] private Text _currencyExpendNumText;

        [SerializeField] private GameObject _buyNumAreaGO;
        [SerializeField] private Text _itemBuyNumText;
        [SerializeField] private Button _buyNumPlusButton;
        [SerializeField] private Button _buyNumMinusButton;
        [SerializeField] private Button _buyNumPlusTenButton;

        /// <summary>
        /// Set by Initialize and read by every other handler, so Initialize must run before any
        /// button is used.
        /// </summary>
        private MarketItemVO _marketItem;
        private Action _buyCallback;
        private Action _buyErrorCallback;
        private Action _onClickShowLog;

        private int _buyNum = 1;

        public void Initialize(MarketItemVO marketItem, Action buyCallback, Action buyErrorCallback, Action onClickShowLog)
        {
            this.gameObject.SetActive(true);
            _marketItem = marketItem;
            _buyCallback = buyCallback;
            _buyErrorCallback = buyErrorCallback;
            _onClickShowLog = onClickShowLog;

            _itemIcon.Initialize(marketItem.item_code, 128, marketItem.count);
            _itemNameText.text = MasterVO.Instance.ItemMasterDic[marketItem.item_code].name;
            _singlePriceText.text = marketItem.price.ToString("N0");
            _priceText.text = marketItem.totalPrice.ToString("N0");
            // market_tax is shown as a whole number with a percent sign, e.g. 5 renders as
            // "＋手数料5%".
            _bazaarMarginText.text = "＋手数料" + App.core.gameInfoVO.market_tax.ToString() + "%";

            var itemMaster = MasterVO.Instance.ItemMasterDic[marketItem.item_code];
            int buyTotalPrice = _marketItem.GetPriceWithMargin(_buyNum);
            // Weapons show no quantity controls, so the purchase uses whatever _buyNum already
            // holds.
            if (itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.WEAPON)
            {
                _buyNumAreaGO.SetActive(false);
            }

            // The mana icons show when the listing's currency is the bazaar mana code, and the
            // coin icons are set to the opposite, so each row shows one icon.
            _currencyHaveNumManaIconGO.SetActive(marketItem.currencyMaster.code == MarketItemVO.BAZAAR_MANA_CODE);
            _currencyExpendNumManaIconGO.SetActive(_currencyHaveNumManaIconGO.activeSelf);

            _currencyHaveNumCoinIconGO.SetActive(!_currencyHaveNumManaIconGO.activeSelf);
            _currencyExpendNumCoinIconGO.SetActive(!_currencyHaveNumManaIconGO.activeSelf);

            // The held amount turns red through rich text when it is below the cost of the current
            // quantity. It is computed only here; SetNums does not refresh it.
            _currencyHaveNumText.text = buyTotalPrice <= marketItem.currencyMaster.have_num_in_bazaar ?
                marketItem.currencyMaster.have_num_in_bazaar.ToString("N0") :
                "<color=#d9153a>" + marketItem.currencyMaster.have_num_in_bazaar.ToString("N0") + "</color>";

            SetNums();
        }

        public void OnClickChangeQuantityButton(int num)
        {
            // Clamps to the listing count, then to the units the held currency covers (integer
            // division floors), and finally to at least 1. E.g. count 5, have_num 300, price 100,
            // _buyNum 1, num +10: Min(5, 3, 11) is 3, and Max(3, 1) is 3.
            _buyNum = Mathf.Max(Mathf.Min(_marketItem.count, _marketItem.currencyMaster.have_num / _marketItem.price, _buyNum + num), 1);
            SetNums();
        }

        private void SetNums()
        {
            _itemBuyNumText.text = _buyNum.ToString("N0");
            _currencyExpendNumText.text = _marketItem.GetPriceWithMargin(_buyNum).ToString("N0");
        }

        public void OnClickBuyButton()
        {
            // This check includes the margin, so a quantity that passed the per-unit clamp can
            // still be refused here.
            if (_marketItem.GetPriceWithMargin(_buyNum) > _marketItem.currencyMaster.have_num)
            {
                ShortMessage.Show("所持金が足りません");
            }
            else
            {
                App.proxy.bazaarProxy.Buy(_marketItem, _buyNum,
                    delegate
                    {
                        // In both paths Close runs before the caller's callback.
                        Close();
                        _buyCallback();
                    },
                    delegate
                    {
                        Close();
                        _buyErrorCallback();
                    }
                );
            }
        }

        public void OnClickShowLogButton()
        {
            _onClickShowLog();
        }

        public void OnClickCancelButton()
        {
            Close();
        }
    }
}
