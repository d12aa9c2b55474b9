using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Jalriren.Core.AssetBundle
{
	/// <summary>
	/// Works out how much a list of asset bundles will download, from the sizes the CDN gives for
	/// them.
	/// </summary>
	public static class AssetBundleSizer
	{
		/// <summary>
		/// Asks the CDN for each bundle's size (the Content-Length of a HEAD request to the URL the
		/// bundle is downloaded from) and calls back with the sum in bytes. A bundle whose answer is
		/// not a success, or gives no size, counts as 0.
		/// </summary>
		public static void LoadDownloadSize(List<string> assetBundleNames, Action<long> callback)
		{
			AssetBundleManager.Instance.StartCoroutine(LoadDownloadSizeCoroutine(assetBundleNames, callback));
		}

		static IEnumerator LoadDownloadSizeCoroutine(List<string> assetBundleNames, Action<long> callback)
		{
			long size = 0;
			foreach (var assetBundleName in assetBundleNames) {
				string url = AssetBundleManager.BaseDownloadingURL + "/" + assetBundleName.ToLower();
				using (UnityWebRequest request = UnityWebRequest.Head(url)) {
					yield return request.SendWebRequest();

					long length;
					if (request.responseCode == 200 && long.TryParse(request.GetResponseHeader("Content-Length"), out length)) {
						size += length;
					}
				}
			}
			callback(size);
		}
	}
}
