/*
 * Drives the bazaar screen in one of two modes, buying or selling, fixed when Initialize runs.
 * Initialize loads the player's own listings into _mySellList, then the per-item exhibit counts,
 * then builds the first list. The tab, index and my-list views each fetch data through
 * App.proxy.bazaarProxy and swap panels with ChangeDispBazaarList, which fades out whichever panel
 * _currentAnimator points at. Sell, buy, cancel and log dialogs are instantiated from prefab
 * fields, and their callbacks reload _mySellList or re-click the active tab to refresh. IsActive
 * and the sell-limit check both read _mySellList, so it must be loaded before lists or dialogs use
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;
using Scenes.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    public class BazaarScreen : ScreenBase
    {
        [SerializeField] private Text _titleText;
        [SerializeField] private BazaarCoinListModule _bazaarCoinListModule;
        [SerializeField] private BazaarListController _bazaarListController;
        [SerializeField] private BazaarIndexListController _bazaarIndexListController;
        [SerializeField] private BazaarMyListController _bazaarMyListController;
        [SerializeField] private GameObject _bazaarSellDialogBase;
        [SerializeField] private GameObject _bazaarBuyDialogBase;
        [SerializeField] private GameObject _bazaarCancelDialogBase;
        [SerializeField] private GameObject _bazaarLogDialogBase;
        [SerializeField] private List<ShopTabButton> _shopTabButtons;
        /// <summary>
        /// Set only in Initialize; it chooses the title, how a row click is handled and which rule
        /// IsActive applies.
        /// </summary>
        private bool isBuy { get; set; }
        /// <summary>
        /// The player's own listings, replaced on every LoadMySellList; it stays null until the
        /// first GetSellList callback has run.
        /// </summary>
        private List<MarketItemVO> _mySellList;
        /// <summary>
        /// The panel currently shown; ChangeDispBazaarList fades it out and then points this at the
        /// incoming panel.
        /// </summary>
        private Animator _currentAnimator;
        /// <summary>
        /// Item kind used for the first list built in Initialize and for tab index 2.
        /// </summary>
        private const int defaultKind = 999;
        
        private Action<string> _onClickDetail;
        private Action _onClose;
        /// <summary>
        /// The nested callbacks fix the order: own listings load first so IsActive can check them,
        /// then exhibit counts, then finishInitialize runs. The main list is shown directly without
        /// the fade coroutine, and its animator is recorded as current so the next swap fades it
        /// out.
        /// </summary>
        public void Initialize(bool a_isBuy, Action<string> onClickDetail, Action finishInitialize, Action onClose) {
            _onClickDetail = onClickDetail;
            isBuy = a_isBuy;
            _onClose = onClose;
            _shopTabButtons.ForEach(a => a.Iniailize(isBuy));
            
            _titleText.text = "バザー：" + (isBuy ? "購入所" : "出品所");
            _bazaarCoinListModule.SetNum();

            LoadMySellList(() => {
                App.proxy.bazaarProxy.GetBazaarList(jsonData => {
                    var items = CreateBazaarItemList(defaultKind, jsonData, false);
                    finishInitialize();
                    
                    _currentAnimator = _bazaarListController.animator;
                    _bazaarListController.Initialize(items, IsActive, OnClickBazaarListItem, OnClickBazaarListItemDetailButton, isBuy);
                });
            });
        }

        public void LoadMySellList(Action callBack = null)
        {
            App.proxy.bazaarProxy.GetSellList(vos =>
            {
                _mySellList = vos;
                callBack?.Invoke();
            });
        }
        
        /// <summary>
        /// Exhibit rows are built as soon as the data arrives, but callback and the list Initialize
        /// run only after the previous panel has faded out.
        /// </summary>
        public void OpenBazaarList(int kind, bool isGeneralWeapon = true, Action callback = null) {
            _bazaarCoinListModule.DispCurrencyOrSellNum();
                
            App.proxy.bazaarProxy.GetBazaarList(jsonData =>
            {
                var items = CreateBazaarItemList(kind, jsonData, isGeneralWeapon);
                StartCoroutine(ChangeDispBazaarList(_bazaarListController.animator, () => {
                    callback?.Invoke();
                    // Category passed to the list: 0 for any kind except 1; for kind 1 it is 1
                    // when isGeneralWeapon is true and 2 otherwise. For example, tab 3 passes kind
                    // 1 with false, which gives 2.
                    var weaponCategory = kind == 1 ? (!isGeneralWeapon ? 2 : 1) : 0;
                    _bazaarListController.Initialize(items, IsActive, OnClickBazaarListItem, OnClickBazaarListItemDetailButton, isBuy, weaponCategory);
                }));
            });
        }

        /// <summary>
        /// Fetches the listings for a single item code and shows them in the index panel, with
        /// OpenBuyItemDialog as the row handler.
        /// </summary>
        public void OpenIndexList(string itemCode, Action callback = null)
        {
            _bazaarCoinListModule.DispCurrencyOrSellNum();
            
            App.proxy.bazaarProxy.GetIndex(itemCode, vos =>
            {
                StartCoroutine(ChangeDispBazaarList(_bazaarIndexListController.animator, () =>
                {
                    callback?.Invoke();
                    _bazaarIndexListController.Initialize(MasterVO.Instance.ItemMasterDic[itemCode].name, vos, OpenBuyItemDialog);
                }));
            });
        }

        /// <summary>
        /// Reads the cached _mySellList without refetching, so any caller that changes listings
        /// must reload it first, as the cancel dialog does.
        /// </summary>
        public void OpenMyList(Action callback = null)
        {
            _bazaarCoinListModule.DispCurrencyOrSellNum(false);
            _bazaarCoinListModule.SetSellNum(_mySellList.Count);
            
            StartCoroutine(ChangeDispBazaarList(_bazaarMyListController.animator, () =>
            {
                callback?.Invoke();
                _bazaarMyListController.Initialize(_mySellList, OpenCancelItemDialog);
            }));
        }

        /// <summary>
        /// Maps tab index to item kind: 0 to 90, 1 to 22, 2 to defaultKind, and 3 and 4 both to
        /// kind 1. Tab 3 passes isGeneralWeapon false and tab 4 leaves it true; both also pass
        /// false to SetSelectedCurrency. Any other index does nothing.
        /// </summary>
        public void OnClickShopTabButton(int index)
        {
            var kind = 0;
            switch (index)
            {
                case 0:
                    kind = 90;
                    _bazaarCoinListModule.SetSelectedCurrency();
                    OpenBazaarList(kind);
                    break;
                case 1:
                    kind = 22;
                    _bazaarCoinListModule.SetSelectedCurrency();
                    OpenBazaarList(kind);
                    break;
                case 2:
                    kind = defaultKind;
                    _bazaarCoinListModule.SetSelectedCurrency();
                    OpenBazaarList(kind);
                    break;
                case 3:
                    kind = 1;
                    _bazaarCoinListModule.SetSelectedCurrency(false);
                    OpenBazaarList(kind, false);
                    break;
                case 4:
                    kind = 1;
                    _bazaarCoinListModule.SetSelectedCurrency(false);
                    OpenBazaarList(kind);
                    break;
            }
        }

        public void OnClickMyListButton()
        {
            OpenMyList();
        }

        /// <summary>
        /// Turns on only the button at index; an index outside the list turns every button off.
        /// </summary>
        public void SetTabCheck(int index) {
            for (var i = 0; i < _shopTabButtons.Count; i++)
            {
                _shopTabButtons[i].SetIsOn(i == index);
            }
        }

        /// <summary>
        /// In buy mode a row is inactive when nobody has exhibited it (exhibitNum 0). In sell mode
        /// it is inactive when have_num_in_bazaar is 0 or the player already has a listing with
        /// that item code, so a second listing of the same code can't be started from the list.
        /// </summary>
        private bool IsActive(BazaarItem item)
        {
            return !((isBuy && item.exhibitNum  == 0) ||
                    (!isBuy && (item.itemMaster.have_num_in_bazaar == 0 || _mySellList.Exists(a => a.item_code == item.itemMaster.code))));
        }

        /// <summary>
        /// Buy mode opens the listings for the item; sell mode opens the sell dialog for it.
        /// </summary>
        public void OnClickBazaarListItem(string itemCode) {
            if (isBuy) {
                OpenIndexList(itemCode);
            }
            else {
                OpenSellItemDialog(itemCode);
            }
        }

        /// <summary>
        /// Refreshes the current view by invoking the onClick of the first tab button whose isOn is
        /// true.
        /// </summary>
        public void ClickReloadButton()
        {
            _shopTabButtons.Find(a => a.isOn).onClick.Invoke();
        }

        /// <summary>
        /// With 5 listings and a max_market_item_count of 5, the count is at the limit. In that
        /// case a yes/no dialog is shown whose yes action is the sell-count plus button, and no
        /// sell dialog opens.
        /// </summary>
        private void OpenSellItemDialog(string itemCode) {
            var total = _mySellList.Count;
            if (total >= App.core.playerVO.max_market_item_count)
            {
                var yesNoDialog = YesNoDialog.Build("確認", "これ以上出品できません。\nジェムを消費し、同時に出品出来るアイテムの数を増やすことができます。", _bazaarCoinListModule.OnClickSellNumPlusButton);
                DialogManager.Open(yesNoDialog);
                return;
            }

            App.proxy.bazaarProxy.GetMinimumuPrice(itemCode, (marketItemVO) =>
            {
                // When no listing exists the callback value is null, and the suggested minimum
                // falls back to 0.
                int minimum = marketItemVO?.price ?? 0;

                var dialog = Instantiate(_bazaarSellDialogBase).GetComponent<BazaarSellDialog>();
                dialog.Initialize(itemCode, minimum, () =>
                {
                    // Listings are reloaded before the tab refresh, so IsActive already sees the
                    // new listing when the rows redraw.
                    LoadMySellList(() => { ClickReloadButton(); });
                }, () =>
                {
                    OpenBazaarLogDialog(itemCode);
                });
                
                DialogManager.Open(dialog);
            });
        }

        private void OpenBuyItemDialog(MarketItemVO vo) {
            var dialog = Instantiate(_bazaarBuyDialogBase).GetComponent<BazaarBuyDialog>();
            // Both the first and second callbacks refresh the currency counts and the list; only
            // the first shows the purchase-complete message.
            dialog.Initialize(vo, () =>
            {
                _bazaarCoinListModule.SetNum();
                ClickReloadButton();
                ShortMessage.Show("購入完了");
            }, () =>
            {
                _bazaarCoinListModule.SetNum();
                ClickReloadButton();
            },
            () => OpenBazaarLogDialog(vo.item_code));
            
            DialogManager.Open(dialog);
        }

        private void OpenCancelItemDialog(MarketItemVO vo)
        {
            var dialog = Instantiate(_bazaarCancelDialogBase).GetComponent<BazaarCancelDialog>();
            dialog.Initialize(vo, () =>
            {
                // The cache is reloaded before OpenMyList, because OpenMyList only reads it.
                LoadMySellList(() =>
                {
                     OpenMyList();
                     ShortMessage.Show("キャンセルしました");
                });
            });
            
            DialogManager.Open(dialog);
        }

        public void OpenBazaarLogDialog(string itemCode) {
            App.proxy.bazaarProxy.GetLog(itemCode, list => {
                // An empty history shows a short message instead of opening an empty dialog.
                if (list.Count == 0)
                {
                    ShortMessage.Show("このアイテムの売買履歴は存在しません");
                    return;
                }

                var dialog = Instantiate(_bazaarLogDialogBase).GetComponent<BazaarLogDialog>();
                dialog.Initialize(list);
                DialogManager.Open(dialog);
            });
        }

        public void OnClickBazaarListItemDetailButton(string itemCode) {
            // Forwards to the handler passed to Initialize.
            _onClickDetail(itemCode);
        }
        
        /// <summary>
        /// If the current panel is active, its out animation plays and the coroutine waits until
        /// layer 0 normalizedTime reaches 1, then hides it. The callback runs only after that, so
        /// new data is filled in while neither panel is visible. The incoming panel then becomes
        /// _currentAnimator and fades in. If it was already current, it fades out and back in.
        /// </summary>
        private IEnumerator ChangeDispBazaarList(Animator inAnimator, Action callbackAfterFadeOut = null) {
            if (_currentAnimator != null && _currentAnimator.gameObject.activeSelf) {
                _currentAnimator.PlayOutAnimation();
                yield return new WaitWhile(() => _currentAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1);
                _currentAnimator.gameObject.SetActive(false);
            }

            callbackAfterFadeOut?.Invoke();

            inAnimator.gameObject.SetActive(true);
            _currentAnimator = inAnimator;
            inAnimator.PlayInAnimation();
            yield return new WaitWhile(() => inAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1);
        }
        
        /// <summary>
        /// Builds one row per marketable master item of itemKind. exhibitNum is read from the JSON
        /// object keyed by item code and stays 0 for codes the JSON lacks.
        /// </summary>
        private List<BazaarItem> CreateBazaarItemList(int itemKind, JsonData json, bool isGeneralWeapon = true) {
            var itemsMaster = MasterVO.Instance.item_masters.FindAll(a => a.kind == itemKind && a.marketable);
            if (itemKind == 1)
            {
                // For kind 1 only: true keeps items whose weaponMaster.required_unit_code is 0,
                // and false keeps the non-zero ones.
                itemsMaster = itemsMaster.FindAll(a => isGeneralWeapon ? a.weaponMaster.required_unit_code == 0 : a.weaponMaster.required_unit_code != 0); 
            }
            
            var items = new List<BazaarItem>();
            foreach (var vo in itemsMaster) {
                var item = new BazaarItem();
                item.itemMaster = vo;

                if (json.Keys.Contains(vo.code)) {
                    item.exhibitNum = (int)json[vo.code];
                }

                items.Add(item);
            }

            return items;
        }
        
        public override void Close()
        {
            // The close handler from Initialize runs before the base close.
            _onClose();
            base.Close();
        }

        /// <summary>
        /// Return from the index panel goes back to the main list and keeps the screen open. With
        /// any other panel showing, including the player's own listings, the base return handler
        /// runs.
        /// </summary>
        public override Action onReturnClick => () =>
        {
            if (_bazaarIndexListController.gameObject.activeSelf)
            {
                StartCoroutine(ChangeDispBazaarList(_bazaarListController.animator));
            }
            else
            {
                base.onReturnClick();
            }
        };
    }
}
