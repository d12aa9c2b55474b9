// Stand-in for Unity's UnityEngine.Component: a part of a GameObject; its name is the object's.
namespace UnityEngine
{
	public class Component : Object
	{
		GameObject _gameObject;

		internal virtual void Attach(GameObject go) { _gameObject = go; }
		/// A copy made by Instantiate starts over on its new object.
		internal virtual void ResetForCopy(GameObject go) { _gameObject = go; }

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject?.transform; } }
		public override string name {
			get { return _gameObject?.name; }
			set { if (_gameObject != null) _gameObject.name = value; }
		}

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
	}
}
