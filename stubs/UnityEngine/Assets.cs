// Stand-in for Unity's asset classes (Texture, Texture2D, Sprite, Material, Shader,
// ScriptableObject): art cannot be had, so these are blank placeholders that keep their name and
// the values the client sets; no pixel is ever drawn or read.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
		/// Reading pixels from the screen: there is no screen, the texture stays blank.
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		/// The sprite's box in world units, around its pivot.
		public Bounds bounds {
			get {
				var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}

		/// pivot is given relative to the rect (0..1), as Unity's Sprite.Create takes it.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite {
				name = texture != null ? texture.name : "",
				texture = texture,
				rect = rect,
				pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
				pixelsPerUnit = 100f
			};
		}
		/// A blank sprite standing for one loaded by name.
		internal static Sprite Blank(string name) {
			return Create(new Texture2D(0, 0) { name = name }, new Rect(0f, 0f, 0f, 0f), new Vector2(0.5f, 0.5f));
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public Color GetColor(string name) { return properties.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) {
			var o = (ScriptableObject)Activator.CreateInstance(type);
			o.name = "";
			return o;
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}
}
