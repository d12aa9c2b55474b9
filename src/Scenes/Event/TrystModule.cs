/*
 * Gift-giving panel for one character. Show loads the player's held gift count and the count
 * already given with its claimed rank. Two reactive properties drive the UI: HaveGiftNum updates
 * the held-count text, and UnitGiftNum updates the gauge, the cut-ins for newly crossed tens and
 * the max effect. Giving is updated locally first: GiveOp changes cached counts at once, pushes
 * them to the properties after a short wait, and delays the server Vote so that a burst of gives
 * is sent as one difference from the stored vote. Once the count passes the claimed rank, a tap on
 * the max gauge claims a gift and records the new rank in the shared vote list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jalriren.VO;
using UniLinq;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Util;
using Jalriren.SceneController;
using Scenes.Shared;

namespace Scenes.Event
{
    public class TrystModule : MonoBehaviour
    {
        /// <summary>
        /// One rank is ten gifts. UpdateGiftNumAndGauge and ChocolateTakeOp use the literal 10 with
        /// the same meaning.
        /// </summary>
        public const int RequireGiftPerRank = 10;

        private ReactiveProperty<int> HaveGiftNum = new ReactiveProperty<int>();
        private ReactiveProperty<int> UnitGiftNum = new ReactiveProperty<int>();

        VoteMasterVO _voteMasterVO;
        List<VoteVO> _voteVOs;
        string _kindCode;
        int _rank;
        /// <summary>
        /// The given count before the latest change, used to find which tens a change crossed.
        /// </summary>
        int _preUnitGiftNum = 0;

        [SerializeField] Animator _sceneAnimator;

        [SerializeField] Text _giftNumText;

        [SerializeField] Button _button1;
        [SerializeField] Animator _present1;

        [SerializeField] Button _button2;
        [SerializeField] Animator _present2;

        [SerializeField] Button _button3;
        [SerializeField] Animator _present3;

        [SerializeField] FaceSceneController _faceSceneController;

        [SerializeField] ImageNum _giveGiftNum;
        [SerializeField] Text _requireNextGiftNum;
        [SerializeField] Image _giftGauge;

        [SerializeField] Transform _cutinParent;
        [SerializeField] Text[] _nameTexts;
        [SerializeField] Messager[] _messagers;

        [SerializeField] GameObject _lovePointMaxGO;
        [SerializeField] GameObject _loveCharPointMaxGO;

        /// <summary>
        /// A delayed Vote that has not fired yet. Non-null means a vote is still pending, and
        /// OnClickMaxGauge refuses to act while it is set.
        /// </summary>
        IDisposable _voteWaitSub;
        /// <summary>
        /// These caches run ahead of the reactive properties while a present animation plays, and
        /// button interactivity is judged from them.
        /// </summary>
        int _cacheUnitGiveNum;
        int _cacheHaveGiftNum;

        /// <summary>
        /// A delayed voice message that has not shown yet. While it is set, cut-in taps are
        /// ignored.
        /// </summary>
        IDisposable _messageShowWait;

        /// <summary>
        /// True once the layer 0 state has reached a normalized time of 1, meaning it has played
        /// through once.
        /// </summary>
        public bool ableToReturn { get { return _sceneAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f; } }

        void Awake()
        {
            HaveGiftNum.Select(Utils.ConvertIntegerToCommaString).SubscribeToText(_giftNumText);
            // Tests the tens 10, 20 and 30 for ones crossed by this change. For example, going
            // from 8 to 25 yields grades 1 and 2 and plays cut-ins; if nothing was crossed, only
            // the max effect is refreshed. Crossings above 30 never produce a cut-in.
            UnitGiftNum.Subscribe(_ =>
            {
                UpdateGiftNumAndGauge();

                List<int> showGrades = new List<int>();
                for (int i = 1; i <= 3; i++)
                {
                    if (_preUnitGiftNum < i * RequireGiftPerRank && i * RequireGiftPerRank <= _)
                        showGrades.Add(i);
                }

                if (showGrades.Count == 0)
                    UpdateGiftMaxEffect();
                else
                    ShowCutIn(showGrades);

                _preUnitGiftNum = _;
            });
        }

        void UpdateGiftNumAndGauge()
        {
            _giveGiftNum.CreateNum(UnitGiftNum.Value, ImageNum.ALIGNMENT.RIGHT);

            var nextRequreGiftNum = (_rank + 1) * RequireGiftPerRank;
            // Fills across the current rank's ten. With rank 2 and 27 given, (27-20)/10 = 0.7.
            // With 35 given the value is 1.5, capped at 1. The label reads 30.
            float amount = (float)(UnitGiftNum.Value - _rank * RequireGiftPerRank) / 10f;
            if (amount > 1f) amount = 1f;
            _giftGauge.fillAmount = amount;

            _requireNextGiftNum.text = "Next: " + nextRequreGiftNum;
        }

        public void Show(VoteMasterVO voteMasterVO, List<VoteVO> voteVOs, string kindCode, int giftNum, int rank)
        {
            _voteMasterVO = voteMasterVO;
            _voteVOs = voteVOs;
            _rank = rank;
            _kindCode = kindCode;

            // A player with no item for the vote's item code starts with zero held.
            var item = App.core.items.FirstOrDefault(a => a.item_code == _voteMasterVO.vote_item_code);

            HaveGiftNum.Value = _cacheHaveGiftNum = item != null ? item.num : 0;

            // The assignment runs right to left, so _preUnitGiftNum is set before the property
            // changes. The subscriber therefore sees no crossed tens and plays no cut-in when the
            // panel opens.
            UnitGiftNum.Value = _preUnitGiftNum = _cacheUnitGiveNum = giftNum;

            // The name comes from the unit master first, then the NPC master. Otherwise every name
            // text is blanked.
            if (MasterVO.Instance.UnitMasterDic.ContainsKey(kindCode))
            {
                _nameTexts.ForEach(a => a.text = MasterVO.Instance.UnitMasterDic[kindCode].name);
            }
            else if (MasterVO.Instance.NpcMasterDic.ContainsKey(kindCode))
            {
                _nameTexts.ForEach(a => a.text = MasterVO.Instance.NpcMasterDic[kindCode].name);
            }
            else
            {
                _nameTexts.ForEach(a => a.text = string.Empty);
            }

            // The opening message grade is the number of whole tens given; ShowMessage caps it at
            // 3.
            ShowMessage(UnitGiftNum.Value / RequireGiftPerRank);

            // A code found in neither master loads no face scene.
            if (MasterVO.Instance.UnitMasterDic.ContainsKey(kindCode))
                SceneLoader.Instance.LoadAssetBundleAsync(MasterVO.Instance.UnitMasterDic[kindCode].face_scene_image_path, (asset) =>
                {
                    _faceSceneController.CreateFaceScene((GameObject)asset);
                });
            else if (MasterVO.Instance.NpcMasterDic.ContainsKey(kindCode))
                SceneLoader.Instance.LoadAssetBundleAsync(MasterVO.Instance.NpcMasterDic[kindCode].FaceScenePath(), (asset) =>
                {
                    _faceSceneController.CreateFaceScene((GameObject)asset);
                });

            UpdateGiftNumAndGauge();
            UpdateGiftMaxEffect();
            UpdateGiftButtonInterActive();

            gameObject.SetActive(true);
        }

        public void GiveOneGift()
        {
            // GiveOp lowers the cached held count before its first yield. Starting the coroutine
            // runs it up to that point, so the button check on the next line already sees the new
            // count.
            StartCoroutine(GiveOp(_present1, 0.4f, 1));
            UpdateGiftButtonInterActive();
        }

        public void GiveTenGift()
        {
            StartCoroutine(GiveOp(_present2, 0.4f, RequireGiftPerRank));
            UpdateGiftButtonInterActive();
        }

        public void GiveAllGift()
        {
            // Gives the whole cached held count after confirmation. The cancel button does
            // nothing.
            var dialog = YesNoDialog.Build("確認", "所持しているプレゼントを全て送ります。\nよろしいですか？", () =>
            {
                StartCoroutine(GiveOp(_present3, 0.4f, _cacheHaveGiftNum));
                UpdateGiftButtonInterActive();
            },
            null, "決定", "戻る");

            DialogManager.Open(dialog, true, false);
        }

        IEnumerator GiveOp(Animator srcAnim, float waitSec, int giveNum)
        {
            Action disposeVoteWaitSub = () => {
                if (_voteWaitSub != null)
                {
                    _voteWaitSub.Dispose();
                    _voteWaitSub = null;
                }
            };
            // Cancelling the pending vote here means each give inside the 0.75 s window replaces
            // the previous one. Vote later sends the combined change in a single call.
            disposeVoteWaitSub();

            _cacheUnitGiveNum += giveNum;
            _cacheHaveGiftNum -= giveNum;

            // Plays a clone of the present's animation so that overlapping gives each get their
            // own copy. Each clone is destroyed after one second.
            var clonedGift = Instantiate(srcAnim.gameObject, srcAnim.transform.parent);
            var clonedAnim = clonedGift.GetComponent<Animator>();
            clonedAnim.enabled = true;
            AnimatorExtensions.Play(clonedAnim, -1, 0f, string.Empty);

            Utils.DelayCall(1.0f, () => { GameObject.Destroy(clonedAnim.gameObject); });

            _voteWaitSub = Utils.DelayCall(0.75f, () => {
                // Clears _voteWaitSub before voting, which lets OnClickMaxGauge act again.
                disposeVoteWaitSub();
                Vote();
            });

            // The properties change waitSec after the tap, so the gauge and cut-ins update once
            // the present animation is under way.
            yield return new WaitForSeconds(waitSec);

            UnitGiftNum.Value = _cacheUnitGiveNum;
            HaveGiftNum.Value = _cacheHaveGiftNum;
        }

        /// <summary>
        /// Hides the global menu and plays a cut-in for each grade in order. Taps on the second
        /// messager, which must exist, advance to the next grade but are ignored while a message is
        /// still pending. After the last grade, the cut-out plays and the menu returns. The max
        /// effect is refreshed on every accepted tap.
        /// </summary>
        public void ShowCutIn(List<int> showGrades)
        {
            if (showGrades.Count == 0) return;
            var index = 0;

            SceneLoader.Instance.globalMenuGO.SetActive(false);
            _messagers[1].Initialize(() =>
            {
                if (_messageShowWait != null) return;

                index++;

                if (index >= showGrades.Count)
                {
                    AnimatorExtensions.Play(_sceneAnimator, "Event_cut_out", -1, 0f, string.Empty);
                    SceneLoader.Instance.globalMenuGO.SetActive(true);
                }
                else
                {
                    AnimatorExtensions.Play(_sceneAnimator, "Event_cut_in", -1, 0f, string.Empty);
                    ShowMessage(showGrades[index]);
                }

                UpdateGiftMaxEffect();
            });

            _cutinParent.DestroyAllChild();
            AnimatorExtensions.Play(_sceneAnimator, "Event_cut_in", -1, 0f, string.Empty);
            ShowMessage(showGrades[index]);
        }

        void ShowMessage(int grade)
        {
            // Clears all messages and cancels any pending one, so an earlier grade's line cannot
            // appear over this one.
            _messagers.ForEach(a => a.ClearMessage());

            if (_messageShowWait != null)
            {
                _messageShowWait.Dispose();
                _messageShowWait = null;
            }

            var kindValue = grade <= 3 ? grade : 3;

            // _kindCode must parse as an integer. Grade 3 or higher selects one face variant;
            // lower grades select the other.
            var path = AssetBundlePaths.story_face_path + int.Parse(_kindCode).ZeroPadding() + (kindValue == 3 ? "_50" : "_01");

            SceneLoader.Instance.LoadAssetBundleAsync(path, (asset) =>
            {
                Instantiate((GameObject)asset, _cutinParent);
            });

            // Finds the Valentine line whose kind_value equals the capped grade. If there is none,
            // only the face image is shown.
            var voiceMaster = MasterVO.Instance.voice_masters.FirstOrDefault(a => a.kind_code == _kindCode && a.kind == (int)VoiceMasterVO.KIND_ENUM.VALENTINE && a.kind_value == kindValue);

            // After one second, the line is shown with the player-name placeholder replaced, and
            // only on messagers that are active. Clearing _messageShowWait afterwards lets cut-in
            // taps through again.
            _messageShowWait = Utils.DelayCall(1.0f, () => {
                if (voiceMaster != null)
                {
                    _messagers.ForEach(a => {
                        if (a.gameObject.activeInHierarchy)
                        {
                            string message = voiceMaster.message.Replace(GameInfoVO.PLAYER_NAME_REPLACEMENT, App.core.playerVO.name);
                            a.Tell(message);
                        }
                    });
                }

                if (this._messageShowWait != null)
                {
                    this._messageShowWait.Dispose();
                    this._messageShowWait = null;
                }
            });
        }

        void UpdateGiftMaxEffect()
        {
            // True once the count reaches the next ten above the claimed rank; for example, rank 1
            // with 20 given. The prompt is shown on every call while the condition holds.
            if (UnitGiftNum.Value >= (_rank + 1) * RequireGiftPerRank)
            {
                _lovePointMaxGO.SetActive(true);
                _loveCharPointMaxGO.SetActive(true);

                ShortMessage.Show("おやおや？何か様子がおかしいです。タップしてください");
            }
            else
            {
                _lovePointMaxGO.SetActive(false);
                _loveCharPointMaxGO.SetActive(false);
            }
        }

        public void OnClickMaxGauge()
        {
            if (_voteWaitSub != null) return;

            // Characters in the unit master are sent as units; all others are sent as NPCs.
            var kind = (MasterVO.Instance.UnitMasterDic.ContainsKey(_kindCode)) ? (int)KindVO.Unit : (int)KindVO.Npc;

            App.proxy.voteProxy.ReceiveGifts(_voteMasterVO.code, kind, _kindCode, (rewardItemVO) =>
            {
                // Runs after the gift animation, by which time ChocolateTakeOp has already reset
                // _rank. For both new and existing entries, last_received_amount therefore becomes
                // the count rounded down to tens: 37 given gives 30.
                Action callback = () =>
                {
                    var vote = _voteVOs.FirstOrDefault(a => a.vote_code == _voteMasterVO.code && a.kind_code == _kindCode);
                    if (vote == null)
                    {
                        var _vote = new VoteVO();
                        _vote.amount = UnitGiftNum.Value;
                        _vote.kind = kind;
                        _vote.kind_code = _kindCode;
                        _vote.vote_code = _voteMasterVO.code;
                        _vote.last_received_amount = (UnitGiftNum.Value / RequireGiftPerRank) * RequireGiftPerRank;

                        _voteVOs.Add(_vote);
                    }
                    else
                    {
                        vote.amount = UnitGiftNum.Value;
                        vote.last_received_amount = _rank * RequireGiftPerRank;
                    }
                };

                StartCoroutine(ChocolateTakeOp(rewardItemVO, callback));
            });
        }

        IEnumerator ChocolateTakeOp(RewardItemVO rewardItemVO, Action callback)
        {
            // Blocks input while the gift animation plays.
            CanvasModal.Instance.Show(null);

            AnimatorExtensions.Play(_sceneAnimator, "Event_Gift", -1, 0f, string.Empty);

            yield return new WaitForSeconds(1.25f);

            // Rank becomes the whole tens given, for example 37 gives 3. This moves the gauge to
            // the next ten and turns the max effect off unless the count has already reached it.
            _rank = UnitGiftNum.Value / 10;

            UpdateGiftNumAndGauge();
            UpdateGiftMaxEffect();

            CanvasModal.Instance.Hide();

            var itemVOs = new List<ItemVO>();
            // Only the first item of the reward is shown in the dialog.
            itemVOs.Add(rewardItemVO.GetItemVO(0));

            GetItemDialog dialog = GetItemDialog.Build(itemVOs, "以下の贈り物を受け取りました");
            DialogManager.Open(dialog, true, false);

            callback();
        }

        public void OnClickDisableGiftButton()
        {
            ShortMessage.Show("プレゼントが足りません");
        }

        void UpdateGiftButtonInterActive()
        {
            // Giving one gift or all gifts needs at least one held gift; giving ten needs ten.
            _button1.interactable = _cacheHaveGiftNum > 0;
            _button2.interactable = _cacheHaveGiftNum >= RequireGiftPerRank;
            _button3.interactable = _cacheHaveGiftNum > 0;
        }

        void Vote()
        {
            var kind = (MasterVO.Instance.UnitMasterDic.ContainsKey(_kindCode)) ? (int)KindVO.Unit : (int)KindVO.Npc;

            int giftNum = 0;
            VoteVO vote = _voteVOs.FirstOrDefault(a => a.vote_code == _voteMasterVO.code && a.kind_code == _kindCode);

            // Sends only the change since the stored vote. For example, with 20 stored and 27 now
            // given, 7 is sent. With no stored vote, the whole count is sent.
            if (vote == null) giftNum = UnitGiftNum.Value;
            else giftNum = UnitGiftNum.Value - vote.amount;

            App.proxy.voteProxy.Vote(_voteMasterVO.code, kind, _kindCode, giftNum, () =>
            {
                // Looks the entry up again because it may have been added while the request was in
                // flight. The sent difference is then added to it, or a new entry is created.
                vote = _voteVOs.FirstOrDefault(a => a.vote_code == _voteMasterVO.code && a.kind_code == _kindCode);
                if (vote == null)
                {
                    var _vote = new VoteVO();
                    _vote.amount = giftNum;
                    _vote.kind = kind;
                    _vote.kind_code = _kindCode;
                    _vote.vote_code = _voteMasterVO.code;

                    _voteVOs.Add(_vote);
                }
                else
                {
                    vote.amount += giftNum;
                }
            });
        }

        public void Hide()
        {
            // Disables the present animators, disposes the face scene and asks the loader to
            // release memory before the panel is hidden.
            _present1.enabled = _present2.enabled = _present3.enabled = false;

            _faceSceneController.Dispose();

            Jalriren.Core.SceneLoader.Instance.ReleaseMemory();

            gameObject.SetActive(false);
        }
    }
}
