// Stand-in for Unity's UnityEngine.Resources: the game's built-in assets cannot be had, so every path loads a blank placeholder of the type asked for (a prefab is a blank
// GameObject outside the scene), named after the path's last part. The placeholders of loaded
// assets are made here for AssetBundle too.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static Object Load(string path, Type systemTypeInstance) {
			return Placeholder.Create(path.Substring(path.LastIndexOf('/') + 1), systemTypeInstance);
		}

		/// Nothing is held apart from what the client references; finishes in the next frame.
		public static AsyncOperation UnloadUnusedAssets() {
			var op = new AsyncOperation();
			EngineLoop.Post(op.Finish);
			return op;
		}
	}

	static class Placeholder
	{
		/// A blank asset of the type asked for; untyped loads give a prefab (GameObject).
		internal static Object Create(string name, Type type) {
			if (type == null || type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, false);
			if (typeof(Component).IsAssignableFrom(type)) {
				var prefab = new GameObject(name, false);
				return prefab.AddComponent(type);
			}
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(0, 0) { name = name };
			if (type == typeof(Sprite)) return Sprite.Blank(name);
			if (type == typeof(AudioClip)) return AudioClip.Blank(name);
			if (typeof(ScriptableObject).IsAssignableFrom(type)) {
				var so = ScriptableObject.CreateInstance(type);
				so.name = name;
				return so;
			}
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
	}
}
