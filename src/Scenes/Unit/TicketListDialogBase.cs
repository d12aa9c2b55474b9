/*
 * Holds the selection state and right-hand detail panel shared by ticket-picking dialogs. A click
 * on a list icon stores the chosen index and item code, then redraws the scroll view's cells so
 * each re-checks its selection. After that it fills the detail panel from the master item table by
 * that code, or clears the panel when the code is empty or unknown.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.SceneController;
using Scenes.Shared.Icon;
using System;

namespace Scenes.Unit
{
    /// <summary>
    /// 強化チケット選択ダイアログ用の基礎クラス
    /// </summary>
    /// <remarks>
    /// 餌・薬で共通する処理があるため作成
    /// </remarks>
    public abstract class TicketListDialogBase : DialogBase
    {
        /// <summary>
        /// 強化チケット一覧を表示するScrollView
        /// </summary>
        [SerializeField]
        protected EnhanceTicketListScrollView _scrollView;
        /// <summary>
        /// 右側に表示する強化チケットのアイコン
        /// </summary>
        [SerializeField]
        protected ItemIcon _itemIcon;
        /// <summary>
        /// 右側に表示する強化チケットの名前
        /// </summary>
        [SerializeField]
        protected Text _itemNameText;
        /// <summary>
        /// 右側に表示する強化チケットの説明文
        /// </summary>
        [SerializeField]
        protected Text _itemFlavorText;
        /// <summary>
        /// 決定ボタン
        /// </summary>
        [SerializeField]
        protected Button _decideButton;
        /// <summary>
        /// TextがないときのGameObject
        /// </summary>
        [SerializeField]
        protected GameObject _nonTextGO;

        /// <summary>
        /// 強化チケットアイコンのサイズ
        /// </summary>
        protected const float ITEM_ICON_SIZE = 112;
        /// <summary>
        /// 選択したカーソルのindex
        /// </summary>
        protected int selectedItemIndex = 0;
        /// <summary>
        /// 選択した強化チケットのコード
        /// </summary>
        protected string selectedItemCode;
        /// <summary>
        /// UnitVO
        /// </summary>
        protected UnitVO _unitVO;
        /// <summary>
        /// 決定ボタンの時に動かすメソッド
        /// </summary>
        /// <remarks>
        /// 薬・餌は別の処理が呼ばれるため用途限定
        /// </remarks>
        protected Action<string> _callback;

        /// <summary>
        /// 右側の情報を更新する
        /// </summary>
        protected void SetRightGroupInfo()
        {
            // Both checks guard the dictionary lookup: a null or empty code, or one absent from
            // ItemMasterDic, falls through to the cleared state instead of throwing.
            if (!string.IsNullOrEmpty(selectedItemCode) && MasterVO.Instance.ItemMasterDic.ContainsKey(selectedItemCode))
            {
                var item = MasterVO.Instance.ItemMasterDic[selectedItemCode];
                _itemIcon.gameObject.SetActive(true);
                _itemIcon.Initialize(item.code, ITEM_ICON_SIZE);
                _itemNameText.text = item.name;
                _itemFlavorText.text = item.description;
            }
            else
            {
                // Hides the icon and blanks both texts so no details from an earlier selection
                // stay on screen.
                _itemIcon.gameObject.SetActive(false);
                _itemNameText.text = string.Empty;
                _itemFlavorText.text = string.Empty;
            }
        }

        /// <summary>
        /// 指定したindexが選択中かを返す
        /// </summary>
        /// <param name="index">選択したindex</param>
        /// <returns>選択中なら true</returns>
        protected bool IsSelected(int index)
        {
            // selectedItemIndex starts at 0, so before any click the cell at index 0 counts as
            // selected.
            return (index == this.selectedItemIndex);
        }

        /// <summary>
        /// ItemIconを押したときに動く処理
        /// </summary>
        /// <param name="index">押したItemIconのindex</param>
        /// <param name="itemCode">押したItemIconのコード</param>
        protected void OnClickItemIcon(int index, string itemCode)
        {
            // Clicking the already-selected cell does nothing; because the index starts at 0, a
            // first click on index 0 leaves selectedItemCode unset. Example: with 0 selected,
            // clicking 3 updates; clicking 3 again returns here.
            if (IsSelected(index))
            {
                return;
            }
            this.selectedItemIndex = index;
            this.selectedItemCode = itemCode;
            // Cells are redrawn after the index changes so their selection checks see the new
            // value, and the code is set before SetRightGroupInfo reads it.
            _scrollView.UpdateCells();
            SetRightGroupInfo();
        }
    }
}
