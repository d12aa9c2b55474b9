/*
 * Fetches the clan rankings, sorts them, fills six ranking slots and then plays the result
 * sequence before calling the close callback. The sequence alternates result animations with the
 * owner's speech lines, and each line waits for a tap on the front modal. The closing line is
 * chosen by the player's clan rank.
 */
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Sound;
using Jalriren.SceneController;

namespace Scenes.Clan
{
    public class ClanResultScreen : ScreenBase
    {
        public static string BGM_PATH = Jalriren.Core.AssetBundle.AssetBundlePaths.bgm_path + "bgm_ev_clan_title";

        [SerializeField] private Animator _resultAnimator = null;
        [SerializeField] private Animator _ownerSerifAnimator = null;
        [SerializeField] private Text _ownerSerifText = null;

        [SerializeField] private GameObject _frontModalGO = null;

        [SerializeField] private ClanResultTopListItem _firstListItem = null;
        [SerializeField] private ClanResultTopListItem _secondListItem = null;
        [SerializeField] private ClanResultTopListItem _thirdListItem = null;

        [SerializeField] private ClanResultBottomListItem _fourthListItem = null;
        [SerializeField] private ClanResultBottomListItem _fifthListItem = null;
        [SerializeField] private ClanResultBottomListItem _sixthListItem = null;
        [SerializeField] private SEData _resultSE = null;

        private List<string> _firstSerif = new List<string>()
        {
            "お疲れ様です、主様。クラン戦の結果が発表されたようです"
        };

        /// <summary>
        /// Indexed by ranking, so entries 1 to 6 match places 1 to 6; entry 0 holds one empty line
        /// and is used when the player's clan is not in the rankings.
        /// </summary>
        private List<List<string>> _finishSerif = new List<List<string>>()
        {
            new List<string>() { string.Empty },
            new List<string>()
            {
                "1位おめでとうございます！さすがはエルの主様です"
            },
            new List<string>()
            {
                "2位おめでとうございます！\nあと一歩及ばず…次回クラン戦に向けて英気を養いましょう"
            },
            new List<string>()
            {
                "3位おめでとうございます！中々接戦でしたね。次回クラン戦も頑張りましょう"
            },
            new List<string>()
            {
                "4位おめでとうございます！3位まであと一歩及ばず…次回クラン戦も頑張りましょう"
            },
            new List<string>()
            {
                "主様のクランは5位のようです。焦らなくても大丈夫ですよ、主様。\n主様は偉大な魔導師となる御方、また次回エルと一緒に頑張りましょう"
            },
            new List<string>()
            {
                "主様のクランは6位のようです。え？少し悲しい……ですか？安心してください。\nどんな結果になろうともエルの１番は主様です！次こそは頑張りましょう"
            }
        };

        private string CLAN_RESULT_IN = "Clan_Result_in";
        private string RANDOM_DECISION = "Clan_Result";
        private string CLAN_RESULT_OUT = "Clan_Result_out";

        private bool tapModal = false;

        System.Action _closeCallback;
        public void Initialize(System.Action closeCallback)
        {
            _closeCallback = closeCallback;
            App.proxy.clanProxy.GetRanking((personalRank, clanRankings) =>
            {
                _resultAnimator.gameObject.SetActive(true);
                // Sorted by rank ascending. ThenByDescending on a bool puts true first, so among
                // clans that share a rank, the player's clan takes the earlier slot: with two
                // clans tied at 2, the player's clan fills the second slot.
                clanRankings = clanRankings.OrderBy(a => a.ranking).ThenByDescending(a => a.code == App.core.playerVO.clan_code).ToList();
                SetResultInfo(clanRankings);
                // This is null when the player's clan is absent, which selects entry 0 below.
                var playerRank = clanRankings.Find(a => a.code == App.core.playerVO.clan_code);

                List<IEnumerator> coroutines = new List<IEnumerator>
                {
                    PlayAnimation(CLAN_RESULT_IN),
                    PlayOwnerSerif(_firstSerif, true),
                    PlayAnimation(RANDOM_DECISION),
                    PlayOwnerSerif(_finishSerif[playerRank != null ? playerRank.ranking : 0], true),
                    PlayAnimation(CLAN_RESULT_OUT)
                };
                // The close callback runs after the out animation; it is also passed to GetRanking
                // as its last argument.
                StartCoroutine(Play(coroutines, _closeCallback));
            }, AppLoader.MODAL_TYPE.NORMAL, _closeCallback);
        }

