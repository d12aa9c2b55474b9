// Stand-in for Unity's UnityEngine.GameObject: a node of the object tree holding components;
// SetActive runs the components' OnEnable/OnDisable (and Awake on first activation) as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keptOnLoad;
		Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		/// An object outside the scene (inScene false) is an asset, such as a loaded prefab: it is
		/// never found, active in the hierarchy or unloaded, and its behaviours never run.
		internal GameObject(string name, bool inScene) {
			this.name = name;
			this.inScene = inScene;
			_transform = new Transform();
			_transform.Attach(this);
			components.Add(_transform);
			if (inScene) EngineLoop.Register(this);
		}
		internal readonly bool inScene;

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any number is kept here, while Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, while Unity throws when the tag is not defined in its tag
		/// manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy {
			get {
				if (destroyed || !inScene) return false;
				for (var t = _transform; t != null; t = t.parent)
					if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}

		public void SetActive(bool value) {
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Activate(false);
		}

		/// Brings every behaviour of this tree in line with its active state (Awake, OnEnable, OnDisable).
		internal void Activate(bool unused) {
			var snapshot = new List<Component>(components);
			foreach (var c in snapshot) if (c is Behaviour b) b.RefreshState();
			foreach (Transform child in new List<Transform>(_transform.Children))
				child.gameObject.Activate(unused);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			if (type == typeof(Transform)) return _transform;
			if (typeof(Transform).IsAssignableFrom(type)) {
				if (type.IsInstanceOfType(_transform)) return _transform;
				var replacement = (Transform)Activator.CreateInstance(type);
				replacement.Attach(this);
				replacement.TakeOver(_transform);
				components[components.IndexOf(_transform)] = replacement;
				_transform = replacement;
				return replacement;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var required in r.types)
					if (GetComponent(required) == null) AddComponent(required);
			var c = (Component)Activator.CreateInstance(type);
			c.Attach(this);
			components.Add(c);
			if (c is Behaviour b) b.RefreshState();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) {
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Collect<T>(false, true).ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) {
			var all = Collect<T>(true, includeInactive);
			return all.Count > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive).ToArray(); }
		public Component[] GetComponentsInChildren(Type type) {
			return Collect<Component>(true, false).FindAll(type.IsInstanceOfType).ToArray();
		}
		public T GetComponentInParent<T>() {
			for (var t = _transform; t != null; t = t.parent) {
				if (!t.gameObject.activeInHierarchy) continue;
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		List<T> Collect<T>(bool children, bool includeInactive) {
			var list = new List<T>();
			Collect(list, children, includeInactive);
			return list;
		}
		void Collect<T>(List<T> list, bool children, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return;
			foreach (var c in components) if (!c.destroyed && c is T t) list.Add(t);
			if (!children) return;
			foreach (Transform child in _transform.Children) child.gameObject.Collect(list, true, includeInactive);
		}

		/// Finds an active object by name, or by a path such as "/Canvas/Menu" (from a root) or "Canvas/Menu".
		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				var rooted = name.StartsWith("/");
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var go in EngineLoop.LiveObjects()) {
					if (go.transform.parent != null || go.name != parts[0] || !go.activeInHierarchy) continue;
					var t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				if (rooted) return null;
				foreach (var go in EngineLoop.LiveObjects()) {
					if (!go.activeInHierarchy || go.name != parts[0]) continue;
					var t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (var go in EngineLoop.LiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array here, and null in FindWithTag, where
		/// Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return EngineLoop.LiveObjects().FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
		public static GameObject FindWithTag(string tag) {
			foreach (var go in EngineLoop.LiveObjects())
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}
}
