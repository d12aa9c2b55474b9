/*
 * Plays a scripted story one scene at a time, through a Mode state machine. Update reads _mode
 * each frame, while clicks, coroutines and tween completion handlers move it to the next state.
 * Initialize must run first: it takes the StoryVO and a dictionary of preloaded assets keyed by
 * asset bundle path, then sets StartStory. For each scene, InitCurrentSceneMode picks a start mode
 * from the scene's command. The Start state runs its closing animations, then shows a panel, types
 * the line, plays an effect or sleeps, and ends in WaitInput. WaitInput advances on a click, or by
 * itself when the scene has no message, until CompleteStory calls the completion action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Jalriren.VO;
using System.Linq;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.Sound;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Also acts as the click target for the story area; OnPointerClick is what moves most waiting
	/// states forward.
	/// </summary>
	public class StoryPlayer : MonoBehaviour,  IPointerClickHandler {
		//
		// 型と定数
		//

		// モード種別
		private enum Mode {
			/// <summary>
			/// Idle state: Update does nothing. Dispose sets it, and so does the end of
			/// CompleteStory.
			/// </summary>
			None,
			/// <summary>
			/// Set by Initialize, so the first scene is set up on the next Update rather than
			/// inside Initialize.
			/// </summary>
			StartStory,
			/// <summary>
			/// A one-frame state. Update arranges the closing and opening animations for the
			/// scene's position_kind, then moves to Animation or Speaking.
			/// </summary>
			StartSerif,
			Animation, // アニメーションの待機
			Speaking, // 台詞を喋る
			SpeakingNewLine, // 改行
			FinishSerif, // 喋り終わる
			StartEffect,
			InEffect,
			FinishEffect,
			StartSleep,
			InSleep,
			FinishSleep,
			WaitInput, // 入力待ち
			CompleteStory, // ストーリー終了
		}

		// 定数
		private const float TYPING_CHAR_INTERVAL = 0.02f;

		//
		// フィールド
		//

		private Mode _mode = Mode.None;

		// の現在のシーンインデックス
		private int _currentSceneIndex = 0;
		// 台詞の現在位置
		private int _currentSerifStrIndex;

		// ストーリーを構成するvo
		private StoryVO _storyVO = null;
		// ログ表示中かどうか
		private bool _logIsActive = false;

		//　新ストーリー用の特殊処理を入れるかどうか
		private bool _isFirstStory;
		//
		// 演出
		// 
		[SerializeField]
		private SpeechModule _leftSpeechModule;
		[SerializeField]
		private SpeechModule _centerSpeechModule;
		[SerializeField]
		private SpeechModule _rightSpeechModule;
		[SerializeField]
		private SpeechModule _bossSpeechModule;

		[SerializeField]
		private Animator _scenarioTextAnimator; // メッセージがある時
		[SerializeField]
		private Text _scenarioTextText;

		/// <summary>
		/// Chosen in StartSerif from position_kind 1 to 4, and null for every other kind. While it
		/// is null, SpeakCoroutine types nothing and FinishSerif returns without logging.
		/// </summary>
		private SpeechModule _currentSpeechModule; // 現在のセレクター


		[SerializeField]
		private Transform _poemParent; // ポエム用の親
		/// <summary>
		/// Set only for position_kind 8. OnClickPoemSkipButton checks it before skipping to
		/// WaitInput.
		/// </summary>
		private Animator _currentPoemAnimator; // ポエムのアニメーター

		[SerializeField]
		private Animator _stageDescriptionAnimator; // 区切り
		[SerializeField]
		private Text _stageDescriptionNameText;
		[SerializeField]
		private Text _stageDescriptionText;



		[SerializeField]
		private Animator _characterDescriptionAnimator; // ちょっとエレガントな説明
		[SerializeField]
		private Text _characterDescriptionNameText;
		[SerializeField]
		private Text _characterDescriptionText;

		[SerializeField]
		private Transform _characterDescriptionStoryFaceParent;
		/// <summary>
		/// EffectShake moves this transform's anchoredPosition, and ResetEffect puts it back to
		/// zero.
		/// </summary>
		[SerializeField]
		private RectTransform _bgParentRT;  // 背景の親
		/// <summary>
		/// Holds at most the one background shown now. SetBackGround reads child 0's name to avoid
		/// re-creating the same background.
		/// </summary>
		[SerializeField]
		private Transform _backGroundParent; // 背景の親
		/// <summary>
		/// SetBackGround moves the outgoing background here, so it stays shown while the new one
		/// fades in. The object is hidden when the fade ends.
		/// </summary>
		[SerializeField]
		private Transform _prevBackGroundParent; // 背景の親
		[SerializeField]
		private GameObject _effectPanel; // エフェクトパネル
		[SerializeField]
		private GameObject _frontEffectPanel; // 最前面エフェクトパネル

		// ログ用
		[SerializeField]
		private GameObject _logList;
		[SerializeField]
		private GameObject _logListItemPrefab;
		[SerializeField]
		private GameObject _skipButton;
		[SerializeField]
		private GameObject _logOpenButton;
		[SerializeField]
		private GameObject _logGO;
		[SerializeField]
		private SEData _battleStartSE;

		// ログの項目
		private List<LogItem> _logItemList = new List<LogItem>();

		/// <summary>
		/// 表示を切り替えるボタン群
		/// </summary>
		[SerializeField]
		private List<GameObject> _buttonGroup;

		// ポエムのスキップボタン
		[SerializeField]
		private Animator _poemSkipButtonAnimator;
		/// <summary>
		/// Captured in Awake so ResetPoemSkipButton can undo any movement made by the in/out
		/// animations.
		/// </summary>
		private Vector2 _poemSkipButtonBasePos;
		/// <summary>
		/// The last state played on the poem skip button. Clicks in Animation mode flip it between
		/// in and out. It starts as out, so the first click plays the in state.
		/// </summary>
		private string _prevPoemButtonAnimation = POEM_SKIP_BUTTON_OUT_ANIMATION;
		/// <summary>
		/// Appended to the lowercased controller name to build the closing state name. For example,
		/// a controller named "Speech" gives the state "speech_out".
		/// </summary>
		public static string ANIMATION_OUT_STATE = "_out";
		private const string POEM_SKIP_BUTTON_IN_ANIMATION = "skipbtn_in";
		private const string POEM_SKIP_BUTTON_OUT_ANIMATION = "skipbtn_out";

		[SerializeField]
		private FadeImage _battleFadeImage;
		/// <summary>
		/// Read at CompleteStory. When true, the battle fade runs first and calls the completion
		/// action when it ends; when false, the action is called directly.
		/// </summary>
		private bool _isGoBattle;

		// コルーチン
		private Coroutine _currentCoroutine = null;
		// エフェクトの保存
		private GoTweenChain _currentEffectTween = null;
		// 背景の保存
		private GoTween _currentBackGroundTween = null;
		// 台詞のTweenFlow
		private GoTweenFlow _currentScenarioTweenFlow = null;

		/// <summary>
		/// Dispose replaces this with an empty action, and Initialize then sets it to the caller's
		/// value, which may be null.
		/// </summary>
		private System.Action _onComplete = null;

		/// <summary>
		/// The colour the scenario text fades back to in the position_kind 5 crossfade.
		/// ResetStageDescription also restores it to the stage text.
		/// </summary>
		[SerializeField]
		private Color _scenarioTextBaseColor;

		// 読み込んだアセットのキャッシュ
		private Dictionary<string, Object> _loadedAssets = new Dictionary<string, Object>();

		//
		// プロパティ
		//


		// 現在のシーンVO
		private SceneVO currentSceneVO
		{
			// No bounds or null check. It needs Initialize to have set _storyVO and the index to
			// be within sceneVOs; after Dispose, _storyVO is null.
			get
			{
				return _storyVO.sceneVOs[_currentSceneIndex];
			}
		}

		// 次のシーンVO
		private SceneVO nextSceneVO
		{
			get
			{
				// Returns null on the last scene. For example, with 3 scenes, index 1 returns
				// scene 2, and index 2 fails the 2 < 2 test and returns null.
				if (_currentSceneIndex < _storyVO.sceneVOs.Count - 1)
				{
					return _storyVO.sceneVOs[_currentSceneIndex + 1];
				}
				else
				{
					return null;
				}
			}
		}

		private GameObject currentSceneBackGroundObject
		{
			get
			{
				Object result = null;
				// A missing key, a null entry and a non-GameObject asset all give null, which
				// SetBackGround treats as "no background asset".
				_loadedAssets.TryGetValue(currentSceneVO.bg_asset_bundle_path, out result);
				if (result == null)
				{
					return null;
				}
				else
				{
					return result as GameObject;
				}
			}
		}

		private GameObject currentFaceSceneGameObject
		{
			get
			{
				// A speaker_kind of "0" gives null before any dictionary lookup.
				if(currentSceneVO.speaker_kind == "0")
				{
					return null;
				}
				Object result = null;
				_loadedAssets.TryGetValue(currentSceneVO.face_scene_asset_bundle_path, out result);
				if (result == null)
				{
					return null;
				}
				else
				{
					return result as GameObject;
				}
			}
		}

		private GameObject currentStoryFaceGameObject
		{
			get
			{
				Object result = null;
				_loadedAssets.TryGetValue(currentSceneVO.story_face_asset_bundle_path, out result);
				if (result == null)
				{
					return null;
				}
				else
				{
					return result as GameObject;
				}
			}
		}

		// SE名称
		private string currentSEName
		{
			get
			{
				Object result = null;
				// The SE name is returned only when an asset is loaded under se_asset_bundle_path.
				// Otherwise PlaySE gets an empty string and skips playback.
				_loadedAssets.TryGetValue(currentSceneVO.se_asset_bundle_path, out result);
				if (result == null)
				{
					return string.Empty;
				}
				else
				{
					return currentSceneVO.se_name;
				}
			}
		}

		//
		// イベントハンドラ
		//

		private void Awake() {
			// Stores the skip button's layout position before any animation moves it.
			_poemSkipButtonBasePos = _poemSkipButtonAnimator.GetRectTransform().anchoredPosition; // 元の位置
		}
	
		//
		// パブリック/パッケージメソッド
		//

		// ストーリーを初期化する
		// onComplete：終了時   loadObject：読み込み済みのシーンオブジェクト   storyVO:ストーリーの情報   開始前：false
		public void Initialize(StoryVO storyVO, Dictionary<string, Object> loadObject, System.Action onComplete = null, bool isGoBattle = true, bool isDispButtonGroup = true) {
			// Clears the previous story first: logs, backgrounds, coroutine and panels. Dispose
			// also clears the old asset dictionary, so passing the same dictionary instance again
			// would empty it.
			Dispose();

			// ボタンの表示をさせない
			_buttonGroup.ForEach(a => { a.SetActive(isDispButtonGroup);});

			// 全ての音stopする
			SoundManager.Instance.StopBGM();
			// Every sound channel is stopped, so the first scene's BGM starts from silence.
			SoundManager.Instance.StopVoice();
			SoundManager.Instance.StopSE();
			SoundManager.Instance.StopJingle();


			// Always false here, so the skip button below is always shown, and the log buttons
			// hide and show it.
			_isFirstStory = false;
			_isGoBattle = isGoBattle;

			_skipButton.SetActive(!_isFirstStory);
			_storyVO = storyVO;

			_onComplete = onComplete;
			// The dictionary is kept by reference and is cleared by ClearLoadedAssetCache and by
			// the next Dispose.
			_loadedAssets = loadObject;

			// 全てリセット
			AllReset();

			// シーン始めの音鳴らす
			string bgmName = _storyVO.sceneVOs[0].bgm_name;
			// The first scene's BGM starts without a fade; later scenes go through ProceedScene,
			// which fades.
			PlayBGMIfChanged(bgmName, false);

			// Scene 0 is set up on the next Update.
			_mode = Mode.StartStory;
		}

		/// <summary>
		/// ログを開く
		/// </summary>
		public void OnClickOpenLogButton() {
			// If a line is still being typed, it is completed first, so FinishSerif puts the full
			// line into the log before the log opens.
			if (_mode == Mode.Speaking) {
				// 喋り終わる
				FinishSerif();
				_mode = Mode.FinishSerif;
			}
			_logIsActive = true;
			if (!_isFirstStory) {
				_skipButton.SetActive(false);
			}
			_logOpenButton.SetActive(false);
			// While _logIsActive is true, OnPointerClick ignores every click.
			_logGO.SetActive(_logIsActive);
		}

		/// <summary>
		/// ログを閉じる
		/// </summary>
		public void OnClickCloseLogButton() {
			_logIsActive = false;
			if (!_isFirstStory) {
				_skipButton.SetActive(true);
			}
			_logOpenButton.SetActive(true);
			_logGO.SetActive(_logIsActive);
		}


		/// <summary>
		/// Start* states do their work once and leave in the same frame. Finish* states turn into
		/// WaitInput one frame later. The In*, Animation and Speaking states wait for a coroutine,
		/// a tween or a click to change _mode.
		/// </summary>
		private void Update() {

			switch (_mode) {
				case Mode.None:
					break;
				case Mode.StartStory:
					// 更新モードを初期化
					InitCurrentSceneMode();
					break;
				case Mode.StartSerif:
					// 喋る系を登録
					List<Animator> preAnimatorList = new List<Animator>();

					// Any background fade still running is jumped to its end before the new scene
					// starts its animations.
					FinishBackGround();

					// アニメーション後の処理
					System.Action animationCallback = () => {
						_currentCoroutine = StartCoroutine(SpeakCoroutine());
						_mode = Mode.Speaking;
					};

					// Collects the Reset actions of panels being closed. AnimationCoroutine calls
					// it once all their closing animations have ended.
					System.Action preCallback = () => {/*何もしない*/};
					// 前のストーリーフェイスを削除する
					_currentSpeechModule = null;
					// 表示タイプ
					switch (currentSceneVO.position_kind) {
						case 0: // 非表示

							break;
						case 1: // 左表示
							// The left speaker closes the center and boss modules but leaves the
							// right module open, so two side speakers can stay on screen together.
							SetPreAnimation(_centerSpeechModule.animator, _centerSpeechModule.Reset, ref preAnimatorList, ref preCallback);
							SetPreAnimation(_bossSpeechModule.animator,  _bossSpeechModule.Reset , ref preAnimatorList, ref preCallback);
							// The scenario text's reset is chained onto animationCallback rather
							// than preCallback. It is cleared only after the new speaker's
							// animation, just before typing starts.
							SetPreAnimation(_scenarioTextAnimator, ResetScenarioText, ref preAnimatorList, ref animationCallback);
							SetDefaultPreAnimation(ref preAnimatorList, ref preCallback);

							_currentSpeechModule = _leftSpeechModule;
							break;
						case 2: // 中央表示
							SetPreAnimation(_leftSpeechModule.animator, _leftSpeechModule.Reset, ref preAnimatorList, ref preCallback);
							SetPreAnimation(_rightSpeechModule.animator ,_rightSpeechModule.Reset, ref preAnimatorList, ref preCallback);
							SetPreAnimation(_bossSpeechModule.animator, _bossSpeechModule.Reset, ref preAnimatorList, ref preCallback);
							SetPreAnimation(_scenarioTextAnimator, ResetScenarioText, ref preAnimatorList, ref animationCallback);
							SetDefaultPreAnimation(ref preAnimatorList, ref preCallback);

							_currentSpeechModule = _centerSpeechModule;
							break;
						case 3: // 右表示
							SetPreAnimation(_centerSpeechModule.animator, _centerSpeechModule.Reset, ref preAnimatorList, ref preCallback);
							SetPreAnimation(_scenarioTextAnimator, ResetScenarioText, ref preAnimatorList, ref animationCallback);
							SetDefaultPreAnimation(ref preAnimatorList, ref preCallback);

							_currentSpeechModule = _rightSpeechModule;
							break;
						case 4: // boss表示
							SetPreAnimation(_leftSpeechModule.animator, _leftSpeechModule.Reset, ref preAnimatorList, ref preCallback);
							SetPreAnimation(_centerSpeechModule.animator, _centerSpeechModule.Reset, ref preAnimatorList, ref preCallback);
							SetPreAnimation(_scenarioTextAnimator, ResetScenarioText, ref preAnimatorList, ref animationCallback);
							SetDefaultPreAnimation(ref preAnimatorList, ref preCallback);

							_currentSpeechModule = _bossSpeechModule;
							break;
						// Narration in the scenario text panel. A speaker_kind of "0" closes that
						// panel and waits for input; any other value shows the message in it.
						case 5:
							if(currentSceneVO.speaker_kind == "0"){
								
								_scenarioTextAnimator.Play(_scenarioTextAnimator.controllerName().ToLower() + ANIMATION_OUT_STATE);
								_currentCoroutine = StartCoroutine(AnimationCoroutine(_scenarioTextAnimator,
									() => {
										ResetScenarioText();
										_mode = Mode.WaitInput;
									}
								));
							} else {

								SetDefaultPreAnimation(ref preAnimatorList, ref preCallback);
								// Read before activating, this records whether the panel was
								// already on screen. If it was, the old text crossfades to the new
								// one instead of being replaced at once.
								bool useTween = _scenarioTextAnimator.gameObject.activeSelf;
								_scenarioTextAnimator.gameObject.SetActive(true);
								_currentCoroutine = StartCoroutine(AnimationCoroutine(_scenarioTextAnimator,
									() => {
										
										// This panel is not a speech module, so FinishSerif never
										// logs it; the message is logged here instead.
										AddLogText(currentSceneVO.name, currentSceneVO.message);

										if(useTween){
											// tween化
											_currentScenarioTweenFlow = new GoTweenFlow();
											//　消す
											GoTweenConfig disappearScenarioTweenConfig = new GoTweenConfig();
											disappearScenarioTweenConfig.addTweenProperty(new ColorTweenProperty("color", Color.clear, false));
											//　戻す
											GoTweenConfig appearScenarioTweenConfig = new GoTweenConfig();
											appearScenarioTweenConfig.addTweenProperty(new ColorTweenProperty("color", _scenarioTextBaseColor, false));
											//　消す
											GoTween firstScenarioTween = new GoTween(_scenarioTextText, 0.25f, disappearScenarioTweenConfig, (go) => {
												// 完了時
												_scenarioTextText.text = currentSceneVO.message;
											});
											//　戻す
											GoTween lastScenarioTween = new GoTween(_scenarioTextText, 0.25f, appearScenarioTweenConfig, (go) => {
												// 完了時
												// 入力待ちに
												_mode = Mode.WaitInput;
											});
											// Fade to clear from 0 to 0.25 s, swap the text on
											// completion, then fade back in from 0.25 to 0.5 s.
											// The swap happens while the text is invisible.
											_currentScenarioTweenFlow.insert(0.0f, firstScenarioTween);
											_currentScenarioTweenFlow.insert(0.25f, lastScenarioTween);
											_currentScenarioTweenFlow.play();
										}else{
											_scenarioTextText.text = currentSceneVO.message;
											_mode = Mode.WaitInput;
										}
									}, 
									preAnimatorList, preCallback
								));
							}
							// Animation mode blocks clicks from advancing, apart from the poem
							// skip button toggle. The animation callbacks set WaitInput.
							_mode = Mode.Animation;
							break;
						case 6:
							// closeSpeech is true, so every speech module and the scenario text
							// close before the stage description appears.
							SetDefaultPreAnimation(ref preAnimatorList, ref preCallback, true);

							_stageDescriptionNameText.text = currentSceneVO.name;
							_stageDescriptionText.text = currentSceneVO.message;

							_stageDescriptionAnimator.gameObject.SetActive(true);

							_currentCoroutine = StartCoroutine(AnimationCoroutine(_stageDescriptionAnimator,
								() => {
									//入力待ちに
									_mode = Mode.WaitInput;
								}, 
								preAnimatorList, preCallback
							));

							_mode = Mode.Animation;
							break;
						case 7:
							// ちょっとエレガントな説明
							SetDefaultPreAnimation(ref preAnimatorList, ref preCallback, true);

							// story_faceがあった場合は作成();
							if (currentStoryFaceGameObject != null) {
								// The face instance lives under the description parent until
								// ResetCharacterDescription destroys the children.
								GameObject storyFace  = Object.Instantiate(currentStoryFaceGameObject);
								storyFace.transform.SetParent(_characterDescriptionStoryFaceParent, false);
								storyFace.GetRectTransform().anchoredPosition = Vector2.zero;
							}

							_characterDescriptionNameText.text = currentSceneVO.name;
							_characterDescriptionText.text = currentSceneVO.message;

							_characterDescriptionAnimator.gameObject.SetActive(true);

							_currentCoroutine = StartCoroutine(AnimationCoroutine(_characterDescriptionAnimator,
								() => {
									//入力待ちに
									_mode = Mode.WaitInput;
								}, 
								preAnimatorList, preCallback
							));

							_mode = Mode.Animation;
							break;
						case 8:
							// ポエム
							SetDefaultPreAnimation(ref preAnimatorList, ref preCallback, true);
							ResetPoemSkipButton();
							_poemSkipButtonAnimator.gameObject.SetActive(true);
							// Uses the indexer, so the poem asset must be present in the loaded
							// dictionary under poem_asset_bundle_path. The Animator may sit on any
							// child of the prefab instance.
							_currentPoemAnimator = ((GameObject)Object.Instantiate(_loadedAssets[currentSceneVO.poem_asset_bundle_path] as GameObject)).GetComponentInChildren<Animator>();
							_currentPoemAnimator.transform.SetParent(_poemParent, false);

							_currentCoroutine = StartCoroutine(
								AnimationCoroutine(_currentPoemAnimator,
									() => {
										//入力待ちに
										ResetPoemSkipButton();
										_mode = Mode.WaitInput;
									},
									preAnimatorList, preCallback
								));

							_mode = Mode.Animation;
							break;
					}

					if (_currentSpeechModule != null) {
						// A speaker_kind of "0" closes this module rather than showing a speaker.
						if (currentSceneVO.speaker_kind == "0") {
							
							_currentSpeechModule.animator.Play(_currentSpeechModule.animator.controllerName().ToLower() + ANIMATION_OUT_STATE);
							// The copy is needed. A lambda that read animationCallback directly
							// would see its own reassignment and call itself forever.
							System.Action chainedCallback = animationCallback;
							animationCallback = () =>{_currentSpeechModule.Reset(); chainedCallback();};

							_mode = Mode.Animation;
						} else {
							
							_currentSpeechModule.nameText.text = currentSceneVO.name;
							_currentSpeechModule.arrow.SetActive(false);

							// story_faceがあった場合は作成();
							_currentSpeechModule.storyFace = currentStoryFaceGameObject;
							_currentSpeechModule.SetStoryFaceInverse(currentSceneVO.inverse_kind);

							// ブイキャラ動いてから話す
							if(currentSceneVO.speaker_kind != null){
								// 前のvoiceと異なっているかどうか
								if(_currentSpeechModule.prevSpeakerKind != currentSceneVO.speaker_kind){
									// idle動作にする
									_currentSpeechModule.animator.Rebind();
								} 
								
								//前の話者を保持
								_currentSpeechModule.prevSpeakerKind = currentSceneVO.speaker_kind; 

							}

							_currentSpeechModule.gameObject.SetActive(true);
							_currentSpeechModule.serifText.text = string.Empty;

						}
						// Waits for the closing animations, runs their resets, waits for this
						// module's own animation, then runs animationCallback.
						_currentCoroutine = StartCoroutine(AnimationCoroutine(_currentSpeechModule.animator, animationCallback, preAnimatorList, preCallback));
						_mode = Mode.Animation;
					} else if (_mode != Mode.Animation) {
						_currentCoroutine = StartCoroutine(SpeakCoroutine());
						_mode = Mode.Speaking;
					}

					// SE鳴らす
					PlaySE();

					// Only scene 0 shows its background at once (isForce). Every later background
					// fades in. SpeakCoroutine's first-frame yield lets it see the tween created
					// here.
					SetBackGround(_currentSceneIndex == 0);

					break;
				case Mode.Animation: // アニメーションで遷移する時。何もしない


					break;
				case Mode.Speaking:
					break;
				case Mode.FinishSerif: // しゃべり終わった
					// Speaking ends in FinishSerif, from SpeakCoroutine or a click, and is turned
					// into WaitInput here.
					_mode = Mode.WaitInput;
					break;
				case Mode.StartEffect:
					// Any unfinished effect tween is completed first, so two effect chains never
					// share _currentEffectTween.
					FinishEffect();
					FinishBackGround();

					PlaySE();
					// ポエムリセット
					ResetPoem();
					// エフェクト開始
					Effect(currentSceneVO.effect_name);

					// 背景差し替え
					SetBackGround(_currentSceneIndex == 0);
					_mode = Mode.InEffect;
					break;
				case Mode.InEffect: // エフェクト中の時
					break;
				case Mode.FinishEffect: // エフェクト終了
					_mode = Mode.WaitInput;
					break;
				case Mode.StartSleep:
					// Stops whatever _currentCoroutine holds before the new sleep coroutine takes
					// the field.
					FinishSleep();
					FinishBackGround();

					PlaySE();
					// スリープ開始
					StartSleep();
					// 背景差し替え
					SetBackGround(_currentSceneIndex == 0);
					_mode = Mode.InSleep;
					break;
				case Mode.InSleep: // エフェクト中の時
					break;
				case Mode.FinishSleep: // エフェクト終了
					_mode = Mode.WaitInput;
					break;
				case Mode.WaitInput: // 入力待ち

					// コマンド入ってたら入力待ちしないで次のモードに
					if (string.IsNullOrEmpty(currentSceneVO.message)) {
						// 次がある場合は自動でシーン進めるように変更
						if (_storyVO.sceneVOs.Count - 1 > _currentSceneIndex) {
							ProceedScene();
							InitCurrentSceneMode();
						} else {
							_mode = Mode.CompleteStory;
						}
					} 
					break;
				case Mode.CompleteStory: // ストーリー終了
					if (_isGoBattle) {
						// _onComplete is passed as it is now; EffectBattleFade calls it when the
						// fade ends.
						EffectBattleFade(_onComplete);
					} else if (_onComplete != null) {
						_onComplete();
					}
					// Set at once so CompleteStory runs only one time, even while the battle fade
					// is still playing.
					_mode = Mode.None;
					break;
			}
		}



		// アニメーション終了時にコールバックを送る
		private IEnumerator AnimationCoroutine(Animator animator, System.Action callback, List<Animator> preAnimatorList = null, System.Action preCallback = null) {
			if (preAnimatorList == null) {
				preAnimatorList = new List<Animator>();
			}
			yield return null;
			// 遷移中かどうか確認
			yield return new WaitWhile(() => {
				bool isAnimating = false;
				foreach (Animator otherAnimator in preAnimatorList) {
					AnimatorStateInfo preAnimatorStateInfo = otherAnimator.GetCurrentAnimatorStateInfo(0);
					// normalizedTime reaching 1.0 means the current state has played through once;
					// any active animator still below that keeps the wait going.
					if (otherAnimator.gameObject.activeSelf && preAnimatorStateInfo.normalizedTime < 1.0f) {
						isAnimating = true;
					}
				}
				return isAnimating;
			});

			if (preCallback != null) {
				preCallback();
			}
			// 遷移中かどうか確認
			yield return new WaitWhile(() => {
				AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
				return (animator.gameObject.activeSelf && animatorStateInfo.normalizedTime < 1.0f);
			});

			if (callback != null) {
				callback();
			}
		}

		/// <summary>
		/// The same wait as the first phase of AnimationCoroutine, with no main animator.
		/// InitCurrentSceneMode uses it for the "clear" command.
		/// </summary>
		private IEnumerator CloseAnimationCoroutine(List<Animator> animatorList, System.Action callback = null) {
			yield return null;
			// 遷移中かどうか確認
			yield return new WaitWhile(() => {
				bool isAnimating = false;
				foreach (Animator otherAnimator in animatorList) {
					AnimatorStateInfo preAnimatorStateInfo = otherAnimator.GetCurrentAnimatorStateInfo(0);
					if (otherAnimator.gameObject.activeSelf && preAnimatorStateInfo.normalizedTime < 1.0f) {
						isAnimating = true;
					}
				}
				return isAnimating;
			}
			);

			if (callback != null) {
				callback();
			}
		}



		/// <summary>
		/// closeSpeech queues all four speech modules and the scenario text; closeDesc queues both
		/// description panels. The poem is destroyed at once rather than animated, and only active
		/// animators are queued.
		/// </summary>
		private void SetDefaultPreAnimation(ref List<Animator> preAnimator, ref System.Action animationCallback, bool closeSpeech = false, bool closeDesc = true) {

			// 重複チェックして、preに登録していく
			if (closeSpeech) {
				SetPreAnimation(_leftSpeechModule.animator, _leftSpeechModule.Reset, ref preAnimator, ref animationCallback);
				SetPreAnimation(_centerSpeechModule.animator, _centerSpeechModule.Reset, ref preAnimator, ref animationCallback);
				SetPreAnimation(_rightSpeechModule.animator, _rightSpeechModule.Reset, ref preAnimator, ref animationCallback);
				SetPreAnimation(_bossSpeechModule.animator, _bossSpeechModule.Reset, ref preAnimator, ref animationCallback);
				SetPreAnimation(_scenarioTextAnimator, ResetScenarioText, ref preAnimator, ref animationCallback);
			}
			if (closeDesc) {
				SetPreAnimation(_stageDescriptionAnimator, ResetStageDescription, ref preAnimator, ref animationCallback);
				SetPreAnimation(_characterDescriptionAnimator, ResetCharacterDescription, ref preAnimator, ref animationCallback);
				ResetPoem();
			}

		}





		// preアニメーションを登録する
		private void SetPreAnimation(Animator animator, System.Action addCallback, ref List<Animator> preAnimatorList, ref System.Action action) {
			// Only visible panels are registered. The out state is played at once, and the reset
			// action is added to the caller's delegate. ref is needed because += builds a new
			// delegate object.
			if (animator.gameObject.activeSelf) {
				preAnimatorList.Add(animator); // 閉じるアニメーション中
				animator.Play(animator.controllerName().ToLower() + ANIMATION_OUT_STATE);
				action += addCallback;
			}
		}


		// 台詞のコルーチン
		private IEnumerator SpeakCoroutine() {
			yield return null;
			if (currentSceneVO.message != null && _currentSpeechModule != null) {

				_currentSpeechModule.serifText.text = string.Empty;
				// 文字列を一文字ずつ追加する
				while (_currentSpeechModule.serifText.text.Length < currentSceneVO.message.Length) {

					// 追加する文字
					char lastChar = _currentSpeechModule.serifText.text.ToCharArray().LastOrDefault();

					// 待ち時間
					float interval = TYPING_CHAR_INTERVAL;

					// 文章の最後の文字
					switch (lastChar) {
						case '、':// 読点
							// 読点の場合余計に区切る
							interval += 0.3f;
							break;
						case '。':// 句点
							interval += 0.5f;
							break;
						case '\n' :// 改行
							break;
					}
					if (_currentSpeechModule.serifText.text.EndsWith("？\n"))
					{
						interval += 0.5f;
					}

					yield return new WaitForSeconds(interval);
					InsertLastCharOfSerifText();

				}

				// Waits for any background fade before finishing, so the line is not marked
				// finished while the background still changes.
				yield return new WaitWhile(() => _currentBackGroundTween != null);
				// 喋り終わる
				FinishSerif();
			} else {
				yield return new WaitWhile(() => _currentBackGroundTween != null);

			}

			_mode = Mode.FinishSerif;
		}

		// 喋り終わる
		private void FinishSerif() {
			if (_currentCoroutine != null) {
				StopCoroutine(_currentCoroutine);
			}

			if (_currentSpeechModule == null) {
				return;
			}

			if (_currentSpeechModule.serifText != null) {
				_currentSpeechModule.serifText.text = currentSceneVO.message;
			}


			AddLogText(currentSceneVO.name, _currentSpeechModule.serifText.text);
		}

		// ログテキスト
		private void AddLogText(string name, string text, bool isPlayerSerif = false) {
			// A scene with neither a name nor a message adds no log entry.
			if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(text)) {
				return;
			}

			LogItem logItem = ((GameObject)GameObject.Instantiate(_logListItemPrefab)).GetComponent<LogItem>();
			logItem.gameObject.SetActive(true);
			logItem.Initialize(name, text);
			logItem.transform.SetParent(_logList.transform, false);

			_logItemList.Add(logItem);
		}

		// 台詞に一文字追加
		private void InsertLastCharOfSerifText() {
			// Takes the character at _currentSerifStrIndex. This is always below the message
			// length, because the caller's loop stops once every character is shown.
			string appendChar = currentSceneVO.message.Substring(_currentSerifStrIndex, 1);

			_currentSpeechModule.serifText.text += appendChar;
			_currentSerifStrIndex += 1;
		}

		// シーンを進める
		private void ProceedScene() {
			if (_currentCoroutine != null) {
				StopCoroutine(_currentCoroutine);
			}
			SoundManager.Instance.StopVoice();

			_currentSceneIndex++;
			_currentSerifStrIndex = 0;
			Debug.Log("_currentSceneIndex: " + _currentSceneIndex);

			// Later scenes fade their BGM; an empty name or the same track keeps the current
			// music.
			PlayBGMIfChanged(currentSceneVO.bgm_name);


		}

		// 別BGを破棄する
		public void DisposePrevBackGround() {
			_prevBackGroundParent.DestroyAllChild();
			_prevBackGroundParent.gameObject.SetActive(false);
		}

		// ロードしたアセットの消去用メソッド
		public void ClearLoadedAssetCache() {
			// ロードしたアセットをキャッシュ用に残しておくようにしているので
			_loadedAssets.Clear();
		}

		/// <summary>
		/// Resets indices, panels, effects, logs, backgrounds, the asset cache and the running
		/// coroutine, and finally leaves the player idle in Mode.None.
		/// </summary>
		public void Dispose() {
			_currentSceneIndex = 0;
			_currentSerifStrIndex = 0;
			_storyVO = null;
			// Set back to 0, the value EffectBattleFade tweens up to 1.0 from.
			_battleFadeImage.Range = 0;
			AllReset();
			ResetEffect();

			// An empty action rather than null.
			_onComplete = () => {/*何もしない*/};


			foreach (LogItem logItem in _logItemList) {
				GameObject.Destroy(logItem.gameObject);
			}
			_logItemList.Clear();


			_backGroundParent.DestroyAllChild();
			_prevBackGroundParent.DestroyAllChild();

			ClearLoadedAssetCache();

			if(_currentCoroutine != null){
				StopCoroutine(_currentCoroutine);
			}

			// 演出系をリセット
			_effectPanel.FindDeep("Monochrome").GetComponent<Image>().color = Color.clear;
			_mode = Mode.None;
		}

		/// <summary>
		/// Clicks are ignored while the log is open. Each waiting mode handles a click in its own
		/// way, and modes not listed here ignore it.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) {
			// ログを表示している時はクリックしない
			if (_logIsActive) {
				return;
			}

			switch (_mode) {
				case Mode.Speaking:
					FinishSerif();
					FinishBackGround();
					_mode = Mode.FinishSerif;
					break;
				case Mode.InEffect:
					FinishEffect();
					FinishBackGround();
					_mode = Mode.FinishEffect;
					break;
				case Mode.Animation:
					// With the poem skip button visible, a click toggles it in or out rather than
					// skipping. Otherwise a click does nothing during animations.
					if (_poemSkipButtonAnimator.gameObject.activeSelf) {
						// For example, out becomes in, and in becomes out.
						_prevPoemButtonAnimation = _prevPoemButtonAnimation == POEM_SKIP_BUTTON_OUT_ANIMATION ? POEM_SKIP_BUTTON_IN_ANIMATION : POEM_SKIP_BUTTON_OUT_ANIMATION;
						_poemSkipButtonAnimator.Play(_prevPoemButtonAnimation);
					}
					break;
				case Mode.InSleep:
					// 何もしない
					break;
				case Mode.WaitInput: // 入力待ち

					// 次がある場合は自動でシーン進めるように変更
					if (_storyVO.sceneVOs.Count - 1 > _currentSceneIndex) {
						ProceedScene();
						SoundManager.Instance.PlaySharedSE (SharedSEContainer.KIND.PAGE);
						InitCurrentSceneMode();
					} else {
						_mode = Mode.CompleteStory;
					}
					break;
				case Mode.FinishSleep:
					// 何もしない
					break;
			}
		}

		/// <summary>
		/// Called from Update (StartStory and auto-advance) and from clicks. It only chooses the
		/// next mode; the actual work happens in later Update calls.
		/// </summary>
		private void InitCurrentSceneMode() {

			// 現在のシーンVOがclearの時はアニメーション戻して入力待ち
			if (currentSceneVO.command == "clear") {
				List<Animator> preAnimatorList = new List<Animator>();
				System.Action animationCallback = () => { };

				SetDefaultPreAnimation(ref preAnimatorList, ref animationCallback, true);

				// The lambda reads animationCallback when it runs, so it sees the resets that
				// SetDefaultPreAnimation added through ref.
				_currentCoroutine = StartCoroutine(CloseAnimationCoroutine(preAnimatorList, () => {
					if (animationCallback != null) {
						animationCallback();
					}
					_mode = Mode.WaitInput;
				}));
				_mode = Mode.Animation;
			} else if (currentSceneVO.command == "effect") {
				_mode = Mode.StartEffect;
			} else if (currentSceneVO.command == "sleep") {
				_mode = Mode.StartSleep;
			} else {
				// 通常
				_mode = Mode.StartSerif;
			}

		}


		//BGM鳴らす
		private void PlayBGMIfChanged(string bgmName, bool isFade = true) {
			// 空だったら鳴らさない
			// 前の曲が鳴っていなかったら鳴らす
			// もし再生している音が、指定している曲だったら鳴らしていない
			//　stop だったら止める
			if (string.IsNullOrEmpty(bgmName) || SoundManager.Instance.bgmPlayer.IsPlayingNotFadeOut(bgmName)) {
				return;
			}



			// "stop" is a reserved name. It fades every track out over 2 s, or stops them at once
			// when isFade is false.
			if (bgmName == "stop") {
				Debug.unityLogger.LogWarning("Warning", "BGM 止める");
				if(isFade){
					SoundManager.Instance.bgmPlayer.FadeOutAll(2.0f);
				}else{
					SoundManager.Instance.bgmPlayer.StopAll();
				}
				return;
			} 

			Debug.unityLogger.LogWarning("Warning", "BGM 鳴らす : " + bgmName);

			// After loading, a fade swap fades the old tracks out over 2 s and the new one in over
			// 1 s; without a fade, the old tracks stop and the new one plays.
			SoundManager.Instance.LoadBGM(bgmName, (soundPlayer) => {
				if(isFade){
					soundPlayer.FadeOutAll(2.0f);
					soundPlayer.FadeIn(bgmName, 1.0f);
				}else{
					soundPlayer.StopAll();
					soundPlayer.Play(bgmName);
				}
			});
		}

		// エフェクト呼び出し
		private void Effect(string effect_name) {
			// フェードイン,フェードアウト
			if (effect_name.Contains("out") || effect_name.Contains("in")) {
				EffectFade(effect_name);
			}
			// フラッシュ
			else if (effect_name.Contains("flash")) {
				EffectFlash(effect_name);
			}
			// 振動
			else if (effect_name.Contains("shake")) {
				EffectShake();
			}
		}

		//フェードイン、フェードアウト
		private void EffectFade(string effect_name) {
			// 白か、黒か
			Image effectImage = effect_name.Contains("front") ? _frontEffectPanel.FindDeep("Monochrome").GetComponent<Image>() : _effectPanel.FindDeep("Monochrome").GetComponent<Image>();

			Color monochromeColor = default (Color);
			Color initColor = default (Color);
			Color endColor = default (Color);
			if (effect_name.Contains("white")) {
				monochromeColor = Color.white;
			} else if (effect_name.Contains("black")) {
				monochromeColor = Color.black;
			} else if (effect_name.Contains("red")) {
				// A colour word other than white, black or red leaves the default colour, which is
				// fully transparent.
				ColorUtility.TryParseHtmlString("#C10000", out monochromeColor);
			}
			initColor = monochromeColor;
			endColor = monochromeColor;

			// "out" fades from transparent to the full colour, covering the screen; "in" fades
			// from the colour to transparent. For example, a black "out" goes from alpha 0 to 1
			// over 1.5 s. A name with both words is treated as "out".
			if (effect_name.Contains("out")) {
				initColor.a = 0.0f;
			} else if (effect_name.Contains("in")) {
				endColor.a = 0.0f;
			}

			// 設定生成
			GoTweenConfig colorTweenConig = new GoTweenConfig();
			colorTweenConig.colorProp("color", endColor);
			_currentEffectTween = new GoTweenChain();

			// 初期化
			_currentEffectTween.setOnInitHandler((tween) => {
				effectImage.color = initColor;
			});

			// フェードする
			var fadeTween = Go.to(effectImage, 1.5f, colorTweenConig);

			_currentEffectTween.append(fadeTween)
				.setOnCompleteHandler((tween) => {
					// The end colour is set exactly, and the effect is marked finished, so Update
					// moves to WaitInput.
					effectImage.color = endColor;
					_mode = Mode.FinishEffect;
				});

			_currentEffectTween.play();

		}

		//フラッシュ
		private void EffectFlash(string effect_name) {
			// 白か、黒か
			Image effectImage = effect_name.Contains("front") ? _frontEffectPanel.FindDeep("Monochrome").GetComponent<Image>() : _effectPanel.FindDeep("Monochrome").GetComponent<Image>();

			Color monochromeColor = default (Color);
			Color initAndEndColor = default (Color);
			if (effect_name.Contains("white")) {
				monochromeColor = Color.white;
			} else if (effect_name.Contains("black")) {
				monochromeColor = Color.black;
			} else if (effect_name.Contains("red")) {
				ColorUtility.TryParseHtmlString("#C10000", out monochromeColor);
			}
			initAndEndColor = monochromeColor;
			initAndEndColor.a = 0.0f;

			// 設定生成
			GoTweenConfig colorTweenConfig_1 = new GoTweenConfig();
			colorTweenConfig_1.colorProp("color", monochromeColor);
			GoTweenConfig colorTweenConig_2 = new GoTweenConfig();
			colorTweenConig_2.colorProp("color", initAndEndColor);
			_currentEffectTween = new GoTweenChain();

			// 初期化
			_currentEffectTween.setOnInitHandler((tween) => {
				effectImage.color = initAndEndColor;
			});

			var inTween = Go.to(effectImage, 0.3f, colorTweenConfig_1);
			var outTween = Go.to(effectImage, 0.3f, colorTweenConig_2);

			_currentEffectTween.append(inTween)
				.append(outTween)
				.setOnCompleteHandler((tween) => {
					effectImage.color = initAndEndColor;
					_mode = Mode.FinishEffect;
				});

			_currentEffectTween.play();

		}

		// 画面を揺らす
		private void EffectShake() {
			Vector3 basePos = Vector3.zero;

			_currentEffectTween = new GoTweenChain();


			for (int i = 15; i > 0; i--) {
				int x = (int)(20 * ((float)i / 15f));
				int y = (int)(20 * ((float)i / 15f));
				Vector3 pos = basePos;

				switch (i % 4) {
					case 0:
						pos.x += x;
						pos.y += Random.Range(-y, y);
						break;
					case 1:
						pos.x += Random.Range(-x, x);
						pos.y += y;
						break;
					case 2:
						pos.x -= x;
						pos.y += Random.Range(-y, y);
						break;
					case 3:
						pos.x += Random.Range(-x, x);
						pos.y -= y;
						break;
				}

				_currentEffectTween.append(_bgParentRT.anchoredPositionTo(
					0.06f,
					pos,
					GoEaseType.CircOut
				));
			}

			// The background returns to zero at the end, so the shake leaves no lasting offset.
			_currentEffectTween.setOnCompleteHandler((tween) => {
				_bgParentRT.anchoredPosition = basePos;
				_mode = Mode.FinishEffect;
			});

			_currentEffectTween.play();

		}

		// 画面を暗いバトルフェードで遷移する
		private void EffectBattleFade(System.Action onComplete) {
			SoundManager.Instance.PlaySE(_battleStartSE);
			// 設定生成
			GoTweenConfig rangeTween = new GoTweenConfig();
			rangeTween.floatProp("Range", 1.0f);
			_currentEffectTween = new GoTweenChain();

			_currentEffectTween
				.append(Go.to(_battleFadeImage, 0.5f, rangeTween))
				.setOnCompleteHandler((tween) => {
					if (onComplete != null) {
						onComplete();
					}
					_mode = Mode.None;
				});

			_currentEffectTween.play();


		}

		// 演出を終わらせる
		private void FinishEffect() {
			// 途中で止まっていたエフェクトを終わらせる
			if (_currentEffectTween != null) {
				// Jumps the running effect to its end state rather than leaving it half played.
				_currentEffectTween.complete();
				_currentEffectTween = null;
			}
		}

		private void ResetEffect() {
			// 演出系をリセット
			_frontEffectPanel.FindDeep("Monochrome").GetComponent<Image>().color = Color.clear;
			_effectPanel.FindDeep("Monochrome").GetComponent<Image>().color = Color.clear;
			_bgParentRT.anchoredPosition = Vector3.zero;
		}



		// スリーする
		private void StartSleep() {
			// コマンドの単位はmsec
			float msec = float.Parse(currentSceneVO.command_option[0]) / 1000.0f;
			_currentCoroutine = StartCoroutine(Sleep(msec));
		}

		// コルーチンでスリープさせる
		private IEnumerator Sleep(float msec) {
			yield return new WaitForSeconds(msec);
			// Clicks are ignored in InSleep, so only this line ends the sleep.
			_mode =Mode.FinishSleep;
		}

		// 演出を終わらせる
		private void FinishSleep() {
			// 途中で止まっていたエフェクトを終わらせる
			if (_currentCoroutine != null) {
				StopCoroutine(_currentCoroutine);
				_currentCoroutine = null;
			}
		}


		// SE流す
		private void PlaySE() {
			if (currentSEName != string.Empty) {
				SoundManager.Instance.LoadAndPlaySE(currentSEName);
			}
		}




		// 背景を変更する
		private void SetBackGround(bool isForce = false) {
			// シーンVOに追加された背景情報が空の時か、

			if (currentSceneBackGroundObject == null && currentSceneVO.background_name != "1")  {
				return;
			}

			// 既に表示されていたら再作成しない
			if (_backGroundParent.childCount > 0) {
				// Matches the name given at creation below, so a scene repeating the same
				// background keeps it without a new fade.
				if (_backGroundParent.GetChild(0).name == currentSceneVO.background_name) {
					return;
				}
			}

			// 最初に背景セットするときに前の背景破棄するし、
			_prevBackGroundParent.gameObject.SetActive(true);
			// Only one outgoing background is kept; anything older is destroyed.
			_prevBackGroundParent.DestroyAllChild();

			// 前の背景を前背景用の親に移す
			if (_backGroundParent.childCount > 0) {
				Transform prevBg = _backGroundParent.GetChild(0);
				prevBg.SetParent(_prevBackGroundParent);
			}

			// The outgoing background keeps the opacity it had, even if its own fade-in was cut
			// off partway.
			_prevBackGroundParent.GetComponent<CanvasGroup>().alpha = _backGroundParent.GetComponent<CanvasGroup>().alpha;

			if (currentSceneBackGroundObject != null) {

				_backGroundParent.gameObject.SetActive(true);
				GameObject createdSceneGameObject = Object.Instantiate(currentSceneBackGroundObject, _backGroundParent);
				// Each background prefab must have an Animator at its root with a "story" state.
				createdSceneGameObject.GetComponent<Animator>().Play("story");
				createdSceneGameObject.name = currentSceneVO.background_name;
				//背景エフェクトが入っている時

				GameObject bgEffectObject = createdSceneGameObject.FindDeep("BgEffect");

				if(bgEffectObject != null){
					//チェックと、レイヤー変更
					//親
					bgEffectObject.layer = System.Array.IndexOf(LayerName.names, "Default");
					//子供
					foreach(Transform child in bgEffectObject.transform){
						child.gameObject.layer = System.Array.IndexOf(LayerName.names, "Default");
					}

				}

			} else if (currentSceneVO.background_name == "1") {
				_backGroundParent.gameObject.SetActive(true);
			}

			CanvasGroup canvasGroup = _backGroundParent.GetComponent<CanvasGroup>();

			// 強制的に表示状態にする時
			if (isForce) {
				canvasGroup.alpha = 1.0f;
				_prevBackGroundParent.gameObject.SetActive(false);
			} else {
				// The new background fades from 0 to 1 over 1 s. While _currentBackGroundTween is
				// set, SpeakCoroutine waits, and the old background is hidden once the fade ends.
				canvasGroup.alpha = 0.0f;
				// 徐々に色変える
				_currentBackGroundTween = Go.to(canvasGroup, 1.0f,
					new GoTweenConfig().addTweenProperty(
						new FloatTweenProperty("alpha", 1.0f)
					)
					.onComplete((tween) =>
						{
							canvasGroup.alpha = 1.0f;
							_currentBackGroundTween = null;
							_prevBackGroundParent.gameObject.SetActive(false);
						}
					)
				);
			}

		}



		// 全てリセット
		private void AllReset() {
			// Hides and resets every panel without playing any closing animation.
			_leftSpeechModule.Reset();
			_centerSpeechModule.Reset();
			_rightSpeechModule.Reset();
			_bossSpeechModule.Reset();

			ResetScenarioText();
			ResetCharacterDescription();
			ResetStageDescription();
			ResetPoem();
		}

		// 台詞をリセット
		private void ResetScenarioText() {
			_scenarioTextAnimator.gameObject.SetActive(false);
			// Rebinding returns the animator to its default state, so the panel's entry animation
			// starts over the next time it is shown.
			_scenarioTextAnimator.Rebind();
			_scenarioTextText.text = string.Empty;
		}

		//お知らせをリセット
		private void ResetCharacterDescription() {
			_characterDescriptionAnimator.gameObject.SetActive(false);
			_characterDescriptionAnimator.Rebind();
			_characterDescriptionNameText.text = string.Empty;
			_characterDescriptionText.text = string.Empty;
			// Removes the story faces created for character descriptions.
			foreach (Transform child in _characterDescriptionStoryFaceParent.transform) {
				Object.Destroy(child.gameObject);
			}
		}

		// 区切りのリセット
		private void ResetStageDescription() {
			_stageDescriptionAnimator.gameObject.SetActive(false);
			_stageDescriptionAnimator.Rebind();
			_stageDescriptionNameText.text = string.Empty;
			_stageDescriptionText.text = string.Empty;
			//色も戻す
			_stageDescriptionText.color = _scenarioTextBaseColor;
		}

		// ポエムスキップボタン
		public void OnClickPoemSkipButton() {
			// Skips to WaitInput only while the poem is animating; the next click then advances.
			if (_mode == Mode.Animation && _currentPoemAnimator != null) {
				_mode = Mode.WaitInput;
			}
		}

		private void ResetPoem() {
			ResetPoemSkipButton();
			// Destroys the poem instance; the skip button is reset whether or not a poem exists.
			if (_currentPoemAnimator != null && _currentPoemAnimator.gameObject != null) {
				Destroy(_currentPoemAnimator.gameObject);
			}
		}

		private void ResetPoemSkipButton() {
			_poemSkipButtonAnimator.Rebind();
			_poemSkipButtonAnimator.GetRectTransform().anchoredPosition = _poemSkipButtonBasePos;
			_poemSkipButtonAnimator.gameObject.SetActive(false);
			// Matches the button's hidden state, so the next click shows it.
			_prevPoemButtonAnimation = POEM_SKIP_BUTTON_OUT_ANIMATION;
		}


		// 前の背景破棄
		private void FinishBackGround() {
			// Jumps the background fade to its end and clears the field, which ends
			// SpeakCoroutine's wait on it.
			if (_currentBackGroundTween != null) {
				_currentBackGroundTween.complete();
				_currentBackGroundTween = null;
			}
		}
	}

}
