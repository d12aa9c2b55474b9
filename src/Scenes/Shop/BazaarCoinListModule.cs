/*
 * Bazaar shop header that shows mana and coin holdings and highlights the selected currency, or
 * instead shows the listing count against its maximum. Start captures colours from the authored
 * scene state, SetSelectedCurrency swaps them between the two rows, and DispCurrencyOrSellNum
 * toggles which block is visible. The plus button spends a POWER-kind item to raise the listing
 * limit, then redraws through SetSellNum.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;

namespace Scenes.Shop
{
    public class BazaarCoinListModule : MonoBehaviour
    {
        [SerializeField] private GameObject _currencyParent;
        [SerializeField] private GameObject _sellNumParent;
        [SerializeField] private Image _manaValueBgImage;
        [SerializeField] private Image _manaValueIconImage;
        [SerializeField] private GameObject _manaValueSelectedCursor;
        [SerializeField] private Text _manaValueText;
        [SerializeField] private Image _coinValueBgImage;
        [SerializeField] private Image _coinValueIconImage;
        [SerializeField] private GameObject _coinValueSelectedCursor;
        [SerializeField] private Text _coinValueText;
        [SerializeField] private Text _sellNumText;

        /// <summary>
        /// Captured in Start: the mana row's authored colours become the selected look and the coin
        /// row's the unselected look. The prefab must therefore be authored with mana selected.
        /// </summary>
        private Color _selectedBgColor;
        private Color _selectedIconColor;
        private Color _selectedTextColor;
        private Color _unSelectedBgColor;
        private Color _unSelectedIconColor;
        private Color _unSelectedTextColor;

        private int _currentSellNum;

        void Start()
        {
            _selectedBgColor = _manaValueBgImage.color;
            _selectedIconColor = _manaValueIconImage.color;
            _selectedTextColor = _manaValueText.color;
            _unSelectedBgColor = _coinValueBgImage.color;
            _unSelectedIconColor = _coinValueIconImage.color;
            _unSelectedTextColor = _coinValueText.color;
        }

        /// <summary>
        /// Called before Start, this would apply default transparent-black colours, since the
        /// fields are still unset.
        /// </summary>
        public void SetSelectedCurrency(bool isMana = true)
        {
            _manaValueBgImage.color = isMana ?
                _selectedBgColor : _unSelectedBgColor;
            _manaValueIconImage.color = isMana ?
                _selectedIconColor : _unSelectedIconColor;
            _manaValueText.color = isMana ?
                _selectedTextColor : _unSelectedTextColor;
            _manaValueSelectedCursor.SetActive(isMana);

            _coinValueBgImage.color = isMana ?
                _unSelectedBgColor : _selectedBgColor;
            _coinValueIconImage.color = isMana ?
                _unSelectedIconColor : _selectedIconColor;
            _coinValueText.color = isMana ?
                _unSelectedTextColor : _selectedTextColor;
            _coinValueSelectedCursor.SetActive(!isMana);
        }

        /// <summary>
        /// true shows the currency block and hides the listing count; false does the reverse.
        /// </summary>
        public void DispCurrencyOrSellNum(bool dispCurrencyInfo = true)
        {
            _currencyParent.SetActive(dispCurrencyInfo);
            _sellNumParent.SetActive(!dispCurrencyInfo);
        }

        public void OnClickSellNumPlusButton()
        {
            // The first item master of kind POWER is the item spent; its have_num is compared with
            // the expansion cost.
            ItemMasterVO musicInstrument = MasterVO.Instance.item_masters.Find(a => a.kind == (int)ItemMasterVO.ITEM_KIND.POWER);
            if (App.core.gameInfoVO.point_to_expand_market_item_count > musicInstrument.have_num)
            {
                // When there are too few, only a message with the required amount is shown, and no
                // dialog opens.
                Jalriren.SceneController.ShortMessage.Show("最大同時出品数の拡張には" + App.core.gameInfoVO.point_to_expand_market_item_count + "の" + musicInstrument.name + "が必要です");
            }
            else
            {
                Jalriren.SceneController.YesNoDialog dialog = Jalriren.SceneController.YesNoDialog.Build(
                    "確認",
                    musicInstrument.name + "を" + App.core.gameInfoVO.point_to_expand_market_item_count + "個消費して、最大同時出品数の上限を" + App.core.gameInfoVO.market_item_count_to_be_expanded + "拡張しますか？",
                    delegate
                    {
                        App.proxy.bazaarProxy.Expand(
                            delegate {
                                Jalriren.SceneController.ShortMessage.Show("最大同時出品数を拡張しました");
                                // Redraws with the stored count so the text picks up the new
                                // max_market_item_count.
                                SetSellNum(_currentSellNum);
                            });
                    },
                    null,
                    "決定",
                    "戻る"
                );
                // The confirm path runs the Expand proxy; the cancel callback is null.
                Jalriren.SceneController.DialogManager.Open(dialog, true);
            }
        }

        public void SetSellNum(int currentSellNum)
        {
            // Stored so the expand callback can redraw with the same count.
            _currentSellNum = currentSellNum;
            _sellNumText.text = "出品数" + currentSellNum + "/" + App.core.playerVO.max_market_item_count;
        }

        public void SetNum()
        {
            // Both values are the have_num of the bazaar mana and coin item masters, formatted
            // with thousands separators.
            _manaValueText.text = MasterVO.Instance.ItemMasterDic[MarketItemVO.BAZAAR_MANA_CODE].have_num.ToString("N0");
            _coinValueText.text = MasterVO.Instance.ItemMasterDic[MarketItemVO.BAZAAR_COIN_CODE].have_num.ToString("N0");
        }
    }
}
