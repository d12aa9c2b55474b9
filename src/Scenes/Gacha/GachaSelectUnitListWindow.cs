/*
 * Slide-in panel that lists items for the player to pick in a scroll view. Initialize stores the
 * item list and the tap and long-press callbacks. UpdateDatas copies that list into _showItems and
 * wraps each item in a GachaSelectUnitListItemData with a selected flag and an order number. It
 * then hands the rows to the scroll view. Show activates the object, rebuilds the list with no
 * selection and tweens the content up to y 0. Close tweens it down to y -300 and deactivates the
 * object when that tween completes, and _currentTween holds whichever tween is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.Util;
using UnityEngine.UI;
using Jalriren.SceneController;
using UnityEngine;

namespace Scenes.Gacha
{
    public class GachaSelectUnitListWindow : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _tweenContentRT;

        [SerializeField]
        private GachaSelectUnitListScrollView _scrollView;

        private List<ItemMasterVO> _listItems;
        protected List<ItemMasterVO> _showItems = null;
        private ItemMasterVO _selectItem;
        private System.Action<ItemMasterVO> _onClickUnit;
        private System.Action<ItemMasterVO> _onLongClickUnit;

        private const float CLOSE_ANCHORED_Y = -300.0f;
        private const float SHOW_ANCHORED_Y = 0.0f;
        private GoTween _currentTween;

        /// <summary>
        /// Reflects activeSelf, so it stays true while the closing tween is still running.
        /// </summary>
        public bool isShowWindow
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        public void Initialize(List<ItemMasterVO> itemMasterVOs, Action<ItemMasterVO> onSelectedUnit, Action<ItemMasterVO> onLongClickUnit)
        {
            _listItems = itemMasterVOs;
            _onClickUnit = onSelectedUnit;
            _onLongClickUnit = onLongClickUnit;
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            UpdateDatas(false);
            // Destroys any tween still running before the open tween starts, so open and close
            // never move the content at once.
            DisposeTween();
            if (_tweenContentRT != null)
            {
                _currentTween = _tweenContentRT.anchoredPositionTo(0.1f, Vector2.up * SHOW_ANCHORED_Y, GoEaseType.Linear);
                _currentTween.setOnCompleteHandler((t) =>
                {
                    DisposeTween();
                });
                _currentTween.play();
            }
        }

        public virtual List<GachaSelectUnitListItemData> CreateUnitListItemData(List<ItemMasterVO> SelectedItems)
        {
            var datas = new List<GachaSelectUnitListItemData>();
            // Reads _showItems, which UpdateDatas sets just before calling this.
            foreach (var item in _showItems)
            {
                var data = new GachaSelectUnitListItemData();
                data._itemMasterVO = item;
                data._onClick = this._onClickUnit;
                data._onLongClick = this._onLongClickUnit;
                if (SelectedItems != null)
                {
                    data._selected = SelectedItems.Contains(data._itemMasterVO);
                }
                datas.Add(data);
            }

            // Numbers selected rows in the order of SelectedItems and skips items that are not
            // shown. With SelectedItems [B, X, A] and rows only for A and B, B gets count 1 and A
            // gets 2. An item listed twice keeps the later number.
            var count = 0;
            if (SelectedItems != null)
            {
                SelectedItems.ForEach(_ => {
                    var findItem = datas.FirstOrDefault(__ => _ == __._itemMasterVO);
                    if (findItem != null)
                    {
                        count++;
                        findItem.count = count;
                    }
                });
            }
            return datas;
        }

        public void UpdateDatas(bool fixPos = false, List<ItemMasterVO> selectedItems = null)
        {
            // The full list is shown unfiltered, and _showItems is the field
            // CreateUnitListItemData reads.
            _showItems = _listItems;

            var listItemDatas = CreateUnitListItemData(selectedItems);

            UpdateScrollView(listItemDatas, fixPos);
        }

        protected void UpdateScrollView(List<GachaSelectUnitListItemData> listItemDatas, bool fixPos = false)
        {
            // Half cell width for the scroll view is 8 by default, or 20 when the first row is a
            // skill book. The list must hold at least one row because index 0 is read.
            var cellWidthHalf = 8f;
            if (listItemDatas[0]._itemMasterVO.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK)
            {
                cellWidthHalf = 20f;
            }

            _scrollView.Init(listItemDatas, fixPos, cellWidthHalf);
        }

        public void Close()
        {
            // Without a tween target the panel hides at once. Otherwise it hides only when the
            // slide-down tween completes.
            if (_tweenContentRT != null)
            {
                DisposeTween();
                _currentTween = _tweenContentRT.anchoredPositionTo(0.1f, Vector2.up * CLOSE_ANCHORED_Y, GoEaseType.Linear);
                _currentTween.setOnCompleteHandler((t) =>
                {
                    DisposeTween();
                    gameObject.SetActive(false);
                });
                _currentTween.play();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void DisposeTween()
        {
            if (_currentTween != null)
            {
                _currentTween.destroy();
                _currentTween = null;
            }
        }
    }
}
