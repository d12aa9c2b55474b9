using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.SceneController;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// Asset download from the stand-in CDN (data/assetbundles/Android).
	[Collection("client")]
	public class AssetTests
	{
		static readonly string[] Bundles = {
			AssetBundlePaths.bgm_path + "bgm_title", AssetBundlePaths.char_chip_path + "101",
			AssetBundlePaths.se_path + "se_decide", AssetBundlePaths.se_path + "voice_title",
			AssetBundlePaths.story_face_path + "0012_01", AssetBundlePaths.bg_path + "00042",
			AssetBundlePaths.face_icon_path + "c_101" };
		readonly ClientFixture client;
		public AssetTests(ClientFixture client) { this.client = client; }

		/// Loads the bundles as the scene loader does (AssetDownloader.LoadAssetBundlesAsyncInternal on
		/// a behaviour's coroutine) and returns once the load has ended.
		Dictionary<string, Object> Load(params string[] names)
		{
			var assets = new Dictionary<string, Object>();
			var ended = false;
			AssetBundleManager.Instance.StartCoroutine(LoadRoutine(names, assets, () => ended = true));
			Assert.True(client.RunUntil(() => ended), "the bundle load did not end");
			return assets;
		}

		static IEnumerator LoadRoutine(string[] names, Dictionary<string, Object> assets, System.Action ended)
		{
			yield return AssetDownloader.LoadAssetBundlesAsyncInternal(names.ToList(), assets);
			ended();
		}

		[Fact]
		public void TheManifestGivesTheDownloadSizeAndOnceFetchedNoBundleIsLeftToFetch()
		{
			client.EnsureSignedIn();
			Caching.ClearCache();
			var manifestDownload = AssetBundleManager.DownloadManifest();
			Assert.True(client.RunUntil(() => manifestDownload.IsDone()));
			Assert.Equal(new[] { "masters/masters" }.Concat(Bundles), AssetBundleManager.AssetBundleManifest.GetAllAssetBundles());

			// A bundle the CDN does not have (its answer a 404) adds nothing to the size.
			long size = -1;
			AssetBundleSizer.LoadDownloadSize(Bundles.Append(AssetBundlePaths.char_chip_path + "999").ToList(), bytes => size = bytes);
			Assert.True(client.RunUntil(() => size >= 0));
			var cdn = Path.Combine(client.Server.DataDir, "assetbundles", "Android");
			Assert.Equal(Bundles.Sum(b => new FileInfo(Path.Combine(cdn, b)).Length), size);

			var assets = Load(Bundles);
			Assert.Equal(Bundles, assets.Keys);
			Assert.Equal(new[] { "bgm_title", "101", "se_decide", "voice_title", "0012_01", "00042", "c_101" }, assets.Values.Select(a => a.name));
			Assert.IsType<Texture2D>(assets[AssetBundlePaths.bg_path + "00042"]);

			// The download screen's list of what is still to fetch is now empty, so it is skipped.
			var skipped = false;
			AssetBundleDownloadSceneController.Load(() => { }, () => skipped = true);
			Assert.True(skipped);
		}

		[Fact]
		public void ABundleTheCdnDoesNotHaveEndsTheLoadWithTheReturnToTitleDialog()
		{
			client.EnsureSignedIn();
			SceneParts.CloseDialogs();
			try
			{
				var assets = Load(AssetBundlePaths.char_chip_path + "999");
				Assert.Empty(assets);
				Assert.True(App.core.isCancelLoadAssetBundle);
				var dialog = SceneParts.OpenDialogs().Single();
				Assert.Equal("エラーが発生しました。\nタイトルに戻ります。", SceneParts.Text(dialog));
			}
			finally
			{
				UndoLoadError();
			}
		}

		[Fact]
		public void ABundleAskedForTwiceWhileDownloadingStaysLoadedUntilBothRequestsAreUnloaded()
		{
			client.EnsureSignedIn();
			var manifestDownload = AssetBundleManager.DownloadManifest();
			Assert.True(client.RunUntil(() => manifestDownload.IsDone()));
			AssetBundleManager.ResetAssetBundleLoader();
			var name = AssetBundlePaths.face_icon_path + "c_101";

			var first = AssetBundleManager.LoadAssetAsync(name);
			var second = AssetBundleManager.LoadAssetAsync(name);
			Assert.True(client.RunUntil(() => first.IsDone() && second.IsDone()));
			AssetBundleManager.UnloadAssetBundle(name);

			// The second request still holds the bundle, so asking again downloads nothing.
			var third = AssetBundleManager.LoadAssetAsync(name);
			Assert.False(AssetBundleManager.IsDownloading(name));
			Assert.True(client.RunUntil(() => third.IsDone()));
			AssetBundleManager.ResetAssetBundleLoader();
		}

		/// What the return to the title after a load's error dialog undoes: the loads waited on, the
		/// loader's state, the flag that stops further loads, and the dialog.
		internal static void UndoLoadError()
		{
			SceneLoader.Instance.CancelLoadingAsset();
			AssetBundleManager.ResetAssetBundleLoader();
			App.core.isCancelLoadAssetBundle = false;
			SceneParts.CloseDialogs();
		}
	}
}
