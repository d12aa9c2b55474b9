/*
 * Acts as the persistent root component of the game. It creates the shared core state on wake,
 * then drives login as a chain of promises: manifest download, master data, debug or UUID login,
 * then the player, matching-list, chat and system realtime channels in that order. Each step
 * resolves only from its own completion callback, so every later step waits for the earlier one to
 * report back. A missing player redirects to player creation, and returning to title tears the
 * session down and clears both master caches. Each frame it pumps realtime messages and handles
 * the Android back key and a debug touch gesture.
 */
using System;
using System.Collections;
using Jalriren.Core.AssetBundle;
using Jalriren.Proxy;
using Jalriren.SceneController;
using Jalriren.Sound;
using Scenes.Shared;
using RSG.Utils;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Facebook.Unity;
using TwitterKit.Unity;
using Jalriren.Util;
using Prime31;

namespace Jalriren.Core
{
    public class App : MonoBehaviour
    {
        /// <summary>
        /// Rejected into the login chain by CheckIsPlayerExist when no client id exists after
        /// login; OnError recognises this type to choose recovery or player creation.
        /// </summary>
        public class PlayerNotFoundException : Exception{}
    
        /// <summary>
        /// Upper bound in seconds that WaitLogOutFacebook waits for the Facebook SDK to report
        /// logged out before showing a failure dialog.
        /// </summary>
        private const float WAIT_SECOND_FOR_LOGOUT_FACEBOOK = 10f;
        
        /// <summary>
        /// Chooses how GameMasters fills master data: from an asset bundle holding a MasterAsset,
        /// or through the game proxy's server request.
        /// </summary>
        public enum LoadMasterMethod
        {
            FromPrefab,
            FromServer,
        }

        public const string APPLE_ID = "YOUR_APPLE_APP_ID";
        /// <summary>
        /// Also passed to AppsFlyer as the app id in InitializeAppsFlyer.
        /// </summary>
        public const string BUNDLE_ID = "com.jalriren.goetiax";
        public const string STORE_URL = "https://play.google.com/store/apps/details?id=com.jalriren.goetiax";

        [SerializeField] private LoadMasterMethod _loadMasterMethod;
        [SerializeField] private GameObject _forDebugLogGO;
        [SerializeField] private GameObject _logger;
        [SerializeField] private UITextureAssets _uiAssets;
        [SerializeField] private Materials _materials;
        [SerializeField] private Prefabs _prefabs;
        [SerializeField] private GameObject _fpsMeasureGO;
        [SerializeField] private GameObject _refreshButtonGO;
        [SerializeField] public Toggle debugModeToggle;
        [SerializeField] private GameObject _ultimateFpsCounterGO;
        [SerializeField] private GameObject _fpsCounterButtonGO;
        
        /// <summary>
        /// Set at the start of PlayerFayeStartUp and not cleared anywhere in this class, even by
        /// ReturnToTitle; Update pumps realtime messages only once it is true.
        /// </summary>
        public bool fayeProxyCreated { get; private set; }
        
        /// <summary>
        /// Filled only by a successful request with tracking enabled, so later requests answer from
        /// here without asking again.
        /// </summary>
        private string _advertisingId;
        /// <summary>
        /// Non-null means the debug button destroys the counter on its next click; null means it
        /// spawns one.
        /// </summary>
        private GameObject _createdFpsCounter;
        private static App _instance;
        /// <summary>
        /// Lazy lookup: the first read finds a GameObject named App, or creates an empty one, and
        /// takes its App component; outside the editor that object survives scene loads. Awake
        /// never assigns _instance, so Inisialized reports true only after this getter has run.
        /// </summary>
        public static App Instance
        {
            get
            {
                if(_instance == null) 
                {
                    var go = GameObject.Find("App") ?? new GameObject("App");                    
                    _instance = go.GetComponent<App>();
                    
                    if (!Application.isEditor)
                    {
                        DontDestroyOnLoad(go);
                    }
                }
                return _instance;
            }
        }

        public static bool Inisialized
        {
            get { return _instance != null; }
        }

