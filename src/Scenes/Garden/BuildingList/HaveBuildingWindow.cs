/*
 * Builds the owned-furniture window of the room editor by overriding the list hooks of the shared
 * BuildingWindow base. CreateBuilingDataList marks each entry with the room it is placed in and
 * the first reason it cannot be placed. FirstSort ranks entries by placement, and UpdateScrollView
 * fills the list or shows an empty message for the current kind. Each entry's click goes to
 * OnClickBuildingListItem, which calls the delegate set through InitAction and then closes the
 * window.
 */
using System;
using System.Collections.Generic;
using Jalriren;
using Jalriren.VO;
using Scenes.Shared.BuildingList;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;

namespace Scenes.Garden.BuildingList
{
    /// <summary>
    /// 所持家具ウィンドウ
    /// </summary>
    public class HaveBuildingWindow : BuildingWindow<HaveBuilidingListData>
    {
        /// <summary>
        /// リストの項目をクリックした時のデリゲート
        /// </summary>
        Action<string, string> _onClickListItem = null;
        /// <summary>
        /// ソートタイプリスト
        /// </summary>
        List<SORT_TYPE> _sortTypeList = null;
        /// <summary>
        /// 所持家具リスト
        /// </summary>
        [SerializeField] HaveBuildingScrollView _scrollView = null;
        /// <summary>
        /// 該当する家具がない場合のテキスト
        /// </summary>
        [SerializeField] Text _nonText = null;

        /// <summary>
        /// ソートリスト
        /// </summary>
        protected override List<SORT_TYPE> sortTypeList
        {
            get
            {

                if (_sortTypeList == null)
                {
                    // The list is built on first access and then reused, so only ID and cost
                    // sorting are offered in this window.
                    _sortTypeList = new List<SORT_TYPE>() {SORT_TYPE.ID, SORT_TYPE.COST};
                }

                return _sortTypeList;
            }
        }

        /// <summary>
        /// リストの項目をクリックした時のデリゲート設定
        /// </summary>
        public void InitAction(Action<string, string> onClickListItem)
        {
            // If this is never called, a tap on an entry only closes the window.
            _onClickListItem = onClickListItem;
        }

        /// <summary>
        /// リストの項目のデータ作成
        /// </summary>
        protected override List<HaveBuilidingListData> CreateBuilingDataList()
        {
            // Holds, for each item code, a count of placed copies per room code. Entries below
            // decrement these counts as they claim copies, so each placed copy is given to at most
            // one entry.
            Dictionary<string, Dictionary<string, int>> itemCodeToInGardenNumSet = GardenVO.ItemCodeToInGardenNumSet();
            List<HaveBuilidingListData> datas = base.CreateBuilingDataList();

            foreach (var data in datas)
            {
                // Entries without an itemCode are left as they are and get no onClick delegate.
                if (data.itemCode == null)
                {
                    continue;
                }

                if (itemCodeToInGardenNumSet.Keys.Contains(data.itemCode))
                {
                    // The first room that still has an unclaimed copy is chosen. For example, with
                    // two copies placed in room R and three entries for the item, the first two
                    // entries get R and the third gets no gardenCode.
                    KeyValuePair<string, int> kv = itemCodeToInGardenNumSet[data.itemCode].FirstOrDefault(a => a.Value > 0);
                    if (kv.Key != null)
                    {
                        // ゲームオブジェクトが配置されている部屋があるなら数を引く
                        data.gardenCode = kv.Key;
                        itemCodeToInGardenNumSet[data.itemCode][data.gardenCode]--;
                        // Being placed in the current room is the only case that disables the
                        // entry here. A copy placed in another room stays enabled so it can be
                        // moved.
                        data.disableText = data.gardenCode == _gardenVO.garden_code ? HaveBuildingListItem.ALREADY_SET_TEXT : string.Empty;
                    }
                }

                GardenObjectMasterVO master = MasterVO.Instance.ItemMasterDic[data.itemCode].gardenObjectMaster;

                // The checks run in a fixed order, and each runs only while disableText is still
                // empty. An entry therefore keeps the first reason found: already placed, then set
                // limit, then cost.
                if (string.IsNullOrEmpty(data.disableText))
                {
                    data.disableText = _gardenVO.NotOverSetNum(master.kind) ? string.Empty : HaveBuildingListItem.SET_NUM_OVER_TEXT;
                }
                if (string.IsNullOrEmpty(data.disableText))
                {
                    // The remaining room cost must cover the item's cost. For example, max_cost
                    // 100 and cost 90 leave 10, so an item costing 15 gets the cost-over label.
                    data.disableText = _gardenVO.max_cost - _gardenVO.cost  >= master.cost ? string.Empty : HaveBuildingListItem.COST_OVER_TEXT;
                }
                // Disabled entries get the delegate too, and HaveBuildingListItem decides whether
                // to call it.
                data.onClick = OnClickBuildingListItem;
            }

            return datas;
        }

        /// <summary>
        /// スクロールビューの更新
        /// </summary>
        protected override void UpdateScrollView(List<HaveBuilidingListData> datas)
        {
            _scrollView.Init(datas);
            // The view is refreshed even when empty, before the empty message is shown or hidden.
            if (datas.Count == 0)
            {
                string kindLabel = GardenObjectMasterVO.GetKindLabel(currentKind);
                if (!string.IsNullOrEmpty(kindLabel))
                {
                    _nonText.text = kindLabel + "を所持していません。";
                }
                else
                {
                    // An empty kind label falls back to the theme message.
                    _nonText.text = "テーマを所持していません。";
                }
                _nonText.gameObject.SetActive(true);
            }
            else
            {
                _nonText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// リストの項目をクリックした時のコールバック
        /// </summary>
        void OnClickBuildingListItem(string itemCode, string gardenCode)
        {
            // ウィンドウがスライド中なら処理しない
            if (_currentTween != null)
            {
                return;
            }

            // デリゲートを実行
            if (_onClickListItem != null)
            {
                // The delegate runs before Close, with the same item and room codes the cell
                // passed in.
                _onClickListItem(itemCode, gardenCode);
            }

            // ウィンドウを閉じる
            Close();
        }

        /// <summary>
        /// ソート1選択肢
        /// </summary>
        protected override IOrderedEnumerable<HaveBuilidingListData> FirstSort(List<HaveBuilidingListData> datas)
        {
            // False sorts before true, so entries come in this order: not placed anywhere (false,
            // false), placed in another room (false, true), placed in this room (true, true).
            return datas.OrderBy(a => a.gardenCode == _gardenVO.garden_code).ThenBy(a => !string.IsNullOrEmpty(a.gardenCode));
        }
    }


}
