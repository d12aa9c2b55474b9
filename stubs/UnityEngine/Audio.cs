// Stand-in for Unity's AudioSource, AudioClip and UnityEngine.Audio.AudioMixerGroup: nothing is
// heard. A source holds the clip and settings the client sets, and its play position runs with
// the frames' unscaled time times its pitch; a blank clip has no length, so a source that does not
// loop stops playing after the frame it started in.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get { return 0f; } }
		public int frequency { get { return 44100; } }
		/// A blank clip standing for one loaded by name.
		internal static AudioClip Blank(string name) { return new AudioClip { name = name }; }
	}

	public sealed class AudioSource : Behaviour
	{
		bool _playing;
		int _playFrame;
		float _time, _since, _pitch = 1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		float Elapsed { get { return _playing ? (Time.unscaledTime - _since) * _pitch : 0f; } }
		float Length { get { return clip != null ? clip.length : 0f; } }

		public float pitch {
			get { return _pitch; }
			set { _time += Elapsed; _since = Time.unscaledTime; _pitch = value; }
		}
		/// The play position in seconds.
		public float time {
			get {
				var t = _time + Elapsed;
				return loop && Length > 0f ? t % Length : Math.Min(t, Length);
			}
			set { _time = value; _since = Time.unscaledTime; }
		}
		public int timeSamples {
			get { return (int)(time * (clip != null ? clip.frequency : 0)); }
			set { time = clip != null ? value / (float)clip.frequency : 0f; }
		}
		public bool isPlaying {
			get { return _playing && clip != null && (loop || Time.frameCount == _playFrame || _time + Elapsed < Length); }
		}

		/// Plays the clip from the position set.
		public void Play() {
			_playing = true;
			_playFrame = Time.frameCount;
			_since = Time.unscaledTime;
		}
		public void Stop() {
			_playing = false;
			_time = 0f;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}
}