        /// <summary>
        /// Server-synchronised clock: parses the stored server time and adds the real seconds
        /// elapsed since the recorded startup time. For example, 12:00:00 recorded at
        /// realtimeSinceStartup 100 and read at 130 gives 12:00:30. Without config or a time string
        /// it falls back to device time; an unparseable string makes DateTime.Parse throw.
        /// </summary>
        public static DateTime Now
        {
            get 
            {
                if(ServerConfig.Instance == null || string.IsNullOrEmpty(ServerConfig.Instance.time)) 
                {
                    return DateTime.Now;
                }
                var t = DateTime.Parse(ServerConfig.Instance.time);
                var f = Time.realtimeSinceStartup - ServerConfig.Instance.realtimeSinceStartup;
                var t2 = t.AddSeconds(f);
                return t2;
            }
        }
        
        private AppCore _core;
        public static AppProxy proxy { get { return AppProxy.Instance; } }
        /// <summary>
        /// Reads through Instance, so it can trigger the lazy lookup; _core itself is set only in
        /// Awake.
        /// </summary>
        public static AppCore core { get { return Instance._core; } }
        public static AppLoader loader { get { return AppLoader.Instance; } }
        public static ServerConfig serverConfig { get { return ServerConfig.Instance; } }
        public static SceneLoader sceneLoader { get { return SceneLoader.Instance; } }
        /// <summary>
        /// Calls FindDeep on every access with no caching, unlike snsPushNotifier below.
        /// </summary>
        public static Shared.WebViewManager webView { get { return Instance.FindDeep("WebViewManager", false).GetComponent<Shared.WebViewManager>(); } }
        public static UITextureAssets uiAssets { get { return Instance._uiAssets; } }
        public static Materials materials { get { return Instance._materials; } }
        public static Prefabs prefabs { get { return Instance._prefabs; } }

        private SnsPushNotifier _snsPushNotifier;
        public SnsPushNotifier snsPushNotifier
        {
            // Looked up by name once and kept in the field, so later reads reuse the component.
            get { return _snsPushNotifier ?? (_snsPushNotifier = gameObject.FindDeep("SnsPushNotifier", false).GetComponent<SnsPushNotifier>()); }
        }

        /// <summary>
        /// Chooses the scene after login from quest progress. With createPlayer it forces party
        /// slot 0 and starts quest 11011 with that party's units; otherwise cleared quest 11019
        /// leads to Home and an uncleared one to the current world story chapter. Those two
        /// branches return early when their scene is already current, so a repeat call does not
        /// reload it.
        /// </summary>
        public static void LoadDefaultScene(bool login = false, bool createPlayer = false)
        {
            var stageMasterVO = MasterVO.Instance.QuestMasterDic["11019"];

            if(createPlayer)  //チュートリアル未クリア
            {
                core.selectedPartyKind = 0;
                core.selectedPartyVOs = new System.Collections.Generic.List<Jalriren.VO.PartyVO> { core.partyVOs[0] };
                QuestPlayer.Instance.PlayQuest(MasterVO.Instance.QuestMasterDic["11011"], core.partyVOs[0].unitIds, null, null, false);
            }
            else if(stageMasterVO.isCleared)
            {
                if(SceneLoader.Instance.currentSceneName == "Home") return;

                var _login = login;

                HomeSceneController.Load(_login, () =>
                {
                    sceneLoader.globalMenu.SetOnClickReturnButton(null);
                });
            }
            else
            {
                if(SceneLoader.Instance.currentSceneName == "WorldStory") return;
                // The chapter returned for these arguments supplies the episode that the story
                // scene opens on.
                var chapterMasterVO = ChapterMasterVO.GetCurrentChapter(0, true, string.Empty);
                WorldStorySceneController.Load(chapterMasterVO.episode, null, 0);
            }
        }

        /// <summary>
        /// Stops the session in a fixed order: the realtime connection is disconnected before being
        /// reset, then story, asset loading, raid, quest and tutorial are stopped, the modal and
        /// global menu removed, and the main canvas re-enabled so the title scene shows.
        /// </summary>
        public static void ReturnToTitle()
        {
            proxy.fayeProxy.Disconnect();
            StoryManager.Instance.ForceStopStory();
            proxy.fayeProxy.Reset();
            SceneLoader.Instance.CancelLoadingAsset();
            core.currentRaidBattle = null;
            QuestPlayer.Instance.Reset();
            Jalriren.Core.Tutorial.TutorialPlayer.instance.ForceStop();
            CanvasModal.Instance.Hide();
            if(SceneLoader.Instance.globalMenu != null)
            {
                SceneLoader.Instance.globalMenu.Dispose();
            }
            SceneLoader.Instance.SetMainCanvasActive(true);

            TapStartSceneController.Load(() => 
            {
                // Runs only after the title scene has loaded, so nothing still on screen loses its
                // asset loader or master data mid-transition.
                AssetBundleManager.ResetAssetBundleLoader();
                MasterAsset.Instance = null;
                // Clearing the static flag, together with the null MasterAsset above, makes the
                // next login load masters again in either load mode.
                _isLoadedMasters = false;
            });
        }

