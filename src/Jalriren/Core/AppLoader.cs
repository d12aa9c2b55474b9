/*
 * Sends GET and POST requests to the game API over Unity's WWW, waits for them in a coroutine with
 * a loading modal and a timeout, then checks the App-* response headers, decrypts the body when
 * the server marks it as encrypted and hands it to the caller as a LitJson tree or a JsonUtility
 * object. Every public request method builds an onRetry closure that calls itself again, then goes
 * through PostRequest or GetRequest, which stop early once the daily reset has passed, attach
 * stored cookies and start the coroutine on App. On completion ParseCookie updates the shared
 * cookie store before BuildResponse runs ValidateResponse, which turns error statuses into dialogs
 * or the caller's error callback.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using LitJson;
using Jalriren.Extensions;
using Jalriren.SceneController;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;

namespace Jalriren.Core {

  /// <summary>
  /// HTTP通信クラス
  /// </summary>
  public class AppLoader {

    /// <summary>
    /// Receives the parsed LitJson tree; used by PostJSON and GetJSON.
    /// </summary>
    public delegate void Callback(JsonData response);             // JSONのコールバック
    /// <summary>
    /// Despite its name, the generic PostJson and GetJson use it too, passing the object
    /// deserialized as T.
    /// </summary>
    public delegate void CallbackMsgPack<T>(T response);          // MSgPackのコールバック
    /// <summary>
    /// Runs either directly during validation (player-level errors) or later from a dialog's button
    /// (system and network errors).
    /// </summary>
    public delegate void ErrorCallback(WWW www);                  // 通信エラーのコールバック

    /// <summary>
    /// Compared with differences of Utils.GetTimer in RetryIEnumerator; when it runs out the user
    /// gets a retry dialog instead of a callback.
    /// </summary>
    const int TIME_OUT_MILI_SEC = 60000; //タイムアウトは60000ms

    static AppLoader _instance;

    /// <summary>
    /// Holds at most one entry, under the key Cookie, rebuilt by ParseCookie from each Set-Cookie
    /// header and copied into every request's headers by AddHeader.
    /// </summary>
    private Dictionary<string, string> _headerCookies = new Dictionary<string, string>();                 // クッキー保存

    /// <summary>
    /// Sent as the client_id field of every POST body; GET requests do not add it.
    /// </summary>
    public string client_id;      // Player.client_id
    public enum MODAL_TYPE {
      NONE,
      NORMAL,
      TIPS,
      CLEAR_IMAGE,
      LARGE
    }

    /// <summary>
    /// While true, RetryIEnumerator neither shows nor hides the loading modal, for every request
    /// made in that time.
    /// </summary>
    public bool force_modal_stop = false;               // ローディングモーダルを表示しない処理かどうか

    /// <summary>
    /// 通信時の戻り値
    /// </summary>
    public enum STATUS {
      /// <summary>
      /// Compared with the App-Status response header; a missing header reads as -1, which matches
      /// none of these and ends in OnUnknownError unless WWW also reports an error.
      /// </summary>
      SUCCESS = 0,
      PLAYER_ERROR = 1,
      PLAYER_NOT_FOUND = 2,
      IN_EXPEDITION = 3,
      INVALID_CLIENT_ID = 101,    //不正アクセス
      UNDER_MAINTENANCE = 102,    //メンテナンス中
      BUNNED_ACCOUNT = 103,       // アカウントロック
    }

    /// <summary>
    /// Created lazily on first access; cookies, client_id and the day-check timestamp all live on
    /// this one instance.
    /// </summary>
    public static AppLoader Instance {
      get {
        if (_instance == null) {
          _instance = new AppLoader();
        }

        return _instance;
      }
    }

    /// <summary>
    /// The next Instance access builds a fresh object with no cookies and no client_id.
    /// </summary>
    public static void Dispose() {
      _instance = null;
    }

    [Obsolete("こっちは遅いのでPostJson<T>を使ってください")]
    public void PostMsgPack<T>(string url, Param param, CallbackMsgPack<T> callback = null, ErrorCallback errorCallback = null, bool retry = false, string host = null, MODAL_TYPE modal = MODAL_TYPE.NORMAL) {

      Action onRetry = () => this.PostMsgPack(url, param, callback, errorCallback, true, host, modal);
      PostRequest(url, param, retry, host, modal, onRetry, (WWW www) => {
        this.BuildResponseFromMsgPack(www, callback, errorCallback);
      });
    }

    [Obsolete("こっちは遅いのでGetJson<T>を使ってください")]
    public void GetMsgPack<T>(string url, Param param, CallbackMsgPack<T> callback = null, ErrorCallback errorCallback = null, string host = null, MODAL_TYPE modal = MODAL_TYPE.NORMAL) {

      Action onRetry = () => this.GetMsgPack(url, param, callback, errorCallback, host, modal);
      GetRequest(url, param, host, modal, onRetry, (WWW www) => {
        this.BuildResponseFromMsgPack(www, callback, errorCallback);
      });
    }

    public void PostJson<T>(string url, Param data, CallbackMsgPack<T> callback = null, ErrorCallback error_callback = null, bool retry = false, string host = null, MODAL_TYPE throbber = MODAL_TYPE.NORMAL) {

      // The retry closure calls back in with retry set to true, so a resent POST carries the extra
      // t field; it only runs from the timeout dialog's retry button.
      Action onRetry = () => this.PostJson(url, data, callback, error_callback, true, host, throbber);
      PostRequest(url, data, retry, host, throbber, onRetry, (WWW www) => {
        this.BuildResponseFromJson(www, callback, error_callback);
      });
    }

    public void GetJson<T>(string url, Param data, CallbackMsgPack<T> callback = null, ErrorCallback error_callback = null, string host = null, MODAL_TYPE throbber = MODAL_TYPE.NORMAL) {

      // A GET retry resends the identical request; the GET path has no retry flag.
      Action onRetry = () => this.GetJson(url, data, callback, error_callback, host, throbber);
      GetRequest(url, data, host, throbber, onRetry, (WWW www) => {
        this.BuildResponseFromJson(www, callback, error_callback);
      });
    }

    /// <summary>
    /// Postリクエスト
    /// </summary>
    /// <param name="url">URL</param>
    /// <param name="msg">パラメータ</param>
    /// <param name="callback">コールバック</param>
    /// <param name="errorCallback">エラーコールバック</param>
    /// <param name="retry">リトライ処理中か</param>
    /// <param name="host">ホスト名</param>
    /// <param name="modal">ローディング画面</param>
    public void PostJSON(string url, JsonData data = null, Callback callback = null, ErrorCallback error_callback = null, bool retry = false, string host = null, MODAL_TYPE throbber = MODAL_TYPE.NORMAL) {
      // The JsonData body is not a Param, so PostRequest serializes it with LitJson and sends it
      // with a JSON Content-Type.
      Action onRetry = () => PostJSON(url, data, callback, error_callback, true, host, throbber);
      PostRequest(url, data, retry, host, throbber, onRetry, (WWW www) => {
        BuildResponseFromJSON(www, callback, error_callback);
      });
    }

    /// <summary>
    /// Getリクエスト
    /// </summary>
    /// <param name="url">URL</param>
    /// <param name="param">パラメータ</param>
    /// <param name="callback">コールバック</param>
    /// <param name="errorCallback">エラーコールバック</param>
    /// <param name="host">ホスト名</param>
    public void GetJSON(string url, Param data, Callback callback = null, ErrorCallback error_callback = null,  string host = null, MODAL_TYPE throbber = MODAL_TYPE.NORMAL) {
      Action onRetry = () => GetJSON(url, data, callback, error_callback, host, throbber);
      GetRequest(url, data, host, throbber, onRetry, (WWW www) => {
        BuildResponseFromJSON(www, callback, error_callback);
      });
    }

    void BuildResponseFromMsgPack<T>(WWW www, CallbackMsgPack<T> callback, ErrorCallback errorCallback) {
      BuildResponse(www, body => {
        throw new NotSupportedException("Please implement MessagePack deserializer!");
      }, errorCallback);
    }

    /// <summary>
    /// Deserializes the whole body with Unity's JsonUtility, so T must be a type JsonUtility can
    /// fill; parsing happens even when no callback was given.
    /// </summary>
    void BuildResponseFromJson<T>(WWW www, CallbackMsgPack<T> callback, ErrorCallback errorCallback) {
      BuildResponse(www, body => {
        string json = Encoding.UTF8.GetString(body);
        T result = default(T);
        // With T set to Nothing the body is not parsed and the callback receives default(T).
        if (typeof(T) != typeof(Nothing)) {
          Measure.Benchmark(() => {
            result = JsonUtility.FromJson<T>(json);
          }, body.Length, "Deserialize " + typeof(T).Name);
        }
        if (callback != null) {
          callback(result);
        }
      }, errorCallback);
    }

    /// <summary>
    /// Same flow as BuildResponseFromJson, but parses into a LitJson JsonData tree, so no target
    /// type is needed.
    /// </summary>
    void BuildResponseFromJSON(WWW www, Callback callback, ErrorCallback errorCallback) {
      BuildResponse(www, body => {
        string json = UTF8Encoding.UTF8.GetString(body);
        JsonData result = null;
        Measure.Benchmark(() => {
          result = JsonMapper.ToObject(json);
        }, body.Length, "Deserialize JsonData");
        if (callback != null) {
          callback(result);
        }
      }, errorCallback);
    }

    /// <summary>
    /// Returns true only when App-Status is exactly 0; every other outcome opens a dialog or runs
    /// the caller's error callback and returns false, so the success callback never runs.
    /// </summary>
    bool ValidateResponse(WWW www, ErrorCallback errorCallback) {

      // The App-Time header is applied to ServerConfig on every response, success or not, before
      // the status is checked.
      string dateStr = www.responseHeaders.ContainsKey("App-Time") ? www.responseHeaders["App-Time"] : null;
      if (dateStr != null) {
        ServerConfig.Instance.SetServerTime(dateStr);
      }

      int statusCode = www.responseHeaders.ContainsKey("App-Status") ? int.Parse(www.responseHeaders["App-Status"]) : -1;
      // App-Message is Base64-encoded UTF-8 text; it becomes the dialog text for player,
      // maintenance and ban statuses.
      string message = www.responseHeaders.ContainsKey("App-Message") ? Base64Decode(www.responseHeaders["App-Message"]) : string.Empty;

      if (statusCode == (int)STATUS.SUCCESS) {
        return true;
      }

      // Wraps the caller's error callback as a plain Action; null stays null so each handler can
      // tell whether the caller supplied one.
      Action callback = errorCallback == null ? (Action) null : () => { errorCallback(www); };
      // A WWW error is handled here before App-Status is looked at, so an HTTP failure never
      // reaches the status switch below.
      if (!www.error.IsNullOrEmpty()) {
        CanvasModal.Instance.Hide();

        // サーバーからの返却なし系 500返却がベタベタしたらここでも分ける
        Utils.LogError("Error occured: " + www.error);

        if (www.responseHeaders.ContainsKey("STATUS")) {
          // The STATUS header holds the status line, e.g. "HTTP/1.1 401 Unauthorized" splits into
          // three parts with "401" at index 1; a line with two parts or fewer goes to the default
          // branch.
          var splittedStatus = www.responseHeaders["STATUS"].Split(' ');
          switch (splittedStatus.Length > 2 ? splittedStatus[1] : string.Empty) {
            case "401":
              OnUnauthorizedError(message, callback);
              break;

            default:
              OnSystemError(message, callback);
              break;
          }

        } else {
          // A failed response with no STATUS header at all is treated as a network failure.
          OnNetworkError(message, callback);
        }

        return false;

      }
      // サーバーからの返却あり系 200以外
      switch ((STATUS) statusCode) {

        // These four statuses share one handler, which prefers the caller's error callback over
        // the generic dialog.
        case STATUS.PLAYER_ERROR:
          // FALLTHROUGH
        case STATUS.PLAYER_NOT_FOUND:
          // FALLTHROUGH
        case STATUS.IN_EXPEDITION:
          // FALLTHROUGH
        case STATUS.INVALID_CLIENT_ID:
          OnUserError(message, callback);
          break;

        case STATUS.UNDER_MAINTENANCE:
          OnUnderMaintenanceError(message, callback);
          break;

        case STATUS.BUNNED_ACCOUNT:
          OnBunnedAccountError(message, callback);
          break;

        default:
          OnUnknownError(message, callback);
          break;
      }
      return false;
    }


    /// <summary>
    /// Validation runs first, and on failure this returns without calling callback, so success
    /// handlers only ever see bodies that passed the status checks.
    /// </summary>
    void BuildResponse(WWW www, Action<byte[]> callback, ErrorCallback errorCallback) {

      bool valid = ValidateResponse(www, errorCallback);
      if (!valid) return;

      var body = www.bytes;
      // App-CDATA-Length marks an encrypted body and gives the plaintext length that the decryptor
      // reads up to.
      if (www.responseHeaders.ContainsKey("App-CDATA-Length")) {
        int cdataLength = int.Parse(www.responseHeaders["App-CDATA-Length"]);
        body = DecryptResponse(body, cdataLength);
      }

      callback(body);
    }
      

    // Post送信用
    void PostRequest(string url, System.Collections.IDictionary param, bool retry, string host, MODAL_TYPE modalType, Action onRetry, Action<WWW> onComplete) {

      // Logging happens before the daily-reset check, so a request that check cancels still shows
      // up in the log.
      string logText = "url: " + url + "\ntype: POST";
      if (param != null) {
         logText += "\ndata: " + param;
      }
      Debug.unityLogger.Log(logText);


      // 日付跨ぎチェック
      if (CheckOverUpdateHour()) return;

      // If CheckOverUpdateHour returned true above, nothing is sent and neither callback runs;
      // otherwise a null param becomes an empty Param so the fields below can always be added.
      param = param ?? new Param();
      param["client_id"] = client_id;
      param["authenticity_token"] = ServerConfig.Instance.authenticityToken;
      // Only resent POSTs get t, the current time in whole seconds counted from a fixed base time.
      if (retry) {
        var date = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
        var span = DateTime.UtcNow - date;
        int unixTime = (int) span.TotalSeconds;
        param["t"] = unixTime;
      }

      // A host argument overrides the configured API host, and url is appended to it as is.
      string host_name = host ?? ServerConfig.Instance.apiHost;
      Dictionary<string, string> header = AddHeader();
      byte[] body;
      // A Param supplies its own encoded bytes and the headers stay cookie-only; any other
      // dictionary, such as JsonData from PostJSON, is serialized with LitJson and sent with a
      // JSON Content-Type.
      if (param is Param) {
        body = ((Param) param).data;
      } else {
        header["Content-Type"] = "application/json; charaset=UTF-8";
        string json = JsonMapper.ToJson(param);
        body = Encoding.Default.GetBytes(json);
      }
      WWW www = new WWW(host_name + url, body, header);

      App.Instance.StartCoroutine(RetryIEnumerator(www, modalType, onRetry, () => {
        // Cookies are stored before the caller's completion handler runs, so a request issued from
        // inside that handler already sends them.
        ParseCookie(www);
        onComplete(www);

        // The WWW is disposed right after onComplete returns, so response handlers must read what
        // they need synchronously.
        www.Dispose();
      }));
    }
    
    // Getリクエスト用
    void GetRequest(string url, Param param, string host, MODAL_TYPE modalType, Action onRetry, Action<WWW> onComplete) {
      string host_name = host ?? ServerConfig.Instance.apiHost;
      // The output of Param.ToQuery is appended directly to url; with a null param the URL is
      // unchanged.
      string requestUrl = url + (param == null ? null : param.ToQuery());

      Debug.unityLogger.Log("url: " + requestUrl + "\ntype: GET");

      // 日付跨ぎチェック
      if (CheckOverUpdateHour()) return;

      Dictionary<string, string> header = AddHeader();

      WWW www = new WWW(host_name + requestUrl, null, header);

      App.Instance.StartCoroutine(RetryIEnumerator(www, modalType, onRetry, () => {
        ParseCookie(www);
        onComplete(www);

        www.Dispose();
      }));
    }
    
    /// <summary>
    /// Polls once per frame until the WWW finishes; onComplete runs only then, while a timeout ends
    /// the coroutine after opening the retry dialog, leaving the callbacks uncalled unless the user
    /// retries.
    /// </summary>
    System.Collections.IEnumerator RetryIEnumerator(WWW www, MODAL_TYPE modalType, Action onRetry, Action onComplete) {

      if (!force_modal_stop) {
        SceneLoader.Instance.ShowHTTPConnectionModal(modalType);
      }

      // Elapsed time is counted from when the coroutine starts, not from when the WWW was created.
      var requestTime = Utils.GetTimer();
      while (!www.isDone) {
        var currentTime = Utils.GetTimer();
        if (currentTime - requestTime < TIME_OUT_MILI_SEC) {
          yield return null;
        } else {
          Utils.LogWarning("Request timeout! url:" + www.url);
          OnTimeoutedByRetry(onRetry);
          if (!force_modal_stop) {
            SceneLoader.Instance.HideHTTPConnectionModal(true);
          }
          yield break;
        }
      }

      if (!force_modal_stop) {
        SceneLoader.Instance.HideHTTPConnectionModal(true);
      }

      // The modal is hidden before onComplete, so any dialog opened during validation appears
      // without the loading modal behind it.
      onComplete();
    }
    
    // ヘッダーにクッキー追加
    Dictionary<string, string> AddHeader(bool json = true) {
      // A new dictionary per request, so the Content-Type added in PostRequest does not end up in
      // the stored cookies.
      Dictionary<string, string> headers = new Dictionary<string, string>();
      
      // クッキー送信可能なら
      if (_headerCookies.Count > 0) {
        foreach (KeyValuePair<string, string> head in _headerCookies) {
          headers.Add(head.Key, head.Value);
        }
      }

      return headers;
    }

    /// <summary>
    /// Each Set-Cookie header, matched case-insensitively, replaces the stored Cookie value:
    /// "sid=abc; path=/" is stored as "sid=abc", while a header holding only a path attribute
    /// clears all stored cookies.
    /// </summary>
    void ParseCookie(WWW www) {
      foreach (KeyValuePair<string, string> val in www.responseHeaders) {
        if (val.Key.ToLower().Equals("set-cookie")) {
          string cookieAdd = string.Empty;
          string separator = string.Empty;
          string[] cookies = val.Value.Split(new string[] { "; " }, StringSplitOptions.None);
          foreach (string cookie in cookies) {
            // Only parts starting exactly with path= are dropped; other attributes such as expires
            // stay in the joined string.
            if (cookie.Substring(0, 5).Equals("path=") == false) {
              cookieAdd = cookieAdd + separator + cookie;
              separator = "; ";
            }
          }
          if (cookieAdd.Length > 0) {
            _headerCookies["Cookie"] = cookieAdd;
          } else {
            // clear cookie
            _headerCookies.Clear();
          }
        }
      }
    }

    /// <summary>
    /// レスポンスを復号する
    /// </summary>
    /// <param name="data">レスポンスデータ</param>
    /// <param name="length">実データの長さ</param>
    /// <returns></returns>
    byte[] DecryptResponse(byte[] data, int length) {
      // The key comes from ServerConfig.assetsVersion, so client and server must agree on that
      // value for decryption to succeed.
      CryptoStream ct = DecryptCBC(ServerConfig.Instance.assetsVersion, data);
      try {
        byte[] decData = new byte[length];
        // A single Read fills at most length bytes, and the copy keeps only the count actually
        // returned.
        int ctLength = ct.Read(decData, 0, length);
        var rs = new System.IO.MemoryStream();
        rs.Write(decData, 0, ctLength);
        rs.Flush();
        return rs.ToArray();
      } catch (CryptographicException) {
        // A decryption failure opens the server-updated dialog, which returns to the title, and
        // the method then returns null.
        Utils.LogError("CryptographicException. Return to title.");
        OnUpdatedServer();
      }
      return null;
    }

    /// <summary>
    /// Builds an AES-128-CBC decrypting stream with PKCS7 unpadding over value; the caller reads
    /// the plaintext from it.
    /// </summary>
    CryptoStream DecryptCBC(string pass, byte[] value){
      SHA256Managed sha256 = new SHA256Managed();
      // The SHA-256 of pass becomes 64 lowercase hex characters; the key is the UTF-8 bytes of
      // characters 3 to 18 and the IV those of the last 16, giving 16 bytes each for the 128-bit
      // sizes set below.
      byte[] hash = sha256.ComputeHash(UTF8Encoding.UTF8.GetBytes(pass));
      StringBuilder hashStr = new StringBuilder();
      foreach (byte b in hash)
        hashStr.Append(b.ToString("x2"));

      string str = hashStr.ToString();
      
      byte[] key = UTF8Encoding.UTF8.GetBytes(str.Substring(3, 16));
      byte[] iv = UTF8Encoding.UTF8.GetBytes(str.Substring(str.Length - 16, 16));

      AesManaged aesm = new AesManaged();
      aesm.Padding = PaddingMode.PKCS7;
      aesm.Mode = CipherMode.CBC;
      aesm.KeySize = 128;
      aesm.BlockSize = 128;

      ICryptoTransform ict = aesm.CreateDecryptor(key, iv);

      System.IO.MemoryStream sr = new System.IO.MemoryStream(value);
      CryptoStream cs = new CryptoStream(sr, ict, CryptoStreamMode.Read);
      return cs;
    }

    string Base64Decode(string content) {
      var bytes = System.Convert.FromBase64String(content);
      return System.Text.Encoding.UTF8.GetString(bytes);
    }

    #region AppLoader
    /// <summary>
    /// Scenes in which the daily-reset check is skipped; the list is built on first access.
    /// </summary>
    List<string> _unCheckScenes;
    public List<string> unCheckScenes {
      get {
        return this._unCheckScenes ?? (this._unCheckScenes = new List<string>() {
          "Initialize",
          "TapStart",
          "PlayerCreate",
          "SoloBattle",
          "RaidBattle"
        });
      }
    }
    DateTime _prevTime = DateTime.Now;
    /// <summary>
    /// Opens the reset dialog and returns true only when every exemption below fails and a reset
    /// moment has passed since the last check; callers then drop the request.
    /// </summary>
    bool CheckOverUpdateHour() {
      // アプリケーションの設定が無いとき
      if (MasterVO.Instance == null || MasterVO.Instance.application_config == null) return false;

      // チュートリアル中は違う
      if (App.core.playerVO.isFirst) return false;

      // 迷宮攻略中と、ログインボーナスとかの更新だし特例章
      if (this.unCheckScenes.Contains(SceneLoader.Instance.currentSceneName)) return false;

      // グローバルメニューの想定外時間での表示
      if (!SceneLoader.Instance.globalMenuGO.activeSelf) return false;

      // ストーリー再生中
      if (StoryManager.Instance.IsStoryPlaying()) return false;

      // リロード必要でなければ
      if (!IsNextDay()) {
        return false;
      }

      OnNextDay();

      return true;
    }

    /// <summary>
    /// Compares the last check time with the latest reset moment, then records now, so each reset
    /// triggers at most one reload; _prevTime only moves when CheckOverUpdateHour gets this far.
    /// </summary>
    bool IsNextDay() {
      string timeString = MasterVO.Instance.application_config.date_time_string_to_reset_day;
      var serverTime = DateTime.Parse(timeString);
      // A reset time still ahead of now means today's reset has not come yet, so the previous
      // day's is used: with a parsed reset of today 05:00 and now 03:00 the boundary is yesterday
      // 05:00, and a last check at yesterday 04:50 triggers a reload.
      var currentDate = serverTime > DateTime.Now ? serverTime.AddDays(-1) : serverTime;
      var needReload = (_prevTime < currentDate);
      _prevTime = DateTime.Now;
      return needReload;
    }

    void OnNextDay() {
      Print("確認", "ログインボーナスが更新されました。\nタイトル画面に戻ります。", App.ReturnToTitle);
    }

    void OnUpdatedServer() {
      Print("情報", "サーバー情報が更新されています。\nタイトル画面に戻ります。", App.ReturnToTitle);
    }

    /// <summary>
    /// Retry resends the original request through onRetry; giving up returns to the title.
    /// </summary>
    void OnTimeoutedByRetry(Action callback) {
      string title = "タイムアウト";
      string message = "サーバーからの応答がありません\nタイムアウトが発生しました";
      Action yes = callback; 
      Action no = App.ReturnToTitle;
      YesNoDialog yesNo = YesNoDialog.Build(title, message, yes, no, "リトライ", "諦める");
      DialogManager.Open(yesNo, true, false);
    }

    /// <summary>
    /// Ignores both message and callback: an unauthorized response always returns to the title.
    /// </summary>
    void OnUnauthorizedError(string message, Action callback){
      Print("認証", "ログインが必要です。\nタイトル画面に戻ります", App.ReturnToTitle);
    }

    void OnSystemError(string message, Action callback) {
      Print("エラー", "通信エラーが発生しました。\n通信状況の良い所でお試し下さい。", callback);
    }

    void OnNetworkError(string message, Action callback){
      Print("エラー", "ネットワークエラーが発生しました。\n通信状況の良い所でお試し下さい。", callback);
    }

    /// <summary>
    /// A caller-supplied error callback runs instead of any dialog; otherwise the server's
    /// App-Message is shown with no follow-up action.
    /// </summary>
    void OnUserError(string message, Action callback){
      if (callback != null){
        callback();
        return;
      }

      Print("確認", message);
    }

    void OnUnderMaintenanceError(string message, Action callback) {
      Print("確認", message, App.ReturnToTitle);
    }

    void OnBunnedAccountError(string message, Action callback) {
      Print("確認", message, App.ReturnToTitle);
    }

    /// <summary>
    /// The caller's error callback is not run for unrecognized statuses.
    /// </summary>
    void OnUnknownError(string message, Action callback){
      Utils.LogError("[AppLoader] : Unknown STATUS");
      Print("エラー", "不明なステータスを受け取りました。");
    }

    /// <summary>
    /// Opens a single-button confirm dialog; callback, possibly null, runs from that button.
    /// </summary>
    void Print(string subject, string message, Action callback = null) {
      ConfirmDialog yesNo = ConfirmDialog.Build(subject, message, callback, "決定");
      DialogManager.Open(yesNo, true, false);
    }
    #endregion
  }
}
