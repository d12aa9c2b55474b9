using System;
using UnityEngine;

namespace Jalriren.Core.AssetBundle
{
	/// <summary>
	/// Loads one asset out of an asset bundle. Done once the asset is loaded or the bundle's
	/// download failed, in which case the asset is null and the error is kept.
	/// </summary>
	public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		/// <summary>
		/// The bundle's download error; null while there is none.
		/// </summary>
		public string m_DownloadingError;

		public void SetErrorStr(string error)
		{
			this.m_DownloadingError = error;
		}

		public bool IsError()
		{
			return !string.IsNullOrEmpty(this.m_DownloadingError);
		}

		/// <summary>
		/// The loaded asset; null until it is loaded, and after an error.
		/// </summary>
		public abstract UnityEngine.Object GetAsset();

		public T GetAsset<T>() where T : UnityEngine.Object
		{
			return GetAsset() as T;
		}
	}

	/// <summary>
	/// Waits for the bundle to be downloaded and loaded (with its dependencies), then loads the
	/// named asset of the given type from it.
	/// </summary>
	public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
	{
		protected string m_AssetBundleName;
		protected string m_AssetName;
		protected Type m_Type;
		protected Func<UnityEngine.AssetBundle> m_GetAssetBundleFunc;

		/// <summary>
		/// Names, for the log, which check the bundle lookup is still failing on.
		/// </summary>
		public Func<string> checkGetLoadedAssetBundleReturnNullFunc;

		/// <summary>
		/// The asset's load from the bundle; null until the bundle is there.
		/// </summary>
		public AssetBundleRequest request { get; private set; }

		public AssetBundleLoadAssetOperationFull(string assetBundleName, string assetName, Type type, Func<UnityEngine.AssetBundle> getAssetBundleFunc, Func<string> checkGetLoadedAssetBundleReturnNullFunc)
		{
			this.m_AssetBundleName = assetBundleName;
			this.m_AssetName = assetName;
			this.m_Type = type;
			this.m_GetAssetBundleFunc = getAssetBundleFunc;
			this.checkGetLoadedAssetBundleReturnNullFunc = checkGetLoadedAssetBundleReturnNullFunc;
		}

		public string assetBundleName {
			get {
				return this.m_AssetBundleName;
			}
		}

		/// <summary>
		/// Looks for the loaded bundle on each call and starts the asset's load once it is there.
		/// Returns false, so the owner drops this operation, once the load has started or the
		/// download has failed.
		/// </summary>
		public override bool Update()
		{
			if (this.request != null) {
				return false;
			}

			UnityEngine.AssetBundle bundle = this.m_GetAssetBundleFunc();
			if (bundle != null) {
				this.request = bundle.LoadAssetAsync(this.m_AssetName, this.m_Type);
				return false;
			}
			return !IsError();
		}

		public override bool IsDone()
		{
			return IsError() || (this.request != null && this.request.isDone);
		}

		public override UnityEngine.Object GetAsset()
		{
			if (this.request != null && this.request.isDone) {
				return this.request.asset;
			}
			return null;
		}
	}

	/// <summary>
	/// Waits for the manifest bundle to be downloaded, then loads its AssetBundleManifest and hands
	/// it to the complete callback. Done once the manifest is loaded.
	/// </summary>
	public class AssetBundleManifestDownloadOperation : AssetBundleDownloadOperation
	{
		protected Func<UnityEngine.AssetBundle> m_GetAssetBundleFunc;
		protected Action<AssetBundleManifest> m_CompleteCallback;
		protected AssetBundleManifest m_AssetBundleManifest;

		public AssetBundleManifestDownloadOperation(string assetBundleName, Func<UnityEngine.AssetBundle> getAssetBundleFunc, Func<bool> isErrorFunc, Action<AssetBundleManifest> completeCallback)
			: base(assetBundleName, null, isErrorFunc)
		{
			this.m_GetAssetBundleFunc = getAssetBundleFunc;
			this.m_CompleteCallback = completeCallback;
		}

		public override bool Update()
		{
			if (this.m_AssetBundleManifest == null && !IsError()) {
				UnityEngine.AssetBundle bundle = this.m_GetAssetBundleFunc();
				if (bundle != null) {
					this.m_AssetBundleManifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
					this.m_CompleteCallback(this.m_AssetBundleManifest);
				}
			}
			return base.Update();
		}

		public override bool IsDone()
		{
			return this.m_AssetBundleManifest != null;
		}
	}
}
