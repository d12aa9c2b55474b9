/*
 * Controls the title screen from logo animation to login. Start fills in the version and ID text
 * and queues the title BGM, and Update reveals the main UI once the logo animation ends. Tapping
 * the screen goes through PlayerCreateOrLoginWithModal. It either logs in with the saved uuid,
 * offers to reuse a leftover Facebook or Twitter link, or shows the terms and backup-login
 * dialogs. Every login route ends in PlayerCreateOrLogin, which fetches the access point, starts
 * the UUID login and, on success, hides the UI and finishes app initialization. Account recovery
 * works through the LoginID recover flag and _recoverToken, which make the login callbacks re-run
 * an SNS or portal login.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;
using System;
using System.Collections;
using Facebook.Unity;
using TwitterKit.Unity;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Collection = System.Collections.Generic;

namespace Jalriren.SceneController {
    /// <summary>
    /// タップスタートシーンを制御するコントローラー
    /// </summary>
    public class TapStartSceneController : SceneControllerBase {
        [SerializeField]
        private TapStart.TitlePlayerInfo _playerInfo;

        [SerializeField]
        private Button debugStartButton;

        [SerializeField]
        private Scenes.Development.DebugLogin _debugStart;

        [SerializeField]
        private TapStart.TitleMenuDialog _titleMenuDialog;

        [SerializeField]
        private TapStart.TermsDialog _termsDialog;

        [SerializeField]
        private NowCacheClearingDialog _nowCacheClearingDialog;

        [SerializeField]
        private SEData[] _titleSEs;

        [SerializeField]
        private GameObject _mainUI;

        [SerializeField]
        private Animator _logoAnimator;

        [SerializeField]
        private Scenes.Shared.BackupLoginDialog _backupLoginDialog;

        [SerializeField]
        private Scenes.Shared.AccountRecoverDialog _accountRecoverDialog;

        [SerializeField]
        private GameObject _gamesProjectDialogPrefab;

        [SerializeField]
        private BGMData _titleBGM;

        [SerializeField]
        private Image _bgImage;

        [SerializeField]
        private Sprite _normalBgSprite;

        [SerializeField]
        private Sprite _specialBgSprite;

        [SerializeField]
        private BGMData _specialTitleBGM;

        [SerializeField]
        private TapStart.TitlePlayerInfo _specialPlayerInfo;

        private string _recoverToken;

        /// <summary>
        /// Holds the last menu dialog opened by OnClickMenuButton so that
        /// OnClickAccountRecoverButton can close it first.
        /// </summary>
        private DialogBase _titleMenuWindow;

        /// <summary>
        /// ボタンの2度押し判定用
        /// </summary>
        private bool _isClicked;

        /// <summary>
        /// シーンの名称
        /// </summary>
        public override string sceneName {
            get { return "TapStart"; }
        }

        public override string bgmName {
            get { return SceneControllerBase.bgmNone; }
        }

        public override DisplayType displayType {
            get { return DisplayType.Main; }
        }

        public override event Action onBeforeQuit;
        public override event Action onQuitComplete;

        /// <summary>
        /// Black-out comes first, then the async scene load; the completion callback resets
        /// timeScale and re-allows asset bundle loading before black-in, and onBeforeEnter runs
        /// last.
        /// </summary>
        public static void Load(Action onBeforeEnter = null)
        {
            SoundManager.Instance.StopBGM();
            SceneLoader.Instance.blackOutInLayer.BlackOut(() => {
                App.sceneLoader.LoadSceneAsync("TapStart", null, (c) => {
                    Time.timeScale = BattleSpeed.normal;
                    App.core.isCancelLoadAssetBundle = false; // デフォルトはロード許可状態
                    Jalriren.Core.SceneLoader.Instance.blackOutInLayer.BlackIn();
                    if (onBeforeEnter != null) onBeforeEnter();
                });
            });
        }

        /// <summary>
        /// 開始。ここではまだ画面遷移は行われない。
        /// </summary>
        protected override void Start()
        {
            InitializeFacebookLoginButton();
            InitializeTwitterLoginButton();

            // The debug login button is visible only in development builds.
            debugStartButton.gameObject.SetActive(App.Instance.IsDevelopmentBuild);

            var versionChecker = GetComponent<VersionChecker>();
            _isClicked = false;

            var ver = "ver " + versionChecker.GetVersion() + "(" + versionChecker.GetBuildNumber() + ")";

            // When display_id is empty, idText stays null, and TitlePlayerInfo.SetData then leaves
            // the ID label as it is.
            var idText = string.IsNullOrEmpty(SavableSingleton<LoginID>.Instance.display_id) ? null : "ID: " + SavableSingleton<LoginID>.Instance.display_id;

            playerInfo.SetData(ver, idText);

            _bgImage.sprite = isSpecialDate ? _specialBgSprite : _normalBgSprite;
            SoundManager.Instance.bgmPlayer.AddSoundData(titleBGM);
        }

        // シーン遷移直前にコールされる
        public override void Quit()
        {
            // Both events fire before base.Quit, so listeners run while the scene is still in
            // place.
            if (onBeforeQuit != null) onBeforeQuit();

            if (onQuitComplete != null) onQuitComplete();

            base.Quit();
        }

        protected override void Update()
        {
            base.Update();

            if (_logoAnimator != null && _logoAnimator.gameObject.activeSelf) {
                // normalizedTime reaches 1.0 when layer 0's current state has played through once.
                // Deactivating the logo then makes the outer check false, so the BGM is started
                // only once.
                if (_logoAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
                    _logoAnimator.gameObject.SetActive(false);
                    _mainUI.SetActive(true);
                    SoundManager.Instance.bgmPlayer.Play(titleBGM.audioClip.name);
                }
            }
        }

        public void OnClickMenuButton()
        {
            _titleMenuWindow = Instantiate(_titleMenuDialog);
            DialogManager.Open(_titleMenuWindow);
        }

        /// <summary>
        /// ロゴ部分をクリックしたときにスキップさせる
        /// </summary>
        public void LogoSkip()
        {
            // Does the same three steps as the end-of-animation branch in Update. Hiding the logo
            // here also stops Update from starting the BGM a second time.
            SoundManager.Instance.bgmPlayer.Play(titleBGM.audioClip.name);
            _logoAnimator.gameObject.SetActive(false);
            _mainUI.SetActive(true);
        }

        public void OnClickDebugLogin()
        {
            App.Instance.snsPushNotifier.RegisterDevice();
            _debugStart.gameObject.SetActive(true);
        }

        public void OnClickFacebookLogin()
        {
            var readPermissions = new Collection.List<string>();
            FB.LogInWithReadPermissions(readPermissions, FacebookLoginCallback);
        }

        public void OnClickTwitterLogin()
        {
            // Success and failure are reported through TwitterLoginComplete and
            // TwitterLoginFailure.
            Twitter.LogIn(TwitterLoginComplete, TwitterLoginFailure);
        }

        public void OnClickPortalLogin()
        {
            // The dialog is built only after the access point callback returns. Its close action
            // also calls PlayerCreateOrLogin, which plays the login sound.
            GetAccessPoint((url) => {
                var gamesProjectDialog = Instantiate(_gamesProjectDialogPrefab).GetComponent<GamesProjectDialog>();

                gamesProjectDialog.Initialize(() => {
                    gamesProjectDialog.Close();
                    PlayerCreateOrLogin();
                });

                DialogManager.Open(gamesProjectDialog);
            });
        }

        public void OnClick()
        {
            if (!_isClicked) {
                // StartCoroutine runs StopDoubleClick up to its first yield at once, so _isClicked
                // is already true before the login starts; further taps are ignored for 0.5 s.
                StartCoroutine(StopDoubleClick());

                App.Instance.snsPushNotifier.RegisterDevice();

                PlayerCreateOrLoginWithModal();
            }
        }

        /// <summary>
        /// トークンを使用して、プレイヤー新規作成 or ログインをする
        /// 既にトークンが存在している場合はログイン、トークンが存在していない場合は新規作成する
        /// 引き継ぎ処理がある場合も、きちんと引き継ぎに成功した場合は(使用するトークンが存在するため)作成せずにログインしにくる
        /// </summary>
        private void PlayerCreateOrLoginWithModal()
        {
            // Clearing the recover flag here keeps the login callbacks in PlayerCreateOrLogin from
            // diverting into AccountRecover on a normal start.
            if (SavableSingleton<LoginID>.Instance.isAccountRecover) {
                SavableSingleton<LoginID>.Instance.SetAccountRecover(false);
            }

            // トークンを保有している場合はそのトークンを利用する
            if (!SavableSingleton<LoginID>.Instance.isUseToken) {
                SavableSingleton<LoginID>.Instance.SetUseTokenFlag(true);
            }

            // With no saved uuid, any stored SNS token decides the prompt. For example, with both
            // tokens set the message starts with "Twitter,Facebook". Choosing "新しく始める" goes
            // through OnClickRestartGameButton, which asks again and then calls ResetTokens.
            if (string.IsNullOrEmpty(SavableSingleton<LoginID>.Instance.uuid)) {
                string connectString = string.Empty;

                if (!string.IsNullOrEmpty(SavableSingleton<LoginID>.Instance.facebookToken) && !string.IsNullOrEmpty(SavableSingleton<LoginID>.Instance.twitterToken)) {
                    connectString = "Twitter,Facebook";
                }
                else if (!string.IsNullOrEmpty(SavableSingleton<LoginID>.Instance.facebookToken)) {
                    connectString = "Facebook";
                }
                else if (!string.IsNullOrEmpty(SavableSingleton<LoginID>.Instance.twitterToken)) {
                    connectString = "Twitter";
                }

                if (connectString != string.Empty) {
                    var yesNoDialog = YesNoDialog.Build(
                    "確認",
                    connectString + "連携が残っています。\n以前のアカウントに連携しますか？",
                    () => PlayerCreateOrLogin(),
                    OnClickRestartGameButton,
                    "連携する",
                    "新しく始める");
                    DialogManager.Open(yesNoDialog);
                }
                else {
                    // With no uuid and no SNS token, the terms dialog is shown and agreeing opens
                    // the backup login dialog.
                    var termsDialog = Instantiate<TapStart.TermsDialog>(_termsDialog);
                    termsDialog.Initialize(OpenBackupLoginDialog);
                    DialogManager.Open(termsDialog);
                }
            }
            else {
                // The sound is played here and PlayerCreateOrLogin is called with false, so it
                // does not play twice.
                OnLoginSoundEffect();

                PlayerCreateOrLogin(false);
            }
        }

        private void OnLoginSoundEffect()
        {
            SoundManager.Instance.bgmPlayer.FadeOut(titleBGM.audioClip.name, 2.0f);

            // SEはランダムで再生する
            int typeIndex = UnityEngine.Random.Range(0, _titleSEs.Length);
            SoundManager.Instance.PlaySE(_titleSEs[typeIndex]);
        }

        private IEnumerator StopDoubleClick()
        {
            _isClicked = true;
            yield return new WaitForSeconds(0.5f);
            _isClicked = false;
        }

        /// <summary>
        /// インフォメーションを開く
        /// </summary>
        public void OnClickInformation()
        {
            SavableSingleton<LoginID>.Instance.TouchLastSeenInformationAt();
            App.webView.Show(ServerConfig.Instance.siteHost + "/informations", "お知らせ");
        }

        /// <summary>
        /// プレイヤー新規作成 or プレイヤー取得（serverapp側でnewするか判定して実施）
        /// </summary>
        /// <param name="playSound"></param>
        private void PlayerCreateOrLogin(bool playSound = true)
        {
            if (playSound) OnLoginSoundEffect();

            // The login starts only after the access point has been fetched. On success with the
            // recover flag set, AccountRecover runs instead of finishing initialization. On
            // failure, only the recover case is handled.
            GetAccessPoint((url) => {
                App.Instance.UuidLoginStart(() => {
                    if (SavableSingleton<LoginID>.Instance.isAccountRecover) {
                        AccountRecover();
                        return;
                    }
                    _mainUI.SetActive(false);
                    AppsFlyerManager.Instance.trackLogin();

                    App.Instance.OnInitializeComplete();
                }, () => {
                    if (SavableSingleton<LoginID>.Instance.isAccountRecover) {
                        AccountRecover();
                    }
                });
            });
        }

        /// <summary>
        /// 引き継ぎ画面を表示
        /// </summary>
        public void OpenBackupLoginDialog()
        {
            var backupLoginDialog = Instantiate<Scenes.Shared.BackupLoginDialog>(_backupLoginDialog);

            // Each of the four buttons leads to a login: three through an SNS or portal flow and
            // the last one directly with the sound.
            backupLoginDialog.Initialize(OnClickTwitterLogin, OnClickFacebookLogin, OnClickPortalLogin, () => PlayerCreateOrLogin());

            DialogManager.Open(backupLoginDialog);
        }

        /// <summary>
        /// お問い合わせ画面を開く
        /// </summary>
        public void OnClickContactButton()
        {
            string url = ServerConfig.Instance.siteHost + "/supports?";

            var queries = new Collection.Dictionary<string, string>() {
                { "display_id", SavableSingleton<LoginID>.Instance.display_id},
                { "device_os", WWW.EscapeURL(SystemInfo.operatingSystem)},
                { "device_model", WWW.EscapeURL(App.deviceModel)}
            };

            foreach (var query in queries) {
                // Each pair adds a trailing '&', so the last one is trimmed off afterwards. This
                // gives a URL like siteHost + "/supports?display_id=…&device_os=…&device_model=…".
                url = url + query.Key + "=" + query.Value + "&";
            }

            url = url.TrimEnd('&');

            Application.OpenURL(url);
        }

        private void SelectRecoverToken(string name)
        {
            _recoverToken = name;

            if (!SavableSingleton<LoginID>.Instance.isUseToken) {
                SavableSingleton<LoginID>.Instance.SetUseTokenFlag(true);
            }

            // "Portal" recovers at once. Any other name sets the recover flag and logs in first,
            // and the login callback then calls AccountRecover.
            if (name == "Portal") {
                AccountRecover();
            }
            else {
                SavableSingleton<LoginID>.Instance.SetAccountRecover(true);
                PlayerCreateOrLogin(false);
            }
        }

        private void AccountRecover()
        {
            // The flag is cleared first, so the next login through PlayerCreateOrLogin completes
            // normally instead of re-entering this method. After LoginID.Reset, a _recoverToken
            // matching none of the three names triggers no login.
            SavableSingleton<LoginID>.Instance.SetAccountRecover(false);
            SavableSingleton<LoginID>.Instance.Reset();

            if (_recoverToken == "Twitter") {
                OnClickTwitterLogin();
            }
            else if (_recoverToken == "FaceBook") {
                OnClickFacebookLogin();
            }
            else if (_recoverToken == "Portal") {
                // Portal recovery turns token use off before the portal login.
                SavableSingleton<LoginID>.Instance.SetUseTokenFlag(false);
                OnClickPortalLogin();
            }
        }

        public void OnClickAccountRecoverButton()
        {
            if (_titleMenuWindow != null) {
                _titleMenuWindow.Close();
            }

            var accountRecoverDialog = Instantiate<Scenes.Shared.AccountRecoverDialog>(_accountRecoverDialog);
            accountRecoverDialog.Initialize(SelectRecoverToken);
            DialogManager.Open(accountRecoverDialog);
        }

        public void OnClickCacheClearButton()
        {
            // On confirm, only the clearing dialog is opened here. NowCacheClearingDialog itself
            // delays the clear until it is fully open.
            var yesNoDialog = YesNoDialog.Build("キャッシュクリア",
                                                "追加ダウンロードしたキャッシュデータを削除します。\nよろしいですか？\n※キャッシュクリア中は操作不能になります。",
                                                () => {
                                                    // NowCacheClearingDialogを開いた瞬間にキャッシュクリアすると、
                                                    // 描画中のUIが消えてエラー or 灰色になってしまう。
                                                    // キャッシュクリアは描画完了後に実施する。
                                                    var cacheClearingDialog = Instantiate<NowCacheClearingDialog>(_nowCacheClearingDialog);
                                                    DialogManager.Open(cacheClearingDialog);
                                                },
                                                null,
                                                "決定",
                                                "戻る");
            DialogManager.Open(yesNoDialog);
        }

        public void OnClickRestartGameButton()
        {
            var yesNoDialog = YesNoDialog.Build("確認", "以前のデータにアクセスできなくなります。\n本当によろしいですか？", ResetTokens, null, "はい", "いいえ");
            DialogManager.Open(yesNoDialog);
        }

        public void ResetTokens()
        {
            // Turning token use off before PlayerCreateOrLogin makes that login run without the
            // stored token.
            SavableSingleton<LoginID>.Instance.SetUseTokenFlag(false);
            PlayerCreateOrLogin();
        }

        /// <summary>
        /// Facebook ログインボタンに関する初期化処理
        /// </summary>
        private void InitializeFacebookLoginButton()
        {
            FB.Init(
                () => {
                    Debug.Log("Facebook SDK is initialized");
                },
                null,
                null);
        }

        /// <summary>
        /// Facebook ログイン ボタンクリック処理
        /// </summary>
        private void FacebookLoginCallback(ILoginResult aLoginResult)
        {
            // Success is judged by FB.IsLoggedIn rather than by the result object.
            if (FB.IsLoggedIn) {
                PlayerCreateOrLogin(playSound: true);
            }
            else {
                Debug.LogError("Facebook Login error");
            }
        }

        private void InitializeTwitterLoginButton()
        {
            Twitter.Init();
        }

        public void TwitterLoginComplete(TwitterSession session)
        {
            PlayerCreateOrLogin(playSound: true);
        }

        public void TwitterLoginFailure(ApiError error)
        {
            Debug.LogError("Twitter Login Failure: code=" + error.code + " msg=" + error.message);
        }

        /// <summary>
        /// アクセスポイントを取得する
        /// </summary>
        private void GetAccessPoint(Action<string> callback)
        {
            var versionChecker = GetComponent<VersionChecker>();
            // The client version and build number are sent so that ServerConfig can pass the
            // access point URL to the callback.
            ServerConfig.Instance.GetAccessPoint(versionChecker.GetVersion(), versionChecker.GetBuildNumber(), callback);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        private BGMData titleBGM {
            get {
                // The choice is made on first read and then cached in x_titleBGM.
                if (x_titleBGM == null) {
                    x_titleBGM = isSpecialDate ? _specialTitleBGM : _titleBGM;
                }
                return x_titleBGM;
            }
        }
        private BGMData x_titleBGM;
        private TapStart.TitlePlayerInfo playerInfo {
            get {
                if (x_playerInfo == null) {
                    // On first read this also activates the chosen info panel and deactivates the
                    // other, so both serialized references must be assigned.
                    x_playerInfo = isSpecialDate ? _specialPlayerInfo : _playerInfo;
                    _specialPlayerInfo.gameObject.SetActive(isSpecialDate);
                    _playerInfo.gameObject.SetActive(!_specialPlayerInfo.gameObject.activeSelf);
                }
                return x_playerInfo;
            }
        }
        private TapStart.TitlePlayerInfo x_playerInfo;
        private bool isSpecialDate {
            get {
                return false;
            }
        }
    }
}
