/*
 * Drives one category tab of the achievement window: a Toggle whose selected state, lock overlay,
 * badge and slide animation follow the player's rank and what has already been shown. InitAction
 * must run first. It stores the window's callback, picks the initial tab, hooks the toggle
 * listener and calls UpdateInteractiveToggle. That method resolves the menu's bounty category,
 * caches its release rank and moves the button between LOCKED and ENABLE, playing a one-time
 * unlock that is recorded in ShownData. Turning the toggle on reports the menu back to the window
 * and plays a select sound, and every change slides the button.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using LitJson;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


namespace Scenes.Home.Achievement
{
    /// <summary>メインの実績画面のボタン</summary>
    public class AchievementCategoryButton : MonoBehaviour
    {

        #region フィールド

        // リリース最低ランク,リリースされていない場合はマイナスの値とする
        private int _releaseRank = -1;

        // バッジのGameObject
        [SerializeField]
        private GameObject _badgeObject;

        // 使用不可時のGameObject
        [SerializeField]
        private GameObject _disableObject;

        // トグルボタン
        [SerializeField]
        private Toggle _toggle;

        // 該当する実績画面のメニュー
        [SerializeField]
        MainAchievementWindow.MENU _menu;

        /// <summary>ロック解除のアニメーター</summary>
        [SerializeField]
        Animator _lockBreakAnim;

        /// <summary>ロック解除のSE</summary>
        [SerializeField]
        SEData _lockBreakSE;

        /// <summary>トグルが切り替わったときの処理（メインの実績画面でアサインされる）</summary>
        System.Action<MainAchievementWindow.MENU> _toggleOnAction;

        /// <summary>初心者の実績かどうか</summary>
        bool _isBeginner;

        /// <summary>アニメーション用のTween</summary>
        GoTween _currentTween;

        #endregion


        #region プロパティ

        public MainAchievementWindow.MENU menu
        {
            get { return _menu; }
        }

        /// <summary>ボタンがオンになっているか</summary>
        public bool isOn
        {
            get { return _toggle.isOn; }
        }

        #endregion


        #region パブリックメソッド


        /// <summary>
        /// 初期処理
        /// </summary>
        /// <param name="toggleOnAction"></param>
        /// <param name="isBeginner"></param>
        public void InitAction(Action<MainAchievementWindow.MENU> toggleOnAction, bool isBeginner)
        {
            _toggleOnAction = toggleOnAction;
            // Exactly one tab starts selected: ACHIEVE for beginners, ACHIEVE_DAILY otherwise. The
            // value is set before the listener is added, so this initial assignment does not call
            // _toggleOnAction or play the select sound.
            _toggle.isOn = (isBeginner && _menu == MainAchievementWindow.MENU.ACHIEVE ||
                          !isBeginner && _menu == MainAchievementWindow.MENU.ACHIEVE_DAILY);

            _toggle.onValueChanged.AddListener(OnToggleValueChanged);

            // Stored before UpdateInteractiveToggle runs, because that method reads it for the
            // ACHIEVE menu.
            _isBeginner = isBeginner;

            UpdateInteractiveToggle();
        }

        /// <summary>
        /// バッジを表示するかを設定
        /// </summary>
        /// <param name="flag"></param>
        public void SetBadgeActive(bool flag)
        {
            _badgeObject.SetActive(flag);
        }


        /// <summary>
        /// 使っていいトグルかどうか
        /// </summary>
        public void UpdateInteractiveToggle()
        {
            // The ACHIEVE tab has no bounty category or rank gate. It is only switched active for
            // beginners, and its active state is otherwise left as it is.
            if (_menu == MainAchievementWindow.MENU.ACHIEVE)
            {
                if (_isBeginner)
                {
                    gameObject.SetActive(true);
                }
            }
            else
            {
                int bountyCategory;
                // Menus absent from menuToBountyCategory return here without any change to the
                // toggle state.
                if (MainAchievementWindow.menuToBountyCategory.ContainsKey(_menu))
                {
                    bountyCategory = MainAchievementWindow.menuToBountyCategory[_menu];
                }
                else
                {
                    return;
                }

                // -1 marks the rank as not yet computed, so the master scan runs once per button
                // and later calls reuse the cached value. Example: if masters of this category
                // have first_rank 5, 3 and 8, the release rank is 3.
                if (_releaseRank == -1)
                {
                    _releaseRank = MasterVO.Instance.bounty_masters.Where(a => a.category == bountyCategory).Min(a => a.first_rank);
                }

                // Once the rank is reached, the unlock is either already recorded in ShownData,
                // which enables the tab directly, or it is played now.
                if (App.core.playerVO.rank >= _releaseRank)
                {
                    if (ShownData.Instance.lock_break_bounty_categories.Contains(bountyCategory))
                    {
                        SetEnableToggle(STATUS.ENABLE);
                    }
                    else
                    {
                        // The tab stays LOCKED while the unlock animation plays. The shared modal
                        // is shown here and hidden only in the delayed callback.
                        SetEnableToggle(STATUS.LOCKED);

                        Scenes.Shared.CanvasModal.Instance.Show();

                        _lockBreakAnim.Play("LockBreak");
                        SoundManager.Instance.PlaySE(_lockBreakSE);

                        // After the delay the tab is enabled, and the category is added to
                        // lock_break_bounty_categories and saved. Later calls therefore take the
                        // direct ENABLE branch, and the animation does not repeat.
                        Utils.DelayCall(
                            _lockBreakAnim.GetCurrentAnimatorClipInfo(0).Length,
                            () =>
                            {
                                SetEnableToggle(STATUS.ENABLE);
                                Scenes.Shared.CanvasModal.Instance.Hide();
                                ShownData.Instance.lock_break_bounty_categories.Add(bountyCategory);
                                ShownData.Instance.Save();
                            });
                    }
                }
                else
                {
                    // Below the release rank the lock overlay stays, and OnClickDisableGO reports
                    // the required rank.
                    SetEnableToggle(STATUS.LOCKED);
                }
            }
        }


        /// <summary>
        /// ボタン画像状態を切り替える
        /// </summary>
        public void SetEnableToggle(STATUS enableStatus)
        {
            // ENABLE hides the disable overlay and makes the toggle interactive. LOCKED shows the
            // overlay plus the lock animator object. NONE shows only the overlay, with the lock
            // animator hidden and the toggle not interactive.
            _disableObject.SetActive((STATUS.ENABLE != enableStatus));
            _lockBreakAnim.gameObject.SetActive((STATUS.LOCKED == enableStatus));
            _toggle.interactable = (STATUS.ENABLE == enableStatus);
        }

        /// <summary>
        /// disabeGoが押されたときの処理
        /// </summary>
        public void OnClickDisableGO()
        {
            // The lock animator object is active only after SetEnableToggle(LOCKED). That lets
            // this method tell a rank lock, which reports _releaseRank, apart from any other
            // disabled state.
            if (_lockBreakAnim.gameObject.activeSelf)
                ShortMessage.Show("プレイヤーRank" + _releaseRank + "で解放されます");
            else
                ShortMessage.Show("開催中の実績がありません");
        }
        #endregion


        #region プライベートメソッド

        /// <summary>
        /// ボタンの状態が変わった時に呼ばれる処理
        /// </summary>
        /// <param name="isOn"></param>
        private void OnToggleValueChanged(bool isOn)
        {
            // The slide runs for both on and off, but only a tab turning on calls back and plays
            // the sound, so a tab turning off stays silent.
            AnimationOnValueChange(isOn);

            if (isOn == true)
            {
                // _toggleOnAction is assigned in InitAction and called without a null check, so
                // InitAction must run before the toggle can change.
                _toggleOnAction(_menu);
                SoundManager.Instance.PlaySharedSE(Jalriren.Sound.SharedSEContainer.KIND.SELECT);
            }
        }

        /// <summary>
        /// ボタンのアニメーション
        /// </summary>
        /// <param name="isOn"></param>
        public void AnimationOnValueChange(bool isOn)
        {
            // Any running slide is stopped first, so two tweens never drive the position at once.
            DisposeTween();
            var curPos = this.transform.GetRectTransform().anchoredPosition;
            // Over 0.1 s the anchored x moves to 313 when on and 303 when off, keeping the current
            // y. For example, turning on from (303, -40) ends at (313, -40).
            _currentTween = this.transform.GetRectTransform().anchoredPositionTo(0.1f, ((!isOn) ? new Vector2(303, curPos.y) : new Vector2(313, curPos.y)), GoEaseType.Linear, false);
            // The finished tween destroys itself and clears the field, so a later DisposeTween has
            // nothing left to stop.
            _currentTween.setOnCompleteHandler(_ =>
            {
                DisposeTween();
            });
            _currentTween.play();
        }

        private void DisposeTween()
        {
            if (_currentTween != null)
            {
                _currentTween.destroy();
                _currentTween = null;
            }
        }

        #endregion


        #region 列挙体

        /// <summary>
        /// ボタン状態列挙型
        /// </summary>
        public enum STATUS
        {
            ENABLE = 1, // 開放したい表示にしたい時
            LOCKED = 2, // 閉じたい非表示にしたい時
            NONE = 3    // 未設定
        }


        #endregion
    }
}
