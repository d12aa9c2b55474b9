/*
 * Drives the summon-result scene. The static loaders call the gacha API, queue every asset bundle
 * the result needs through BuildAssetBundlePaths, then load the scene and pass the result to
 * Initialize. After the start button is pressed, AllResultOp runs its phases in order: the opening
 * animation, the main and stopper reward reveals through RewardEffectGroup, and a message for each
 * unit not received as an item. It then returns to the gacha scene. The _startOp, _rewardOp and
 * _talkOp fields record which phase is running so OnClickSkip can act on that phase, and revealed
 * main rewards can add entries to a footer list that re-shows a reward when clicked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.GachaResult;

namespace Jalriren.SceneController
{
    public class GachaResultSceneController : SceneControllerBase
    {
        /// <summary>
        /// Set once UpdateUnitSkills has run, so the skip button and ReturnGachaScene can both call
        /// it while the skill copy is applied only once.
        /// </summary>
        private bool isUpdatedSkill;
        private int _gachaCode;
        private GachaResultVO _gachaResultVO;
        /// <summary>
        /// Footer entries created by OnShowGachaReward, in reveal order. They are used to clear the
        /// selection cursor on the other entries when one is added or chosen.
        /// </summary>
        private List<FooterGachaRewardListItem> _createdFooterRewardItems = new List<FooterGachaRewardListItem>();

        /// <summary>
        /// Animator of the face scene built in onEnterComplete. It stays null until then, so
        /// OnClickEluFace depends on the enter transition having finished.
        /// </summary>
        private Animator _eluAnim;

        [SerializeField]
        private GameObject _bgGO;
        [SerializeField]
        private FaceSceneController _faceScene;

        [SerializeField]
        private Animator _summonStartAnim;
        [SerializeField]
        private Animator _normalEffectAnim;
        [SerializeField]
        private Animator _rareEffectAnim;
        [SerializeField]
        private Animator _reversalEffectAnim;
        [SerializeField]
        private Animator _ssrEffectAnim;

        [SerializeField]
        private GameObject _skipButtonGO;
        [SerializeField]
        private RewardEffectGroup _rewardEffectGroup;
        [SerializeField]
        private GameObject _footerGachaRewardListItemPrefab;

        [SerializeField]
        private GameObject _footerResultGO;

        [SerializeField]
        private UnitMessage _unitMessage;

        [SerializeField]
        private SEData _startSE1;
        [SerializeField]
        private SEData _startSE2;
        [SerializeField]
        private SEData _touchSE;
        [SerializeField]
        private SEData _flySE;
        [SerializeField]
        private SEData _magicSE;
        [SerializeField]
        private SEData _magicSE2;
        [SerializeField]
        private SEData _magicSE3;

        [SerializeField]
        private VoiceData _startVoice1;
        [SerializeField]
        private VoiceData _startVoice2;
        [SerializeField]
        private VoiceData _willRareVoice;
        [SerializeField]
        private VoiceData _rareVoice;
        [SerializeField]
        private VoiceData _sottidehanaidesuVoice;

        // 排他処理
        private IEnumerator _startOp;
        /// <summary>
        /// Holds ShowRewardOp and then ShowStopperRewardOp, and is cleared only after the stopper
        /// phase. While it is non-null, OnClickSkip forwards the skip to the effect group.
        /// </summary>
        private IEnumerator _rewardOp;
        /// <summary>
        /// Non-null only while unit messages are shown. OnClickSkip stops this coroutine and leaves
        /// the scene.
        /// </summary>
        private IEnumerator _talkOp;

        public override string sceneName { get { return "GachaResult"; } }
        public override string headerTitle { get { return "召喚結果"; } }
        public override string headerSubTitle { get { return "SummonResult"; } }
        public override string bgmName { get { return "bgm_summon"; } }

        protected override void Awake()
        {
            base.Awake();
            // Runs after the enter transition. The face scene asset it looks up must already be
            // loaded, and BuildAssetBundlePaths ensures this by queuing the same FaceScenePath(-1)
            // bundle.
            this.onEnterComplete += delegate
            {
                _summonStartAnim.gameObject.SetActive(true);
                NpcMasterVO npcMasterVO = MasterVO.Instance.NpcMasterDic[5.ToString()];

                GameObject faceSceneGO = (GameObject)SceneLoader.Instance.assetBundleNameToAssetMap[npcMasterVO.FaceScenePath(-1)];
                _faceScene.CreateFaceScene(faceSceneGO, "Default", 0);
                _faceScene.SetSortingOrder("Default", -1);
                _eluAnim = _faceScene.GetComponentInChildren<Animator>();
                _eluAnim.Play("c_0005_gatya1", -1, 0f, string.Empty);

                // Random.Range with int arguments excludes the upper bound, so this yields 0 or 1
                // and each start voice plays half the time.
                if (Random.Range(0, 2) == 0)
                {
                    SoundManager.Instance.PlayVoice(_startVoice1);
                }
                else
                {
                    SoundManager.Instance.PlayVoice(_startVoice2);
                }

                SoundManager.Instance.PlaySE(_startSE1);
                // The second start sound is delayed by the length of the summon animation's
                // current state on layer 0.
                Utils.DelayCall(_summonStartAnim.GetCurrentAnimatorStateInfo(0).length, delegate
                {
                    SoundManager.Instance.PlaySE(_startSE2);
                });
                // BGM is lowered to 0.4 for this scene. onQuitComplete restores it to 1 and
                // re-enables the global menu that Initialize hides.
                SoundManager.Instance.bgmPlayer.SetVolumeMultiplier(0.4f);
            };

            this.onQuitComplete += delegate 
            {
                SoundManager.Instance.bgmPlayer.SetVolumeMultiplier(1);
                SceneLoader.Instance.globalMenuGO.SetActive(true);
            };
        }

        /// <summary>
        /// Calls the single or ten-shot gacha API, then loads this scene. The first loader callback
        /// queues asset bundles from the result, and the second passes the code and result to
        /// Initialize. onApiReturnd may be null and runs before the load starts.
        /// </summary>
        public static void Load(int gachaCode, bool tenShot, System.Action onApiReturnd)
        {
            if (tenShot)
            {
                App.proxy.gachaProxy.GachaTenShot(gachaCode, (result) =>
                {
                    // Only the ten-shot path shows tutorial 11, and only while the player has not
                    // unlocked it.
                    if (!App.core.playerVO.IsUnlockTutorial(11))
                    {
                        App.proxy.tutorialProxy.Show(11, null);
                    }

                    if (onApiReturnd != null)
                    {
                        onApiReturnd();
                    }

                    SceneLoader.Instance.LoadSceneAsync("GachaResult", c => (c as GachaResultSceneController).BuildAssetBundlePaths(result), c => (c as GachaResultSceneController).Initialize(gachaCode, result));
                });
            }
            else
            {
                App.proxy.gachaProxy.Gacha(gachaCode, (result) =>
                {
                    if (onApiReturnd != null)
                    {
                        onApiReturnd();
                    }

                    SceneLoader.Instance.LoadSceneAsync("GachaResult", c => (c as GachaResultSceneController).BuildAssetBundlePaths(result), c => (c as GachaResultSceneController).Initialize(gachaCode, result));
                });
            }
        }

        /// <summary>
        /// Uses the same load sequence as Load, but the API call is GachaSelect with the chosen
        /// item codes.
        /// </summary>
        public static void LoadAsSelect(int gachaCode, List<string> itemCodes, System.Action onApiReturnd)
        {
            App.proxy.gachaProxy.GachaSelect(gachaCode, itemCodes, (result) =>
            {
                if (onApiReturnd != null)
                {
                    onApiReturnd();
                }

                SceneLoader.Instance.LoadSceneAsync("GachaResult", c => (c as GachaResultSceneController).BuildAssetBundlePaths(result), c => (c as GachaResultSceneController).Initialize(gachaCode, result));
            });
        }

        /// <summary>
        /// Uses the same load sequence as Load, with the five-shot API call.
        /// </summary>
        public static void LoadAsFiveShot(int gachaCode, System.Action onApiReturnd)
        {
            App.proxy.gachaProxy.GachaFiveShot(gachaCode, (result) =>
            {
                if (onApiReturnd != null)
                {
                    onApiReturnd();
                }

                SceneLoader.Instance.LoadSceneAsync("GachaResult", c => (c as GachaResultSceneController).BuildAssetBundlePaths(result), c => (c as GachaResultSceneController).Initialize(gachaCode, result));
            });
        }

        /// <summary>
        /// Appends to the loader's bundle list every asset the reveal will display, for main and
        /// stopper rewards alike, plus the face scene used on enter. The paths added depend on what
        /// each reward carries. A reward with both item and unit set contributes through both
        /// blocks: for example, a SOUL item adds three paths in the item branch and two more in the
        /// unit branch.
        /// </summary>
        public void BuildAssetBundlePaths(GachaResultVO gachaResult)
        {
            List<GachaResultRewardVO> allRewards = new List<GachaResultRewardVO>(gachaResult.items);
            if (gachaResult.haveStopperItem)
            {
                allRewards.AddRange(gachaResult.stopper_items);
            }
            allRewards.ForEach(reward =>
            {
                if (reward.item != null)
                {
                    // ユニットの場合
                    if (reward.item.master.kind == (int)ItemMasterVO.ITEM_KIND.SOUL)
                    {
                        SceneLoader.Instance.loadAssetBundleNameList.Add(MasterVO.Instance.UnitMasterDic[reward.item.master.kind_code.ToString()].face_scene_image_path);
                        SceneLoader.Instance.loadAssetBundleNameList.Add(MasterVO.Instance.UnitMasterDic[reward.item.master.kind_code.ToString()].face_icon_path);
                        SceneLoader.Instance.loadAssetBundleNameList.Add(MasterVO.Instance.ItemMasterDic[reward.item.item_code].asset_bundle_icon_path);
                    }
                    else if (reward.item.master.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK)
                    {
                        // A skill book's kind_code is parsed as the int key into the active
                        // ability master, so a non-numeric code makes int.Parse throw.
                        SceneLoader.Instance.loadAssetBundleNameList.Add(MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(reward.item.master.kind_code)].icon_image_path);
                    }
                    // アイテムの場合
                    else
                    {
                        SceneLoader.Instance.loadAssetBundleNameList.Add(MasterVO.Instance.ItemMasterDic[reward.item.item_code].asset_bundle_icon_path);
                    }
                }

                if (reward.unit != null)
                {
                    SceneLoader.Instance.loadAssetBundleNameList.Add(reward.unit.face_icon_image_path);
                    SceneLoader.Instance.loadAssetBundleNameList.Add(reward.unit.face_scene_image_path);
                    // The voice clip is needed only for units not received as an item, which are
                    // the units ShowUnitMessageOp shows a message for.
                    if (reward.item == null)
                    {
                        // Takes the first kind 502 voice row for this unit that has a non-empty
                        // label. If there is none, no voice bundle is queued.
                        VoiceMasterVO voiceMaster = MasterVO.Instance.voice_masters.FirstOrDefault(a => a.kind == 502 && a.kind_code == reward.unit.unit_code && !string.IsNullOrEmpty(a.label));
                        if (voiceMaster != null)
                        {
                            SceneLoader.Instance.loadAssetBundleNameList.Add(voiceMaster.voice_path);
                        }
                    }
                }

                // 武器の場合
                if (reward.weapon != null)
                {
                    SceneLoader.Instance.loadAssetBundleNameList.Add(reward.weapon.master.itemMaster.asset_bundle_icon_path);
                }

                // Story code 0 is skipped, so only rewards with a nonzero story code pull in story
                // bundles.
                if (reward.story != null && reward.story.code != 0)
                {
                    //追加する
                    SceneLoader.Instance.loadAssetBundleNameList.AddRange(StoryManager.Instance.GetStoryAssetBundleList(reward.story));
                }
            });
            // Always queued so that the onEnterComplete lookup in assetBundleNameToAssetMap finds
            // the face scene.
            NpcMasterVO npcMasterVO = MasterVO.Instance.NpcMasterDic[5.ToString()];
            SceneLoader.Instance.loadAssetBundleNameList.Add(npcMasterVO.FaceScenePath(-1));
        }

        /// <summary>
        /// Runs after the scene loads. It gives the effect group OnShowGachaReward as its callback
        /// for main rewards; ShowStopperRewardOp later re-initializes the group without one.
        /// </summary>
        public void Initialize(int gachaCode, GachaResultVO gachaResults)
        {
            _gachaResultVO = gachaResults;
            _gachaCode = gachaCode;
            _rewardEffectGroup.Initialize(OnShowGachaReward, false);
            _unitMessage.Initialize();
            SceneLoader.Instance.globalMenuGO.SetActive(false);
        }

        public void OnPointerDownStartButton()
        {
            SoundManager.Instance.PlaySE(_touchSE);
        }

        /// <summary>
        /// _startOp is set only while the opening runs, so presses during it are ignored. The skip
        /// button becomes visible from this point.
        /// </summary>
        public void OnClickStartButton()
        {
            if (_startOp != null)
            {
                return;
            }
            SoundManager.Instance.PlaySE(_flySE);
            _skipButtonGO.gameObject.SetActive(true);
            StartCoroutine(AllResultOp());
        }

        /// <summary>
        /// Each phase is stored in a field before it is yielded, so OnClickSkip can tell which
        /// phase is running and stop it. Each field is nulled once its phase finishes.
        /// </summary>
        public IEnumerator AllResultOp()
        {
            _startOp = StartOp();
            yield return _startOp; _startOp = null;

            _rewardOp = ShowRewardOp();
            yield return _rewardOp;

            _rewardOp = ShowStopperRewardOp();
            yield return _rewardOp; _rewardOp = null;

            _talkOp = ShowUnitMessageOp();
            yield return _talkOp; _talkOp = null;

            ReturnGachaScene();
        }

        /// <summary>
        /// Runs the same sequence as AllResultOp without the opening. OnClickSkip starts it after
        /// stopping StartOp.
        /// </summary>
        public IEnumerator FromRewardResult()
        {
            _rewardOp = ShowRewardOp();
            yield return _rewardOp;

            _rewardOp = ShowStopperRewardOp();
            yield return _rewardOp; _rewardOp = null;

            _talkOp = ShowUnitMessageOp();
            yield return _talkOp; _talkOp = null;
            ReturnGachaScene();
        }

        private IEnumerator StartOp()
        {
            string animName = Random.Range(0, 2) != 0 ? "SummonStart_2" : "SummonStart_1";
            _summonStartAnim.Play(animName, 0);
            // A fixed wait before the effect is chosen; it is not read from the animator.
            yield return new WaitForSeconds(1.8333f);

            // レアであれば
            Animator playEffectAnim = null;
            // Only main items are checked, not stopper items. A rarity 5 unit anywhere forces the
            // SSR effect; otherwise any rarity 3 or 4 unit enters the random branch.
            if (_gachaResultVO.items.Exists(a => a.unit != null && a.unit.unitMaster.rarity == 5))
            {
                playEffectAnim = _ssrEffectAnim;
                SoundManager.Instance.PlaySE(_magicSE3);
                SoundManager.Instance.PlayVoice(_willRareVoice);
            }
            // 高レアがいれば
            else if (_gachaResultVO.items.Exists(a => a.unit != null && (a.unit.unitMaster.rarity == 3 || a.unit.unitMaster.rarity == 4)))
            {
                // rnd runs from 0 to 99. Values 61–89 (29 of them) give the reversal effect, 0–60
                // (61 values) give the rare effect with a voice, and 90–99 (10 values) give the
                // normal effect.
                int rnd = Random.Range(0, 100);
                // 90％の確率でファンファーレ
                if (rnd < 90)
                {
                    // 30％で逆転
                    if (rnd > 60)
                    {
                        playEffectAnim = _reversalEffectAnim;
                        SoundManager.Instance.PlaySE(_magicSE2);
                    }
                    else
                    {
                        playEffectAnim = _rareEffectAnim;
                        SoundManager.Instance.PlaySE(_magicSE);
                        SoundManager.Instance.PlayVoice(_willRareVoice);
                    }
                }
                else
                {
                    playEffectAnim = _normalEffectAnim;
                    SoundManager.Instance.PlaySE(_magicSE);
                }
            }
            else
            {
                playEffectAnim = _normalEffectAnim;
                SoundManager.Instance.PlaySE(_magicSE);
            }

            playEffectAnim.gameObject.SetActive(true);
            // Waits one full length of the chosen effect animator's current state after activating
            // it.
            yield return new WaitForSeconds(playEffectAnim.GetCurrentAnimatorStateInfo(0).length);
        }

        private IEnumerator ShowRewardOp()
        {
            // Hides every opening effect before the first reveal, whichever one StartOp activated
            // and whether or not skip cut the opening short.
            _normalEffectAnim.gameObject.SetActive(false);
            _rareEffectAnim.gameObject.SetActive(false);
            _reversalEffectAnim.gameObject.SetActive(false);
            _ssrEffectAnim.gameObject.SetActive(false);
            _summonStartAnim.gameObject.SetActive(false);

            _bgGO.SetActive(true);
            // The footer list is shown only for multi-reward results, matching the early return in
            // OnShowGachaReward.
            _footerResultGO.SetActive(_gachaResultVO.items.Count > 1);

            List<GachaResultRewardVO> items = new List<GachaResultRewardVO>();
            items.AddRange(_gachaResultVO.items);

            // currentNum is 1-based, so it equals items.Count on the last reward.
            int currentNum = 1;
            foreach (GachaResultRewardVO reward in items)
            {
                // Without skip, each reward is shown and awaited. Once skip is set, rewards before
                // the last only go to OnShowGachaReward, and the last is shown with true. Example:
                // with 10 rewards and skip set during the 4th, that wait ends, rewards 5–9 go
                // straight to the footer, and the 10th is shown without waiting.
                if (!_rewardEffectGroup.skip)
                {
                    _rewardEffectGroup.Show(reward, false);
                }
                else if (currentNum == items.Count)
                {
                    _rewardEffectGroup.Show(reward, true);
                }
                else
                {
                    OnShowGachaReward(reward);
                }

                if (!_rewardEffectGroup.skip || currentNum == items.Count)
                {
                    // The loop ends when the group reports toNext or when skip turns true, so
                    // after a skip nothing here waits.
                    while (!_rewardEffectGroup.toNext && !_rewardEffectGroup.skip)
                    {
                        yield return null;
                    }
                }
                currentNum++;
            }
        }

        private IEnumerator ShowStopperRewardOp()
        {
            List<GachaResultRewardVO> items = new List<GachaResultRewardVO>();
            // With no stopper items, this yields one frame and the loop below runs zero times.
            if (_gachaResultVO.haveStopperItem)
            {
                _gachaResultVO.stopper_items.ForEach(item => { items.Add(item); });
            }
            else
            {
                yield return null;
            }

            // Re-initializing without a callback means stopper rewards never add footer entries.
            _rewardEffectGroup.Initialize(null, true);

            int currentNum = 1;
            foreach (GachaResultRewardVO reward in items)
            {
                // Unlike in ShowRewardOp, skipped stopper rewards before the last are neither
                // shown nor recorded.
                if (!_rewardEffectGroup.skip)
                {
                    _rewardEffectGroup.Show(reward, false);
                }
                else if (currentNum == items.Count)
                {
                    _rewardEffectGroup.Show(reward, true);
                }

                if (!_rewardEffectGroup.skip || currentNum == items.Count)
                {
                    while (!_rewardEffectGroup.toNext && !_rewardEffectGroup.skip)
                    {
                        yield return null;
                    }
                }
                currentNum++;
            }
        }

        /// <summary>
        /// Closes the reveal UI, then walks main rewards followed by stopper rewards. For each one
        /// that has a unit and no item, it shows a message and waits for the message's toNext
        /// before moving on.
        /// </summary>
        private IEnumerator ShowUnitMessageOp()
        {
            _rewardEffectGroup.gameObject.SetActive(false);
            _footerResultGO.SetActive(false);

            List<GachaResultRewardVO> items = new List<GachaResultRewardVO>();
            items.AddRange(_gachaResultVO.items);
            if (_gachaResultVO.haveStopperItem)
            {
                _gachaResultVO.stopper_items.ForEach(item => { items.Add(item); });
            }

            foreach (GachaResultRewardVO reward in items)
            {
                if (reward.unit == null)
                {
                    continue;
                }
                if (reward.item != null)
                {
                    continue;
                }

                _unitMessage.gameObject.SetActive(false);
                _unitMessage.Show(reward.unit.unitMaster, null, null);
                while (!_unitMessage.toNext)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Acts on the phase that is running, checking the opening, then rewards, then messages. If
        /// none of the three fields is set, the press does nothing.
        /// </summary>
        public void OnClickSkip()
        {
            if (_startOp != null)
            {
                StopCoroutine(_startOp);
                _startOp = null;
                // The stopped opening is replaced by FromRewardResult, which runs the remaining
                // phases.
                StartCoroutine(FromRewardResult());
            }
            else if (_rewardOp != null)
            {
                // Skill data is updated here as well as in ReturnGachaScene; the isUpdatedSkill
                // flag keeps it to one run.
                UpdateUnitSkills();

                _rewardEffectGroup.OnClickSkipButton();
            }
            else if (_talkOp != null)
            {
                StopCoroutine(_talkOp);
                _talkOp = null;
                ReturnGachaScene();
            }
        }

        public void OnClickEluFace()
        {
            SoundManager.Instance.PlayVoice(_sottidehanaidesuVoice);
            _eluAnim.Play("c_0005_gatya2", -1, 0f, string.Empty);
        }

        /// <summary>
        /// Creates one footer entry per revealed main reward, and only for results with more than
        /// one item. Existing cursors are cleared first and Init turns on the new entry's cursor,
        /// so the newest entry is the selected one. Each copy is parented beside the template
        /// prefab.
        /// </summary>
        private void OnShowGachaReward(GachaResultRewardVO reward)
        {
            if (_gachaResultVO.items.Count <= 1)
            {
                return;
            }
            _createdFooterRewardItems.ForEach(a => a.InActiveSelectedCursor());
            GameObject go = Instantiate(_footerGachaRewardListItemPrefab, _footerGachaRewardListItemPrefab.transform.parent);
            FooterGachaRewardListItem item = go.GetComponent<FooterGachaRewardListItem>();
            item.Init(reward, OnClickFooterGachaReward);
            _createdFooterRewardItems.Add(item);
            go.SetActive(true);
        }

        /// <summary>
        /// The clicked entry has already turned its own cursor on in
        /// FooterGachaRewardListItem.OnClick. This method re-shows the reward with the third
        /// argument true and clears the cursor on every other entry.
        /// </summary>
        private void OnClickFooterGachaReward(GachaResultRewardVO reward)
        {
            SoundManager.Instance.PlaySharedSE(Sound.SharedSEContainer.KIND.DECIDE);
            _rewardEffectGroup.Show(reward, false, true);
            _createdFooterRewardItems.Where(a => a.reward != reward).ForEach(a => a.InActiveSelectedCursor());
        }

        private void ReturnGachaScene()
        {
            // Skills are updated before the gacha scene load is requested.
            UpdateUnitSkills();
            GachaSceneController.Load(_gachaCode);
        }

        /// <summary>
        /// Handles only main items that carry both a unit and an item. Their active_abilities from
        /// the result are copied onto the cached unit with the same unit_code; stopper items are
        /// not included.
        /// </summary>
        private void UpdateUnitSkills()
        {
            if (isUpdatedSkill)
            {
                return;
            }

            // アイテムとして追加された分のスキルはユニットモデルを更新できないので、再取得したときのユニット情報を元に更新する
            for (int i = 0; i < _gachaResultVO.items.Count; i++)
            {
                if (_gachaResultVO.items[i].unit == null || _gachaResultVO.items[i].item == null)
                {
                    continue;
                }
                var unitVO = App.core.unitVOs.FirstOrDefault(a => a.unit_code == _gachaResultVO.items[i].unit.unit_code);
                unitVO.active_abilities = _gachaResultVO.items[i].unit.active_abilities;
            }

            isUpdatedSkill = true; 
        }

        /// <summary>
        /// Clears the references in the footer list and drops the result; the footer GameObjects
        /// themselves are not destroyed here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _createdFooterRewardItems.Clear();
            _gachaResultVO = null;
        }
    }
}
