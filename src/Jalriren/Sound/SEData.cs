/*
 * Inspector settings for an effect: AudioSource priority (1–256), how many copies may sound at
 * once (1–4), and whether the earliest copy keeps its place at that limit.
 */
using UnityEngine;

namespace Jalriren.Sound
{
	public class SEData : SoundData
	{
		// / \brief プライオリティ
		[SerializeField, Range(1f, 256f)] private int _priority;

		// / \brief 最大ポリフォニー
		[SerializeField, Range(1f, 4f)] private int _polyphony;

		// / \brief アサインは最初に強くする
		[SerializeField] private bool _firstNotePriority;

		public int priority {
			get {
				return _priority;
			}
		}
		public int polyphony {
			get {
				return _polyphony;
			}
		}
		public bool firstNotePriority {
			get {
				return _firstNotePriority;
			}
		}

		// / \brief リセット
		protected void Reset()
		{
			// Defaults: full volume, no loop, priority 128, one voice.
			_originalVolume = 1f;
			_loop = false;
			_loopStartSamplePoint = 0;
			_loopEndSamplePoint = 0;
			_priority = 128;
			_polyphony = 1;
			_firstNotePriority = false;
		}
	}
}
