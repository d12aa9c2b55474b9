/*
 * Base class for a playable sound that binds one SoundData to one AudioSource borrowed from its
 * player's pool, and tracks Stop, Pause and Playing states. The player passes in playing and
 * paused lists shared by all its sounds. Each instance adds and removes only itself, and
 * subclasses read the lists to find busy sources and voices to steal. Subclasses choose a source
 * in FindSourceAndPlay and hand it to PlayOnAudioSource; Stop gives it back reset.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using UnityEngine;

using Jalriren.Core;

namespace Jalriren.Sound
{
	public abstract class Sound
	{
		public enum State
		{
			Stop,
			Pause,
			Playing
		}
		
		#pragma warning disable
		
		// / \brief 状態
		private State _state;
		
		// / \brief サウンドデータ
		private readonly SoundData _data;
		
		// / \brief オーディオソース配列
		private readonly List<AudioSource> _audioSourceList;
		
		// / \brief 再生中のリスト
		protected readonly List<Sound> _playingSoundList;
		
		// / \brief 休止中のリスト
		protected readonly List<Sound> _pauseSoundList;
		
		// / \brief オーディオソース
		private AudioSource _source;
		
		// / \brief [ 0, 1 ]
		private float _fadingVolumeMultiplier;
		
		// / \brief フェードイン用Tweenのコンフィグ
		private readonly GoTweenConfig _fadeInTweenConfig;

		// / \brief フェードアウト用Tweenのコンフィグ
		private readonly GoTweenConfig _fadeOutTweenConfig;
		
		// / \brief フェードイン用Tween
		private GoTween _fadeInTween;
		
		// / \brief フェードアウト用Tween
		private GoTween _fadeOutTween;
		
		#pragma warning restore

		// / \brief 空いているオーディオソースを探して再生
		protected abstract void FindSourceAndPlay(float fromSec = 0f);

		// / \brief サウンドの倍率
		public float _volumeMultiplier = 1f;
		
		public Sound(SoundData data, List<AudioSource> audioSourceList, List<Sound> playingSoundList, List<Sound> pauseSoundList)
		{
			_data = data;
			_audioSourceList = audioSourceList;
			_playingSoundList = playingSoundList;
			_pauseSoundList = pauseSoundList;
			
			// Both tween configs are built once and reused; each linearly animates the
			// fadingVolumeMultiplier property, found by name, toward 1 or 0.
			_fadeInTweenConfig = new GoTweenConfig();
			_fadeInTweenConfig.setEaseType(GoEaseType.Linear);
			_fadeInTweenConfig.floatProp("fadingVolumeMultiplier", 1, false);
			// Starting a fade-in destroys any running fade-out, so only one tween drives the
			// multiplier.
			_fadeInTweenConfig.onBegin(tween =>
			{
				if ( _fadeOutTween != null )
				{
					_fadeOutTween.destroy();
					_fadeOutTween = null;
				}
			});
			_fadeInTweenConfig.onComplete(tween =>
			{
				_fadeInTween = null;
			    Debug.unityLogger.Log("fade in complete : " + name);
			});
			
			_fadeOutTweenConfig = new GoTweenConfig();
			_fadeOutTweenConfig.setEaseType(GoEaseType.Linear);
			_fadeOutTweenConfig.floatProp("fadingVolumeMultiplier", 0, false);
			_fadeOutTweenConfig.onBegin(tween =>
			{
				if ( _fadeInTween != null )
				{
					_fadeInTween.destroy();
					_fadeInTween = null;
				}
			});
			_fadeOutTweenConfig.onComplete(tween =>
			{
				// The reference is cleared before Stop so that Stop's StopFadingIfPossible does
				// not destroy the tween that is finishing; a fade-out thus ends by stopping the
				// sound and freeing its source.
				_fadeOutTween = null;
				Stop();
                Debug.unityLogger.Log("fade out complete : " + name);
			});
		}
		
		/// <summary>
		/// 状態
		/// </summary>
		/// <value>State型の値（取得時は状態を再チェックしてから返す）</value>
		public virtual State state
		{
			get
			{
				// 再生終了ならストップに変更している
				UpdateIsPlaying();
				
				// Because of that check, a read can call Stop, free the source and edit the shared
				// lists.
				return _state;
			}
			set
			{
				_state = value;
			}
		}

		public bool isStop { get { return state == State.Stop; } }	// 停止中か
		public bool isPause { get { return state == State.Pause; } } // 休止中か
		public bool isPlaying { get { return state == State.Playing; } }	// 再生中か

		protected SoundData data { get { return _data; } }	// サウンドデータ
		protected List<AudioSource> audioSourceList { get { return _audioSourceList; } }	// オーディオソース配列
		/// <summary>
		/// Callers get read-only views over the lists the player shares.
		/// </summary>
		public ReadOnlyCollection<Sound> playingSoundList { get { return _playingSoundList.AsReadOnly(); } }   // 再生中のリスト
		public ReadOnlyCollection<Sound> pauseSoundList { get { return _pauseSoundList.AsReadOnly(); } }   // 休止中のリスト

		public string name { get { return data.name; } }		// 名称

		protected AudioSource source { get { return _source; } set { _source = value; } }	// オーディオソース

		public int samplePoint	// 状態に対応したサンプル位置
		{
			get
			{
				// Example: a sound paused at sample 44100 returns 44100; a stopped sound returns
				// -1.
				switch (state)
				{
				case State.Pause:
					return _pausedSamplePoint;
				case State.Playing:
					return source.timeSamples;
				default:
					return -1;
				}
			}
		}

		// / \brief サウンドの倍率
		// / \note setterだけある
		public float volumeMultiplier
		{
			set { _volumeMultiplier = value; }	// 倍率
		}
        
		// / \brief フェードイン、アウトによるサウンドの倍率
		public float fadingVolumeMultiplier
		{
			get
			{
				// Outside a fade the value snaps back to 1, so the 0 left by Stop does not silence
				// the next Play.
				if ( ! Infading && ! Outfading )
				{
					_fadingVolumeMultiplier = 1;
				}
				return _fadingVolumeMultiplier;
			}
			set
			{
				_fadingVolumeMultiplier = value;
				// Clamped to [0, 1]: 1.3 becomes 1 and -0.2 becomes 0.
				if ( _fadingVolumeMultiplier < 0 )
				{
					_fadingVolumeMultiplier = 0;
				}
				else if ( 1 < _fadingVolumeMultiplier )
				{
					_fadingVolumeMultiplier = 1;
				}
			}
		}

		// / \brief フェードイン中か
		public bool Infading	{ get { return _fadeInTween != null; } }
		
		// / \brief フェードアウト中か
		public bool Outfading	{ get { return _fadeOutTween != null; } }

		// / \brief サウンドの音量
		public virtual float volume
		{
			get
			{
				var volumes = Settings.Instance.volumes;
				// Example: original 0.8, mid-fade 0.5 and multiplier 1 give 0.4; BGM and SE then
				// apply the user level.
				return data.originalVolume * fadingVolumeMultiplier * _volumeMultiplier;
			}
		}

		/// <summary>
		/// サウンドを再生
		/// </summary>
		/// <param name="fromSec">From sec.</param>
		public virtual void Play(float fromSec=0f)
		{
			StopFadingIfPossible();
			fadingVolumeMultiplier = 1f;
			FindSourceAndPlay(fromSec);
		}

		// / \brief　再生開始
		// / \param[in] fromSec 開始位置（秒）
		protected int _pausedSamplePoint = -1; // 休止したサンプル位置
		protected virtual void PlayOnAudioSource(AudioSource source, float fromSec =0f)
		{
			// Clearing the pause point makes samplePoint report the live position.
			_pausedSamplePoint = -1;

			source.Stop();
			// Pitch 1 undoes the pitch 0 that Pause leaves on a source.
			source.pitch = 1;
			this.source = source;
			// The source starts silent; the computed volume reaches it only through ApplyVolume.
			this.source.volume = 0;
			this.source.outputAudioMixerGroup = data.audioMixerGroup;
			this.source.clip = data.audioClip;
			// A negative start is clamped, so -1.5 plays from 0.
			this.source.time = (fromSec < 0) ? 0f : fromSec;
			this.source.Play();
			
			// Moves this sound from the paused list to the playing list, adding it only once.
			_pauseSoundList.RemoveAll(sound => sound == this);
			if ( ! playingSoundList.Contains(this)) {
                _playingSoundList.Add(this);
         }

			state = State.Playing;
		}

		/// <summary>
		/// 再生位置を保存して、停止
		/// </summary>
		public virtual void Pause()
		{
			switch (state)
			{
				case State.Stop:
					break;
					
				case State.Pause:
					break;
					
				case State.Playing:
					// 今フェードしているならそれも止める
					if ( _fadeInTween != null )		_fadeInTween.pause();
					if ( _fadeOutTween != null )	_fadeOutTween.pause();
					// Pause freezes playback with pitch 0 and records the sample position; the
					// source stays assigned to this sound.
					source.pitch = 0;
					_pausedSamplePoint = source.timeSamples;
					
					if ( ! pauseSoundList.Contains(this))
						_pauseSoundList.Add(this);
					state = State.Pause;
					
					break;
			}
		}

		// / \brief 再生再開
		public virtual void UnPause()
		{
			switch (state)
			{
				case State.Stop:
				case State.Playing:
					break;
					
				case State.Pause:
					// フェードしているなら、中断したところから再開する
					if ( _fadeInTween != null )		_fadeInTween.playForward();
					if ( _fadeOutTween != null )	_fadeOutTween.playForward();
					
					// Restoring pitch 1 resumes from the frozen position.
					source.pitch = 1;
					_pauseSoundList.RemoveAll(sound => sound == this);
					state = State.Playing;
					break;
			}
		}

		/// <summary>
		///再生を停止
		/// </summary>
		public virtual void Stop()
		{
			StopFadingIfPossible();

			// フェードが中断されているなら、フェード用のボリューム変化を消して終了
			fadingVolumeMultiplier = 0f;

			// ソースの初期化
			if ( source != null )
			{
				// The source is returned to neutral settings, with priority 256 (the lowest), so
				// the next sound starts from defaults; then the link to it is dropped.
				source.Stop();
				source.volume = 0;
				source.timeSamples = 0;
				source.pitch = 1;
				source.outputAudioMixerGroup = null;
				source.priority = 256;
				source.clip = null;
				source = null;
			}

			// Removal from both shared lists stops the source pickers from counting this sound.
			_playingSoundList.RemoveAll(sound => sound == this);
			_pauseSoundList.RemoveAll(sound => sound == this);

			state = State.Stop;
		}
		
		/// <summary>
		/// フェードイン
		/// </summary>
		public virtual void FadeIn(float duration=2f, float fromSec =0f)
		{
			// 再生開始する
			FindSourceAndPlay(fromSec);
			
			// 他のフェードが残っていたら終了
			StopFadingIfPossible();
			
			// 再生終了時にthis.fadingVolumeMultiplier=1が残ってるので、再生時に0にして
			if ( fadingVolumeMultiplier == 1f )
				fadingVolumeMultiplier = 0f;

			// StopFadingIfPossible has just cleared both tweens, so the getter reads 1 and the
			// multiplier is set to 0; the fade therefore rises from 0 to 1 over duration (default
			// 2).
			_fadeInTween = Go.to(this, duration, _fadeInTweenConfig);
		}

		/// <summary>
		/// フェードアウト
		/// </summary>
		public virtual void FadeOut(float duration = 2f)
		{
			// Stopped or paused sounds ignore FadeOut.
			if (state != State.Playing)	return;
			
			StopFadingIfPossible();
			
			_fadeOutTween = Go.to(this, duration, _fadeOutTweenConfig);
		}

		/// <summary>
		/// フェードを中断
		/// </summary>
		protected virtual void StopFadingIfPossible()
		{
			if ( _fadeInTween != null )
			{
				_fadeInTween.destroy();
				_fadeInTween = null;
			}

			if ( _fadeOutTween != null )
			{
				_fadeOutTween.destroy();
				_fadeOutTween = null;
			}
		}

		// / \brief 再生中の状態を更新
		public virtual void UpdateIsPlaying()
		{
			// Reads _state rather than state because the state getter calls this method.
			switch (_state)
			{
				case State.Stop:
					break;
					
				case State.Pause:
					break;
					
				case State.Playing:
					// A source that has finished or is missing moves the sound to Stop.
					if (source == null || !source.isPlaying)
						Stop();
					break;
			}
		}

		// / \brief 音量を反映
		public virtual void ApplyVolume()
		{
			switch (state)
			{
				case State.Stop:
					break;
					
				case State.Pause:
					break;
					
				case State.Playing:
					// Only a playing sound gets the computed volume; a paused one keeps whatever
					// volume the source last had.
					source.volume = volume;
					break;
			}
		}
	}
}