        void Awake()
        {
            // Created first in Awake; every static core read resolves to this instance.
            _core = new AppCore();
            DontDestroyOnLoad(gameObject);

            // Development builds show the debug log object and bind the debug toggle to the FPS
            // meter, refresh button and FPS counter button; other builds disable the Unity logger,
            // silencing every Debug call in this class.
            if(IsDevelopmentBuild)
            {
                _forDebugLogGO.SetActive(true);
                debugModeToggle.onValueChanged.AddListener(value =>
                {
                    _fpsMeasureGO.SetActive(value);
                    _refreshButtonGO.SetActive(value);
                    _fpsCounterButtonGO.SetActive(value);
                });
            }
            else
            {
                Debug.unityLogger.logEnabled = false;
            }

            InitializeAppsFlyer();
            RateBoxManager.Instance.Initialize();

            // Stops the screen from dimming while the app runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        void Update()
        {
            // The realtime client exists only after PlayerFayeStartUp, so before then there is
            // nothing to pump.
            if(fayeProxyCreated)
            {
                proxy.fayeProxy.HandleMessage();
            }
            
            if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
            {
                ClickAndroidEscapeButton();
            }

            if (IsDebugTouch())
            {
                _logger.SetActive(!_logger.activeSelf);
            }
        }

        /// <summary>
        /// On exit: unbinds the Google in-app billing service, schedules the stamina local
        /// notification, then disposes the realtime connection.
        /// </summary>
        void OnApplicationQuit()
        {
            Debug.Log("App.OnApplicationQuit");
            GoogleIAB.unbindService();
            LocalNotificationManager.SetStaminaNotify();
            proxy.fayeProxy.Dispose();
        }

        /// <summary>
        /// Same chain as UuidLoginStart, but for a given user id against a host from debug input,
        /// with no modal and errors only logged. The int is a pass-through: manifest and masters
        /// resolve 0, login resolves 1, and each channel step hands on what it received.
        /// </summary>
        public void DebugLoginStart(int user_id, string host, Action onFinish = null)
        {
            ServerConfig.Instance.SetConfigFromDebugInput(host);
            DownloadManifest(0)
            .Then(i => GameMasters(i))
            .Then(i => DebugLogin(user_id))
            .Then(i => PlayerFayeStartUp(i))
            .Then(i => MatchingListFayeStartUp(i))
            .Then(i => ChatFayeStartUp(i))
            .Then(i => SystemFayeStartUp(i))
            .Done(i =>
                {
                    if(onFinish != null)
                        onFinish();
                })
            .Catch(Debug.LogError);
        }

        public void UuidLoginStart(Action onFinish = null, Action callback = null)
        {
            // The modal is shown only when onFinish is given, but it is hidden on both success and
            // failure either way.
            if(onFinish != null) CanvasModal.Instance.Show(null);
            DownloadManifest(0)
            .Then(i => GameMasters(i))
            .Then(i => UuidLogin())
            .Then(i => PlayerFayeStartUp(i))
            .Then(i => MatchingListFayeStartUp(i))
            .Then(i => ChatFayeStartUp(i))
            .Then(i => SystemFayeStartUp(i))
            .Done(i => 
                {
                    CanvasModal.Instance.Hide();
                    if(onFinish != null)
                        onFinish();
                })
            .Catch(ex => 
                {
                    CanvasModal.Instance.Hide();
                    OnError(ex, callback);
                });
        }

        /// <summary>
        /// Sets the API host, then opens the player creation scene: at once if master data is
        /// already present, otherwise after downloading the manifest and masters behind the modal.
        /// </summary>
        public void CreatePlayer(string host)
        {
            serverConfig.apiHost = host;
            
            if(MasterAsset.Instance.masterVO != null)
            {
                GoCreatePlayerScene();
                return;
            }
            
            CanvasModal.Instance.Show(null);
            DownloadManifest(0)
            .Then(i => GameMasters(i))
            .Done(i => 
                {
                    CanvasModal.Instance.Hide();
                    GoCreatePlayerScene();
                })
            .Catch(ex => 
                {
                    CanvasModal.Instance.Hide();
                    OnError(ex);
                });
        }

        /// <summary>
        /// プレイヤーのチャンネル接続を立ち上げる
        /// </summary>
        Promise<int> PlayerFayeStartUp(int i)
        {
            // Set first; Update starts pumping on the next frame, by which time CreateClient below
            // has run.
            fayeProxyCreated = true;
            
            var promise = new Promise<int>();
            // The client must exist before any channel opens; the later channel steps reuse it,
            // which is why they run after this step.
            proxy.fayeProxy.CreateClient();
            proxy.fayeProxy.OpenPlayerCh(() =>
                {
                    // Resolving from the open callback holds the chain until the player channel
                    // reports open.
                    promise.Resolve(i);
                });

            return promise;
        }

        /// <summary>
        /// マッチングリストのチャンネル接続を立ち上げる
        /// </summary>
        Promise<int> MatchingListFayeStartUp(int i)
        {
            var promise = new Promise<int>();
            
            // Resolves with the value it received, so the int passes unchanged to the next channel
            // step.
            proxy.fayeProxy.OpenMatchingListCh(() =>
                {
                    promise.Resolve(i);
                });

            return promise;
        }

        /// <summary>
        /// チャットチャンネル接続を開く
        /// </summary>
        Promise<int> ChatFayeStartUp(int i)
        {
            var promise = new Promise<int>();
            
            // Opened only after the matching-list channel, following the chain order in both login
            // entry points.
            proxy.fayeProxy.OpenChatCh(() =>
                {
                    promise.Resolve(i);
                });

            return promise;
        }

        /// <summary>
        /// システムチャンネル接続を開く
        /// </summary>
        Promise<int> SystemFayeStartUp(int i)
        {
            var promise = new Promise<int>();
            proxy.fayeProxy.OpenSystemCh(() =>
                {
                    promise.Resolve(i);
                });

            return promise;
        }

        /// <summary>
        /// Ignores the incoming int; CheckIsPlayerExist decides whether the promise resolves with 1
        /// or rejects.
        /// </summary>
        Promise<int> DebugLogin(int user_id)
        {
            var promise = new Promise<int>();
            proxy.userProxy.DebugLogin(user_id, () =>
                {
                    Debug.Log("デバッグログイン成功");
                    CheckIsPlayerExist(promise);
                });
            return promise;
        }

        Promise<int> UuidLogin()
        {
            var promise = new Promise<int>();
            proxy.userProxy.Login(() =>
                {
                    // 初回ログイン済みかどうか
                    if (!SavableSingleton<LoginID>.Instance.isUseToken)
                    {
                        // Raises the use-token flag only around ResetTokens and lowers it right
                        // after, so a first login leaves the flag false as it found it.
                        SavableSingleton<LoginID>.Instance.SetUseTokenFlag(true);
                        ResetTokens();
                        SavableSingleton<LoginID>.Instance.SetUseTokenFlag(false);
                    }
                    // アカウント引き継ぎログインした時
                    if (SavableSingleton<LoginID>.Instance.isAccountRecover)
                    {
                        // Account recovery clears the social links too, but without changing the
                        // flag.
                        ResetTokens();
                    }
                    
                    Debug.Log("UUIDログイン成功");
                    Debug.Log("UUID : " + SavableSingleton<LoginID>.Instance.uuid);
                    // Player existence is judged from the loader's client id after login, not from
                    // anything in this callback.
                    CheckIsPlayerExist(promise);
                });

            return promise;
        }

        /// <summary>
        /// Each social link is cleared on the server first; local logout and removal of the stored
        /// token happen only in that request's completion callback. The two checks are independent,
        /// so one call may reset both links.
        /// </summary>
        void ResetTokens()
        {
            if (SavableSingleton<LoginID>.Instance.CanLoginTwitter())
            {
                proxy.userProxy.ResetTwitterLink(() => 
                {
                    Twitter.LogOut();
                    SavableSingleton<LoginID>.Instance.ClearTwitterToken();
                });
            }
            
            if (SavableSingleton<LoginID>.Instance.CanLoginFacebook())
            {
                proxy.userProxy.ResetFacebookLink(() => 
                {
                    ReleaseFacebookLink();
                });
            }
        }
        
        /// <summary>
        /// Deletes the app's Facebook permissions through the Graph API, then logs out and clears
        /// the stored token whether or not the delete reported an error, and finally waits for the
        /// SDK to confirm logout.
        /// </summary>
        void ReleaseFacebookLink()
        {
            SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);
            
            FB.API("/me/permissions/", HttpMethod.DELETE, deleteResult =>
            {
                if (!string.IsNullOrEmpty(deleteResult.Error))
                {
                    Debug.LogError(deleteResult.Error);
                }
                
                // Hidden here because WaitLogOutFacebook shows its own modal straight after.
                SceneLoader.Instance.HideHTTPConnectionModal(false);
                FB.LogOut();
                SavableSingleton<LoginID>.Instance.ClearFacebookToken();
                
                StartCoroutine(WaitLogOutFacebook());
            });
        }
        
