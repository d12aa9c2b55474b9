/*
 * Plays the random clan selection sequence. Initialize hands the card module a callback, then
 * chains the intro animation, the owner's opening line and the random-in animation, and finally
 * hides the front modal so a card can be dragged. A finished drag calls SetGroup, which joins a
 * clan on the server, loads the asset for the player's clan and then runs AfterChoice. AfterChoice
 * plays the selection animation, the closing line naming the clan and the out animation, then runs
 * the close callback. Taps on the front modal set tapModal, which advances each spoken line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.SceneController;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;

namespace Scenes.Clan
{
    public class ClanRandomSelectPlayer : MonoBehaviour
    {
        [SerializeField]
        private Animator _baseAnimator;
        [SerializeField]
        private Text _ownerSerifText;
        [SerializeField]
        private ClanRandomSelectModule _clanSelectModule;
        [SerializeField]
        private GameObject _frontModalGO;
        [SerializeField]
        private SEData _decideSE;
        [SerializeField]
        private GameObject _cardDragAreaGO;
        [SerializeField]
        private FaceSceneController _faceSceneController;
        [SerializeField]
        private SEData _gachaAppearSE;
        [SerializeField]
        private SEData _speedTicketSE;
        [SerializeField]
        private SEData _jinGachaAppearSE;

        /// <summary>
        /// Set by OnClickFrontModal and cleared before each line, so only a tap made after a line
        /// appears advances it.
        /// </summary>
        private bool tapModal;
        // アニメーション名.
        private string FIRST_IN = "Card_Select_in";
        private string RANDOM_IN = "Clan_Select_Random_in";
        private string RANDOM_SELECT = "Clan_Select_Random";
        private string RANDOM_OUT = "Clan_Select_Random_out";

        private static float ICON_SIZE = 400.0f;

        private Action _closeCallback;
        private bool _waitRandomChoice;

        // 最初のセリフ
        private List<string> _firstSerif = new List<string>()
        {
            "主様、今回もクラン戦が始まります。\n主様のクランを選択しますので、お好きなカードを選んでください。",
        };

        // 終了セリフ
        private List<string> _finishSerif = new List<string>()
        {
            "主様のクランは『(clan)』のようです。\nエルも精一杯サポートいたしますので、頑張ってくださいね。",
        };

        public void Initialize(ClanBattleMasterVO clanBattleMaster, Action closeCallback)
        {
            _closeCallback = closeCallback;
            _clanSelectModule.SetData(() => { SetGroup(AfterChoice); }, clanBattleMaster);
            // Built fresh on each call because PlayAnimation marks each entry as played and
            // nothing here clears that mark.
            List<ClanSEContainer> _firstSEPlayAnimations = new List<ClanSEContainer>() {
            new ClanSEContainer(0.95f, _gachaAppearSE),
            };
            // The iterators are only created here; their bodies run when Play starts them one
            // after another, so the serif text is substituted at that point, not now.
            var firstAnimationCoroutines = new List<IEnumerator>() {
            PlayAnimation(FIRST_IN),
            PlayOwnerSerif(_firstSerif),
            PlayAnimation(RANDOM_IN, 0.0f, _firstSEPlayAnimations)
            };

            var firstCallBack = new Action(() =>
            {
                // Hiding the modal after the intro lets taps reach the card drag area.
                _frontModalGO.SetActive(false);
            });
            StartCoroutine(Play(firstAnimationCoroutines, firstCallBack));
        }

        private IEnumerator Play(List<IEnumerator> coroutines, Action callback)
        {
            foreach (IEnumerator coroutine in coroutines)
            {
                // Waiting on the started coroutine makes each step finish before the next begins.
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

                // Waits for a tap on every line while isClose is true; with isClose false the last
                // line does not wait, e.g. for two lines the check i < 1 fails at i = 1 and the
                // wait ends at once.
                yield return new WaitWhile(() => !tapModal && !(!isClose && !(i < (serifs.Count - 1))));
            }
        }

        private string ReplaceSerif(string serif)
        {
            // Lines keep the literal (clan) placeholder when the player's clan code is not in the
            // master dictionary.
            if (MasterVO.Instance.ClanMasterDic.ContainsKey(App.core.playerVO.clan_code))
            {
                ClanMasterVO clanMaster = MasterVO.Instance.ClanMasterDic[App.core.playerVO.clan_code];
                return serif.Replace("(clan)", clanMaster.name);
            }
            return serif;
        }

        private IEnumerator PlayAnimation(string animationName, float waitSecond = 0.0f, List<ClanSEContainer> clanSEs = null)
        {
            _baseAnimator.Play(animationName);
            // One frame is skipped so the state info describes the newly played state rather than
            // the previous one.
            yield return null;

            yield return new WaitWhile(() =>
            {
                AnimatorStateInfo stateInfo = _baseAnimator.GetCurrentAnimatorStateInfo(0);
                // Find returns the first unplayed entry whose time has passed, so at most one
                // sound starts per frame; with times 0.33 and 0.66, the first plays once
                // normalized time passes 0.33 and the second after 0.66.
                var clanSE = clanSEs?.Find(a => stateInfo.normalizedTime > a.time && !a.isPlayed);
                if (clanSE != null)
                {
                    SoundManager.Instance.PlaySE(clanSE.seData);
                    clanSE.isPlayed = true;
                }
                // The wait ends once the state reaches normalized time 1, one full play of the
                // state.
                return stateInfo.normalizedTime < 1.0f;
            });
            yield return new WaitForSeconds(waitSecond);
        }
        
        public void SetGroup(Action callback)
        {
            // The clan is looked up from the player data inside the callbacks, so it is read only
            // after the join has answered.
            App.proxy.clanProxy.Join(string.Empty, (code) => {
                SceneLoader.Instance.LoadAssetBundleAsync(MasterVO.Instance.ClanMasterDic[App.core.playerVO.clan_code].select_asset_path, (asset) => {
                    // Whether the asset path contains the face scene path decides between the face
                    // scene controller and a plain icon.
                    StartCoroutine(CreateFaceScene(asset as GameObject, MasterVO.Instance.ClanMasterDic[App.core.playerVO.clan_code].select_asset_path.Contains(AssetBundlePaths.face_scene_path)));
                    // Runs right after the coroutine starts, so AfterChoice may begin before the
                    // face or icon exists.
                    callback();
                });
            });
        }

        private IEnumerator CreateFaceScene(GameObject asset, bool isFaceScene)
        {
            if (isFaceScene)
            {
                // Waits until the controller's object is active before handing it the asset.
                yield return new WaitWhile(() => !_faceSceneController.gameObject.activeSelf);
                _faceSceneController.CreateFaceScene(asset, "GlobalMenu", 1);
            }
            else
            {
                var face = Instantiate(asset, _faceSceneController.transform);
                // Plain icons are sized to ICON_SIZE on both sides, 400 by 400.
                face.GetRectTransform().sizeDelta = new Vector2(ICON_SIZE, ICON_SIZE);
            }
        }
        
        private void AfterChoice()
        {
            _cardDragAreaGO.SetActive(false);
            List<ClanSEContainer> _randomSEPlayAnimations = new List<ClanSEContainer>() {
                new ClanSEContainer(0.33f, _speedTicketSE),
                new ClanSEContainer(0.66f, _jinGachaAppearSE),
            };

            var firstAnimationCoroutines = new List<IEnumerator>() {
            PlayAnimation(RANDOM_SELECT, 0.0f, _randomSEPlayAnimations),
            PlayOwnerSerif(_finishSerif),
            PlayAnimation(RANDOM_OUT)
            };

            // The modal is shown again so taps advance the closing line, and the text is cleared
            // so the previous line is not shown meanwhile.
            _frontModalGO.SetActive(true);
            var firstCallBack = new Action(() =>
            {
                _closeCallback();
            });
            _ownerSerifText.text = string.Empty;
            StartCoroutine(Play(firstAnimationCoroutines, firstCallBack));
        }

        public void OnClickFrontModal()
        {
            tapModal = true;
        }
    }

    /// <summary>
    /// Pairs a sound effect with the normalized animation time after which PlayAnimation plays it
    /// once.
    /// </summary>
    public class ClanSEContainer
    {
        /** 鳴らすタイミング */
        public float time;

        public bool isPlayed;

        public SEData seData;

        public ClanSEContainer(float a_time, SEData a_seData)
        {
            time = a_time;
            seData = a_seData;
        }
    }
}
