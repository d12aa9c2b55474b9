/*
 * A base for scene controllers. A SceneTransition fades the root CanvasGroup in on Enter and out
 * on Quit, and its completion handler raises the enter-complete or quit-complete event; quit
 * completion also runs Dispose, which closes all screens. Enter also starts the scene's BGM, which
 * disposes the sound players and loads the track asynchronously, using a static name to drop
 * outdated loads. Application pause and resume stop or restore time scale and sound, and swap
 * local notifications. Subclasses adjust behaviour by overriding the name, BGM, header and
 * display-type properties.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Jalriren.SceneController
{
	[RequireComponent(typeof(CanvasGroup))]
	public class SceneControllerBase : MonoBehaviour
	{
		public const string bgmNone = "bgm_none";
		public const string bgmContinued = "bgm_continued";

		/// <summary>
		/// Static, so a BGM load started by one controller can be superseded by the next
		/// controller's request. Null or empty means no load is pending.
		/// </summary>
		private static string _loadingBGM;

		public virtual DisplayType displayType { get { return DisplayType.Main; } }

		public virtual Action returnThisScene { get { return null; } }
		public virtual bool ableToReturnButton { get { return false; } }

		public virtual bool isHideWhenSceneLoaded { get { return true; } }

		CanvasGroup _rootCanvasGroup;
		/// <summary>
		/// Looked up once on first access and then cached; RequireComponent on the class ties a
		/// CanvasGroup to this GameObject.
		/// </summary>
		public CanvasGroup rootCanvasGroup
		{
			get
			{
				if (_rootCanvasGroup == null)
				{
					_rootCanvasGroup = gameObject.GetComponent<CanvasGroup>();
				}
				return _rootCanvasGroup;
			}
		}

		public virtual event Action onBeforeEnter;
		public virtual event Action onBeforeQuit;
		public virtual event Action onEnterComplete;
		public virtual event Action onQuitComplete;

		public void ClearEventOnBeforeEnter()
		{
			onBeforeEnter = null;
		}
		public void ClearEventOnBeforeQuit()
		{
			onBeforeQuit = null;
		}
		public void ClearEventOnEnterComplete()
		{
			onEnterComplete = null;
		}
		public void ClearEventOnQuitComplete()
		{
			onQuitComplete = null;
		}

		/// <summary>
		/// Sets the global menu header before subscribers run, then lifts the blackout layer if it
		/// is currently showing.
		/// </summary>
		protected void CallOnBeforeEnter()
		{
			Core.SceneLoader.Instance.globalMenu.SetTitleText(headerTitle, headerSubTitle);

			if (onBeforeEnter != null)
			{
				onBeforeEnter();
			}

			if (Core.SceneLoader.Instance.blackOutInLayer.IsBlackOut == true)
			{
				Core.SceneLoader.Instance.blackOutInLayer.BlackIn();
			}
		}
		protected void CallOnBeforeQuit()
		{
			if (onBeforeQuit != null)
			{
				onBeforeQuit();
			}
		}
		protected void CallOnEnterComplete()
		{
			if (onEnterComplete != null)
			{
				onEnterComplete();
			}
		}
		/// <summary>
		/// For the Battle display type, the quit-complete event waits for the QuestPlayer
		/// after-battle story callback. Dispose still runs immediately in both branches, so screens
		/// are closed before those listeners fire.
		/// </summary>
		protected void CallOnQuitComplete()
		{
			if (displayType == DisplayType.Battle)
			{
				Core.QuestPlayer.Instance.PlayStoryAfterBattle(() => {
					if (onQuitComplete != null)
					{
						onQuitComplete();
					}
				});
			}
			else
			{
				if (onQuitComplete != null)
				{
					onQuitComplete();
				}
			}

			Dispose();
		}

		/// <summary>
		/// Created on first use and kept until DisposeTransition drops it, after which the next
		/// access builds a fresh one.
		/// </summary>
		protected virtual SceneTransition transition
		{
			get
			{
				if (_transition == null) {
					_transition = new SceneTransition (this);
				}
				return _transition;
			}
		}

		SceneTransition _transition;

		public virtual string sceneName { get { return "SceneName"; } }

		string _bgmName = "bgm_world";
		public virtual string bgmName
		{
			get { return _bgmName; }
			protected set { _bgmName = value; }
		}

		public virtual string headerTitle { get { return string.Empty; } }
		public virtual string headerSubTitle { get { return string.Empty; } }

		protected virtual void Awake()
		{
			var eventSystem = FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
			var canvas = FindObjectOfType<Canvas>();

			// Scales the drag threshold with the canvas scale. For example, a scaleFactor of 1.5
			// gives 15 pixels, and 1.25 gives 12 after the int cast truncates.
			eventSystem.pixelDragThreshold = (int)(10 * canvas.scaleFactor);

			gameObject.name = sceneName;
		}

		protected virtual void OnEnable()
		{
		}

		[SerializeField]
		protected bool quit;

		/// <summary>
		/// The serialized quit flag lets a Quit be triggered from the inspector. It is reset after
		/// a single Quit call.
		/// </summary>
		protected virtual void Update()
		{
			if (quit)
			{
				Quit();
				quit = false;
			}
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void Start()
		{
		}

		public virtual void Enter()
		{
			transition.Enter(true);
			PlayBGM();
		}

		public virtual void Quit()
		{
			transition.Quit(true);
		}

		protected virtual float unSuspendedTime { get { return Core.BattleSpeed.normal; } }

		protected virtual void OnApplicationPause(bool pauseStatus)
		{
			_OnApplicationPause(pauseStatus);
		}

		protected virtual void OnApplicationPause(bool pauseStatus, Action ResumeCallback)
		{
			_OnApplicationPause(pauseStatus, ResumeCallback);
		}

		void _OnApplicationPause(bool pauseStatus, Action ResumeCallback = null)
		{
			Debug.unityLogger.Log("[SceneControllerBase.OnApplicationPause] called");

			if (pauseStatus)
			{
				OnSuspend();
			}
			else
			{
				OnResume();
			}
		}

		void OnSuspend()
		{
			Debug.unityLogger.Log("[SceneControllerBase.OnSuspend] called");

			// Time stops at BattleSpeed.stop; OnResume restores it to unSuspendedTime, which
			// subclasses may override.
			Time.timeScale = Core.BattleSpeed.stop;

			Core.SoundManager.Instance.bgmPlayer.PauseAll();
			Core.SoundManager.Instance.sePlayer.PauseAll();

			Util.LocalNotificationManager.SetStaminaNotify();
		}

		void OnResume()
		{
			Debug.unityLogger.Log("[SceneControllerBase.OnResume] called");

			Time.timeScale = unSuspendedTime;

			Core.SoundManager.Instance.bgmPlayer.UnPauseAll();
			Core.SoundManager.Instance.sePlayer.UnPauseAll();

			Util.LocalNotificationManager.CancelNotify();
			Util.LocalNotificationManager.ClearNotify();

			// The user proxy is resumed only when time actually restarted above the stop speed and
			// the player data is persisted.
			if (Time.timeScale > Core.BattleSpeed.stop && Core.App.core.playerVO.IsPersisted)
			{
				Core.App.proxy.userProxy.Resume();
			}
		}

		/// <summary>
		/// Order of cases: an empty name logs an error; bgm_none fades out all BGM over 0.2
		/// seconds, except on TapStartSceneController; bgm_continued keeps the current music; a
		/// track already playing is left alone. Only otherwise are the BGM, voice and SE players
		/// disposed and the new track loaded.
		/// </summary>
		public void PlayBGM()
		{
			if (string.IsNullOrEmpty(bgmName))
			{
				Debug.unityLogger.LogError("Error", "[SceneControllerBase.PlayBGM] bgmName == null");
				return;
			}

			if (bgmName == bgmNone)
			{
				if (!(this is TapStartSceneController))
				{
					Core.SoundManager.Instance.bgmPlayer.FadeOutAll(0.2f);
				}

				// bgm_none指定は特別な処理をする
				return;
			}

			if (bgmName == bgmContinued)
			{
				// 前画面のBGMを継続で何もしない
				return;
			}

			// 既にBGM流しているか
			Core.SoundManager sm = Core.SoundManager.Instance;
			var bgmPlayer = sm.bgmPlayer;
			if (bgmPlayer.IsPlaying(bgmName))
			{
				return;
			}

			if (!String.IsNullOrEmpty(_loadingBGM))
			{
				Debug.unityLogger.Log("Warning", "conflict SoundManager.LoadBGM bgmName:" + _loadingBGM);
			}

			// 次のBGMロード完了待ち
			_loadingBGM = this.bgmName;// 登録

			Core.SoundManager.Instance.bgmPlayer.Dispose();
			Core.SoundManager.Instance.voicePlayer.Dispose();
			Core.SoundManager.Instance.sePlayer.Dispose();

			Core.SoundManager.Instance.LoadBGM(this.bgmName, (Sound.SoundPlayer soundPlayer) =>
			{
				// A callback whose name no longer matches the latest request is dropped and leaves
				// _loadingBGM to the pending one.
				if ((_loadingBGM != null) && (bgmName == _loadingBGM))
				{ // 待っている対象の読み込みが完了
					// nameが一致してれば成功
					if (_onLoadBGM != null)
					{
						_onLoadBGM();
					}
					// _onLoadBGM runs before playback starts, and the pending name is cleared only
					// after this successful match.
					soundPlayer.Play(bgmName);
					// 終了したので待ちを解除
					_loadingBGM = null;
				}
			});
		}

		protected System.Action _onLoadBGM;

		/// <summary>
		/// Closes every screen through ScreenManager. CallOnQuitComplete invokes this, and subclass
		/// overrides call it last.
		/// </summary>
		public virtual void Dispose()
		{
			ScreenManager.CloseAllScreen();
		}

		public void DisposeTransition()
		{
			if (_transition != null)
			{
				_transition.Dispose();
				_transition = null;
			}
		}

		/// <summary>
		/// Replaces every quit-complete subscriber with an empty action, so later quit completions
		/// call nothing.
		/// </summary>
		public void ClearCallbacks()
		{
			onQuitComplete = () => { };
		}

		public enum DisplayType
		{
			Main, // メイン画面を表示（バトル中ではない）
			Battle, // バトル中で他の部分を表示する
		}

		/// <summary>
		/// Wraps one GoTweenFlow holding a single alpha tween to 1 over DURATION. Enter plays the
		/// flow forward from the start and Quit plays it backwards. The completion handler reads
		/// the direction to choose which event to raise.
		/// </summary>
		public class SceneTransition
		{
			public const float DURATION = 0.2f;

			SceneControllerBase _controller;

			GoTweenFlow _goTweenFlow;
			protected SceneControllerBase controller
			{
				get
				{
					return _controller;
				}
			}

			protected GoTweenFlow goTweenFlow
			{
				get
				{
					return _goTweenFlow;
				}
			}

			Vector3 _headerInitialPosition;
			Vector3 _headerQuitPosition;

			Vector3 _mainInitialPosition;
			Vector3 _mainQuitPosition;

			GoTween _alphaEnterTween;
			GoTween _headerEnterTween;
			GoTween _mainEnterTween;

			public SceneTransition(SceneControllerBase controller)
			{
				_controller = controller;

				_goTweenFlow = new GoTweenFlow();
				_goTweenFlow.tag = "System";

				var alphaConfig = new GoTweenConfig();
				alphaConfig.floatProp("alpha", 1f);
				_alphaEnterTween = Go.to(controller.rootCanvasGroup, DURATION, alphaConfig);
				// The init handler forces alpha to 0, so the fade-in starts from fully
				// transparent.
				_alphaEnterTween.setOnInitHandler((AbstractGoTween tween) =>
				{
					controller.rootCanvasGroup.alpha = 0;
				});
				goTweenFlow.insert(0, _alphaEnterTween);
			}

			/// <summary>
			/// With invokeCallbacks false, the completion handler is replaced by a no-op, so the
			/// fade plays without raising any events.
			/// </summary>
			public void Enter(bool invokeCallbacks = true)
			{
				if (invokeCallbacks)
				{
					controller.CallOnBeforeEnter();
					SetOnCompleteHandler();
				}
				else
				{
					DisposeOnCompleteHandler();
				}

				// Rewinds to time 0 before playing, so a repeated Enter restarts the fade from
				// transparent.
				goTweenFlow.goTo(0, true);
				goTweenFlow.playForward();
			}

			public void Quit(bool invokeCallbacks = true)
			{
				if (invokeCallbacks)
				{
					controller.CallOnBeforeQuit();
					SetOnCompleteHandler();
				}
				else
				{
					DisposeOnCompleteHandler();
				}

				goTweenFlow.playBackwards();
			}

			void SetOnCompleteHandler()
			{
				goTweenFlow.setOnCompleteHandler(OnComplete);
			}

			/// <summary>
			/// The handler resets itself to a no-op after one call, so it fires once per Enter or
			/// Quit that set it.
			/// </summary>
			void OnComplete(AbstractGoTween tween)
			{
				if (goTweenFlow.isReversed == false)
				{
					controller.CallOnEnterComplete();
				}
				else
				{
					controller.CallOnQuitComplete();
				}

				DisposeOnCompleteHandler();
			}

			protected virtual void DisposeOnCompleteHandler()
			{
				if (goTweenFlow == null)
				{
					return;
				}
				goTweenFlow.setOnCompleteHandler((AbstractGoTween tween) => { });
			}

			public void Dispose()
			{
				if (_goTweenFlow != null)
				{
					_goTweenFlow.destroy();
					_goTweenFlow = null;
				}
			}
		}
	}

	/// <summary>
	/// A placeholder scene that keeps the current BGM and is not hidden when loaded. It forwards
	/// its enter events to the callbacks given to Load.
	/// </summary>
	public class DummySceneController : SceneControllerBase
	{
		public override string sceneName { get { return "Dummy"; } }
		public override string bgmName { get { return bgmContinued; } }
		public override bool isHideWhenSceneLoaded { get { return false; } }

		protected override void Awake()
		{
			base.Awake();

			onBeforeEnter += OnBeforeEnter;
			onEnterComplete += OnEnterComplete;
		}

		public Action onEnterCompleteCallBack { private get; set; }
		public Action onBeforeEnterCallBack { private get; set; }

		/// <summary>
		/// Loads the "Dummy" scene, then attaches the given callbacks to the loaded controller. The
		/// cast expects the controller for "Dummy" to be a DummySceneController.
		/// </summary>
		public static void Load(Action onBeforeEnter, Action onEnterComplete = null)
		{
			Core.SceneLoader.Instance.LoadSceneAsync("Dummy", (SceneControllerBase c) =>
			{
				DummySceneController TempController = c as DummySceneController;
				TempController.onBeforeEnterCallBack += onBeforeEnter;
				TempController.onEnterCompleteCallBack += onEnterComplete;
			});
		}

		private void OnBeforeEnter()
		{
			if (onBeforeEnterCallBack != null) onBeforeEnterCallBack();
		}

		private void OnEnterComplete()
		{
			if (onEnterCompleteCallBack != null) onEnterCompleteCallBack();
		}
	}
}
