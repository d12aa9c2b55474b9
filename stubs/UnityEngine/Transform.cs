// Stand-in for Unity's UnityEngine.Transform: parent, children and local position, rotation and
// scale; world values are computed through the parents as Unity defines them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> Children = new List<Transform>();
		public virtual Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal void CopyLocalFrom(Transform other) {
			localPosition = other.localPosition;
			localRotation = other.localRotation;
			localScale = other.localScale;
			CopyExtraFrom(other);
		}
		internal virtual void CopyExtraFrom(Transform other) { }

		/// Takes the place of the transform a GameObject had (AddComponent of a RectTransform).
		internal void TakeOver(Transform old) {
			_parent = old._parent;
			CopyLocalFrom(old);
			if (_parent != null) _parent.Children[_parent.Children.IndexOf(old)] = this;
			foreach (var c in old.Children) { c._parent = this; Children.Add(c); }
			old.Children.Clear();
			old._parent = null;
		}

		public Transform parent {
			get { return _parent; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == _parent) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			_parent?.Children.Remove(this);
			_parent = p;
			p?.Children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				var ps = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (gameObject != null && !gameObject.destroyed) gameObject.Activate(false);
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform root {
			get { var t = this; while (t._parent != null) t = t._parent; return t; }
		}
		public int childCount { get { return Children.Count; } }
		public Transform GetChild(int index) { return Children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(Children).GetEnumerator(); }

		/// Finds a child by name, or a descendant by a path such as "Panel/Button"; inactive ones too.
		public Transform Find(string path) {
			Transform t = this;
			foreach (var part in path.Split('/')) {
				if (part.Length == 0) continue;
				Transform found = null;
				foreach (var c in t.Children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public int GetSiblingIndex() { return _parent == null ? 0 : _parent.Children.IndexOf(this); }
		public void SetSiblingIndex(int index) {
			if (_parent == null) return;
			_parent.Children.Remove(this);
			_parent.Children.Insert(Mathf.Clamp(index, 0, _parent.Children.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 lossyScale {
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>
		/// Unity maps points through the full local-to-world matrix, while this stub scales by
		/// lossyScale and then rotates, so the two differ for a rotated child under a parent with
		/// non-uniform scale, a skew that lossyScale cannot hold.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			var local = Quaternion.Inverse(rotation) * (p - position);
			var s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
	}
}
