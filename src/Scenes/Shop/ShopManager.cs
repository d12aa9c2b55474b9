/*
 * Drives the shop scene's entrance. It chooses between running a tutorial, opening one shop
 * directly or showing the entrance list, and then opens shop and bazaar screens and their dialogs.
 * Initialize calls CheckTutorial first, and a started tutorial forces the entrance even when a
 * shop code was passed. OpenShop loads the shop's items through shopProxy and builds a ShopScreen,
 * passing OpenBuyItemDialog, OpenDetailDialog and OnCloseShop as its callbacks. Purchases and
 * closes end by refreshing the entrance's currency count.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Shop
{
    public class ShopManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject _shopScreenBase;
        
        [SerializeField]
        private GameObject _buyItemDialogBase;
        
        [SerializeField]
        private GameObject _buySoulDialogBase;
        
        [SerializeField]
        private ShopEntranceManager _shopEntranceManager;

        [SerializeField]
        private GameObject _bazaarScreenBase;
        
        [SerializeField]
        private GameObject _itemDetailDialogBase;
        
        [SerializeField]
        private GameObject _soulDetailDialogBase;
        
        [SerializeField]
        private GameObject _weaponDetailDialogBase;

        [SerializeField]
        private GameObject _shopHelpDialogBase;

        [SerializeField]
        private Animator _bazaarTabLockIconAnimator;

        [SerializeField]
        private Jalriren.Sound.SEData _lockBreakSE;
        
        /// <summary>
        /// Example: Load(null, 3) with no tutorial started opens shop 3 with needReturnStack false.
        /// With code 0, or when CheckTutorial starts something, the entrance is shown, and its
        /// selection opens a shop with needReturnStack true.
        /// </summary>
        public void Initialize(int defaultShopCode)
        {
            var isExecTutorial = this.CheckTutorial();
            if (!isExecTutorial && defaultShopCode != 0)
            {
                this.OpenShop(defaultShopCode, false);
            }
            else
            {
                _shopEntranceManager.gameObject.SetActive(true);
                this._shopEntranceManager.Initialize(code => this.OpenShop(code, true));
            }
        }

        public void OpenShop(int code, bool needReturnStack = true)
        {
            // The master entry supplies both the code sent to shopProxy.Load and the currency code
            // bound into the buy callback below.
            var shopMaster = MasterVO.Instance.ShopMasterDic[code];

            App.proxy.shopProxy.Load(shopMaster.code, delegate(List<ShopItemVO> shopItemVOs)
            {
                this._shopEntranceManager.gameObject.SetActive(true);
 
                var screen = Instantiate(this._shopScreenBase).GetComponent<ShopScreen>();
                screen.Initialize(shopMaster, shopItemVOs, (vo, callback) => this.OpenBuyItemDialog(vo, shopMaster.currency_item_code, callback),
                    this.OpenDetailDialog, this.OnCloseShop);
                ScreenManager.Open(screen, true, false, needReturnStack);
            });
        }

        private void OnCloseShop()
        {
            _shopEntranceManager.RefleshCurrencyHaveNum();
        }
        
        /// <summary>
        /// Example: with price 500 and 499 held, only a short message is shown and callback never
        /// runs, so the screen's stock row stays unchanged.
        /// </summary>
        public void OpenBuyItemDialog(ShopItemVO vo, string currencyCode, Action callback)
        {
            //デーモンコインが足りない時はショップの分ダイアログ出ないようにする
            if(vo.price > MasterVO.Instance.ItemMasterDic[currencyCode].have_num)
            {
                ShortMessage.Show("所持金が足りません");
            }
            else
            {
                var dialog = Instantiate(this._buyItemDialogBase).GetComponent<BuyItemDialog>();
                // The entrance currency is refreshed before the screen's callback, which then
                // updates the screen's own count and stock.
                dialog.Initialize(vo, currencyCode, () =>
                {
                    this._shopEntranceManager.RefleshCurrencyHaveNum();
                    callback();
                });
                DialogManager.Open(dialog);
            }
        }

        

        public void OpenBazaarScreen(bool isBuy)
        {
            // The bazaar opens only once tutorial flag 17 is unlocked. The message quotes the
            // required rank from gameInfoVO.
            if(!App.core.playerVO.IsUnlockTutorial(17))
            {
                ShortMessage.Show("バザーはプレイヤーRANK" + App.core.gameInfoVO.market_useable_rank + "になると解放されます");
            }
            else
            {
                var screen = Instantiate(this._bazaarScreenBase).GetComponent<BazaarScreen>();
                // The screen receives a callback that opens it, so BazaarScreen decides when it is
                // shown after its own setup.
                screen.Initialize(isBuy, this.OpenDetailDialog, () => ScreenManager.Open(screen, true, false, true), _shopEntranceManager.RefleshCurrencyHaveNum);
            }
        }
        
        public void OpenDetailDialog(string itemCode)
        {
            var itemMaster = MasterVO.Instance.ItemMasterDic[itemCode];

            // Kind 1 gets the weapon dialog, 999 the soul dialog, and every other kind the generic
            // item dialog.
            switch (itemMaster.kind)
            {
                case 1:
                    var weaponDialog = Instantiate(_weaponDetailDialogBase).GetComponent<WeaponDetailDialog>();
                    weaponDialog.Initialize(itemCode);
                    DialogManager.Open(weaponDialog);
                    break;
                case 999:
                    var soulDialog = Instantiate(_soulDetailDialogBase).GetComponent<SoulDetailDialog>();
                    soulDialog.Initialize(itemCode);
                    DialogManager.Open(soulDialog);
                    break;
                default:
                    var itemDialog = Instantiate(_itemDetailDialogBase).GetComponent<ItemDetailDialog>();
                    itemDialog.Initialize(itemCode);
                    DialogManager.Open(itemDialog);
                    break;
            }
        }

        public void OnClickShopHelpButton()
        {
            var helpDialog = Instantiate(_shopHelpDialogBase).GetComponent<ShopHelpDialog>();
            helpDialog.gameObject.SetActive(true);
            helpDialog.Initialize(
                () =>
                {
                    _shopEntranceManager.RefleshCurrencyHaveNum();
                }, () =>
                {
                    // The help dialog's second callback opens the bazaar with isBuy false, still
                    // subject to the unlock check.
                    OpenBazaarScreen(false);
                });
            DialogManager.Open(helpDialog);
        }

        /// <summary>
        /// Returns true when the shop tutorial or the bazaar unlock sequence starts. Example: flag
        /// 16 set, flag 17 not set, rank 12 against market rank 10. It plays the lock break sound
        /// and animation, hides the lock icon, starts the bazaar tutorial and returns true.
        /// </summary>
        private bool CheckTutorial()
        {
            // The lock icon is shown first and hidden only once the bazaar is unlocked, either
            // here or after the lock break animation.
            _bazaarTabLockIconAnimator.transform.parent.gameObject.SetActive(true);
            if(!Jalriren.Core.App.core.playerVO.IsUnlockTutorial(16))
            {
                Scenes.Shared.CanvasModal.Instance.Show();
                Jalriren.Core.Tutorial.TutorialPlayer.instance.Play(Jalriren.Core.Tutorial.TutorialDatas.KIND.SHOP, true, Scenes.Shared.CanvasModal.Instance.Hide, () => 
                {
                    // After the shop tutorial ends, the same unlock check runs, so a player
                    // already at the required rank sees the bazaar unlock straight after.
                    if(!Jalriren.Core.App.core.playerVO.IsUnlockTutorial(17) && Jalriren.Core.App.core.playerVO.rank >= Jalriren.Core.App.core.gameInfoVO.market_useable_rank)
                    {
                        Scenes.Shared.CanvasModal.Instance.Show();
                        SoundManager.Instance.PlaySE(_lockBreakSE);
                        StartCoroutine(_bazaarTabLockIconAnimator.PlayAndCallback("LockBreak", -1, 0, () => 
                        {
                            _bazaarTabLockIconAnimator.transform.parent.gameObject.SetActive(false);
                            Jalriren.Core.Tutorial.TutorialPlayer.instance.Play(Jalriren.Core.Tutorial.TutorialDatas.KIND.BAZAAR, true, Scenes.Shared.CanvasModal.Instance.Hide, null);
                        }));
                        
                    }    
                });
                return true;
            }
            else if(!Jalriren.Core.App.core.playerVO.IsUnlockTutorial(17) && Jalriren.Core.App.core.playerVO.rank >= Jalriren.Core.App.core.gameInfoVO.market_useable_rank)
            {
                Scenes.Shared.CanvasModal.Instance.Show();
                SoundManager.Instance.PlaySE(_lockBreakSE);
                StartCoroutine(_bazaarTabLockIconAnimator.PlayAndCallback("LockBreak", -1, 0, () => 
                {
                    _bazaarTabLockIconAnimator.transform.parent.gameObject.SetActive(false);
                    Jalriren.Core.Tutorial.TutorialPlayer.instance.Play(Jalriren.Core.Tutorial.TutorialDatas.KIND.BAZAAR, true, Scenes.Shared.CanvasModal.Instance.Hide, null);
                }));
                return true;
            }
            else
            {
                // Below the required rank the lock icon stays visible and false is returned.
                if(Jalriren.Core.App.core.playerVO.IsUnlockTutorial(17))
                {
                    _bazaarTabLockIconAnimator.transform.parent.gameObject.SetActive(false);
                }
                return false;
            }
        }
    }
}