        /// <summary>
        /// Polls once per frame, adding frame time to sec, until the SDK reports logged out or the
        /// limit passes. At 60 frames per second a logout that never registers ends the wait after
        /// about 600 frames.
        /// </summary>
        IEnumerator WaitLogOutFacebook()
        {
            float sec = 0;
            
            SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);
            
            yield return new WaitWhile(() => 
            {
                sec += Time.deltaTime;
                return FB.IsLoggedIn && sec < WAIT_SECOND_FOR_LOGOUT_FACEBOOK;
            });

            SceneLoader.Instance.HideHTTPConnectionModal(false);

            // Reaching this branch means the wait ended by time rather than by logout; the
            // dialog's only action returns to title.
            if (sec > WAIT_SECOND_FOR_LOGOUT_FACEBOOK)
            {
                string title = "確認";
                string message = "Facebookとのアカウント連携解除処理に失敗しました。";
                DialogManager.Open(ConfirmDialog.Build(title, message, ReturnToTitle, "決定"), true, false);
            }
        }

        void CheckIsPlayerExist(Promise<int> promise)
        {
            // A null or empty client id after login means no player exists yet; rejecting sends
            // the chain straight to its Catch, skipping every channel step. Otherwise it resolves
            // 1, the value carried on through the channels.
            if(string.IsNullOrEmpty(loader.client_id))
            {
                Debug.Log("ゲーム初期化: 失敗しました、プレイヤー未作成です。");
                promise.Reject(new PlayerNotFoundException());
            }
            else
            {
                Debug.Log("ゲーム初期化: 成功");
                promise.Resolve(1);
            }
        }

