// Stand-in for Unity's rendering components (Camera, Renderer, SpriteRenderer, MeshRenderer,
// ParticleSystem, Light, and UnityEngine.Rendering.SortingGroup): nothing is drawn; they hold the
// values the client sets. A camera maps points as an orthographic camera over the whole Screen.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// The first enabled camera tagged "MainCamera", as in Unity.
		public static Camera main {
			get {
				foreach (var go in EngineLoop.LiveObjects()) {
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					var c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		float PixelWidth { get { return Screen.width * rect.width; } }
		float PixelHeight { get { return Screen.height * rect.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 p) {
			float halfH = orthographicSize, halfW = orthographicSize * PixelWidth / PixelHeight;
			var local = new Vector3((p.x - 0.5f) * 2f * halfW, (p.y - 0.5f) * 2f * halfH, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p) {
			float halfH = orthographicSize, halfW = orthographicSize * PixelWidth / PixelHeight;
			var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(local.x / (2f * halfW) + 0.5f, local.y / (2f * halfH) + 0.5f, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			return ViewportToWorldPoint(new Vector3((p.x - rect.x * Screen.width) / PixelWidth, (p.y - rect.y * Screen.height) / PixelHeight, p.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			var v = WorldToViewportPoint(p);
			return new Vector3(rect.x * Screen.width + v.x * PixelWidth, rect.y * Screen.height + v.y * PixelHeight, v.z);
		}
	}

	public class Renderer : Component
	{
		Material[] _materials = new Material[0];
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		/// <summary>
		/// Unlike Unity, whose material getter makes a copy of the first material for this renderer
		/// alone, this stub returns the shared material itself, so a change to it reaches every
		/// renderer that holds it.
		/// </summary>
		public Material material {
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { _materials = new[] { value }; }
		}
		public Material[] materials { get { return _materials; } set { _materials = value; } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class ParticleSystem : Component
	{
		bool _emitting = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		/// A view on the system's emission, as Unity's module structs are: setting it sets the system.
		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get { return system._emitting; } set { system._emitting = value; } }
		}
	}

	public sealed class Light : Behaviour
	{
	}
}

namespace UnityEngine.Rendering
{
	public sealed class SortingGroup : Behaviour
	{
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}
}
