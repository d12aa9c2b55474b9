// Stand-in for Unity's UnityEngine.JsonUtility and ISerializationCallbackReceiver, following the
// Unity serializer's rules: the fields written and read are the public ones and the
// [SerializeField] private ones (base class first), not static, readonly, const or [NonSerialized];
// properties are ignored. Field types: primitives, strings, enums (as numbers), Unity's value
// types (Vector2, Color ...), [Serializable] non-generic classes and structs, and arrays and
// List<T> of those; other fields are skipped. Keys missing from the JSON leave fields as they are,
// except that, as Unity does not keep null for them, a null serializable class, array or list
// field is given an empty one (down to Unity's depth limit of 10). OnBeforeSerialize and
// OnAfterDeserialize are called on every object written or read. Parsing and writing are handed
// on to System.Text.Json's JsonDocument and Utf8JsonWriter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public static class JsonUtility
	{
		const int DepthLimit = 10;

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type) {
			if (string.IsNullOrEmpty(json)) return null;
			if (typeof(Object).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			var target = New(type);
			return Read(json, target);
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite) {
			if (objectToOverwrite == null) throw new ArgumentNullException("objectToOverwrite");
			if (string.IsNullOrEmpty(json)) return;
			Read(json, objectToOverwrite);
		}

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint) {
			if (obj == null) return "";
			var stream = new MemoryStream();
			var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (var writer = new Utf8JsonWriter(stream, options)) WriteObject(writer, obj, 0);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static object Read(string json, object target) {
			JsonDocument doc;
			try {
				doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
			} catch (JsonException e) {
				throw new ArgumentException("JSON parse error: " + e.Message);
			}
			using (doc) {
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
				return ReadObject(doc.RootElement, target, 0);
			}
		}

		/// The fields Unity serializes, base class first, in declaration order.
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		static List<FieldInfo> Fields(Type type) {
			lock (fieldCache) {
				if (fieldCache.TryGetValue(type, out var found)) return found;
				var list = new List<FieldInfo>();
				var chain = new List<Type>();
				for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object) && t != typeof(Component)
					&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
				foreach (var t in chain)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
						if (!IsSerializable(f.FieldType)) continue;
						list.Add(f);
					}
				fieldCache[type] = list;
				return list;
			}
		}

		static bool IsPrimitive(Type t) { return t.IsPrimitive || t == typeof(string) || t.IsEnum; }
		static bool IsUnityValue(Type t) { return t.IsValueType && t.Namespace == "UnityEngine"; }
		static bool IsComposite(Type t) {
			return IsUnityValue(t) || !t.IsAbstract && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t) && !IsPrimitive(t)
				&& t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
		}
		static bool IsElement(Type t) { return IsPrimitive(t) || IsComposite(t); }
		static Type ListElement(Type t) {
			if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}
		static bool IsSerializable(Type t) {
			var e = ListElement(t);
			return e != null ? IsElement(e) : IsElement(t);
		}

		static object ReadObject(JsonElement json, object target, int depth) {
			foreach (var f in Fields(target.GetType())) {
				if (json.TryGetProperty(f.Name, out var value)) {
					if (ReadValue(value, f.FieldType, f.GetValue(target), depth + 1, out var result)) f.SetValue(target, result);
				} else if (f.GetValue(target) == null && depth + 1 < DepthLimit && !IsPrimitive(f.FieldType)) {
					f.SetValue(target, Empty(f.FieldType, depth + 1));
				}
			}
			if (target is ISerializationCallbackReceiver receiver) receiver.OnAfterDeserialize();
			return target;
		}

		/// A new object of the type: through its parameterless constructor, or, as Unity makes a
		/// serializable class that has none, with no constructor run.
		static object New(Type type) {
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		/// An empty value for a field Unity never leaves null (arrays, lists, serializable classes).
		static object Empty(Type type, int depth) {
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			var o = New(type);
			if (ListElement(type) != null) return o;
			foreach (var f in Fields(type))
				if (f.GetValue(o) == null && depth + 1 < DepthLimit && !IsPrimitive(f.FieldType)) f.SetValue(o, Empty(f.FieldType, depth + 1));
			if (o is ISerializationCallbackReceiver receiver) receiver.OnAfterDeserialize();
			return o;
		}

		/// Reads a JSON value as the given type; false when the value does not fit it (the field keeps its value).
		static bool ReadValue(JsonElement json, Type type, object current, int depth, out object result) {
			result = null;
			var element = ListElement(type);
			if (element != null) {
				if (json.ValueKind == JsonValueKind.Null) { result = Empty(type, depth); return true; }
				if (json.ValueKind != JsonValueKind.Array) return false;
				var items = new List<object>();
				foreach (var item in json.EnumerateArray())
					items.Add(ReadValue(item, element, null, depth, out var v) ? v : Default(element, depth));
				if (type.IsArray) {
					var arr = Array.CreateInstance(element, items.Count);
					for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
					result = arr;
				} else {
					var list = (IList)Activator.CreateInstance(type);
					foreach (var v in items) list.Add(v);
					result = list;
				}
				return true;
			}
			if (type == typeof(string)) {
				if (json.ValueKind == JsonValueKind.String) { result = json.GetString(); return true; }
				if (json.ValueKind == JsonValueKind.Null) return true;
				return false;
			}
			if (type == typeof(bool)) {
				if (json.ValueKind != JsonValueKind.True && json.ValueKind != JsonValueKind.False) return false;
				result = json.GetBoolean();
				return true;
			}
			if (type.IsEnum || type.IsPrimitive) {
				if (json.ValueKind != JsonValueKind.Number) return false;
				var numeric = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
				object n;
				if (numeric == typeof(float)) n = (float)json.GetDouble();
				else if (numeric == typeof(double)) n = json.GetDouble();
				else if (json.TryGetInt64(out var l)) n = Convert.ChangeType(l, numeric);
				else if (numeric == typeof(ulong) && json.TryGetUInt64(out var ul)) n = ul;
				else n = Convert.ChangeType(Math.Truncate(json.GetDouble()), numeric);
				result = type.IsEnum ? Enum.ToObject(type, n) : n;
				return true;
			}
			if (json.ValueKind == JsonValueKind.Null) { result = current ?? Empty(type, depth); return true; }
			if (json.ValueKind != JsonValueKind.Object) return false;
			if (depth >= DepthLimit) return false;
			result = ReadObject(json, current ?? New(type), depth);
			return true;
		}

		static object Default(Type type, int depth) {
			if (type == typeof(string)) return "";
			if (type.IsValueType) return Activator.CreateInstance(type);
			return Empty(type, depth);
		}

		static void WriteObject(Utf8JsonWriter w, object obj, int depth) {
			if (obj is ISerializationCallbackReceiver receiver) receiver.OnBeforeSerialize();
			w.WriteStartObject();
			foreach (var f in Fields(obj.GetType())) {
				if (depth + 1 >= DepthLimit && !IsPrimitive(f.FieldType)) continue;
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type type, int depth) {
			var element = ListElement(type);
			if (element != null) {
				w.WriteStartArray();
				if (v != null) foreach (var item in (IEnumerable)v) WriteValue(w, item, element, depth);
				w.WriteEndArray();
				return;
			}
			if (type == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
			if (type == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
			if (type.IsEnum) v = Convert.ChangeType(v, Enum.GetUnderlyingType(type));
			switch (v) {
				case float f: w.WriteNumberValue(f); return;
				case double d: w.WriteNumberValue(d); return;
				case ulong ul: w.WriteNumberValue(ul); return;
				case char c: w.WriteNumberValue(c); return;
				case IConvertible _ when type.IsPrimitive || type.IsEnum: w.WriteNumberValue(Convert.ToInt64(v)); return;
			}
			WriteObject(w, v ?? New(type), depth);
		}
	}
}
