// Stand-in for Unity's player loop. Unity itself runs the frames; here RunFrame runs one frame
// (only host/ and tests call it): Start of new behaviours, FixedUpdate once per fixed time step
// (Time.fixedDeltaTime) passed, Update, the coroutines, LateUpdate, the end-of-frame coroutines,
// then the objects destroyed during the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// A frame lasts the real time since the previous frame, at most this long (Unity's
		/// Time.maximumDeltaTime).
		const float maximumDeltaTime = 1f / 3f;
		static float lastFrameAt = -1f;
		static float fixedTimeLeft;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> liveBehaviours = new List<Behaviour>();
		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Queue<Action> posted = new Queue<Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// Per-frame work of the other stand-ins (tweens, Rx), run after the behaviours' Update.
		internal static event Action Updated;
		internal static event Action LateUpdated;

		public static void RunFrame() {
			var now = Time.realtimeSinceStartup;
			Time.Advance(lastFrameAt < 0f ? 0f : Math.Min(now - lastFrameAt, maximumDeltaTime));
			lastFrameAt = now;
			foreach (var a in TakePosted()) Guard(a);
			foreach (var b in liveBehaviours.ToArray()) {
				if (b.live && !b.started && !b.destroyed) {
					b.started = true;
					var start = FindMethod(b.GetType(), "Start", 0);
					if (start == null) continue;
					if (typeof(IEnumerator).IsAssignableFrom(start.ReturnType))
						Guard(() => ((MonoBehaviour)b).StartCoroutine((IEnumerator)start.Invoke(b, null)));
					else Send(b, "Start");
				}
			}
			for (fixedTimeLeft += Time.deltaTime; fixedTimeLeft >= Time.fixedDeltaTime; fixedTimeLeft -= Time.fixedDeltaTime)
				foreach (var b in liveBehaviours.ToArray()) if (b.live && b.started) Send(b, "FixedUpdate");
			foreach (var b in liveBehaviours.ToArray()) if (b.live && b.started) Send(b, "Update");
			Updated?.Invoke();
			foreach (var c in running.ToArray()) if (!c.done && !(c.waitingOn is WaitForEndOfFrame) && Ready(c)) Step(c);
			foreach (var b in liveBehaviours.ToArray()) if (b.live && b.started) Send(b, "LateUpdate");
			LateUpdated?.Invoke();
			foreach (var c in running.ToArray()) if (!c.done && c.waitingOn is WaitForEndOfFrame && Alive(c)) Step(c);
			running.RemoveAll(c => c.done);
			foreach (var pair in pendingDestroy.ToArray()) {
				if (pair.Value > Time.time) continue;
				pendingDestroy.Remove(pair);
				DestroyNow(pair.Key);
			}
		}

		/// Runs an action on the main thread at the start of the next frame (for answers that
		/// arrive on other threads). What those actions post waits for the frame after.
		internal static void Post(Action action) { lock (posted) posted.Enqueue(action); }
		static Action[] TakePosted() {
			lock (posted) {
				var batch = posted.ToArray();
				posted.Clear();
				return batch;
			}
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static List<GameObject> LiveObjects() { return objects.FindAll(o => !o.destroyed); }

		internal static void Live(Behaviour b, bool live) {
			if (live) liveBehaviours.Add(b); else liveBehaviours.Remove(b);
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters) {
			var key = type.FullName + "." + name + "/" + parameters;
			if (methods.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
			methods[key] = found;
			return found;
		}

		/// Calls a message method (Awake, Update, OnDestroy ...) if the behaviour has one; an
		/// exception is logged and the frame goes on, as in Unity.
		internal static void Send(object target, string name, params object[] args) {
			var m = FindMethod(target.GetType(), name, args.Length);
			if (m == null) return;
			Guard(() => {
				var r = m.Invoke(target, args.Length == 0 ? null : args);
				if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
			});
		}
		static void Guard(Action a) {
			try { a(); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
		}

		/// Sends OnApplicationPause/OnApplicationQuit style messages to every live behaviour.
		public static void Broadcast(string message, params object[] args) {
			foreach (var b in liveBehaviours.ToArray()) Send(b, message, args);
		}

		internal static void StartRoutine(Coroutine c) {
			running.Add(c);
			Step(c);
		}
		static bool Alive(Coroutine c) {
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Stop(); return false; }
			return true;
		}
		static bool Ready(Coroutine c) {
			if (!Alive(c)) return false;
			var w = c.waitingOn;
			if (w is Coroutine child) return child.done;
			if (w is AsyncOperation op) return op.isDone;
			if (w is WaitForSeconds) return Time.time >= c.resumeTime;
			return Time.frameCount >= c.resumeFrame;
		}
		static void Step(Coroutine c) {
			object current;
			try {
				if (!c.routine.MoveNext()) { c.Stop(); return; }
				current = c.routine.Current;
			} catch (Exception e) {
				Debug.LogException(e);
				c.Stop();
				return;
			}
			c.waitingOn = current;
			c.resumeFrame = Time.frameCount + 1;
			if (current is WaitForSeconds ws) c.resumeTime = Time.time + ws.seconds;
			else if (current is IEnumerator nested) {
				var child = new Coroutine(c.owner, nested);
				c.owner.coroutines.Add(child);
				c.waitingOn = child;
				StartRoutine(child);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay) {
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		/// Destroys an object now: OnDisable and OnDestroy of its behaviours, its children first.
		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) DestroyComponent(c);
				go.transform.parent?.Children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			} else if (obj is Transform t) {
				DestroyNow(t.gameObject);
			} else if (obj is Component c) {
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			} else obj.destroyed = true;
		}
		static void DestroyComponent(Component c) {
			if (c.destroyed) return;
			if (c is Behaviour b) {
				if (b.live) { b.live = false; liveBehaviours.Remove(b); Send(b, "OnDisable"); }
				if (b is MonoBehaviour mb) mb.StopAllCoroutines();
				if (b.awoken) Send(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		/// Destroys every object that a scene load does not keep (DontDestroyOnLoad).
		internal static void UnloadScene() {
			foreach (var go in LiveObjects())
				if (go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
		}
	}
}
