/*
 * Runs the clan selection sequence: the owner's speech lines and base animations, followed by
 * either a free choice through ClanOptionallySelectModule or a random assignment. Each step is an
 * IEnumerator, and Play runs the steps one after another before calling a final callback. A
 * confirmed clan goes through SetGroup, which joins it via clanProxy.Join and then plays the
 * decision animations and closing line before the close callback from Initialize runs. Taps on the
 * front modal advance the speech lines, and in the random branch they also trigger the pick.
 */
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Sound;

namespace Scenes.Clan
{
    public class ClanOptionallySelectPlayer : MonoBehaviour
    {
        [SerializeField] private Animator _baseAnimator = null;
        [SerializeField] private Text _ownerSerifText = null;
        [SerializeField] private ClanOptionallySelectModule _clanSelectModule = null;
        [SerializeField] private GameObject _frontModalGO = null;

        [SerializeField] private SEData _decideSE = null;
        private string FIRST_IN = "Clan_Select_in";
        private string RANDOM_IN = "Clan_random_in";
        private string RANDOM_DECISION = "Clan_random_Decision";
        private string CHOICE_IN = "Clan_Choice_in";
        private string CHOICE_DECISION = "Clan_Choice_Decision";
        private string FINAL_DECISION = "Clan_Decision";
        private List<string> _firstSerif = new List<string>()
        {
            "主様にはこれから今回のクラン戦で所属するクランを選んで頂きます。",
            "クラン戦開始から一定期間を過ぎると、ご自分でクランを選ぶことができず、\nランダムで決定されますのでご注意下さい。"
        };
        private List<string> _randomSecondSerif = new List<string>()
        {
            "……今回は既に選択期間を過ぎてしまったようですね。\n主様の所属するクランはランダムで決定されます。"
        };

        private List<string> _finishSerif = new List<string>()
        {
            "主様のクランは「(clan)」に決まりました。\nクランの仲間と共に高みを目指して頑張りましょう。"
        };

        private bool tapModal = false;

        System.Action _closeCallback;

        public void Initialize(ClanBattleMasterVO clanBattleMaster, System.Action closeCallback)
        {
            _closeCallback = closeCallback;
            // The module's decide button joins the chosen clan and then runs AfterChoice.
            _clanSelectModule.SetData((string code) => { SetGroup(code, AfterChoice); }, clanBattleMaster);
            List<IEnumerator> coroutines = new List<IEnumerator>();
            System.Action callback = () => { };
            // When choosing is allowed, the first clan is shown at once and the front modal is
            // hidden after the intro so the selection controls can be used. Otherwise the modal
            // stays up, and its next tap makes the random pick.
            if (clanBattleMaster.isAbleSelect)
            {
                coroutines = new List<IEnumerator>()
                {
                    PlayOwnerSerif(_firstSerif),
                    PlayAnimation(CHOICE_IN)
                };
                _clanSelectModule.SetCurrentClanInfo();
                callback = () => { _frontModalGO.SetActive(false); };
            }
            else
            {
                coroutines = new List<IEnumerator>()
                {
                    PlayOwnerSerif(_firstSerif),
                    PlayOwnerSerif(_randomSecondSerif),
                    PlayAnimation(RANDOM_IN)
                };
                callback = () => { _waitRandomChoice = true; };
            }

            StartCoroutine(Play(coroutines, callback));
        }

        private IEnumerator Play(List<IEnumerator> coroutines, System.Action callback)
        {
            foreach (var coroutine in coroutines)
            {
                // Iterator bodies run lazily, so each step starts only when the previous one ends,
                // and any text in a step is resolved at that moment, not when the list is built.
                yield return StartCoroutine(coroutine);
            }
            callback();
        }

        private IEnumerator PlayOwnerSerif(List<string> serifs, bool isClose = true)
        {
            for (int i = 0; i < serifs.Count; i++)
            {
                tapModal = false;
                _ownerSerifText.text = ReplaceSerif(serifs[i]);
                // With isClose true, every line waits for a tap; with isClose false, the last line
                // does not wait. Clearing tapModal before each line means a tap made earlier, such
                // as during an animation, does not skip it.
                yield return new WaitWhile(() => !tapModal && !(!isClose && !(i < serifs.Count - 1)));
            }
        }

        private string ReplaceSerif(string serif)
        {
            // (clan) is replaced with the player's clan name only if the player's clan_code is in
            // the master dictionary; otherwise the text comes back unchanged.
            if (MasterVO.Instance.ClanMasterDic.ContainsKey(App.core.playerVO.clan_code))
            {
                ClanMasterVO clanMaster = MasterVO.Instance.ClanMasterDic[App.core.playerVO.clan_code];
                return serif.Replace("(clan)", clanMaster.name);
            }

            return serif;
        }

        private IEnumerator PlayAnimation(string animationName, float waitSecond = 0f)
        {
            _baseAnimator.Play(animationName);
            // Waiting one frame lets the animator enter the new state before normalizedTime on
            // layer 0 is read; the wait ends when that value reaches 1, one full play of the clip.
            yield return null;
            yield return new WaitWhile(() => _baseAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f);
            yield return new WaitForSeconds(waitSecond);
        }


        public void SetGroup(string clanCode, System.Action callback)
        {
            App.proxy.clanProxy.Join(clanCode, code =>
            {
                // The callback runs after Join reports back; the code Join passes back is not
                // used.
                callback();
            });
        }

        private void AfterChoice()
        {
            SoundManager.Instance.PlaySE(_decideSE);
            var coroutines = new List<IEnumerator>()
            {
                PlayAnimation(CHOICE_DECISION),
                PlayAnimation(FINAL_DECISION),
                PlayOwnerSerif(_finishSerif)
            };
            // The front modal is shown again so that taps advance the closing line.
            _frontModalGO.SetActive(true);
            System.Action callback = () => { _closeCallback(); };
            _ownerSerifText.text = string.Empty;
            StartCoroutine(Play(coroutines, callback));
        }

        private void AfterRandomChoice()
        {
            SoundManager.Instance.PlaySE(_decideSE);
            // The image comes from the player's clan_code as read at this point, looked up in the
            // master dictionary.
            _clanSelectModule.SetImage(MasterVO.Instance.ClanMasterDic[App.core.playerVO.clan_code]);

            var coroutines = new List<IEnumerator>()
            {
                PlayAnimation(RANDOM_DECISION),
                PlayAnimation(FINAL_DECISION),
                PlayOwnerSerif(_finishSerif)
            };
            _frontModalGO.SetActive(true);
            System.Action callback = () => { _closeCallback(); };
            _ownerSerifText.text = string.Empty;
            StartCoroutine(Play(coroutines, callback));
        }


        bool _waitRandomChoice = false;
        public void OnClickFrontModal()
        {
            if (_waitRandomChoice)
            {
                // Random.Range with int arguments excludes the upper bound, so the index runs from
                // 0 to Count - 1; clearing the flag right after keeps the pick to a single tap.
                SetGroup(_clanSelectModule._clanMasters[UnityEngine.Random.Range(0, _clanSelectModule._clanMasters.Count)].code, AfterRandomChoice);
                _waitRandomChoice = false;
            }
            tapModal = true;
        }

    }
}
