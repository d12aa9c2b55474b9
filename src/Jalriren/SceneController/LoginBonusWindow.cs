/*
 * Shows a seven-day login bonus card. Initialize fills the amounts, stamps the days before the
 * bonus day, and starts the stamp animation on the bonus day's slot. It also loads a character
 * voice and face, which fade in beside a line of text. When the animation ends a result window
 * opens; closing that window closes this one and runs the callback from Initialize. The close
 * button does nothing until the animation has ended.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared;


namespace Jalriren.SceneController {
    public class LoginBonusWindow : DialogBase {

        #pragma warning disable 0649
        [SerializeField] private GameObject[] _bonusListGO;
        [SerializeField] private CutInOut _faceSceneCutInOut;
        [SerializeField] private Text _serif;
        [SerializeField] private GameObject _loginBonusResultWindowPrefab;
        [SerializeField] private Transform _stampAnimationArea;
        #pragma warning restore 0649

        /// <summary>
        /// Number of days on the card; it is also used as the bonus day when the VO reports day 1.
        /// </summary>
        private const int END_DAY = 7;

        /// <summary>
        /// Gives no action for modal background taps, so closing only goes through
        /// OnClickCloseButton.
        /// </summary>
        override public System.Action onClickModal {
            get { return null; }
        }

        private LoginBonusVO _loginBonusVO;
        private System.Action _callback;

        private int _getBonusDay;

        private bool _animationEnd;

        public void Initialize(LoginBonusVO loginBonusVO, System.Action callback = null) {
            _callback = callback;
            _loginBonusVO = loginBonusVO;
            // This is the one-based slot to animate. For example, day 4 gives 3: days 1 and 2 are
            // stamped, slot index 2 is animated and items[2] is shown.
            _getBonusDay = loginBonusVO.day - 1;

            if(loginBonusVO.day == 1) {
                // Day 1 would give 0, and the index below would be -1, so day 1 is treated as the
                // seventh day: days 1 to 6 are stamped and the last slot is animated.
                _getBonusDay = END_DAY;
            }

            // Stops at whichever is shorter, the slot array or the item list.
            for(int i = 0; i < _bonusListGO.Length && i < loginBonusVO.master.items.Count; ++i) {
                int day = i + 1;
                SetBonus(_bonusListGO[i], loginBonusVO.master.items[i]);
                if(day < _getBonusDay) {
                    SetStamp(_bonusListGO[i]);
                }
            }

            StartStampAnimation(_bonusListGO[_getBonusDay - 1]);
            OnAfterOpen(_getBonusDay);
        }

        private void OnAfterOpen(int getbonusDay) {
            VoiceMasterVO.LoadVoiceAndNpcGameObject(15,
                                                    0, null, 1, (voice, npcPrefab) => {
                // Puts the loaded character under the cut-in and disables raycasts on its Image so
                // it does not catch taps meant for the dialog. It then fades the character in at a
                // fixed offset and plays the voice.
                GameObject npcGO = Instantiate(npcPrefab);
                npcGO.transform.SetParent(_faceSceneCutInOut.transform, false);
                npcGO.GetComponentInChildren<Image>().raycastTarget = false;
                _faceSceneCutInOut.StartFadeIn(0.4f, new Vector2(-418f, -170f), false);
                SoundManager.Instance.PlayVoice(voice.voice_path);
            }, (message) => {
                // The second callback receives the line of text to display.
                _serif.text = message;
            },
                false);
        }

        private void SetBonus(GameObject go, LoginBonusItemMasterVO vo) {
            if(go == null || vo == null) {
                return;
            }
            go.FindDeep("NumText", false).GetComponent<Text>().text = vo.amount.ToString();
        }
        private void SetStamp(GameObject go) {
            if(go == null) {
                return;
            }
            go.FindDeep("Stamp").SetActive(true);
        }
        
        public void OnClickCloseButton() {
            if(_animationEnd == false) {
                return;
            }
            Close();
            if(_callback != null) {
                _callback();
            }
        }

        private void StartStampAnimation(GameObject go) {
            GameObject stampGO = go.FindDeep("Stamp");
            // Follows the same sequence as the limited screen. The stamp moves to the animation
            // area with its world position kept, fades in from transparent while shrinking from
            // triple size over 1.5 seconds, shakes, holds for one second and returns under its
            // slot.
            stampGO.transform.SetParent(_stampAnimationArea, true);

            Image image = stampGO.GetComponent<Image>();
            image.color = new Color(1f, 1f, 1f, 0f);

            stampGO.transform.localScale = new Vector3(3f, 3f, 1f);

            var scaleTween = stampGO.transform.scaleTo(1.5f, 1f, GoEaseType.QuintIn);
            var colorTween = image.colorTo(1.5f, Color.white);
            var shakeTween = Go.to(stampGO.transform,
                                   0.25f,
                                   new GoTweenConfig().shake(new Vector3(0.5f, 0.5f),
                                                            GoShakeType.Position,
                                                            1));

            var chain = new GoTweenChain();
            var flow = new GoTweenFlow();

            flow.insert(0f, scaleTween);
            flow.insert(0f, colorTween);
            
            chain.append(flow);
            chain.append(shakeTween);
            chain.appendDelay(1f);

            chain.setOnCompleteHandler((t)=> {
                stampGO.transform.SetParent(go.transform, true);
                t.destroy();
                _animationEnd = true;
                OpenLoginBonusResultWindow();
            });

            chain.play();

            stampGO.SetActive(true);
        }

        private void OpenLoginBonusResultWindow() {
            LoginBonusResultWindow window = GameObject.Instantiate(_loginBonusResultWindowPrefab).GetComponent<LoginBonusResultWindow>();
            
            // The result window's close callback also closes this window; _animationEnd is already
            // true at this point, so the guard passes.
            window.Initialize(_loginBonusVO.master.name, _loginBonusVO.master.items[_getBonusDay - 1], () => {
                OnClickCloseButton();
            });
            DialogManager.Open(window);
        }

        protected override void Dispose() {
            base.Dispose();
            Destroy(gameObject);
        }
    }
}
