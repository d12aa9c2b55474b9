// Stand-in for Unity's UnityEngine.Behaviour and MonoBehaviour: the script lifecycle (Awake and
// OnEnable when added to an active object, Start before the first Update, Update, LateUpdate,
// OnDisable, OnDestroy) and coroutines, driven by EngineLoop's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, started, live;

		public bool enabled {
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; RefreshState(); }
		}
		public bool isActiveAndEnabled { get { return live; } }

		internal override void ResetForCopy(GameObject go) {
			base.ResetForCopy(go);
			awoken = started = live = false;
		}

		/// Runs Awake on the first activation of its object, then OnEnable/OnDisable as the
		/// behaviour becomes live (object active in the hierarchy and behaviour enabled) or not.
		internal void RefreshState() {
			if (destroyed || gameObject == null) return;
			bool active = gameObject.activeInHierarchy;
			if (active && !awoken) {
				awoken = true;
				EngineLoop.Send(this, "Awake");
				if (destroyed) return;
			}
			bool shouldBeLive = active && _enabled;
			if (shouldBeLive && !live) {
				live = true;
				EngineLoop.Live(this, true);
				EngineLoop.Send(this, "OnEnable");
			} else if (!shouldBeLive && live) {
				live = false;
				EngineLoop.Live(this, false);
				EngineLoop.Send(this, "OnDisable");
				if (!active && this is MonoBehaviour mb) mb.StopAllCoroutines();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();

		/// A copy made by Instantiate runs none of the original's coroutines.
		internal override void ResetForCopy(GameObject go) {
			base.ResetForCopy(go);
			coroutines = new List<Coroutine>();
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) throw new ArgumentNullException("routine");
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			coroutines.Add(c);
			EngineLoop.StartRoutine(c);
			return c;
		}
		public Coroutine StartCoroutine(string methodName) {
			var m = EngineLoop.FindMethod(GetType(), methodName, 0);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine) {
			foreach (var c in coroutines.ToArray()) if (c.routine == routine) c.Stop();
		}
		public void StopAllCoroutines() {
			foreach (var c in coroutines.ToArray()) c.Stop();
		}
	}
}
