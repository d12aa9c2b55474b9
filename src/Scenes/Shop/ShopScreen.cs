/*
 * Shows one shop's stock and owner. Initialize fills the header, loads the currency icon and owner
 * face asynchronously, and creates a list item per ShopItemVO with its buy and detail clicks
 * wired. It then runs Exchange, which starts the soul exchange for shops whose currency is
 * DAEMON_COIN_CODE. Purchases are refused once the refresh time from SetRefreshTime has passed,
 * and each completed purchase raises the item's buy_count and updates its row locally. Owner
 * speech lines run as coroutines kept in _coroutineList so Dispose can stop them, and Close calls
 * the onClose action passed to Initialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;

namespace Scenes.Shop 
{
    public class ShopScreen : ScreenBase
    {
        /// <summary>
        /// Currency item code whose shops trigger ExchangeSouls from Exchange.
        /// </summary>
        public const String DAEMON_COIN_CODE = "11";
        
        [SerializeField] private Text _shopTitleText;
        [SerializeField] private Text _refreshTimeText;
        [SerializeField] private RawImage _currencyIconRawImage;
        [SerializeField] private Text _currencyHaveNumText;
        [SerializeField] private GameObject _shopListItemBase;
        [SerializeField] private Transform _content;
        [SerializeField] private Animator _shopAnimator;
        [SerializeField] private RawImage _ownerRawImage;
        [SerializeField] private Animator _ownerSerifAnimator;
        [SerializeField] private Text _ownerNameText;
        [SerializeField] private Text _ownerSefifText;
        [SerializeField] private GameObject _exchangeSoulsDialog;
        
        private ShopMasterVO _shopMaster;
        /// <summary>
        /// Next refresh time. It is DateTime.MaxValue when the shop has no refresh times, so the
        /// time check on buying never fires.
        /// </summary>
        private DateTime _updateTime;
        
        /// <summary>
        /// Every coroutine this screen starts is added here so Dispose can stop them.
        /// </summary>
        private List<Coroutine> _coroutineList = new List<Coroutine>();
        private Action _onClose;

        public void Initialize(ShopMasterVO shopMaster, List<ShopItemVO> shopItemVOs, Action<ShopItemVO, Action> callback, Action<string> detailCallback, Action onClose)
        {
            this._shopMaster = shopMaster;
            this._onClose = onClose;
            
            this.gameObject.SetActive(true);
            this._coroutineList.Add(this.StartCoroutine(this.SetOwnerFirstSerif()));
            this._shopTitleText.text = shopMaster.name;
            this.SetRefreshTime(shopMaster); 

            var currencyItemMaster = MasterVO.Instance.ItemMasterDic[shopMaster.currency_item_code];
            SceneLoader.Instance.LoadAssetBundleAsync(currencyItemMaster.asset_bundle_icon_path, delegate(UnityEngine.Object icon)
            {
                // A destroyed Unity object compares equal to null, so a screen closed before the
                // asset arrives is left alone.
                if (this != null)
                {
                    _currencyIconRawImage.gameObject.SetActive(true);
                    this._currencyIconRawImage.texture = icon as Texture;
                }
            });
            SceneLoader.Instance.LoadAssetBundleAsync(shopMaster.asset_bundle_face_path, delegate(UnityEngine.Object face)
            {
                if (this != null)
                {
                    _ownerRawImage.gameObject.SetActive(true);
                    this._ownerRawImage.texture = face as Texture;
                }
            });
            // NPC masters are keyed by the owner code as a string.
            var npcMaster = MasterVO.Instance.NpcMasterDic[shopMaster.owner_code.ToString()];
            this._ownerNameText.text = npcMaster.name;
            

            this.RefreshCurrency();

            foreach (ShopItemVO vo in shopItemVOs)
            {
                var listItem = Instantiate(this._shopListItemBase).GetComponent<ShopListItem>();
                listItem.transform.SetParent(this._content);

                listItem.Initialize(vo, shopMaster.currency_item_code, () =>
                {
                    // Checked on each buy click. With _updateTime at 12:00, a click at 12:00 or
                    // later shows the confirm dialog and leaves the shop instead of buying.
                    if (App.Now >= _updateTime)
                    {
                        var dialog = ConfirmDialog.Build("確認", "陳列商品の更新時刻です。一度お店を出ます。", () => 
                        {
                            onReturnClick();
                        }, "決定");
                
                        DialogManager.Open(dialog);
                        return;
                    }
                    
                    // callback opens ShopManager's buy dialog. The completion action below runs
                    // only when that dialog reports a finished purchase.
                    callback(vo, () =>
                    {
                        // Reads have_num again after the purchase, the same way RefreshCurrency
                        // does.
                        this._currencyHaveNumText.text = currencyItemMaster.have_num.ToString("N0");
                        this._coroutineList.Add(this.StartCoroutine(this.SetOwnerSerif(shopMaster.buy_message)));
                        
                        // 在庫数を更新する
                        vo.buy_count++;
                        // buy_count is raised locally without reloading the list, and the row is
                        // marked purchased once isPuchaseAvailable returns false.
                        listItem.SetStockText(vo);
                        listItem.IsPurchased(!vo.isPuchaseAvailable());
                    });
                }, () =>
                {
                    // Items with an item_code go to ShopManager's detail dialog. Rows without one
                    // show the unit info dialog for unit_code.
                    if (!string.IsNullOrEmpty(vo.item_code))
                    {
                        detailCallback(vo.item_code);
                    }
                    else
                    {
                        var dialog = Instantiate(DialogManager.unitInfoDialogPrefab).GetComponent<UnitInfoDialog>();
                        dialog.Initialize(MasterVO.Instance.UnitMasterDic[vo.unit_code], true, null);
                        DialogManager.Open(dialog);
                    }
                });
            }
            
            this.Exchange();
        }

        /// <summary>
        /// Finds the next "H:mm" or "HH:mm" time after now and sets _updateTime. Times are
        /// assumed sorted. If every time has passed, index 0 wraps to tomorrow: at 23:30 with
        /// ["4:00","16:00"], 4:00 is picked, today's 4:00 is already past, so the next day at 4:00
        /// is used.
        /// </summary>
        void SetRefreshTime(ShopMasterVO select_item)
        {
            if(select_item.update_times.Count == 0)
            {
                this._updateTime = DateTime.MaxValue;
                this._refreshTimeText.text = @"なし";
                return;
            }
            
            var now = App.Now;
            var index = select_item.update_times.FindIndex((a) =>
            {
                // Picks the first time with a later hour, or the same hour and a later minute. At
                // 10:15 with ["4:00","12:00","16:00"] that is index 1, so _updateTime becomes
                // 12:00 today.
                return int.Parse(a.Split(':')[0]) > now.Hour
                       ||
                       (int.Parse(a.Split(':')[0]) == now.Hour && int.Parse(a.Split(':')[1]) > now.Minute);
            });
            index = index == -1 ? 0 : index;

            this._updateTime = new DateTime(now.Year, now.Month, now.Day, int.Parse(select_item.update_times[index].Split(':')[0]), int.Parse(select_item.update_times[index].Split(':')[1]), 0);

            // Only the wrapped index reaches this, since any found time lies after now.
            if (now >= this._updateTime)
            {
                this._updateTime = this._updateTime.AddDays(1);
            }
            
            this._refreshTimeText.text = select_item.update_times[index];  
            // A four-character entry has a one-digit hour, so "4:00" is shown as 04:00 after the
            // label.
            if (select_item.update_times[index].Length == 4)
            {
                this._refreshTimeText.text = @"更新時刻 0" + select_item.update_times[index];  
            }
            else
            {
                this._refreshTimeText.text = @"更新時刻 " + select_item.update_times[index];    
            }
        }

        private IEnumerator SetOwnerFirstSerif()
        {
            // Waits until the current state on layer 0 of the shop animator has played through
            // once, then shows the welcome line.
            yield return new WaitWhile(() => this._shopAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1);
            this._coroutineList.Add(this.StartCoroutine(this.SetOwnerSerif(this._shopMaster.welcome_message)));
        }

        private IEnumerator SetOwnerSerif(string serif)
        {
            this._ownerSefifText.text = serif;
            // Rebind resets the animator so the line's animation replays even if a previous line
            // is still showing.
            this._ownerSerifAnimator.Rebind();
            this._ownerSerifAnimator.gameObject.SetActive(true);

            yield return new WaitForSeconds(4.0f);

            // After four seconds, plays the state named by the controller name plus
            // StoryPlayer.ANIMATION_OUT_STATE.
            this._ownerSerifAnimator.Play(this._ownerSerifAnimator.controllerName() + StoryPlayer.ANIMATION_OUT_STATE);
        }
        
        public override void Close()
        {
            // The close action runs before the base close. For shops opened by ShopManager it
            // refreshes the entrance currency count.
            this._onClose();
            base.Close();
        }

        protected override void Dispose()
        {
            base.Dispose();

            foreach (var coroutine in this._coroutineList)
            {
                if (coroutine != null)
                {
                    this.StopCoroutine(coroutine);
                }
            }
        }

        public void Exchange()
        {
            switch (_shopMaster.currency_item_code)
            {
                case DAEMON_COIN_CODE:
                    this.ExchangeSouls();
                    break;
                default:
                    return;
            }
        }

        private void ExchangeSouls()
        {
            var soulItemVOs = new List<ItemVO>();
            foreach (var unitVO in App.core.unitVOs)
            {
                // Only units with limit_grade set contribute souls.
                if (!unitVO.limit_grade)
                {
                    continue;
                }
                
                // Takes the first owned item of kind 20 whose kind_code matches the unit; other
                // matching stacks are not counted.
                var soulItemVO = App.core.items.Find(a => a.master.kind == 20 && a.master.kind_code == unitVO.unit_code && a.num != 0);
                
                if(soulItemVO != null)
                {
                    soulItemVOs.Add(soulItemVO);
                }
            }
            
            // Example: two eligible units holding 3 and 5 souls give 8. With no souls, nothing is
            // sent.
            var soulAmount = soulItemVOs.Sum(a => a.num);
            if(soulAmount <= 0)
            {
                return;
            }

            // Local changes happen only in the success callback. The dialog shows the total, the
            // currency item gains it, the counted soul items drop to zero, and the header is
            // refreshed.
            App.proxy.shopProxy.ExchangeSouls(() =>
            {
                var dialog = Instantiate(this._exchangeSoulsDialog).GetComponent<ExchangeSoulsDialog>();
                dialog.Initialize(soulAmount);
                DialogManager.Open(dialog);
                
                App.proxy.inventoryProxy.AddItemVO(_shopMaster.currency_item_code, soulAmount);
                
                foreach (var soulItemVO in soulItemVOs)
                {
                    soulItemVO.num = 0;
                }
                this.RefreshCurrency();
            });
        }

        private void RefreshCurrency()
        {
            var currencyMaster = MasterVO.Instance.ItemMasterDic[this._shopMaster.currency_item_code];
            this._currencyHaveNumText.text = currencyMaster.have_num.ToString("N0");    
        }
        
    }
}
