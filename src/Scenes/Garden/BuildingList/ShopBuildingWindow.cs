/*
 * Builds the shop window of the room editor, listing furniture that can be bought with one
 * currency item. Show(items, currencyCode) sets the currency master, which CreateBuilingDataList
 * and UpdateRoomMedalNum both read, so it must run before either. Tapping an entry opens a
 * BuyBuildingDialog with two callbacks. OnClickBuy refreshes the currency count and the list.
 * OnClickBuyAndSet passes the item code to the delegate given to Initialize and closes the window.
 * Close saves the "New" badge record kept in ShownData before the base close.
 */
using System;
using System.Collections.Generic;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared.BuildingList;
using Scenes.Shared.Icon;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Garden.BuildingList
{
    /// <summary>
    /// 購入家具ウィンドウ
    /// </summary>
    public class ShopBuildingWindow : BuildingWindow<ShopBuilidingListItemData>
    {
        /// <summary>
        /// 購入してセットした時のデリゲート
        /// </summary>
        Action<string> _onClickBuyAndSet = null;
        /// <summary>
        /// ソートタイプリスト
        /// </summary>
        List<SORT_TYPE> _sortTypeList = null;
        /// <summary>
        /// 購入家具リスト
        /// </summary>
        [SerializeField] ShopBuildingsScrollView _scrollView = null;
        /// <summary>
        /// 該当する家具がない場合のテキスト
        /// </summary>
        [SerializeField] Text _nonText = null;
        /// <summary>
		/// ルームメダル枚数
        /// </summary>
        [SerializeField] Text _roomMedalNum = null;
        /// <summary>
        /// This icon is set to the currency item in Show.
        /// </summary>
        [SerializeField] ItemIconBase _roomMedalIcon = null;
        /// <summary>
        /// 家具購入ウィンドウプリファブ
        /// </summary>
        [SerializeField] GameObject _buyBuildingWindowPrefab = null;

        /// <summary>
        /// This is the currency master chosen in Show. Every entry's currencyCode and the shown
        /// currency count come from it.
        /// </summary>
        ItemMasterVO _currencyItemMasterVO = null;

        /// <summary>
        /// ソートリスト
        /// </summary>
        protected override List<SORT_TYPE> sortTypeList
        {
            get
            {
                if (_sortTypeList == null)
                {
                    // The list is built once. Cost and price are the sort options, and cost is
                    // also the default set in Initialize.
                    _sortTypeList = new List<SORT_TYPE>() {SORT_TYPE.COST, SORT_TYPE.PRICE};
                }

                return _sortTypeList;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(GardenVO gardenVO, Action<string> onClickBuyAndSet)
        {
            // The base gets a null second argument, and cost sorting is selected after the base is
            // initialised.
            base.Initialize(gardenVO, null);

            _sortType = SORT_TYPE.COST;
            _onClickBuyAndSet = onClickBuyAndSet;
        }

        /// <summary>
        /// リストの項目のデータ作成
        /// </summary>
        protected override List<ShopBuilidingListItemData> CreateBuilingDataList()
        {
            List<ShopBuilidingListItemData> datas = base.CreateBuilingDataList();
            foreach (var data in datas)
            {
                data.onClick = OnClickBuildingListItem;
                // Each entry carries the window's currency code, so ShopBuildingListItem looks up
                // the same currency for its price check.
                data.currencyCode = _currencyItemMasterVO.code;
            }
            return datas;
        }
        
        /// <summary>
        /// スクロールビューの更新
        /// </summary>
        protected override void UpdateScrollView(List<ShopBuilidingListItemData> datas)
        {
            _scrollView.Init(datas);
            // The view is refreshed even when empty, before the empty message is shown or hidden.
            // An empty kind label falls back to the theme message.
            if (datas.Count == 0)
            {
                string kindLabel = GardenObjectMasterVO.GetKindLabel(currentKind);
                if (!string.IsNullOrEmpty(kindLabel))
                {
                    _nonText.text = kindLabel + "は売られていません。";
                }
                else
                {
                    _nonText.text = "売られているテーマありません。";
                }
                _nonText.gameObject.SetActive(true);
            }
            else
            {
                _nonText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 部屋メダル枚数を更新
        /// </summary>
        public void UpdateRoomMedalNum()
        {
            // This reads have_num from the cached master, so it shows the current count only if
            // that master reflects the latest purchase.
            _roomMedalNum.text = 
                Jalriren.Util.Utils.ConvertIntegerToCommaString(_currencyItemMasterVO.have_num);
        }

        /// <summary>
        /// 購入家具ウィンドウの表示
        /// </summary>
        public void Show(List<ItemVO> gardenItemVOs, string currencyCode)
        {
            // The currency master must be looked up before the icon, the count and the base Show,
            // all of which use it.
            _currencyItemMasterVO = MasterVO.Instance.ItemMasterDic[currencyCode];
            _roomMedalIcon.InitializeBase(_currencyItemMasterVO.code);
            UpdateRoomMedalNum();
            Show(gardenItemVOs);
        }

        /// <summary>
        /// リストの項目をクリックした時のコールバック
        /// </summary>
        void OnClickBuildingListItem(string itemCode)
        {
            // ウィンドウがスライド中なら処理しない
            if (_currentTween != null)
            {
                return;
            }

            // 家具購入ウィンドウ表示
            BuyBuildingDialog buyBuildingWindow =
                GameObject.Instantiate(_buyBuildingWindowPrefab).GetComponent<BuyBuildingDialog>();
            // The dialog gets the room, the item's master, the currency code and both callbacks.
            // It is opened through DialogManager with the same flags the owned-item confirmation
            // uses.
            buyBuildingWindow.Initialize(
                _gardenVO,
                MasterVO.Instance.ItemMasterDic[itemCode],
                OnClickBuy,
                _currencyItemMasterVO.code,
                OnClickBuyAndSet);
            Jalriren.SceneController.DialogManager.Open(buyBuildingWindow, true, false);
        }

        /// <summary>
        /// 家具購入ウィンドウで購入ボタンをクリックした時
        /// </summary>
        void OnClickBuy()
        {
            // After a purchase, the currency count and the list entries are refreshed so prices,
            // held counts and limits reflect the new totals.
            UpdateRoomMedalNum();
            UpdateDatas();

            Jalriren.SceneController.ShortMessage.Show("購入に成功しました");
        }

        /// <summary>
        /// 家具購入ウィンドウで購入してセットボタンをクリックした時
        /// </summary>
        void OnClickBuyAndSet(string itemCode)
        {
            // 家具編集ウィンドウに通知
            if (_onClickBuyAndSet != null)
            {
                _onClickBuyAndSet(itemCode);
            }

            // The delegate runs before Close. If no delegate was given, the window just closes.
            Close();
        }

        /// <summary>
        /// ソート1選択肢
        /// </summary>
        protected override IOrderedEnumerable<ShopBuilidingListItemData> FirstSort(List<ShopBuilidingListItemData> datas)
        {
            if (!isThemeMode)
            {
                // Outside theme mode, false sorts first, so items already at their holding limit
                // go to the end.
                return datas.OrderBy(a =>  a.itemMaster.have_num >= a.itemMaster.gardenObjectMaster.limit);
            }
            else
            {
                // In theme mode, a constant key gives every entry the same rank. This returns an
                // ordered sequence that later sort steps can chain on without changing order here.
                return datas.OrderBy(_ => 0);
            }
        }

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        public override void Close()
        {
            // The badge record is saved before the base close, so codes marked as shown in this
            // session are kept.
            Jalriren.Core.ShownData.Instance.Save();
            base.Close();
        }
    }
}
