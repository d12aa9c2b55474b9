// Stand-in for Unity's UnityEngine.Events: the UnityAction delegates and UnityEvent, the event
// a UI control raises. Invoke calls the listeners added at run time, in the order they were
// added; listeners added or removed while it runs take effect from the next Invoke, as in Unity.
// No scene is loaded here, so no event has persistent (editor-set) listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> listeners = new List<Delegate>();

		/// The number of listeners the scene set in the editor (not those added by AddListener).
		public int GetPersistentEventCount() { return 0; }

		public void RemoveAllListeners() { listeners.Clear(); }

		protected void AddCall(Delegate call) { if (call != null) listeners.Add(call); }
		protected void RemoveCall(Delegate call) { listeners.RemoveAll(l => l.Equals(call)); }

		protected Delegate[] Calls() { return listeners.ToArray(); }

		/// The copy Instantiate makes: none of the run-time listeners.
		internal UnityEventBase CopyForInstantiate() { return (UnityEventBase)Activator.CreateInstance(GetType()); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }
		public void Invoke() {
			foreach (UnityAction call in Calls()) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> call in Calls()) call(arg0);
		}
	}
}