        Promise<int> GameMasters(int i)
        {
            Debug.Log("Load MasterVO...");

            var promise = new Promise<int>();

            // Prefab mode checks for already-loaded masters inside its coroutine; server mode
            // relies on the static flag to skip a repeat request.
            switch(_loadMasterMethod)
            {
                case LoadMasterMethod.FromPrefab:
                    StartCoroutine(LoadMasterFromPrefab(() =>
                        {
                            promise.Resolve(i);
                        }));
                    break;

                case LoadMasterMethod.FromServer:
                    
                    if (_isLoadedMasters)
                    {
                        promise.Resolve(i);
                        break;
                    }
                    
                    proxy.gameProxy.Masters(() =>
                    {
                        promise.Resolve(i);
                        _isLoadedMasters = true;
                    });
                    break;
            }
            
            return promise;
        }
        
        /// <summary>
        /// Static, so it survives across logins until ReturnToTitle clears it.
        /// </summary>
        private static bool _isLoadedMasters;

        /// <summary>
        /// Loads MasterAsset from its bundle, installs it as the shared instance and initialises
        /// its master data before calling back. The callback runs only when the asset actually
        /// loaded; a missing asset just logs and stops.
        /// </summary>
        IEnumerator LoadMasterFromPrefab(Action callback)
        {
            if(MasterAsset.Instance.masterVO != null)
            {
                Debug.Log("masterVO is already loaded!");
                callback();
                yield break;
            }

            var operation = AssetBundleManager.LoadAssetAsync(MasterAsset.ASSET_BUNDLE_NAME, MasterAsset.ASSET_NAME, 2518893107u, typeof(MasterAsset));

            yield return StartCoroutine(operation);

            var masterAsset = operation.GetAsset<MasterAsset>();

            if(masterAsset == null)
            {
                Debug.LogError("[App.LoadMasterFromPrefab] masterVO == null");
                yield break;
            }

            MasterAsset.Instance = masterAsset;
            // Initialised right after assignment and before the callback, so code resumed by the
            // callback sees ready data.
            MasterAsset.Instance.masterVO.Initialize();

            Debug.Log("masterVO Update!");

            callback();
        }

