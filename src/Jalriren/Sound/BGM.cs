/*
 * Music track whose volume is the base volume times the user's BGM level, or 0 when BGM is muted;
 * it claims sources at the highest AudioSource priority and restarts on its own source when played
 * again.
 */
using System.Linq;

using UnityEngine;

using Jalriren.Util;
using Jalriren.Core;

namespace Jalriren.Sound
{
	public class BGM : Sound
	{
		private readonly BGMData _data;

		public BGM(BGMData data, System.Collections.Generic.List<AudioSource> audioSourceList, System.Collections.Generic.List<Sound> playingSoundList, System.Collections.Generic.List<Sound> pauseSoundList)
			: base(data, audioSourceList, playingSoundList, pauseSoundList)
		{
			_data = data;
		}

		public BGMData data
		{
			get { return _data; }
		}

		public override float volume
		{
			get
			{
				var volumes = Settings.Instance.volumes;
				// Example: base 0.8 with a BGM setting of 0.5 gives 0.4.
				return volumes.isMuteBGM ? 0f : (base.volume * volumes.bgm);
			}
		}
		
		/// <summary>
		/// With no idle source, the first source is taken over and the track holding it is stopped.
		/// </summary>
		protected override void FindSourceAndPlay(float fromSec=0f)
		{
			if ( isPlaying )
				PlayOnAudioSource(source, fromSec);
			else
			{
				var emptySource = audioSourceList.Where(source => !source.isPlaying).FirstOrDefault();
				if ( emptySource != null )
					PlayOnAudioSource(emptySource, fromSec);
				else
				{
					var firstSource = audioSourceList.First();
					var bgmPlaying = playingSoundList.Cast<BGM>().FirstOrDefault(bgm => bgm.source == firstSource);
					if ( bgmPlaying != null )
						bgmPlaying.Stop();
					PlayOnAudioSource(firstSource, fromSec);
				}
			}
		}

		protected override void PlayOnAudioSource(AudioSource source, float fromSec=0f)
		{
			// 0 is the highest AudioSource priority, so music is the last voice the engine drops
			// when it runs short.
			source.priority = 0;
			
			base.PlayOnAudioSource(source, fromSec);
		}

		/// <summary>
		/// Left empty, so reading state never stops a BGM when its source falls silent; it stays
		/// Playing until Stop or Pause.
		/// </summary>
		public override void UpdateIsPlaying()
		{
		}
	}
}
