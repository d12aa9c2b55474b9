/*
 * Loads Unity asset bundles by name through a scene MonoBehaviour whose Update drives two static
 * nested classes each frame. AssetBundleDownloader fetches the manifest bundle and stores the
 * AssetBundleManifest. AssetBundleLoader downloads bundles or reads them from cache, tracks
 * dependencies and reference counts, and records errors. Each request returns an operation placed
 * in a list that Update polls until it reports finished. The manifest must arrive first, because
 * variant remapping, cache hashes and dependency lookup all read it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Jalriren.Core.AssetBundle
{
	public class AssetBundleManager : MonoBehaviour
	{
		private static AssetBundleManager _instance;

		/// <summary>
		/// Resolved on first access from App.Instance and kept in _instance; a null result is
		/// looked up again on the next access.
		/// </summary>
		public static AssetBundleManager Instance {
			get {
				if (_instance == null) {
					_instance = (App.Instance as MonoBehaviour).FindDeep ("AssetBundleManager", true).GetComponent<AssetBundleManager>();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Equals the platform folder name, which is also the last segment of BaseDownloadingURL,
		/// so the manifest URL ends in that name twice.
		/// </summary>
		public static string AssetBundleManifestName {
			get {
				return AssetBundlePaths.GetPlatformFolderForAssetBundles();
			}
		}

		public static Dictionary<string, string> DownloadingErrors {
			get {
				return AssetBundleLoader.DownloadingErrors;
			}
		}

		public static AssetBundleDownloadOperation DownloadManifest()
		{
			return AssetBundleDownloader.DownloadAssetBundleManifestAsync ();
		}

		public static AssetBundleLoadOperation[] ErrorLoadRetry()
		{
			return AssetBundleLoader.ErrorRetry ();
		}

		public static string BaseDownloadingURL
		{
			get {
				string relativePathWithBuildPlatform = AssetBundlePaths.relativePath;
				relativePathWithBuildPlatform += "/" + AssetBundlePaths.buildOutputPath;
				relativePathWithBuildPlatform += "/" + AssetBundlePaths.GetPlatformFolderForAssetBundles();
				return relativePathWithBuildPlatform;
			}
		}

		/// <summary>
		/// Ordered preference list of variant suffixes: when a bundle has variants,
		/// RemapVariantName picks the one whose suffix appears earliest here. Empty by default,
		/// which leaves variant names unchanged.
		/// </summary>
		static string[] m_Variants = new string[] {};
		public static string[] Variants {
			get { return m_Variants; }
			set { m_Variants = value; }
		}

		/// <summary>
		/// Set by the manifest download's completion callback; RemapVariantName and
		/// LoadFromCacheOrDownload dereference it, so no bundle can be requested before the
		/// manifest has arrived.
		/// </summary>
		public static AssetBundleManifest AssetBundleManifest { get; set; }

		public void LoadAssetAsync(string assetBundleName, System.Action<UnityEngine.Object> callback, bool unload = true)
		{
			// The name is wrapped in a one-element array, so the array callback always has exactly
			// one entry, possibly null.
			LoadAssetsAsync (new string[] { assetBundleName }, (assets) => {
				callback(assets[0]);
			}, unload);
		}

		public void LoadAssetsAsync(string[] assetBundleNames, System.Action<UnityEngine.Object[]> callback, bool unload = true)
		{
			StartCoroutine (LoadAssetsAsyncCoroutine (assetBundleNames, callback, null, unload));
		}

		public void LoadAssetsAsync(string[] assetBundleNames, System.Action<Dictionary<string, UnityEngine.Object>> callback, bool unload = true)
		{
			StartCoroutine (LoadAssetsAsyncCoroutine (assetBundleNames, null, callback, unload));
		}

		/// <summary>
		/// Shared by LoadAssetsAsyncCoroutine and LoadAssetProgress; a second batch started while
		/// one is running overwrites them.
		/// </summary>
		int _loadAssetProgress = 0;
		int _loadAssetCount = 0;
		public string LoadAssetProgress()
		{
			if (this._loadAssetCount == 0) 
			{
				return string.Empty;
			}
			else
			{
				// Progress starts at 1, so with 4 bundles the text reads 25% before any finishes
				// and 50% after the first. After the last it would reach 125%, hence the clamp to
				// 100.
				var progress = (int)(this._loadAssetProgress * 100.0 / this._loadAssetCount);
				if (progress > 100) 
				{
					progress = 100;
				}
				return progress.ToString() + "%";
			}
		}

		/// <summary>
		/// Loads the bundles one after another, not in parallel, waiting for each operation as a
		/// nested coroutine before starting the next. Only one callback is invoked, and the array
		/// callback takes precedence.
		/// </summary>
		System.Collections.IEnumerator LoadAssetsAsyncCoroutine(string[] assetBundleNames, System.Action<UnityEngine.Object[]> arrayCallback, System.Action<Dictionary<string, UnityEngine.Object>> dictCallback, bool unload = true)
		{
			Debug.unityLogger.Log("LoadAssetAsyncCoroutine called");

			List<UnityEngine.Object> assetList = new List<UnityEngine.Object>();
			Dictionary<string, UnityEngine.Object> assetDictionary = new Dictionary<string, UnityEngine.Object>();

			this._loadAssetProgress = 1;
			this._loadAssetCount = assetBundleNames.Length;
			foreach (string assetBundleName in assetBundleNames) {
				AssetBundleLoadAssetOperation operation = LoadAssetAsync (assetBundleName);
				// Runs the operation as its own coroutine; its MoveNext returns false once IsDone
				// is true, which resumes this loop.
				yield return StartCoroutine (operation);

				UnityEngine.Object asset = operation.GetAsset ();
				if (asset == null)
				{
					Debug.unityLogger.LogError("Error", "[AssetBundleManager.LoadAssetAsyncCoroutine] asset == null, assetBundleName: " + assetBundleName);
				}
				// A null asset is still added, keeping list positions aligned with
				// assetBundleNames. Duplicate names get one list entry each but share a single
				// dictionary key, and the last one wins.
				assetList.Add (asset);
				assetDictionary [assetBundleName] = operation.GetAsset ();

				if (unload) {
					// Drops this request's reference right after the asset is taken, so the bundle
					// may already be unloaded when the callback runs; pass unload false to keep
					// it.
					UnloadAssetBundle (assetBundleName);
				}

				this._loadAssetProgress++;
			}

			if (arrayCallback != null) {
				arrayCallback(assetList.ToArray());
			}
			else if (dictCallback != null) {
				dictCallback(assetDictionary);
			}
			this._loadAssetCount = 0;
			this._loadAssetProgress = 0;
		}
			
		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName)
		{
			// Example: "GameObject/UI/Title" becomes "gameobject/ui/title", with asset name
			// "title" and, from the first segment, type GameObject; crc is always 0 here.
			assetBundleName = assetBundleName.ToLower ();
			uint crc = 0;
			string assetName = Path.GetFileName (assetBundleName);
			Type type = GetAssetTypeFor (assetBundleName);
			return LoadAssetAsync (assetBundleName, assetName, crc, type);
		}
		static Type GetAssetTypeFor(string assetBundleName)
		{
			// Matches only the lowercased first path segment; any other prefix logs an error and
			// yields a null type.
			switch (assetBundleName.Split ('/').First ()) 
			{
			case "gameobject":
				return typeof(GameObject);
			case "texture2d":
				return typeof(Texture2D);
			}
			
			Debug.unityLogger.LogError("Error", "not implemented type! Please implement.");
			return null;
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, uint crc, Type type)
		{
			AssetBundleLoadAssetOperation operation = null;
			// The error lambda captures the variable rather than its current null value, so it
			// reaches the operation once the assignment has completed.
			operation = AssetBundleLoader.LoadAssetAsync (assetBundleName, assetName, crc, type, (error) => {
				operation.SetErrorStr(error);
			});

			return operation;
		}

		public static void UnloadAssetBundle(string assetBundleName)
		{
			// Lowercased the same way LoadAssetAsync(string) lowercases names, so both refer to
			// the same dictionary key.
			AssetBundleLoader.UnloadAssetBundle (assetBundleName.ToLower ());
		}

		void Awake()
		{
		}

		#region クラスの破棄処理
		///<summary>
		/// ダウンロードのみの破棄処理
		///</summary>
		public static void ResetAssetBundleDownloader()
		{
			AssetBundleDownloader.Dispose();
		}
		///<summary>
		/// ロードのみの破棄処理
		///</summary>
		public static void ResetAssetBundleLoader()
		{
			AssetBundleLoader.Dispose();
		}
		#endregion

		public static bool IsDownloading(string assetbundleName)
		{
			return AssetBundleLoader.IsDownloading(assetbundleName);
		}

		void Update ()
		{
			AssetBundleDownloader.Update ();
			AssetBundleLoader.Update ();
		}

		// --------------- AssetBundleDownloader ---------------
		///<summary>
		/// AssetBundleのダウンロードのみを管理するクラス
		///</summary>
		class AssetBundleDownloader
		{
			/// <summary>
			/// Seconds, measured with realtimeSinceStartup from container creation, that a download
			/// may sit at zero progress before it is abandoned.
			/// </summary>
			const float TIMEOUT_THRESHOLD = 30;
			static UnityEngine.AssetBundle ManifestAssetBundle { get; set; }
			static Dictionary<string, AssetBundleDownloadContainer> m_Downloadings = new Dictionary<string, AssetBundleDownloadContainer>();
			static Dictionary<string, AssetBundleDownloadContainer> m_DownloadCompletes = new Dictionary<string, AssetBundleDownloadContainer>();
			static Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();
			static List<AssetBundleDownloadOperation> m_InProgressOperations = new List<AssetBundleDownloadOperation>();

			private class AssetBundleDownloadContainer
			{
				private string m_AssetBundleName;
				private float m_StartTime;

				public AssetBundleDownloadContainer(string assetBundleName)
				{
					this.m_AssetBundleName = assetBundleName;
					this.m_StartTime = Time.realtimeSinceStartup;
				}

				public WWW downloadWWW {
					get; set;
				}

				public float startTime { get { return this.m_StartTime; } }

				/// <summary>
				/// Update uses this to decide whether to keep a finished bundle or unload it at
				/// once.
				/// </summary>
				public bool isManifest {
					get {
						return this.m_AssetBundleName == AssetBundleManifestName;
					}
				}
			}

			static bool IsInDownloading(string assetBundleName)
			{
				return m_Downloadings.ContainsKey (assetBundleName);
			}

			static bool IsDownloadComplete(string assetBundleName)
			{
				return m_DownloadCompletes.ContainsKey (assetBundleName);
			}

			static bool IsErrorComplete(string assetBundleName)
			{
				return m_DownloadingErrors.ContainsKey (assetBundleName);
			}

			///<summary>
			/// AssetBundle Manifestのダウンロードのみを破棄
			///</summary>
			public static void Dispose()
			{
				// Each in-flight WWW is disposed before clearing, so a reset stops active
				// requests; ManifestAssetBundle and the stored AssetBundleManifest are left as
				// they are.
				Dictionary<string, AssetBundleDownloadContainer>.ValueCollection containers = m_Downloadings.Values;
				containers.ForEach (c => {
					c.downloadWWW.Dispose();
				});
				m_Downloadings.Clear ();
				m_DownloadCompletes.Clear ();
				m_DownloadingErrors.Clear ();
				m_InProgressOperations.Clear ();
			}

			public static AssetBundleManifestDownloadOperation DownloadAssetBundleManifestAsync()
			{
				var manifestName = AssetBundleManager.AssetBundleManifestName;

				m_Downloadings.Clear ();
				m_DownloadCompletes.Clear ();
				m_DownloadingErrors.Clear ();

				if (IsInDownloading (manifestName)) {
					return m_InProgressOperations.First (op => op.assetBundleName == manifestName) as AssetBundleManifestDownloadOperation;
				}

				AssetBundleDownloadContainer beginContainer = new AssetBundleDownloadContainer(manifestName);
				// Downloaded with a plain WWW, not through the cache, from BaseDownloadingURL plus
				// the manifest name.
				beginContainer.downloadWWW = new WWW(AssetBundleManager.BaseDownloadingURL + "/" + manifestName);

				m_Downloadings.Add (manifestName, beginContainer);
				{
					string assetBundleName = manifestName;
					// The operation reads the bundle through this getter, which stays null until
					// Update sees the download finish and stores it.
					Func<UnityEngine.AssetBundle> getAssetBundle = () => { return ManifestAssetBundle; };
					Func<bool> isError = () => { return IsErrorComplete (manifestName); };
					// Once the manifest object is extracted it is stored statically and its bundle
					// unloaded with false, which keeps the loaded manifest object usable.
					Action<AssetBundleManifest> completeCallback = assetBundleManifest => {
						AssetBundleManager.AssetBundleManifest = assetBundleManifest;
						ManifestAssetBundle.Unload(false);
						ManifestAssetBundle = null;
					};

					AssetBundleManifestDownloadOperation operation = new AssetBundleManifestDownloadOperation (assetBundleName, getAssetBundle, isError, completeCallback);
					m_InProgressOperations.Add (operation);
					return operation as AssetBundleManifestDownloadOperation;
				}
			}

			public static void Update ()
			{
				float nowTime = Time.realtimeSinceStartup;

				List<string> methodCallCompletedContainer = new List<string>(); // != null
				foreach (KeyValuePair<string, AssetBundleDownloadContainer> pair in m_Downloadings) {
					string key = pair.Key;
					AssetBundleDownloadContainer value = pair.Value;
					WWW download = value.downloadWWW;

					// Only a request still at zero progress can time out; once any bytes arrive,
					// it waits with no limit.
					if (download.progress == 0) {
						float diffTime = nowTime - value.startTime;
						if (diffTime > TIMEOUT_THRESHOLD) {

							// The reset clears m_Downloadings while it is being enumerated, so the
							// method must return at once rather than continue the loop.
							AssetBundleManager.ResetAssetBundleDownloader ();

							var header = "エラー";
							var content = "タイムアウトが発生したため、\nダウンロードを中止してタイトル画面に戻ります。";
							Action okAction = () => {
								Jalriren.SceneController.TapStartSceneController.Load(null);
							};
							var dialog = Jalriren.SceneController.ConfirmDialog.Build (header, content, okAction, "決定");
							Jalriren.SceneController.DialogManager.Open (dialog, true, false);
							return;
						}
					}

					if (!String.IsNullOrEmpty (download.error)) {
						if (App.Instance.IsDevelopmentBuild) {
							Debug.unityLogger.LogError("Error", "Download Error : " + download.error);
							Debug.unityLogger.LogWarning("Warning", "URL : " + download.url);
							Debug.unityLogger.LogWarning("Warning", "AssetBundleName : " + pair.Key);
						}
						// The formatted message goes into m_DownloadingErrors, where the manifest
						// operation's isError callback finds it.
						string error = string.Format ("Failed downloading bundle {0} from {1}: {2}", pair.Key, download.url, download.error);
						m_DownloadingErrors.Add (key, error);
						methodCallCompletedContainer.Add (key);
					}
					else if (download.isDone) {
						if (App.Instance.IsDevelopmentBuild) {
							Debug.unityLogger.Log("Downloading AssetBundle '" + key + "' is done at frame " + Time.frameCount);
						}
						m_DownloadCompletes.Add (key, value); // ダウンロード完了したmanifestとvalue(AssetBundleDownloadContainer)
						methodCallCompletedContainer.Add (key); // ダウンロード完了したmanifest制御のため(本メソッド頭で宣言された配列内に次行で追加)
					}
				}

				// Removal happens in a second pass because entries cannot be removed from a
				// Dictionary while it is being enumerated.
				foreach (string completeItem in methodCallCompletedContainer) {
					
					// 呼出されて完了になっているmanifestとその制御クラスを呼び出して以下の処理を行う
					AssetBundleDownloadContainer container = m_Downloadings [completeItem];
					WWW download = container.downloadWWW;

					// A finished manifest keeps its bundle for the operation's getter; any other
					// bundle is unloaded right away with false.
					if (download.error == null)
					{
						if (container.isManifest) {
							ManifestAssetBundle = download.assetBundle;
						} else {
							download.assetBundle.Unload(false);
						}
					}

					download.Dispose ();
					m_Downloadings.Remove (completeItem);
					container.downloadWWW = null;
				}


				// The index advances only when nothing was removed, so the element shifted into
				// slot i is not skipped.
				for (int i = 0; i < m_InProgressOperations.Count;)
				{
					if (!m_InProgressOperations[i].Update())
					{
						m_InProgressOperations.RemoveAt(i);
					}
					else
						i++;
				}
			}
		}

		// --------------- AssetBundleLoader ---------------
		///<summary>
		/// AssetBundleの管理クラス
		///</summary>
		class AssetBundleLoader
		{
			static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
			/// <summary>
			/// Holds bundles on their first attempt; IsDownloading checks only this map, not the
			/// retry map.
			/// </summary>
			static Dictionary<string, WWW> m_DownloadingWWWs = new Dictionary<string, WWW>();
			static Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();
			static List<AssetBundleLoadOperation> m_InProgressOperations = new List<AssetBundleLoadOperation>();
			/// <summary>
			/// Dependencies per bundle, already variant-remapped; written only when a request
			/// starts a new download, and removed on unload or retry.
			/// </summary>
			static Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();
			static Dictionary<string, WWW> m_RetryDownloadingWWWs = new Dictionary<string, WWW>();
			// References asked for while a bundle is still downloading; added to its count once it is loaded.
			static Dictionary<string, int> m_WaitingReferencedCounts = new Dictionary<string, int>();

			public static Dictionary<string, string> DownloadingErrors {
				get {
					return m_DownloadingErrors;
				}
			}

			//アサインバンドルが取れるか
			static LoadedAssetBundle GetLoadedAssetBundle (string assetBundleName, System.Action<string> OnError)
			{
				//ダウンロードエラーか
				string error = string.Empty;
				// Returns the bundle only when it and every recorded dependency are loaded; null
				// means still waiting. An error on the bundle itself is reported through OnError
				// and returns null.
				if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
				{
					if (OnError != null)
						OnError (error);
					return null;
				}

				//ロード済みのアセットバンドルを取得
				LoadedAssetBundle bundle = null;
				m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
				if (bundle == null)
					return null;

				// No dependencies are recorded, only the bundle itself is required.
				string[] dependencies = null;
				if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
					return bundle;

				// Make sure all dependencies are loaded
				foreach (var dependency in dependencies)
				{
					// A failed dependency is reported through OnError, but the bundle itself is
					// still returned.
					if (m_DownloadingErrors.TryGetValue(dependency, out error))
					{
						if (OnError != null)
							OnError (error);
						return bundle;
					}

					// Wait all the dependent assetBundles being loaded.
					LoadedAssetBundle dependentBundle;
					m_LoadedAssetBundles.TryGetValue(dependency, out dependentBundle);
					// A dependency not yet loaded makes the whole bundle count as not ready, so
					// callers keep polling.
					if (dependentBundle == null)
						return null;
				}

				return bundle;
			}

			/// <summary>
			/// Repeats GetLoadedAssetBundle's checks in the same order and returns a label for the
			/// one that decided: case 1 bundle error, case 2 not loaded, case 3 no dependencies,
			/// case 4 dependency error, case 5 dependency pending, case 6 all loaded.
			/// </summary>
			private static string CheckGetLoadedAssetBundleMethodReturnNull(string assetBundleName)
			{
				//ダウンロードエラーか
				string error = string.Empty;
				if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
				{
					return "case 1";
				}

				//ロード済みのアセットバンドルを取得
				LoadedAssetBundle bundle = null;
				m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
				if (bundle == null)
					return "case 2";

				// No dependencies are recorded, only the bundle itself is required.
				string[] dependencies = null;
				if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
					return "case 3";

				// Make sure all dependencies are loaded
				foreach (var dependency in dependencies)
				{
					if (m_DownloadingErrors.TryGetValue(dependency, out error))
						return "case 4";

					// Wait all the dependent assetBundles being loaded.
					LoadedAssetBundle dependentBundle;
					m_LoadedAssetBundles.TryGetValue(dependency, out dependentBundle);
					if (dependentBundle == null)
						return "case 5";
				}

				return "case 6";
			}

			public static bool IsDownloading(string assetBundleName)
			{
				return m_DownloadingWWWs.Keys.Contains(assetBundleName);
			}

			public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, uint crc, Type type, System.Action<string> OnError)
			{
				// Remapping happens before any lookup, so a variant bundle is requested and
				// tracked under its remapped name.
				assetBundleName = RemapVariantName (assetBundleName);
				// Check if the assetBundle has already been processed.
				LoadAssetBundleWithDependenciesIfPossible (assetBundleName, crc);

				// Load asset
				AssetBundleLoadAssetOperationFull operation = new AssetBundleLoadAssetOperationFull (assetBundleName, assetName, type, () => {
					LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName, OnError);
					if (bundle != null) {
						if (bundle.m_AssetBundle == null) {
							UnityEngine.Debug.LogError("loadedAssetBundle.m_AssetBundle == null");
						}
						return bundle.m_AssetBundle;
					}
					return null;
				}, () => {
					return CheckGetLoadedAssetBundleMethodReturnNull(assetBundleName);
				});

				m_InProgressOperations.Add (operation);
				return operation as AssetBundleLoadAssetOperation;
			}

			/// <summary>
			/// Dependencies are recorded and requested only when this call starts a new download. A
			/// request for a bundle that is already loaded or still downloading adds a reference to
			/// that bundle alone.
			/// </summary>
			static void LoadAssetBundleWithDependenciesIfPossible(string assetBundleName, uint crc)
			{
				//リマッピング
				assetBundleName = RemapVariantName (assetBundleName);

				bool loaded = LoadAssetBundleInternal (assetBundleName, crc);
				if (!loaded) {
					LoadDependencies (assetBundleName);
				}
			}

			static string RemapVariantName(string assetBundleName)
			{
				// Names absent from the manifest's variant list are returned unchanged. Otherwise
				// every listed bundle sharing the part before the first dot is ranked by where the
				// segment after that dot sits in Variants. Example: with Variants {"hd","sd"} and
				// both "ui.sd" and "ui.hd" listed, a request for "ui.sd" gives "ui.hd". A suffix
				// missing from Variants is never chosen.
				var bundlesWithVariant = AssetBundleManager.AssetBundleManifest.GetAllAssetBundlesWithVariant ();
				if (Array.IndexOf (bundlesWithVariant, assetBundleName) < 0) {
					return assetBundleName;
				}

				string[] baseBundleInfo = assetBundleName.Split ('.');

				int index = int.MaxValue;
				int replaceIdx = -1;
				for (int i = 0; i < bundlesWithVariant.Length; i++) {
					var bundleName = bundlesWithVariant [i];
					string[] info = bundleName.Split ('.');
					if (info[0] != baseBundleInfo[0]) {
						continue;
					}
					int idx = Array.IndexOf (AssetBundleManager.Variants, info[1]);
					if (idx != -1 && idx < index) {
						index = idx;
						replaceIdx = i;
					}
				}

				if (replaceIdx != -1) {
					return bundlesWithVariant [replaceIdx];
				}

				return assetBundleName;
			}

			/// <summary>
			/// Returns true when the request attaches to an existing bundle: a loaded one gets its
			/// count raised at once, and one still downloading or retrying gets a waiting
			/// reference. Example: three requests for "a" during its download leave the count at 1
			/// + 2 = 3 once Update loads it.
			/// </summary>
			static bool LoadAssetBundleInternal(string assetBundleName, uint crc = 0)
			{
				LoadedAssetBundle bundle = null;
				m_LoadedAssetBundles.TryGetValue (assetBundleName, out bundle);
				if (bundle != null) {
					bundle.m_ReferencedCount++;
					return true;
				}

				if (m_DownloadingWWWs.ContainsKey(assetBundleName) || m_RetryDownloadingWWWs.ContainsKey(assetBundleName)) {
					int waiting;
					m_WaitingReferencedCounts.TryGetValue(assetBundleName, out waiting);
					m_WaitingReferencedCounts[assetBundleName] = waiting + 1;
					return true;
				}

				// Only this branch starts a download and returns false, which tells the caller to
				// fetch dependencies.
				WWW download = LoadFromCacheOrDownload(assetBundleName);
				m_DownloadingWWWs.Add (assetBundleName, download);
				return false;
			}

			public static WWW LoadFromCacheOrDownload(string assetBundleName)
			{
				// The manifest hash serves as the cache version, so a cached bundle is fetched
				// again only when its hash changes; the crc argument is always 0.
				string url = AssetBundleManager.BaseDownloadingURL + "/" + assetBundleName;
				Hash128 hash = AssetBundleManager.AssetBundleManifest.GetAssetBundleHash (assetBundleName);
				// AssetBundleキャッシュを使用する場合は、last modified checkを回避するために、(Hash128 or Cache ver) と crc の両方を使用してください
				return WWW.LoadFromCacheOrDownload(url, hash, 0);
			}

			static void LoadDependencies(string assetBundleName)
			{
				// Without a manifest no dependency is recorded, so the bundle is later treated as
				// having none.
				if (AssetBundleManager.AssetBundleManifest == null) {
					Debug.unityLogger.LogError("Error", "Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
					return;
				}

				// Get dependecies from the AssetBundleManifest object.
				var dependencies = AssetBundleManager.AssetBundleManifest.GetAllDependencies(assetBundleName);
				if (dependencies.Length == 0)
					return;

				for (int i = 0; i < dependencies.Length; i++)
					dependencies[i] = RemapVariantName (dependencies [i]);

				// Record and load all dependencies.
				m_Dependencies.Add(assetBundleName, dependencies);
				// Each dependency is requested through LoadAssetBundleInternal, so it gains a
				// reference that UnloadDependencies later releases.
				for (int i = 0; i < dependencies.Length; i++)
					LoadAssetBundleInternal (dependencies [i]);
			}

			/// <summary>
			/// Releases this bundle's reference first, then one reference for each recorded
			/// dependency, then forgets the record.
			/// </summary>
			public static void UnloadAssetBundle(string assetBundleName)
			{
				UnloadAssetBundleInternal (assetBundleName);
				UnloadDependencies (assetBundleName);
			}

			static void UnloadDependencies(string assetBundleName)
			{
				string[] dependencies = null;
				if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
					return;

				foreach (var dependency in dependencies)
				{
					UnloadAssetBundleInternal(dependency);
				}

				m_Dependencies.Remove(assetBundleName);
			}

			static void UnloadAssetBundleInternal(string assetBundleName)
			{
				// A bundle that is still downloading, failed, or waiting on a dependency comes
				// back null and is left untouched; the empty callback ignores errors.
				LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName, error => {});
				if (bundle == null)
					return;

				// At zero the bundle is unloaded with false, which keeps assets already loaded
				// from it. It is also removed from the map, so the next request downloads it or
				// reads it from cache again.
				if (--bundle.m_ReferencedCount == 0)
				{
					bundle.m_AssetBundle.Unload(false);
					m_LoadedAssetBundles.Remove(assetBundleName);
				}
			}

			//ダウンロードで失敗したものを再DL
			public static AssetBundleLoadAssetOperation[] ErrorRetry()
			{
				var retryOperations = new List<AssetBundleLoadAssetOperation>();
				// Each pass removes one error key, and new errors are recorded only in Update, so
				// the loop ends once every current failure is requeued.
				while (m_DownloadingErrors.Count > 0)
				{
					var retryBundleName = m_DownloadingErrors.Keys.ToArray().First();

					//失敗エラーに入っているアセットバンドルを処理済みとして開放
					m_DownloadingErrors.Remove(retryBundleName);
					// Releasing dependency references and clearing in-flight, loaded and waiting
					// state makes the next request start a fresh download.
					UnloadDependencies(retryBundleName);
					if (m_DownloadingWWWs.Keys.Contains(retryBundleName))
						m_DownloadingWWWs.Remove(retryBundleName);
					if (m_LoadedAssetBundles.Keys.Contains(retryBundleName))
						m_LoadedAssetBundles.Remove(retryBundleName);
					m_WaitingReferencedCounts.Remove(retryBundleName);

					//再度ダウンロードにかける
					retryOperations.Add(AssetBundleManager.LoadAssetAsync(retryBundleName));
				}

				// The new operations come from AssetBundleManager.LoadAssetAsync, so each name is
				// lowercased and its type taken from its first segment.
				return retryOperations.ToArray();
			}

			public static void ErrorLog(string assetBundleName)
			{
				Debug.Log("Error => " + m_DownloadingWWWs[assetBundleName].error);
				Debug.Log("isDone => " + m_DownloadingWWWs[assetBundleName].isDone.ToString());
				{
					var isNull = m_DownloadingWWWs[assetBundleName].assetBundle == null ? "NULL" : "NOT_NULL";
					Debug.Log("assetBundle => " + isNull);
					Debug.Log("Progress => " + m_DownloadingWWWs[assetBundleName].progress.ToString());
				}
			}

			public static void Update ()
			{
				//エラーダウンロードのもの
				List<string> completeErrorKeys = new List<string>();
				// retryDownloadDictionary is the same object as m_RetryDownloadingWWWs, so retries
				// added below persist into later frames.
				Dictionary<string, WWW> retryDownloadDictionary = m_RetryDownloadingWWWs;
				List<string> completeRetryWWWKeys = new List<string>();

				//ロードの中で終了しているキーを取得する
				foreach (var pair in m_DownloadingWWWs)
				{
					WWW download = pair.Value;

					//エラーかどうか
					if (!String.IsNullOrEmpty(download.error)) 
					{
						Debug.unityLogger.LogWarning("Warning", "Download Error : " + download.error + " on " + download.url);
						m_DownloadingErrors[pair.Key] = download.error;
						completeErrorKeys.Add(pair.Key);
						continue;
					}

					//ロード完了。登録
					if (download.isDone)
					{
						var assetBundle = download.assetBundle;
						if (assetBundle == null) 
						{
							Debug.LogError("download.assetBundle is null!");
							// A finished download with no bundle is started again in the retry
							// map, and the original entry is removed below like a completed one.
							WWW retryDownload = LoadFromCacheOrDownload(pair.Key);
							retryDownloadDictionary.Add(pair.Key, retryDownload);
							completeErrorKeys.Add(pair.Key); // データ差し替え終わったのを示す
							continue;
						}
						m_LoadedAssetBundles.Add(pair.Key, new LoadedAssetBundle(assetBundle));
						int waiting;
						if (m_WaitingReferencedCounts.TryGetValue(pair.Key, out waiting)) m_LoadedAssetBundles[pair.Key].m_ReferencedCount += waiting;
						m_WaitingReferencedCounts.Remove(pair.Key);
						completeErrorKeys.Add(pair.Key);
					}
				}

				// Retries are checked the same way, but a failed retry is not started again; its
				// error stays recorded until ErrorRetry.
				foreach (var pair in retryDownloadDictionary)
				{
					WWW retryDownload = pair.Value;
					if (!String.IsNullOrEmpty(retryDownload.error)) 
					{
						Debug.unityLogger.LogWarning("Warning", "Download Error : " + retryDownload.error + " on " + retryDownload.url);
						m_DownloadingErrors[pair.Key] = retryDownload.error;
						completeRetryWWWKeys.Add(pair.Key);
						continue;
					}
					if (retryDownload.isDone) {
						var assetBundle = retryDownload.assetBundle;
						if (assetBundle == null) {
							Debug.LogError("RETRY : download.assetBundle is null!");
						}
						m_LoadedAssetBundles.Add(pair.Key, new LoadedAssetBundle(assetBundle));
						int waiting;
						if (m_WaitingReferencedCounts.TryGetValue(pair.Key, out waiting)) m_LoadedAssetBundles[pair.Key].m_ReferencedCount += waiting;
						m_WaitingReferencedCounts.Remove(pair.Key);
						completeRetryWWWKeys.Add(pair.Key);
					}
				}

				//ロードの中で終了しているキーを破棄してm_DownloadingWWWsから削除
				foreach (var key in completeErrorKeys)
				{
					// Entries are removed only after both enumerations, because neither dictionary
					// can change while it is being iterated.
					var download = m_DownloadingWWWs[key];
					m_DownloadingWWWs.Remove(key);
					download.Dispose();
				}

				//リトライversionのloadingWWWsの処理
				foreach (var key in completeRetryWWWKeys) {
					var retryWww = retryDownloadDictionary[key];
					retryDownloadDictionary.Remove(key);
					retryWww.Dispose();
				}

				//m_InProgressOperationsも進める
				for (int i = 0; i < m_InProgressOperations.Count;)
				{
					if (!m_InProgressOperations[i].Update())
					{
						m_InProgressOperations.RemoveAt(i);
					}
					else
						i++;
				}
			}

			public static void Dispose()
			{
				// 全アセットバンドル破棄
				var loadedAssetBundles = m_LoadedAssetBundles;
				// Every loaded bundle is unloaded with false regardless of its reference count,
				// and all in-flight requests are disposed, leaving the loader as empty as at
				// startup.
				loadedAssetBundles.ForEach (a => {
					a.Value.m_AssetBundle.Unload(false);
				});
				m_LoadedAssetBundles.Clear();

				//DL中のWWW破棄
				var loadingWWWs = m_DownloadingWWWs;
				loadingWWWs.ForEach (www => {
					www.Value.Dispose();
				});
				m_DownloadingWWWs.Clear();

				m_RetryDownloadingWWWs.ForEach (www => {
					www.Value.Dispose();
				});
				m_RetryDownloadingWWWs.Clear();

				m_DownloadingErrors.Clear();
				m_InProgressOperations.Clear();
				m_Dependencies.Clear();
				m_WaitingReferencedCounts.Clear();
			}
		}
	}

	/// <summary>
	/// The count starts at 1 for the request that triggered the download, plus 1 for each request
	/// made while it downloaded, and reaches 0 only through matching unloads.
	/// </summary>
	public class LoadedAssetBundle
	{
		public UnityEngine.AssetBundle m_AssetBundle;
		public int m_ReferencedCount;

		public LoadedAssetBundle(UnityEngine.AssetBundle assetBundle)
		{
			m_AssetBundle = assetBundle;
			m_ReferencedCount = 1;
		}
	}
}
