/*
 * Shows the gift box dialog as a paged, scrollable list of either pending gifts or already
 * received gifts, with single and bulk receive actions. Mode switches and page loads all end in
 * UpdateData. UpdateData rebuilds the cells from whichever App.core list the historyMode flag
 * selects, then toggles the empty notice and the receive-all button. Paging and receiving first go
 * through presentBoxProxy. Its callbacks supply the page count, which UpdatePageGroup records
 * before the list is redrawn. Initialize should run before any paging, since _nowPageNum and
 * _maxPageNum start at zero.
 */
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared.Icon;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    public class PresentBoxDialog : DialogBase
    {
        [SerializeField]
        private GameObject _noPresentsGO;

        [SerializeField]
        private GameObject _receiveAllButtonGO;

        [SerializeField]
        private PresentBoxScrollView _scrollView;

        // receive
        [SerializeField]
        private GameObject _receiveContainer;

        // history
        [SerializeField]
        private GameObject _historyContiner;

        //ページ送りボタン
        [SerializeField]
        private GameObject _pageBottunGroup;

        [SerializeField]
        private Text _pageText;

        //現在のページ
        private int _nowPageNum;

        //最大ページ
        private int _maxPageNum;

        /// <summary>
        /// When true, the dialog lists received history instead of pending gifts. Only the history
        /// and back buttons set it.
        /// </summary>
        private bool historyMode;

        // 現在受取か受取履歴かによって切り替える
        private List<PresentVO> _presentVOs
        {
            get
            {
                // Read on every access rather than cached, so each UpdateData picks up the current
                // contents of App.core.
                return historyMode ? Core.App.core.receivedPresentVOs : Core.App.core.presentVOs;
            }
        }

		/// <summary>
		/// Shows page 1 of max_page from data already held in App.core, without a proxy call.
		/// </summary>
		public void Initialize(int max_page)
		{
			UpdatePageGroup(1, max_page);
            UpdateData();
		}

		//受取履歴ボタンを押したら
        public void OnClickHistoryButton()
        {
            // Swaps the visible containers first; the list itself is rebuilt by UpdateData once
            // the flag is flipped.
            _receiveContainer.SetActive(false);
            _historyContiner.SetActive(true);
            historyMode = true;
            UpdateData();
        }

        public void OnClickBackButton() 
        {
            _receiveContainer.SetActive(true);
            _historyContiner.SetActive(false);
            historyMode = false;
            UpdateData();
        }

        //全て受け取るボタンをおしたら
        public void OnClickReceiveAllButton()
        {
            // The current page number is passed to the proxy. On success the view goes back to
            // page 1 through UpdatePresentBox, which fetches the page count again.
            Core.App.proxy.presentBoxProxy.ReceiveAllPresent((receive_present_count, max_page) =>
            {
                // A count of zero means nothing was received, and the over-limit message is shown
                // instead of reloading.
                if (receive_present_count > 0)
                {
                    ShortMessage.Show(receive_present_count + "件の贈り物を受け取りました");
                    UpdatePresentBox(1);
                }
                else
                {
                    //受取失敗
                    var dialog = ConfirmDialog.Build("確認", "上限を超えるため受け取れませんでした。", null, "決定");
                    DialogManager.Open(dialog);
                }
            }, _nowPageNum);
        }

        //個別に受け取るを押したら
        private void OnReceivePresent(PresentVO presentVO)
        {
            // After one gift is received, the same page is reloaded. The exception is when the
            // pending list became empty and more than one page exists; then the previous page is
            // loaded. Example: on page 3 of 3 with one gift left, receiving it loads page 2.
            Core.App.proxy.presentBoxProxy.ReceivePresent(presentVO, () =>
            {
                ShortMessage.Show("贈り物を受け取りました");
                //受け取る事で0行になった場合
                if (Core.App.core.presentVOs.Count <= 0 && _maxPageNum > 1)
                {
                    UpdatePresentBox(_nowPageNum - 1);
                }
                else
                {
                    UpdatePresentBox(_nowPageNum);
                }
            });
        }

        //通常更新
        private void UpdateData()
        {
            // Rebuilds every cell from scratch, then syncs the empty notice and the receive-all
            // button with the same list.
            var itemDatas = BuildItemData();
            _scrollView.Initialize(itemDatas);
            UpdateItemsState();
        }

        //情報構築
        private List<PresentItemData> BuildItemData()
        {
            var itemDatas = new List<PresentItemData>();
            foreach (var presentVO in _presentVOs)
            {
                // Every cell shares OnReceivePresent; PresentItem decides per gift whether the
                // receive button is shown.
                itemDatas.Add(new PresentItemData
                {
                    presentVO = presentVO,
                    //受け取りコールバック
                    onReceive = OnReceivePresent
                });
            }
            return itemDatas;
        }

        //受け取りプレゼント情報が0件の時のと、一つ以上ある時の表示コントロール
        private void UpdateItemsState()
        {
            // Exactly one of the empty notice and the receive-all button is visible at a time.
            _noPresentsGO.SetActive(_presentVOs.Count == 0);
            _receiveAllButtonGO.SetActive(_presentVOs.Count > 0);
        }

        //前のページへ
        public void OnClickFrontPageButton()
        {
            //表示中のページが1ページ目なら何もしない
            if (_nowPageNum <= 1)
            {
                return;
            }
            UpdatePresentBox(_nowPageNum - 1);
        }

        public void OnClickNextPageButton()
        {
            // Mirrors the previous-page guard: does nothing on the last page.
            if (_nowPageNum >= _maxPageNum)
            {
                return;
            }
            UpdatePresentBox(_nowPageNum + 1);
        }

        //共有処理
        public void UpdatePresentBox(int now_page)
        {
            // Requests page now_page from the proxy. Nothing changes locally until the callback
            // returns the total page count; then the pager label and the list are redrawn.
            Core.App.proxy.presentBoxProxy.UpdatePresentBox((max_page) =>
            {
                UpdatePageGroup(now_page, max_page);
                UpdateData();
            }, now_page);
        }		


        private void UpdatePageGroup(int now_page, int max_page)
        {
            _nowPageNum = now_page; 
            _maxPageNum = max_page;
            // The label reads current/max, e.g. "2/5".
            _pageText.text = _nowPageNum + "/" + _maxPageNum;
            // With one page or fewer, the pager buttons are hidden.
            if (_maxPageNum <= 1)
            {
                _pageBottunGroup.SetActive(false);
            }
        }
    }
}