        private IEnumerator Play(List<IEnumerator> coroutines, System.Action callback)
        {
            foreach (var coroutine in coroutines)
            {
                yield return StartCoroutine(coroutine);
            }
            callback();
        }

        private IEnumerator PlayOwnerSerif(List<string> serifs, bool isClose = true)
        {
            // The first line is set before the bubble appears so its opening animation already
            // shows text; Rebind restarts that animation, and the coroutine waits for it to
            // finish.
            _ownerSerifText.text = ReplaceSerif(serifs[0]);
            _ownerSerifAnimator.enabled = true;
            _ownerSerifAnimator.gameObject.SetActive(true);
            _ownerSerifAnimator.Rebind();
            yield return null;
            yield return new WaitWhile(() => _ownerSerifAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f);

            for (int i = 0; i < serifs.Count; i++)
            {
                tapModal = false;
                _ownerSerifText.text = ReplaceSerif(serifs[i]);
                // With isClose true, every line waits for a tap; with isClose false, the last line
                // does not wait.
                yield return new WaitWhile(() => !tapModal && !(!isClose && !(i < serifs.Count - 1)));
            }
        }

        private string ReplaceSerif(string serif)
        {
            if (MasterVO.Instance.ClanMasterDic.ContainsKey(App.core.playerVO.clan_code))
            {
                ClanMasterVO clanMaster = MasterVO.Instance.ClanMasterDic[App.core.playerVO.clan_code];
                return serif.Replace("(clan)", clanMaster.name);
            }

            return serif;
        }

        private IEnumerator PlayAnimation(string animationName, float waitSecond = 0f)
        {
            // The bubble is hidden while each result animation plays and reappears in the next
            // PlayOwnerSerif.
            _ownerSerifAnimator.gameObject.SetActive(false);
            _resultAnimator.Play(animationName);
            yield return null;
            // For Clan_Result, the sound effect plays half a second in; that half second passes
            // during the clip, so the later wait still ends when normalizedTime reaches 1.
            if (animationName == RANDOM_DECISION)
            {
                yield return new WaitForSeconds(0.5f);
                SoundManager.Instance.PlaySE(_resultSE);
            }
            yield return new WaitWhile(() => _resultAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f);
            yield return new WaitForSeconds(waitSecond);
        }

        private void SetResultInfo(List<ClanRankingVO> clanRankings)
        {
            for (int i = 0; i < clanRankings.Count; i++)
            {
                // Position i fills slot i + 1. Entries past the sixth are ignored, and with fewer
                // than six entries the later slots keep whatever they showed before.
                switch (i + 1)
                {
                    case 1:
                        _firstListItem.SetData(clanRankings[i]);
                        break;
                    case 2:
                        _secondListItem.SetData(clanRankings[i]);
                        break;
                    case 3:
                        _thirdListItem.SetData(clanRankings[i]);
                        break;
                    case 4:
                        _fourthListItem.SetData(clanRankings[i]);
                        break;
                    case 5:
                        _fifthListItem.SetData(clanRankings[i]);
                        break;
                    case 6:
                        _sixthListItem.SetData(clanRankings[i]);
                        break;
                }
            }
        }

        public void OnClickFrontModal()
        {
            // A tap only sets the flag; PlayOwnerSerif clears it at each line, so taps made during
            // animations do not count.
            tapModal = true;
        }
    }
}
