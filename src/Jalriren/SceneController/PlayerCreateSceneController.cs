/*
 * Plays the opening sequence for creating a new player and sends the chosen name to the server.
 * Just before the scene is entered, it requests a login and plays four animators and an intro
 * video in order. It ends on a held pose that waits for name input, and a skip flag set by the
 * skip button makes each remaining step end at once. Deciding a name calls the create API, then
 * polls until the server reports that the player exists. It then plays the closing animation and
 * starts the first login, whose callback loads the default scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Video;
using LitJson;
using DG.Tweening;

using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.VO;
using Jalriren.Util;

using UniRx;

namespace Jalriren.SceneController
{
	public class PlayerCreateSceneController : SceneControllerBase
	{
		[SerializeField] private Text _nameText = null;
		[SerializeField] private Animator _opFirstAnimator = null;
		[SerializeField] private VideoPlayer _opVideoPlayer = null;
        [SerializeField] private Animator _opSecondAnimator = null;
        [SerializeField] private Animator _opThirdAnimator = null;
        [SerializeField] private Animator _opFourthAnimator = null;
        [SerializeField] private GameObject _frontModalGO = null;
        [SerializeField] private Animator _opSkipButtonAnimator = null;
        [SerializeField] private GameObject _skipBlackLayer = null;
        [SerializeField] private SEData _opSE = null;
        /// <summary>
        /// Voices started by animation events; the keys in labelToVoiceData must match the strings
        /// the animators send.
        /// </summary>
        [SerializeField] private VoiceData vo_op_71 = null;
        [SerializeField] private VoiceData vo_op_72 = null;
        [SerializeField] private SEData _se_op_light02 = null;
        [SerializeField] private SEData _se_op_flash = null;

        /// <summary>
        /// Repeating light sound started near the end of the intro; it is disposed when the
        /// post-name flow begins.
        /// </summary>
        private IDisposable _light02IntervalPlay = null;
        /// <summary>
        /// Built on first use, after Unity has assigned the serialized voice fields.
        /// </summary>
        private Dictionary<string, VoiceData> labelToVoiceData {
            get {
                if (_labelToVoiceData != null) return _labelToVoiceData;
                _labelToVoiceData = new Dictionary<string, VoiceData>{
                    { "vo_op_71", vo_op_71 },
                    { "vo_op_72", vo_op_72 },
                };
                return _labelToVoiceData;
            }
        }
        private Dictionary<string, VoiceData> _labelToVoiceData = null;

        public const string SKIP_BUTTON_IN_ANIMATION = "skipbtn_in";
        public const string SKIP_BUTTON_OUT_ANIMATION = "skipbtn_out";
        public const string STOP_OP_ANIMATION = "op4_1_stop";
        public const string AFTER_INPUT_NAME_ANIMATION = "op4_2";
        public static bool IsNewPlayer = false;



        public override string sceneName
		{
			get { return "PlayerCreate"; }
		}

		public override string bgmName
		{
			get { return bgmNone; }
		}

        /// <summary>
        /// Every scheduled DelayCall handle, so that SkipOp can cancel sounds that have not played
        /// yet.
        /// </summary>
        private List<IDisposable> _delayCallOps = new List<IDisposable>();
        /// <summary>
        /// Remembers which skip-button animation played last, so a tap on the front modal can
        /// switch between in and out.
        /// </summary>
        private string _prevSkipButtonAnimation = SKIP_BUTTON_OUT_ANIMATION;
        private Vector2 _skipButtonBasePos = Vector2.zero;
        private bool _isSkip = false;
        private bool _initialized = false;
        protected override void Awake()
		{
			base.Awake();

            // Stored so the skip button can be put back at its starting position after its
            // animations have moved it.
            _skipButtonBasePos = _opSkipButtonAnimator.GetRectTransform().anchoredPosition;

            SetVoiceEvent(_opFirstAnimator.GetComponent<EventRegister>());
            SetVoiceEvent(_opSecondAnimator.GetComponent<EventRegister>());
            SetVoiceEvent(_opThirdAnimator.GetComponent<EventRegister>());
            SetVoiceEvent(_opFourthAnimator.GetComponent<EventRegister>());

            // Login is requested before the intro flow starts; the flow does not wait for it.
            onBeforeEnter += () =>
			{
                App.proxy.userProxy.Login(null);

                StartCoroutine(StartToNameInputFlow());
            };
		}

        private void SetVoiceEvent(EventRegister r)
        {
            // Animation events pass a voice label; labels missing from the table are ignored.
            r.callback = (string voiceName) => {
                if (labelToVoiceData.ContainsKey(voiceName))
                {
                    var voiceData = labelToVoiceData[voiceName];
                    SoundManager.Instance.PlayVoice(voiceData);
                }
            };
        }
		private bool isLoaded = false;

        public void OnClickDecideButton()
		{
			// Set once the create request succeeds, so later taps do not send the create request
			// again.
			if (isLoaded)
			{
				return;
			}

			PlayerCreate(_nameText.text, () =>
			{
				App.LoadDefaultScene(login : true, createPlayer : true);
			});
		}


        private IEnumerator StartToNameInputFlow()
        {
            if (!_isSkip)
            {
                // The opening sound is scheduled 1.4 seconds in, unless the intro has already been
                // skipped.
                DelayCall(1.4f, () =>
                {
                    SoundManager.Instance.PlaySE(_opSE);
                });
            }
            // 先頭のアニメーション再生(スキップ可能)
            yield return PlayOpAnim(_opFirstAnimator);

            // イントロ動画(一部スキップ可能)
            yield return PlayOpVideo(_opVideoPlayer);

            // アニメーション再生(スキップ可能)
            yield return PlayOpAnim(_opSecondAnimator);

            // アニメーション再生(スキップ可能)
            yield return PlayOpAnim(_opThirdAnimator);

            // Without a skip, the light sound first plays 50.5 seconds later and then every 40
            // seconds. After a skip it starts at once with the same 40-second repeat. AddTo ties
            // the interval to this component's lifetime.
            if (!_isSkip)
            {
                DelayCall(50.5f, () => {
                    SoundManager.Instance.PlaySE(_se_op_light02);
                    _light02IntervalPlay = Observable.Interval(TimeSpan.FromSeconds(40)).Subscribe(n => {
                        SoundManager.Instance.PlaySE(_se_op_light02);
                    }).AddTo(this);
                });
            }
            else
            {
                SoundManager.Instance.PlaySE(_se_op_light02);
                _light02IntervalPlay = Observable.Interval(TimeSpan.FromSeconds(40)).Subscribe(n => {
                    SoundManager.Instance.PlaySE(_se_op_light02);
                }).AddTo(this);
            }

            // アニメーション再生
            yield return PlayOpAnim(_opFourthAnimator);
            _frontModalGO.SetActive(false);// リセットをした時に消えるように
            // Switched on again because PlayOpAnim deactivates it at the end; the stop state holds
            // the scene while the name is entered.
            _opFourthAnimator.gameObject.SetActive(true);
            _opSkipButtonAnimator.gameObject.SetActive(false);
            _opFourthAnimator.Play(STOP_OP_ANIMATION);
            yield break;
        }

        private IObservable<bool> PlayerCreatedObservable()
        {
            return Observable.Create<bool>(
                observer =>
                {
                    // A true result is emitted, and false becomes an error so that the Retry below
                    // checks again. A request error opens the error dialog directly.
                    App.proxy.playerProxy.CheckPlayerCreated((isFinished) => {
                        Debug.Log("プレイヤーデータの存在チェック中..." + isFinished);
                        if(isFinished){
                            // プレイヤーが作成されているか確認している
                            observer.OnNext(isFinished);
                        }else{
                            observer.OnError(new Exception());
                        }
                    }, (error) => {
                            OpenErrorDialog();
                    });
                    return Disposable.Empty;
                });
        }

        private IEnumerator PlayOpAnim(Animator anim, string state = null)
        {
            anim.gameObject.SetActive(true);
            // Rebind resets the animator so that a reused object starts again from its first
            // state.
            anim.Rebind();
            if (string.IsNullOrEmpty(state))
            {
                AnimatorExtensions.Play(anim, -1, float.NegativeInfinity, string.Empty);
            }
            else
            {
                anim.Play(state);
            }
            // Waits on layer 0 until the state reaches normalized time 1 or the skip flag is set.
            // After a skip, every later animation therefore ends on its first check.
            yield return new WaitWhile(() =>
            {
                var info = anim.GetCurrentAnimatorStateInfo(0);
                return !_isSkip && info.normalizedTime < 1.0f;
            });
            anim.gameObject.SetActive(false);
        }

        private IEnumerator PlayOpVideo(VideoPlayer video)
        {
            var videoRawImage = video.GetComponent<RawImage>();
            videoRawImage.color = Color.white;
            video.Play();
            yield return new WaitWhile(() =>
            {
                // タイミング的なのかビデオが変わるのが最後の数フレームがnullなので、前の画像が映らないように対処
                videoRawImage.texture = video.texture;
                // Before the first frame is decoded, the wait goes on even when skipping, so the
                // video always starts before it can be cut.
                if (video.frame == 0) return true; // 初期化時はこの処理を修正しない
                return !_isSkip && video.isPlaying;
            });
            video.gameObject.SetActive(false);
        }

        public void PlayerCreate(string name, Action callback)
        {
            App.proxy.playerProxy.Create(name, delegate (JsonData obj)
            {
                isLoaded = true;

                // Each subscription waits 2 seconds before asking the server, and Retry(10)
                // subscribes again after an error, so every retry waits again. When the retries
                // run out, Catch opens the error dialog and completes with no value, so the
                // success handler never runs.
                PlayerCreatedObservable().DelaySubscription(TimeSpan.FromSeconds(2f))
                             .Retry(10)
                             .Catch<bool, Exception>(ex =>
                             {
                                 Debug.unityLogger.LogWarning("Warning", "Finally");
                                 OpenErrorDialog();
                                 return Observable.Empty<bool>();
                             })
                             .Subscribe(isFinished => {
                                // プレイヤーが作成されているか確認している
                                // 取得したら戻る
                                _frontModalGO.SetActive(true);
                                // The skip flag is cleared so the closing animation plays to its
                                // end. The skip button is reset to its out state and its base
                                // position.
                                _isSkip = false;
                                _opSkipButtonAnimator.gameObject.SetActive(true);
                                _prevSkipButtonAnimation = PlayerCreateSceneController.SKIP_BUTTON_OUT_ANIMATION;
                                _opSkipButtonAnimator.Play(_prevSkipButtonAnimation);
                                _opSkipButtonAnimator.GetRectTransform().anchoredPosition = _skipButtonBasePos;
                                StartCoroutine(StartFromNameInputFlow(callback));
                             });


                // Runs as soon as polling is set up, before any check returns, because the
                // subscription is delayed.
                if (App.core.playerVO != null)
                {
                    App.core.playerVO.isFirst = true;
                }

            }, null);
        }

        private IEnumerator StartFromNameInputFlow(Action callback)
        {
            // A null handle means the repeating light sound has not started yet.
            if (this._light02IntervalPlay != null)
            {
                this._light02IntervalPlay.Dispose();
            }
            // All playing sound is stopped before the flash sound that is scheduled 2.5 seconds
            // later.
            SoundManager.Instance.Stop();
            DelayCall(2.5f, () =>
            {
                SoundManager.Instance.PlaySE(_se_op_flash);
            });
            // 先頭のアニメーション再生(スキップ可能)
            yield return PlayOpAnim(_opFourthAnimator, PlayerCreateSceneController.AFTER_INPUT_NAME_ANIMATION);
            // Tracking and the first login run only after the closing animation has finished.
            AppsFlyerManager.Instance.trackCreatedPlayer();

            // ユーザの初回呼び出し(プレイヤー作成した場合)
            App.Instance.UuidLoginStart(callback);
        }

        /// <summary>
        /// Wraps Utils.DelayCall and records the handle in _delayCallOps so it can be cancelled.
        /// </summary>
        private void DelayCall(float sec, Action action){
            var api = Utils.DelayCall(sec, action);
            _delayCallOps.Add(api);
        }
        public void OnClickFrontModal()
        {
            // Taps switch the skip button between its in and out animations, but do nothing once
            // skipping has begun.
            if (!_isSkip)
            {
                _prevSkipButtonAnimation = (_prevSkipButtonAnimation == SKIP_BUTTON_OUT_ANIMATION) ? SKIP_BUTTON_IN_ANIMATION : SKIP_BUTTON_OUT_ANIMATION;
                _opSkipButtonAnimator.Play(_prevSkipButtonAnimation);

            }
        }
        public void OnClickSkipButton()
        {
            StartCoroutine(SkipOp());
        }
        /// <summary>
        /// The black layer covers the screen for about half a second. Pending sounds are cancelled
        /// and the opening sound fades out over 0.2 seconds. The skip flag is then set under the
        /// cover, so the running animation or video ends there, and the layer is removed 0.3
        /// seconds later.
        /// </summary>
        private IEnumerator SkipOp()
        {
            _skipBlackLayer.SetActive(true);
            _delayCallOps.ForEach(a =>
            {
                if(a != null) a.Dispose();
            });
            SoundManager.Instance.sePlayer.FadeOut(_opSE.audioClip.name, 0.2f);
            yield return new WaitForSeconds(0.2f); // ブラックされるまでの待機時間
            _isSkip = true;
            _opSkipButtonAnimator.gameObject.SetActive(false);
            _opSkipButtonAnimator.GetRectTransform().anchoredPosition = _skipButtonBasePos;
            yield return new WaitForSeconds(0.1f);
            yield return new WaitForSeconds(0.2f); // ブラックされるまでの待機時間
            _skipBlackLayer.SetActive(false);
            yield break;
        }

        /// <summary>
        /// The dialog's only button stops any running story and returns to the tap-start scene.
        /// </summary>
        private void OpenErrorDialog()
        {
            var dialog = ConfirmDialog.Build("プレイヤー作成失敗", "プレイヤー作成に失敗しました。\nタイトル画面に戻ります。",() =>
			{
                StoryManager.Instance.ForceStopStory();
                TapStartSceneController.Load();
			}, "決定");

			DialogManager.Open(dialog);
        }
	}
}
