/*
 * Applies a pending player rank-up and plays its presentation. Initialize compares the rank the
 * player will reach with the current one. If it is higher, it snapshots the before values, sets
 * the new rank and adds the AP granted for each rank crossed. It then refreshes the displays, unit
 * levels and profile, and starts the sound sequence. Otherwise it runs the callback at once. In
 * the rank-up case the callback waits for OnClick, which closes only once the first animation
 * layer has finished.
 */
using System;
using System.Collections;
using System.Linq;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    public class PlayerRankUpDialog : DialogBase
    {
        [SerializeField] Animator _rankUpAnimator;
        [SerializeField] ImageNum _beforeRankImageNum;
        [SerializeField] ImageNum _afterRankImageNum;
        [SerializeField] Text _beforeMaxApText;
        [SerializeField] Text _afterMaxApText;
        [SerializeField] ImageNum _beforeUnitCostImageNum;
        [SerializeField] ImageNum _afterUnitCostImageNum;
        [SerializeField] SEData _jingle;
        [SerializeField] SEData _se1;
        [SerializeField] SEData _se2;

        private Action _callback;
        private VoiceData _voice;

        public void Initialize(VoiceData voice, Action callback = null, bool isAfterBattle = false)
        {
            _callback = callback;
            _voice = voice;

            int nextRank = App.core.playerVO.GetWillRank;
            if (nextRank > App.core.playerVO.rank)
            {
                PlayerVO playerVo = App.core.playerVO;
                RankUpVO rankUpVO = new RankUpVO();
                // The before values are copied here because the same PlayerVO is read again after
                // the rank is assigned.
                rankUpVO.before_rank = rankUpVO.before_max_unit_level = playerVo.rank;
                rankUpVO.before_unit_cost = playerVo.max_unit_cost;
                rankUpVO.before_ap = playerVo.ap;
                rankUpVO.before_max_ap = playerVo.max_ap;

                App.core.playerVO.rank = nextRank;

                rankUpVO.after_rank = rankUpVO.after_max_unit_level = playerVo.rank;
                rankUpVO.after_unit_cost = playerVo.max_unit_cost;
                rankUpVO.after_max_ap = playerVo.max_ap;

                // Sums max_ap over every rank master in the range (before, after]. For example,
                // going from 4 to 6 with masters giving 10 at rank 5 and 12 at rank 6 adds 22 AP.
                int delta_ap_max = MasterVO.Instance.player_rank_masters
                    .Where(a => a.rank > rankUpVO.before_rank && a.rank <= rankUpVO.after_rank)
                    .Sum(a => a.max_ap);
                App.core.playerVO.ap += delta_ap_max;
                // Called after the AP grant so it sees the raised value.
                App.core.playerVO.Normalize();

                _beforeRankImageNum.CreateNum(rankUpVO.before_rank);
                _afterRankImageNum.CreateNum(rankUpVO.after_rank);
                _beforeMaxApText.text = rankUpVO.before_max_ap.ToString("N0");
                _afterMaxApText.text = rankUpVO.after_max_ap.ToString("N0");
                _beforeUnitCostImageNum.CreateNum(rankUpVO.before_unit_cost);
                _afterUnitCostImageNum.CreateNum(rankUpVO.after_unit_cost);

                SceneLoader.Instance.globalMenu.UpdateProfileRank();

                foreach (var unitVO in App.core.unitVOs)
                {
                    // Each unit's level is refreshed after the rank change, with isAfterBattle
                    // passed on unchanged.
                    unitVO.UpdateLevel(isAfterBattle);
                }

                StartCoroutine(PlaySoundOp());

                //昇格時のみ イベント送信
                AppsFlyerManager.Instance.trackRankUp();
            }
            else
            {
                // Without a rank-up there is no presentation, so the callback fires immediately
                // instead of after OnClick.
                if (callback != null)
                {
                    callback();
                }
            }
        }

        private IEnumerator PlaySoundOp()
        {
            // Sound offsets from the start: the jingle at 0s, _se1 at 0.82s, _se2 at 1.50s, 1.83s
            // and 2.16s, and the voice, if any, at 2.49s.
            SoundManager.Instance.PlaySE(_jingle);
            yield return new WaitForSeconds(0.82f);
            SoundManager.Instance.PlaySE(_se1);
            yield return new WaitForSeconds(0.68f);
            SoundManager.Instance.PlaySE(_se2);
            yield return new WaitForSeconds(0.33f);
            SoundManager.Instance.PlaySE(_se2);
            yield return new WaitForSeconds(0.33f);
            SoundManager.Instance.PlaySE(_se2);
            yield return new WaitForSeconds(0.33f);

            if (_voice != null)
            {
                SoundManager.Instance.PlayVoice(_voice);
            }
        }

        public void OnClick()
        {
            //// aeドキュメントでのアニメーション終了接続仮実装
            if (_rankUpAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                return;
            }

            Close();

            if (_callback != null)
            {
                _callback();
            }
        }
    } 
}
