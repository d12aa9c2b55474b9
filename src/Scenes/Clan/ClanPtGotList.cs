/*
 * Drives the reveal animation of the earned-achievement list. Iniailize sets the top padding,
 * builds one row per achievement, and starts a coroutine that waits out the HTTP connection modal
 * before the first step. Each step tweens the scroll content to follow currentIndex; on completion
 * it increments the index and starts the next step, until the index passes the last step. Rows do
 * not receive commands from here. Each row's checkState delegate reads currentIndex and the skip
 * flag, so a row slides in once the index has moved past it. Clicking the front modal sets the
 * skip flag, destroys the running flow and calls the close callback.
 */
using Jalriren.Core;
using Scenes.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Scenes.Clan
{
    /// <summary>
    /// [2] ClanPtWin:獲得アイテムリスト
    /// </summary>
    public class ClanPtGotList : MonoBehaviour
    {
        //--------------------------------------------------
        // インスペクタ参照
        //--------------------------------------------------
        [SerializeField] ClanPtGotScrollView _scrollView;
        [SerializeField] GameObject _frontModalGO;

        //--------------------------------------------------
        // プロパティ
        //--------------------------------------------------
        public bool AnimationCompleted { get { return currentIndex > listNum - 1; } }

        //--------------------------------------------------
        // フィールド
        //--------------------------------------------------
        bool _isSkip;
        int currentIndex;
        /// <summary>
        /// The content stays at y = 0 while currentIndex is below this value; from index 4 on, it
        /// moves down one row pitch per step.
        /// </summary>
        const int BEGIN_SCROLL_INDEX = 4;
        /// <summary>
        /// Extra offset added once scrolling starts.
        /// </summary>
        const int PADDING_TOP = 30;
        Action _onCloseCallback;
        GoTweenFlow _currentTweenFlow;
        /// <summary>
        /// Number of animation steps, which is one more than the row count.
        /// </summary>
        int listNum;

        //--------------------------------------------------
        // メソッド
        //--------------------------------------------------
        public void Iniailize(List<Jalriren.VO.ClanAchievement> clanAchievements, Action onCloseCallback)
        {
            // Set before Init, so the padding is already in place when the table is built.
            _scrollView.SetPaddingTop(clanAchievements.Count);

            _onCloseCallback = onCloseCallback;

            _scrollView.Init(CreateAchieveListItemDataList(clanAchievements), true);

            // With 3 achievements, listNum is 4. Steps run for currentIndex 0 to 3, and the last
            // row (index 2) turns GO at step 3. AnimationCompleted becomes true at index 4.
            listNum = clanAchievements.Count + 1;

            // The coroutine is started by its name as a string, so renaming WaitPlayMoveStart also
            // requires changing this string.
            StartCoroutine("WaitPlayMoveStart");
        }

        List<ClanPtGotListItemData> CreateAchieveListItemDataList(List<Jalriren.VO.ClanAchievement> rewardList)
        {
            List<ClanPtGotListItemData> retList = new List<ClanPtGotListItemData>();

            for (int i = 0; i < rewardList.Count; i++)
            {
                var data = new ClanPtGotListItemData();
                data.clanAchievement = rewardList[i];

                // Copies i so each closure captures its own row index; a for-loop variable is
                // shared across all iterations.
                int index = i;
                data.checkState = () => CheckState(index);
                retList.Add(data);
            }

            return retList;
        }

        IEnumerator WaitPlayMoveStart()
        {
            // HTTP通信接続画面が表示されている時は止める
            yield return new WaitWhile(() => SceneLoader.Instance.httpConnectionModalIsActive);

            // 最初の演出開始
            PlayMove();
        }

        void PlayMove()
        {
            // 最後まで動かし終えたら終了
            if (AnimationCompleted)
            {
                // Reached on the step after the last row has entered; hiding the front modal ends
                // the sequence.
                _frontModalGO.SetActive(false);
                return;
            }

            _currentTweenFlow = new GoTweenFlow();

            RectTransform contentRect = _scrollView.CachedScrollRect.content.GetRectTransform();

            // 座標指定の移動
            float anchoredPositionY = currentIndex < BEGIN_SCROLL_INDEX
                                      ? 0f
                                      : PADDING_TOP + (currentIndex - BEGIN_SCROLL_INDEX) * (_scrollView.cellHeight + _scrollView.GetSpacingHeight());

            // Example: at currentIndex 6 with a cell height of 110.9, y = 30 + 2 × (110.9 +
            // spacing). The x value is kept as it is.
            Vector2 dstPos = new Vector2(contentRect.anchoredPosition.x, anchoredPositionY);
            float sec = 0.1f;
            var contentMove = contentRect.anchoredPositionTo(sec, dstPos, GoEaseType.ExpoOut);
            // The move is inserted at half its own duration (0.05 s into the flow), so each step
            // takes about 0.15 s.
            _currentTweenFlow.insert(sec * 0.5f, contentMove);

            // Completion chains the next step; the chain ends through the AnimationCompleted check
            // at the top of PlayMove.
            _currentTweenFlow.setOnCompleteHandler((fin) =>
            {
                currentIndex++;
                PlayMove();
            });

            _currentTweenFlow.play();
        }

        /// <summary>
        /// Rows poll this every frame. After a skip it returns NONE, so rows snap into place. While
        /// the HTTP modal is up it returns STANDBY. Otherwise a row gets GO only when currentIndex
        /// is greater than its index.
        /// </summary>
        int CheckState(int index)
        {
            if (_isSkip) return (int)STATE.NONE;
            if (SceneLoader.Instance.httpConnectionModalIsActive) return (int)STATE.STANDBY;

            return currentIndex > index ? (int)STATE.GO : (int)STATE.STANDBY;
        }

        //--------------------------------------------------
        // コールバック
        //--------------------------------------------------
        /// <summary>
        /// フロントモーダルクリック時
        /// </summary>
        public void OnClickFrontModal()
        {
            _isSkip = true;
            // Destroys the running flow before closing; after a skip, _isSkip makes every row
            // report NONE.
            if (_currentTweenFlow != null) _currentTweenFlow.destroy();

            // Called without a null check, so Iniailize must already have run.
            _onCloseCallback();
        }

        /// <summary>
        /// 状態
        /// </summary>
        public enum STATE
        {
            /// <summary>
            /// NONE: skipped, show the row at rest. STANDBY: keep it parked. GO: slide it in. The
            /// values are passed around as ints.
            /// </summary>
            NONE,
            STANDBY,
            GO
        }
    }
}
