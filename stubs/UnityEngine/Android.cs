// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: there is no Java VM here; an object
// keeps its class name and the calls made on it, and answers nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal readonly string className;
		internal readonly List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) { calls.Add(new KeyValuePair<string, object[]>(methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { calls.Add(new KeyValuePair<string, object[]>(methodName, args)); }
		/// A static field holding a Java object answers an object standing for it; other values are their default.
		public T GetStatic<T>(string fieldName) {
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
