/*
 * Music player that creates two looping AudioSources on Awake and hands out BGM objects, returning
 * the existing one when that name is already playing or paused.
 */
using System.Linq;

using UnityEngine;

namespace Jalriren.Sound
{
	public class BGMPlayer : SoundPlayer
	{
		protected override uint polyphony { get { return 2; } }

		protected override void Awake()
		{
			for ( var i = 0 ; i < polyphony ; i ++ )
			{
				var s = gameObject.AddComponent<AudioSource>();
				s.playOnAwake = false;
				s.loop = true;
				_audioSourceList.Add(s);
			}
		}

		protected override Sound BuildSoundInstance(SoundData data, System.Collections.Generic.List<AudioSource> audioSourceList)
		{
			// Reuse means a repeated request acts on the running or paused track, not on a second
			// copy of it.
			if ( IsPlaying(data.name) )
			{
				return _playingSoundList.First(sound => sound.name == data.name);
			}
			else if ( IsPause(data.name) )
			{
				return _pauseSoundList.First(sound => sound.name == data.name);
			}
			else
			{
				return new BGM((BGMData) data, audioSourceList, _playingSoundList, _pauseSoundList);
			}
		}

		public string playingBGMName
		{
			get
			{
				// Reports only the first entry of the playing list, or an empty string when none.
				var sound = _playingSoundList.FirstOrDefault();
				if ( sound != null )
				{
					return sound.name;
				}
				return string.Empty;
			}
		}

		public override void UnPauseAll()
		{
			if ( _pauseSoundList.Count == 0 )	return;
			var bgm = _pauseSoundList.Last();
			
			// ポーズ中のBGMを再生・・・
			// 基本的にどちらもPauseは一個しかない状態が前提だけど、複数あった場合はよしなにして・・・　という感じ
			bgm.UnPause();
		}
	}
}
