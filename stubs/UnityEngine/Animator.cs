// Stand-in for Unity's Animator and its state info: there are no animation clips, so a state has
// no length and has reached its end (normalizedTime 1) as soon as it plays; the animator holds the
// state played last and the parameters set, which is what the client's waits read.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public struct AnimatorStateInfo
	{
		internal int hash;
		public int fullPathHash { get { return hash; } }
		/// Clip-less states end at once.
		public float normalizedTime { get { return 1f; } }
		public float length { get { return 0f; } }
	}

	public struct AnimatorClipInfo
	{
		public float weight { get; internal set; }
	}

	public class Animator : Behaviour
	{
		RuntimeAnimatorController _controller;
		int _state;
		bool _played;
		internal readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

		/// A hash of a state or parameter name, the same in every run (FNV-1a of its characters).
		public static int StringToHash(string name) {
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		/// The controller set in the editor; without one given, a blank one named after the object.
		public RuntimeAnimatorController runtimeAnimatorController {
			get { return _controller ?? (_controller = new RuntimeAnimatorController { name = name }); }
			set { _controller = value; }
		}
		public AnimatorUpdateMode updateMode { get; set; }

		public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash, int layer, float normalizedTime) {
			_state = stateNameHash;
			_played = true;
		}

		public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }

		/// Back to the default state with the parameters cleared.
		public void Rebind() {
			_state = 0;
			_played = false;
			parameters.Clear();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { hash = _state }; }
		/// The clip of the state played, none before a state is played.
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) {
			return _played ? new[] { new AnimatorClipInfo { weight = 1f } } : new AnimatorClipInfo[0];
		}
	}
}