        /// <summary>
        /// Wraps the manifest coroutine in a promise resolving with the value it was given, 0 from
        /// both login entry points and CreatePlayer.
        /// </summary>
        Promise<int> DownloadManifest(int i)
        {
            Debug.Log("Download manifest...\n");

            var promise = new Promise<int>();
            StartCoroutine(DownloadManifestOperation(()=> promise.Resolve(i)));
            return promise;
        }

        /// <summary>
        /// Blocks input with the connection modal while the manifest downloads; no result is
        /// inspected, so the callback runs once the operation finishes.
        /// </summary>
        IEnumerator DownloadManifestOperation(Action callback)
        {   
            SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);

            var manifestOperation = AssetBundleManager.DownloadManifest();

            yield return StartCoroutine(manifestOperation);

            SceneLoader.Instance.HideHTTPConnectionModal(true);

            callback();
        }


        /// <summary>
        /// Acts only on PlayerNotFoundException: during account recovery with a callback it hands
        /// control back to the caller, otherwise it starts player creation against the current API
        /// host. Other exception types produce no action here.
        /// </summary>
        void OnError(Exception ex, Action callback = null)
        {
            if(ex is PlayerNotFoundException)
            {
                if (SavableSingleton<LoginID>.Instance.isAccountRecover && callback != null)
                {
                    callback();
                }
                else
                {
                    Debug.LogWarning("プレイヤー未作成のため新規登録フローに遷移");
                    CreatePlayer(ServerConfig.Instance.apiHost);
                }                
            }
        }

        void GoCreatePlayerScene()
        {
            SceneLoader.Instance.LoadSceneAsync("PlayerCreate", null, null);
        }

        /// <summary>
        /// Players who cleared quest 11019 pass first through the asset bundle download scene,
        /// which then calls LoadDefaultScene with login set; others go straight there.
        /// </summary>
        public void OnInitializeComplete()
        {
            if(MasterVO.Instance.QuestMasterDic["11019"].isCleared)
            {
                AssetBundleDownloadSceneController.Load(() => LoadDefaultScene(true), false);
            }
            else
            {
                LoadDefaultScene(true);
            }
        }

        public static string deviceModel { get { return SystemInfo.deviceModel; } }

        private string Version { get { return  Application.version; } }

        /// <summary>
        /// Key and app id are set before init; Awake calls this once at startup.
        /// </summary>
        void InitializeAppsFlyer()
        {
            AppsFlyer.setAppsFlyerKey(
                "YOUR_APPSFLYER_DEV_KEY");

            AppsFlyer.setAppID(
                BUNDLE_ID);

            AppsFlyer.init(
                "YOUR_APPSFLYER_DEV_KEY");
        }

        /// <summary>
        /// Answers from the cache when an id is known. Otherwise it asks Unity and calls back with
        /// null on an error, when tracking is disabled, or when the platform rejects the request
        /// (the call returns false). Only a successful, tracking-enabled result is cached, so any
        /// failure is retried on the next call.
        /// </summary>
        public void RequestAdvertisingIdentifierAsync(Action<string> callback)
        {
            if(!string.IsNullOrEmpty(_advertisingId))
            {
                callback(_advertisingId);
                return;
            }

            var isSupported = Application.RequestAdvertisingIdentifierAsync(
                (string advertisingIdentifier, bool trackingEnabled, string error) => {
                if(!string.IsNullOrEmpty(error))
                {
                    Debug.unityLogger.LogError("RequestAdvertisingIdentifierAsync", error);
                    callback(null);
                    return;
                }

                if(!trackingEnabled)
                {
                    Debug.unityLogger.LogWarning("RequestAdvertisingIdentifierAsync", "Tracking is not enabled.");
                    callback(null);
                    return;
                }

                _advertisingId = advertisingIdentifier;
                callback(advertisingIdentifier);
            });

            if(isSupported)
            {
                return;
            }

            Debug.unityLogger.LogError("RequestAdvertisingIdentifierAsync", "Unsupported platform!");
            callback(null);
        }

        /// <summary>
        /// Keeps a second quit dialog from opening while one is shown; both dialog buttons clear
        /// it.
        /// </summary>
        private bool _showAndroidEscaping = false;

        /// <summary>
        /// Ignored during story playback or battle. Otherwise the back key acts as the scene's
        /// return button when one is available, and only without one opens the quit confirmation.
        /// </summary>
        void ClickAndroidEscapeButton()
        {
            if (StoryManager.Instance.IsStoryPlaying() || core.currentBattleVO != null)
            {
                return;
            }

            if(_showAndroidEscaping)
            {
                return;
            }

            if(SceneLoader.CanClickReturn())
            {
                SceneLoader.Instance.InvokeOnClickReturnButton();
            }
            else
            {
                _showAndroidEscaping = true;
                
                var message = $"ゲームを終了します。よろしいですか？";
                var yesNoDialog = YesNoDialog.Build("確認", message, ()=> {
                    _showAndroidEscaping = false;
                    Application.Quit();
                }, () => {
                    _showAndroidEscaping = false;
                }, "終了する", "戻る");
            
                DialogManager.Open(yesNoDialog, true, false);
            }
        }

        public bool IsDevelopmentBuild
        {
            get { return Debug.isDebugBuild; }
        }

        public void OnClickRefreshButton()
        {
            // Debug login as user 0 with no callback, wired to the debug refresh button.
            proxy.userProxy.DebugLogin(0, null);
        }


        /// <summary>
        /// デバックメニュー表示のためのタッチを取る
        /// </summary>
        bool IsDebugTouch()
        {
            if(!IsDevelopmentBuild) return false;

            // The gesture is three or more simultaneous touches in a frame where the first touch
            // has just begun; non-development builds never match.
            if(Input.touchCount < 3) return false;

            var touch = Input.touches[0];
            if(touch.phase != TouchPhase.Began) return false;

            return true;
        }

        public void OnClickCreateFpsCounterButton()
        {
            if(_createdFpsCounter != null)
            {
                // Unity's overloaded null check makes a destroyed counter read as null from a
                // later frame on, so the next click spawns a fresh one.
                Destroy(_createdFpsCounter);
            }
            else
            {
                _createdFpsCounter = Instantiate(_ultimateFpsCounterGO);
            }
        }
        
        /// <summary>
        /// プレイヤーのランクアップをチェック
        /// RankUpDialogを表示
        /// </summary>
        /// <param name="callback">終了時</param>
        /// <param name="isAfterBattle">イベントボイス再生のため、バトル直後に使用</param>
        public static void CheckRankUp(Action callback = null, bool isAfterBattle = false)
        {
            // The voice is picked before the rank check, so its asset bundle loads even when no
            // rank up follows.
            var pickedVoice = VoiceMasterVO.PickVoice((int)VoiceMasterVO.KIND_ENUM.PLAYER_RANK_UP, 0, null);
            
            Action<Jalriren.Sound.VoiceData> checkAction = voice => 
            {
                var willRank = core.playerVO.GetWillRank;
                // Rank up is found by comparing GetWillRank with the current rank; on a rank up
                // the callback goes to the dialog instead of being run here.
                if(willRank > core.playerVO.rank)
                {
                    var playerRankUpDialog = Instantiate(DialogManager.playerRankUpDialogPrefab).GetComponent<PlayerRankUpDialog>();
                    playerRankUpDialog.Initialize(voice, callback, isAfterBattle);
                    DialogManager.Open(playerRankUpDialog, true, false);
                }
                else
                {
                    if(callback != null)
                    {
                        callback();
                    }
                }
            };

            // Without a voice label the check runs at once with a null voice and no loading modal.
            if(pickedVoice != null && !string.IsNullOrEmpty(pickedVoice.label))
            {
                SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);
                
                SceneLoader.Instance.LoadAssetBundleAsync(pickedVoice.voice_path, asset => {
                    SceneLoader.Instance.HideHTTPConnectionModal(false);
                    // The loaded asset is cast to GameObject, and its VoiceData component becomes
                    // the voice handed to the dialog.
                    var voice = ((GameObject)asset).GetComponent<VoiceData>();
                    checkAction(voice);
                });                
            }
            else
            {
                checkAction(null);
            }
        }
    }
}
