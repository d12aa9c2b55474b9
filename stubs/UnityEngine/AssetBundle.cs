// Stand-in for Unity's AssetBundle, AssetBundleManifest, AssetBundleRequest, Caching and Hash128.
// Bundles on the stand-in CDN are JSON: the manifest bundle is
// {"bundles":[{"name":"a/b","hash":"<32 hex>","size":1234,"dependencies":["x"]}]} and any other
// bundle {"assets":["AssetName", ...]}, where an asset may also be
// {"name":"AssetName","components":{"Namespace.Type":{"_field":1}}}. The manifest's bundle list,
// hashes and dependencies are read back from it; the assets of a bundle are blank placeholders of
// the type asked for. A prefab (GameObject) placeholder carries the components its asset names,
// found by type name in the loaded assemblies, with the field values given (as JsonUtility reads
// them) and a blank clip named as the asset in each AudioClip field left empty.
// Caching keeps, for this run, the bundles downloaded by WWW.LoadFromCacheOrDownload.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly List<string> assets = new List<string>();
		readonly Dictionary<string, JsonElement> components = new Dictionary<string, JsonElement>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		AssetBundleManifest manifest;

		/// The bundle in downloaded bytes; null when they hold none.
		internal static AssetBundle FromBytes(byte[] bytes) {
			try {
				using (var doc = JsonDocument.Parse(bytes)) {
					var root = doc.RootElement;
					var bundle = new AssetBundle { name = "" };
					if (root.TryGetProperty("bundles", out var bundles)) {
						bundle.manifest = AssetBundleManifest.Parse(bundles);
						bundle.assets.Add("AssetBundleManifest");
					} else if (root.TryGetProperty("assets", out var assets)) {
						foreach (var a in assets.EnumerateArray()) {
							if (a.ValueKind == JsonValueKind.String) {
								bundle.assets.Add(a.GetString());
								continue;
							}
							var name = a.GetProperty("name").GetString();
							bundle.assets.Add(name);
							if (a.TryGetProperty("components", out var c)) bundle.components[name] = c.Clone();
						}
					} else return null;
					return bundle;
				}
			} catch (Exception e) when (e is JsonException || e is InvalidOperationException) {
				Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
				return null;
			}
		}

		/// The name the bundle holds an asset under: its path or its file name, in any case.
		string Find(string name) {
			foreach (var a in assets)
				if (string.Equals(a, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileNameWithoutExtension(a), Path.GetFileNameWithoutExtension(name), StringComparison.OrdinalIgnoreCase)
					&& !name.Contains("/")) return a;
			return null;
		}

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type) {
			var found = Find(name);
			if (found == null) return null;
			if (type == typeof(AssetBundleManifest) || manifest != null) return type.IsInstanceOfType(manifest) ? manifest : null;
			var key = found + "/" + type.FullName;
			if (!loaded.TryGetValue(key, out var asset) || asset == null) loaded[key] = asset = Create(found, type);
			return asset;
		}

		Object Create(string found, Type type) {
			var name = Path.GetFileNameWithoutExtension(found);
			var asset = Placeholder.Create(name, type);
			if (asset is GameObject prefab && components.TryGetValue(found, out var list))
				foreach (var c in list.EnumerateObject()) {
					var component = prefab.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(c.Name)).First(t => t != null));
					JsonUtility.FromJsonOverwrite(c.Value.GetRawText(), component);
					for (var t = component.GetType(); t != null; t = t.BaseType)
						foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (f.FieldType == typeof(AudioClip) && f.GetValue(component) == null) f.SetValue(component, AudioClip.Blank(name));
				}
			return asset;
		}
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }

		/// Unloads the bundle; with true the assets loaded from it are destroyed too.
		public void Unload(bool unloadAllLoadedObjects) {
			if (unloadAllLoadedObjects) foreach (var a in loaded.Values) Destroy(a);
			destroyed = true;
		}
	}

	public sealed class AssetBundleManifest : Object
	{
		class Entry { public string hash; public string[] dependencies; }
		readonly Dictionary<string, Entry> bundles = new Dictionary<string, Entry>();
		readonly List<string> order = new List<string>();

		internal static AssetBundleManifest Parse(JsonElement list) {
			var m = new AssetBundleManifest { name = "AssetBundleManifest" };
			foreach (var b in list.EnumerateArray()) {
				var name = b.GetProperty("name").GetString();
				var deps = b.TryGetProperty("dependencies", out var d) ? d.EnumerateArray().Select(x => x.GetString()).ToArray() : new string[0];
				m.bundles[name] = new Entry { hash = b.TryGetProperty("hash", out var h) ? h.GetString() : null, dependencies = deps };
				m.order.Add(name);
			}
			return m;
		}

		public string[] GetAllAssetBundles() { return order.ToArray(); }
		/// Bundles with a variant are named "name.variant".
		public string[] GetAllAssetBundlesWithVariant() { return order.Where(n => n.Contains(".")).ToArray(); }
		public Hash128 GetAssetBundleHash(string assetBundleName) {
			return bundles.TryGetValue(assetBundleName, out var e) && e.hash != null ? Hash128.Parse(e.hash) : new Hash128();
		}
		public string[] GetDirectDependencies(string assetBundleName) {
			return bundles.TryGetValue(assetBundleName, out var e) ? (string[])e.dependencies.Clone() : new string[0];
		}
		public string[] GetAllDependencies(string assetBundleName) {
			var all = new List<string>();
			var pending = new Stack<string>(GetDirectDependencies(assetBundleName).Reverse());
			while (pending.Count > 0) {
				var n = pending.Pop();
				if (all.Contains(n)) continue;
				all.Add(n);
				foreach (var d in GetDirectDependencies(n).Reverse()) pending.Push(d);
			}
			return all.ToArray();
		}
	}

	/// An asset load that finishes in the next frame.
	public class AssetBundleRequest : AsyncOperation
	{
		readonly Object loadedAsset;
		internal AssetBundleRequest(Object asset) {
			loadedAsset = asset;
			EngineLoop.Post(Finish);
		}
		public Object asset { get { return loadedAsset; } }
	}

	/// Downloaded bundles by version. Unity keys its cache by the bundle's file name, so a name or
	/// a URL ending in it find the same entries.
	public static class Caching
	{
		static readonly Dictionary<string, Dictionary<Hash128, byte[]>> cache = new Dictionary<string, Dictionary<Hash128, byte[]>>();

		static string Key(string url) {
			var path = url.Split('?')[0];
			return path.Substring(path.LastIndexOf('/') + 1);
		}
		internal static void Store(string url, Hash128 hash, byte[] bytes) {
			if (!cache.TryGetValue(Key(url), out var versions)) cache[Key(url)] = versions = new Dictionary<Hash128, byte[]>();
			versions[hash] = bytes;
		}
		internal static byte[] Find(string url, Hash128 hash) {
			return cache.TryGetValue(Key(url), out var versions) && versions.TryGetValue(hash, out var bytes) ? bytes : null;
		}

		public static bool IsVersionCached(string url, Hash128 hash) { return Find(url, hash) != null; }
		public static bool ClearCache() {
			cache.Clear();
			return true;
		}
	}

	public struct Hash128 : IEquatable<Hash128>
	{
		readonly ulong hi, lo;
		Hash128(ulong hi, ulong lo) { this.hi = hi; this.lo = lo; }

		/// Reads 32 hex digits (fewer are read as if padded with zeros on the right).
		public static Hash128 Parse(string hashString) {
			var s = (hashString ?? "").PadRight(32, '0');
			ulong.TryParse(s.Substring(0, 16), System.Globalization.NumberStyles.HexNumber, null, out var hi);
			ulong.TryParse(s.Substring(16, 16), System.Globalization.NumberStyles.HexNumber, null, out var lo);
			return new Hash128(hi, lo);
		}
		public override string ToString() { return hi.ToString("x16") + lo.ToString("x16"); }
		public bool Equals(Hash128 other) { return hi == other.hi && lo == other.lo; }
		public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
		public override int GetHashCode() { return hi.GetHashCode() ^ lo.GetHashCode(); }
	}
}
