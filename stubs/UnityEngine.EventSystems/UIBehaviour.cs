// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour: the base of the UI components, whose
// lifecycle messages (Awake, OnEnable, Start, OnDisable, OnDestroy) are virtual so the UI classes
// and the client's subclasses override them. The engine stand-in's frames call them by name.
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }

		/// A copy made by Instantiate gets its own events: the scene's persistent listeners come
		/// along, the listeners added at run time stay with the original, as in Unity.
		internal override void ResetForCopy(GameObject go) {
			base.ResetForCopy(go);
			for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.GetValue(this) is UnityEventBase e) f.SetValue(this, e.CopyForInstantiate());
			ResetState();
		}
		/// Clears the run-time state a copy must not share with its original.
		internal virtual void ResetState() { }
	}
}
