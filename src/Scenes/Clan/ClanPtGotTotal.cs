/*
 * Shows the points gained from a battle. Both counters start at the player's current totals minus
 * the gains. The animator of each counter with a positive gain is enabled and plays. A coroutine
 * waits until all those animators that are still active have finished, and until then clicks on
 * the front modal are ignored. When the parent of a gain label first becomes active, that counter
 * is redrawn once with the player's full current total.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Scenes.Shared;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Clan
{
    /// <summary>
    /// [2] クランポイント獲得:獲得ポイント合計
    /// </summary>
    public class ClanPtGotTotal : MonoBehaviour
    {
        //--------------------------------------------------
        // インスペクタ参照
        //--------------------------------------------------
        [SerializeField] Animator _rewardPointAnimator;
        [SerializeField] ImageNum _rewardPointImageNum;
        [SerializeField] Text _getRewardPointNumText;
        [SerializeField] Animator _clanPointAnimator;
        [SerializeField] ImageNum _clanPointImageNum;
        [SerializeField] Text _getClanPointNumText;
        [SerializeField] Text _clanPointBonusDescText;
        [SerializeField] SEData _dispTotalSE;           // 合計表示時のSE

        //--------------------------------------------------
        // フィールド
        //--------------------------------------------------
        System.Action _onCloseCallback;
        /// <summary>
        /// Non-null while the gain animations are still running; while it is set, the view cannot
        /// close.
        /// </summary>
        Coroutine _currentCoroutine;

        //--------------------------------------------------
        // メソッド
        //--------------------------------------------------
        public void Initialize(int getRewardPointNum, int getClanPointNum, int bonusRate, System.Action onCloseCallback)
        {
            // 報酬ptの解像度のために、一連のアニメーション終了後に、報酬pt初期値が書き換えられちゃう対策
            this.UpdateAsObservable()
                .Where(_ => _getRewardPointNumText.transform.parent.gameObject.activeSelf)
                .Take(1)
                .Subscribe(_ =>
                {
                    // Take(1) makes this run only on the first frame the reward label's parent is
                    // active. It replaces the starting value with the current total.
                    _rewardPointImageNum.CreateNum(App.core.playerVO.clan_point, ImageNum.ALIGNMENT.RIGHT);
                });

            this.UpdateAsObservable()
                .Where(_ => _getClanPointNumText.transform.parent.gameObject.activeSelf)
                .Take(1)
                .Subscribe(_ =>
                {
                    // Same as the reward counter above, for the contribution counter.
                    _clanPointImageNum.CreateNum(App.core.playerVO.clan_contribution_point, ImageNum.ALIGNMENT.RIGHT);
                });

            _onCloseCallback = onCloseCallback;
            // bonusRate is divided by 10, rounded, then divided by 10: 150 → 1.5. Mathf.Round
            // sends halves to the even number, so 125 → Round(12.5) = 12 → 1.2.
            _clanPointBonusDescText.text = "獲得貢献ポイントボーナス ×" + Mathf.Round((float)bonusRate / 10) / 10;
            // The bonus line is shown only above 100, so a rate of exactly 100 hides it.
            _clanPointBonusDescText.gameObject.SetActive(bonusRate > 100);

            // Example: a total of 1200 with a gain of 200 starts the counter at 1000.
            _rewardPointImageNum.CreateNum(App.core.playerVO.clan_point - getRewardPointNum, ImageNum.ALIGNMENT.RIGHT);
            _clanPointImageNum.CreateNum(App.core.playerVO.clan_contribution_point - getClanPointNum, ImageNum.ALIGNMENT.RIGHT);

            List<Animator> animatorList = new List<Animator>();
            // A zero or negative gain leaves this animator and its label untouched and adds
            // nothing to the wait.
            if (getRewardPointNum > 0)
            {
                _rewardPointAnimator.enabled = true;
                animatorList.Add(_rewardPointAnimator);
                _getRewardPointNumText.text = "+" + getRewardPointNum;
            }
            if (getClanPointNum > 0)
            {
                _clanPointAnimator.enabled = true;
                animatorList.Add(_clanPointAnimator);
                _getClanPointNumText.text = "+" + getClanPointNum;
            }

            // With no positive gain no coroutine starts, so the modal can close at once.
            if (animatorList.Count > 0)
            {
                _currentCoroutine = StartCoroutine(CloseAnimationCoroutine(animatorList));
            }

            SoundManager.Instance.PlaySE(_dispTotalSE);
        }

        System.Collections.IEnumerator CloseAnimationCoroutine(List<Animator> animatorList)
        {
            // Waits one frame so the newly enabled animators have a current state before
            // normalizedTime is read.
            yield return null;
            yield return new WaitWhile(() =>
            {
                bool stay = false;
                foreach (var animator in animatorList)
                {
                    var state = animator.GetCurrentAnimatorStateInfo(0);
                    // Inactive animators are not waited on. A normalizedTime below 1 means the
                    // current state on layer 0 has not yet completed one pass.
                    if (animator.gameObject.activeSelf && state.normalizedTime < 1)
                    {
                        stay = true;
                    }
                }
                return stay;
            });

            // Clearing this lets OnClickFrontModal close the view.
            _currentCoroutine = null;
        }

        //--------------------------------------------------
        // コールバック
        //--------------------------------------------------
        /// <summary>
        /// フロントモーダルクリック時
        /// </summary>
        public void OnClickFrontModal()
        {
            if (_currentCoroutine == null)
            {
                _onCloseCallback();
            }
        }
    }
}
