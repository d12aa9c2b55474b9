// Stand-in for Unity's UnityEngine.Object: the base of every engine object. Unity's == null is
// true for an object that was destroyed; Instantiate copies a GameObject's tree with its
// components; Destroy takes effect at the end of the frame, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a)) return IsNull(b);
			return !IsNull(b) && ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) return;
			EngineLoop.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) {
			if (IsNull(obj)) return;
			EngineLoop.DestroyNow(obj);
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target) {
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// The root is marked even when target is a child. Unity's DontDestroyOnLoad does not
			// keep a non-root object; it only warns.
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) {
			foreach (var go in EngineLoop.LiveObjects()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (var c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays); }
		public static Object Instantiate(Object original) { return Clone(original, null, false); }

		/// Copies a GameObject tree (or the tree a component stands on) and every component in it;
		/// references between objects of the copied tree are pointed at their copies.
		static Object Clone(Object original, Transform parent, bool worldPositionStays) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) {
				var copy = (Object)original.MemberwiseClone();
				copy.destroyed = false;
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var cloneGo = CopyTree(srcGo, map);
			cloneGo.name = srcGo.name + "(Clone)";
			foreach (var pair in map) {
				if (pair.Key is Component) RemapFields(pair.Value, map);
			}
			// The copies were built inactive so that nothing woke before the whole tree was there.
			foreach (var pair in map)
				if (pair.Key is GameObject g) ((GameObject)pair.Value).activeSelfValue = g.activeSelf;
			if (parent != null) cloneGo.transform.SetParent(parent, worldPositionStays);
			cloneGo.Activate(true);
			return original is GameObject ? (Object)cloneGo : map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map) {
			var go = new GameObject(src.name, true);
			if (src.transform.GetType() != typeof(Transform)) go.AddComponent(src.transform.GetType());
			go.activeSelfValue = false;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyLocalFrom(src.transform);
			foreach (var c in src.components) {
				if (c is Transform || c.destroyed) continue;
				// Every field is copied, private and non-serialized ones too. Unity's Instantiate
				// copies only serialized fields.
				var copy = (Component)c.MemberwiseClone();
				copy.destroyed = false;
				copy.ResetForCopy(go);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform) {
				var childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParent(go.transform, false);
			}
			return go;
		}

		/// Points the copy's references at the copies of the tree, and gives it its own arrays,
		/// lists and dictionaries (Unity's copy never shares them with the original).
		static void RemapFields(Object target, Dictionary<Object, Object> map) {
			for (var type = target.GetType(); type != null && type != typeof(Component); type = type.BaseType) {
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					var v = f.GetValue(target);
					if (v is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(target, mapped);
					else if (v is Array arr) {
						var copy = (Array)arr.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
						f.SetValue(target, copy);
					}
					else if (v is System.Collections.IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
						var copy = (System.Collections.IList)Activator.CreateInstance(v.GetType());
						foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var m) ? m : e);
						f.SetValue(target, copy);
					}
					else if (v is System.Collections.IDictionary dict && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
						var copy = (System.Collections.IDictionary)Activator.CreateInstance(v.GetType(), v.GetType().GetProperty("Comparer").GetValue(v));
						foreach (System.Collections.DictionaryEntry e in dict) copy[e.Key] = e.Value is Object eo && map.TryGetValue(eo, out var m) ? m : e.Value;
						f.SetValue(target, copy);
					}
				}
			}
		}
	}
}
