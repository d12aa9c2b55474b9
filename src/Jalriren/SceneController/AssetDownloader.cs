/*
 * Loads groups of asset bundles through AssetBundleManager and tracks how far a download has come.
 * An instance holds a skip flag, a display path, and loaded and total counts from which progress
 * is derived. The static coroutine starts a load for each name and checks every frame until all of
 * them finish, retrying failed loads. It ends early with a dialog that returns to the title on a
 * 404, on a third round of errors, or after about 60 seconds. On success it copies each asset into
 * the caller's dictionary and unloads every bundle except BGM. DivideAssetNameList splits a name
 * list into groups of four, and the shared App.core.isCancelLoadAssetBundle flag keeps the error
 * dialog from opening more than once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalriren.Core;
using System.Linq;
using Jalriren.Core.AssetBundle;

namespace Jalriren.SceneController
{
    ///<summary>
    ///アセットバンドルの読み込み用クラス
    /// </summary>
    public class AssetDownloader
    {
        #region メンバ変数
        /// <summary>
        /// Fixed at construction; it also decides the text held in _path.
        /// </summary>
        private readonly bool _skipDownload;
        private int _loadedAssetBundleCount = 0;
        private int _maxAssetBundleCount = 0;
        private float _fileCheckProgress = 0f;
        private string _path = string.Empty;

        #endregion

        #region プロパティ.

        /// ダウンロードをスキップするか.
        public bool skipDownload
        {
            get { return _skipDownload; }
        }

        /// パス.
        public string path
        {
            get
            {
                return _path;
            }
        }

        ///現在ロード済みのアセットバンドルプログレス.
        public int loadedAssetBundleCount
        {
            get { return _loadedAssetBundleCount; }
        }

        ///ロードが必要なアセットバンドル数.
        public int maxAssetBundleCount
        {
            get { return _maxAssetBundleCount; }
        }

        ///アセットバンドル取得の進捗.
        public float progress
        {
            get
            {
                // Zero means no total has been set or Reset was called; returning 0 avoids
                // dividing by zero.
                if (_maxAssetBundleCount == 0)
                {
                    return 0f;
                }
                else
                {
                    // The +1 counts the bundle now loading: 2 loaded of 4 gives 0.75, and 3 of 4
                    // gives 1.0, while the cap below keeps the value from going past 1.
                    float p = (float)(_loadedAssetBundleCount + 1) / (float)_maxAssetBundleCount;
                    if (p > 1) p = 1f;
                    return p;
                }

            }
        }

        ///アセットキャッシュの期限を調べる処理の進捗.
        public float fileCheckProgress
        {
            get { return _fileCheckProgress; }
        }

        #endregion

        ///<summary>
        ///コンストラクタ
        /// </summary>
        public AssetDownloader(
            bool skipDownload,
            bool enableChecker)
        {
            _skipDownload = skipDownload;
            // When skipping, the path holds a fixed skip message; otherwise it starts empty.
            if (skipDownload)
            {
                _path = "スキップします";
            }
            else
            {
                _path = string.Empty;
            }
        }

        public void Reset()
        {
            // Clears both counts, so progress reads 0 until a new total is set.
            _loadedAssetBundleCount = 0;
            _maxAssetBundleCount = 0;
        }

        public static List<List<string>> DivideAssetNameList(List<string> loadAssetBundleNameList)
        {
          // Each name is paired with its index and grouped by index divided by 4. So 10 names
          // become groups of 4, 4 and 2 in their original order, and an empty list gives no
          // groups.
          return loadAssetBundleNameList.Select((v, i) => new { v, i })
                                        .GroupBy(v => v.i / 4)
                                        .Select(g => g.Select(v => v.v).ToList())
                                        .ToList();
        }

        public static IEnumerator LoadAssetBundlesAsyncInternal(List<String> list, Dictionary<String, UnityEngine.Object> outAssets)
        {
            // Both maps are keyed by bundle name, so a name repeated in list makes Dictionary.Add
            // throw. The second map holds the same operations cast to the full type, whose request
            // and error fields the wait loop reads.
            Dictionary<string, AssetBundleLoadAssetOperation> assetBundleNameToOperation = new Dictionary<string, AssetBundleLoadAssetOperation>();
            Dictionary<string, AssetBundleLoadAssetOperationFull> assetBundleNameToOperationFull = new Dictionary<string, AssetBundleLoadAssetOperationFull>();

            foreach (var assetBundleName in list)
            {
                AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(assetBundleName);
                assetBundleNameToOperation.Add(assetBundleName, operation);
                assetBundleNameToOperationFull.Add(assetBundleName, operation as AssetBundleLoadAssetOperationFull);
            }

            #region 終了待ち.
            {
                int retryCnt = 0;
                float sec = 0.0f;
                // Each pass is one frame: yield return null resumes the loop on the next frame,
                // while sec adds up the frame times.
                while (true)
                {
                    float lastLoadedSec = 60f;
                    // Once sec passes 60, the timeout is logged and reported, and the coroutine
                    // ends without filling outAssets.
                    if (sec > lastLoadedSec && sec < 99)
                    {
                        sec = 100f;
                        CreateDebugLog(assetBundleNameToOperationFull);
                        yield break;
                    }

                    // 終了チェック.
                    if (assetBundleNameToOperationFull.Values.All(op => op.request != null) && assetBundleNameToOperationFull.Values.All(op => op.IsDone()))
                    {
                        UnityEngine.Debug.Log("Finished in" + sec);
                        break;
                    }
                    //エラーチェック
                    IEnumerable<AssetBundleLoadAssetOperationFull> errorOperationList = assetBundleNameToOperationFull.Values.Where(op => op.IsError());
                    if (errorOperationList.Any())
                    {
                        foreach (var op in errorOperationList)
                        {
                            // A 404 is not retried. The modal closes, the dialog opens only if no
                            // other load has already cancelled, and the coroutine stops.
                            if (op.m_DownloadingError == "404 Not Found")
                            {
                                SceneLoader.Instance.HideHTTPConnectionModal();
                                if (!App.core.isCancelLoadAssetBundle)
                                {
                                    App.core.isCancelLoadAssetBundle = true;
                                    string m = "エラーが発生しました。\nタイトルに戻ります。";
                                    var dialog = ConfirmDialog.Build("エラー", m, App.ReturnToTitle, "決定");
                                    DialogManager.Open(dialog, cannotCloseByModal: true);
                                }
                                yield break;
                            }
                        }
                        // Other errors are restarted by the manager. Each new operation replaces
                        // the old one in both maps by its bundle name, so later checks and the
                        // asset collection see the retry.
                        var operations = AssetBundleManager.ErrorLoadRetry();
                        foreach (var retryOp in operations)
                        {
                            assetBundleNameToOperationFull[(retryOp as AssetBundleLoadAssetOperationFull).assetBundleName] = retryOp as AssetBundleLoadAssetOperationFull;
                            assetBundleNameToOperation[(retryOp as AssetBundleLoadAssetOperationFull).assetBundleName] = retryOp as AssetBundleLoadAssetOperationFull;
                        }
                        // retryCnt counts frames in which errors were found, not individual
                        // failures; the third such frame ends the load.
                        retryCnt++;
                        if (retryCnt >= 3)
                        {
                            SceneLoader.Instance.HideHTTPConnectionModal();
                            if (!App.core.isCancelLoadAssetBundle)
                            {
                                App.core.isCancelLoadAssetBundle = true;
                                string m = "規定回数以上のダウンロードエラーが発生しました。\n通信環境の良い場所で再度試してください。";
                                var dialog = ConfirmDialog.Build("エラー", m, App.ReturnToTitle, "決定");
                                DialogManager.Open(dialog, cannotCloseByModal: true);
                            }
                            yield break;
                        }
                    }

                    sec += UnityEngine.Time.deltaTime;
                    yield return null;
                }
                sec = 0f;
            }
            #endregion

            // Iterates the map that the retries updated. Assets already present in outAssets are
            // kept, and null assets are skipped.
            foreach (KeyValuePair<string, AssetBundleLoadAssetOperation> keyValue in assetBundleNameToOperation)
            {
                string assetBundleName = keyValue.Key;
                AssetBundleLoadAssetOperation operation = keyValue.Value;
                if (operation != null)
                {
                    UnityEngine.Object asset = operation.GetAsset();
                    if (asset != null && !outAssets.ContainsKey(assetBundleName))
                    {
                        outAssets.Add(assetBundleName, asset);
                    }
                    //BGM以外はアンロードする
                    if (!assetBundleName.Contains(AssetBundlePaths.bgm_path))
                    {
                        AssetBundleManager.UnloadAssetBundle(assetBundleName);
                    }
                }
                else
                {
                    // A missing operation is only logged; the remaining bundles are still
                    // processed.
                    UnityEngine.Debug.unityLogger.LogError("Error", "`operation` is not found!: " + assetBundleName);
                }
            }
        }

        #region ログ出力
        /// <summary>
        /// Called on timeout. The message names each operation that has no request or is not done,
        /// adding either the manager's check result or the request progress. It then appends the
        /// manager's downloading errors as name=error pairs joined by commas.
        /// </summary>
        private static void CreateDebugLog(Dictionary<string, AssetBundleLoadAssetOperationFull> assetBundleNameToOperation)
        {
            string message = string.Empty;
            foreach (AssetBundleLoadAssetOperationFull operation in assetBundleNameToOperation.Values)
            {
                if (operation.request == null || !operation.IsDone())
                {
                    message += operation.assetBundleName;
                    if (operation.request == null)
                    {
                        message += ": op.request is null. => " + operation.checkGetLoadedAssetBundleReturnNullFunc() + "\n";
                    }
                    else
                    {
                        message += ": op.IsDone() is false. => progress: " + operation.request.progress + ".\n";
                    }
                }
            }

            var errors = AssetBundleManager.DownloadingErrors
                .Select(error => error.Key + "=" + error.Value);
            string str = string.Join(", ", errors.ToArray());
            UnityEngine.Debug.unityLogger.LogError("Error", str);
            message += str;
            // The full message goes to the debug proxy with the current scene name before the
            // timeout dialog is shown.
            App.proxy.debugProxy.CreateDebugLog(message, SceneLoader.Instance.currentSceneName);
            SceneLoader.Instance.HideHTTPConnectionModal();
            // The shared flag lets only the first failing load open a dialog.
            if (!App.core.isCancelLoadAssetBundle)
            {
                App.core.isCancelLoadAssetBundle = true;
                string m = "通信がタイムアウトしました。\n通信環境の良い場所で再度試してください。";
                var dialog = ConfirmDialog.Build("エラー", m, App.ReturnToTitle, "決定");
                DialogManager.Open(dialog, cannotCloseByModal: true);
            }
        }
        #endregion
    }
}
