/*
 * Sound effect scaled by the user's SE level (0 when SE is muted). It limits simultaneous copies
 * of one effect, and when every source is busy it steals a source by priority.
 */
using System.Linq;

using UnityEngine;

using Jalriren.Util;
using Jalriren.Core;

namespace Jalriren.Sound
{
	public class SE : Sound
	{
		private readonly SEData _data;

		public SE(SEData data, System.Collections.Generic.List<AudioSource> audioSourceList, System.Collections.Generic.List<Sound> playingSoundList, System.Collections.Generic.List<Sound> pauseSoundList)
			: base(data, audioSourceList, playingSoundList, pauseSoundList)
		{
			_data = data;
		}

		public SEData data
		{
			get { return _data; }
		}

		public override float volume
		{
			get
			{
				var volumes = Settings.Instance.volumes;
				return volumes.isMuteSE ? 0f : (base.volume * volumes.se);
			}
		}
		
		protected override void FindSourceAndPlay(float fromSec=0f)
		{
			// A sound that is already playing restarts on its own source without any limit check.
			if ( isPlaying )
				PlayOnAudioSource(source, fromSec);
			else
			{
				// Same-name copies are counted from the playing list, which keeps the order sounds
				// were added, so First() below is the earliest still playing.
				var seList = playingSoundList.Cast<SE>().Where(se => se.data.name == data.name).Cast<SE>().ToList();
				
				// 現在、全く同じSEの再生数が最大ポリフォニー以上の場合、同期間で最初に再生されたSEを止めて、インスタンス使い回し
				if ( data.polyphony <= seList.Count)
				{
					// Example: with polyphony 2 and two copies playing, firstNotePriority drops
					// the new play; otherwise the oldest copy is stopped and its source reused.
					if ( data.firstNotePriority )
						return;
					var sePlaying = seList.First();
					if ( sePlaying != null )
					{
						var source = sePlaying.source;
						sePlaying.Stop();
						PlayOnAudioSource(source, fromSec);
						return;
					}
				}
				
				var emptySource = audioSourceList.Where(source => !source.isPlaying).FirstOrDefault();
				if ( emptySource != null )
					PlayOnAudioSource(emptySource, fromSec);
				else
				{
					// With all sources busy, the first SE whose priority value is at least the new
					// one's is replaced; with no such SE, nothing plays.
					var sePlaying = playingSoundList.Cast<SE>().FirstOrDefault(se => se.data.priority >= data.priority);
					// Lower numbers are more important for AudioSource, so a playing 128 gives way
					// to a new 100 but a playing 50 does not.
					if ( sePlaying != null )
					{
						var source = sePlaying.source;
						sePlaying.Stop();
						PlayOnAudioSource(source, fromSec);
						return;
					}
				}
			}
		}
		
		protected override void PlayOnAudioSource(AudioSource source, float fromSec=0f)
		{
			source.priority = data.priority;
			base.PlayOnAudioSource(source, fromSec);
		}
	}
}
