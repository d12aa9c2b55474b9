/*
 * Edits audio volumes, mute flags, chat balloon display and frame rate on the shared Settings
 * singleton. Initialize must run first: it snapshots the volumes, loads every control, and
 * subscribes the sliders and mute toggles so volume edits are written to Settings as they happen.
 * Chat balloon and frame rate are read from their toggles only in OnSubmit, which then saves.
 * OnCancel restores the volumes from the snapshot and does not save.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.Sound;
using Jalriren.VO;

namespace Jalriren.SceneController
{
	public class SettingDialog : DialogBase
	{
		[SerializeField] private Slider _bgmVolumeSlider = null;
		[SerializeField] private Toggle _bgmMuteToggle = null;
		[SerializeField] private Slider _voiceVolumeSlider = null;
		[SerializeField] private Toggle _voiceMuteToggle = null;
		[SerializeField] private Slider _seVolumeSlider = null;
		[SerializeField] private Toggle _seMuteToggle = null;
		[SerializeField] private Toggle _chatBalloonToggleForOn = null;
		[SerializeField] private Toggle _chatBalloonToggleForOff = null;
		[SerializeField] private Toggle _fpsRateToggleFor60 = null;
		[SerializeField] private Toggle _fpsRateToggleFor30 = null;
		/// <summary>
		/// Reads the singleton on every access instead of caching it.
		/// </summary>
		private Settings _settings { get { return SavableSingleton<Settings>.Instance; } }
		/// <summary>
		/// Copy of the volumes taken in Initialize; OnCancel uses it to undo live slider and toggle
		/// edits.
		/// </summary>
		private Settings.Volumes _originalVolumes;

		public void OnSubmit()
		{
			// Each paired option reads only one toggle of its pair, relying on the UI to keep the
			// pair mutually exclusive.
			_settings.showChatBalloon = _chatBalloonToggleForOn.isOn;
			_settings.highFpsRate = _fpsRateToggleFor60.isOn;
			_settings.Save();
			Close();
		}

		/// <summary>
		/// Only volume values need undoing here; chat balloon and frame rate are never written to
		/// Settings before submit.
		/// </summary>
		public void OnCancel()
		{
			_settings.volumes.bgm = _originalVolumes.bgm;
			_settings.volumes.isMuteBGM = _originalVolumes.isMuteBGM;
			_settings.volumes.voice = _originalVolumes.voice;
			_settings.volumes.isMuteVoice = _originalVolumes.isMuteVoice;
			_settings.volumes.se = _originalVolumes.se;
			_settings.volumes.isMuteSE = _originalVolumes.isMuteSE;
			Close();
		}
		public void Initialize()
		{
			// Built field by field as a separate object, so later live edits to _settings.volumes
			// leave the snapshot unchanged.
			_originalVolumes = new Settings.Volumes() 
			{
				bgm = _settings.volumes.bgm,
				isMuteBGM = _settings.volumes.isMuteBGM, 
				voice = _settings.volumes.voice,
				isMuteVoice = _settings.volumes.isMuteVoice,
				se = _settings.volumes.se,
				isMuteSE = _settings.volumes.isMuteSE
			};

			_bgmVolumeSlider.value = _settings.volumes.bgm;
			_bgmVolumeSlider.OnValueChangedAsObservable().Subscribe(a =>
			{
				_settings.volumes.bgm = a;
			});

			// The mute toggles show on when sound plays, so the stored flag is the inverse: a
			// toggle that is on means isMute is false.
			_bgmMuteToggle.isOn = !_settings.volumes.isMuteBGM;
			_bgmMuteToggle.OnValueChangedAsObservable().Subscribe(a =>
			{
				_settings.volumes.isMuteBGM = !a;
			});

			_voiceVolumeSlider.value = _settings.volumes.voice;
			_voiceVolumeSlider.OnValueChangedAsObservable().Subscribe(a =>
			{
				_settings.volumes.voice = a;
			});

			_voiceMuteToggle.isOn = !_settings.volumes.isMuteVoice;
			_voiceMuteToggle.OnValueChangedAsObservable().Subscribe(a =>
			{
				_settings.volumes.isMuteVoice = !a;
			});

			_seVolumeSlider.value = _settings.volumes.se;
			_seVolumeSlider.OnValueChangedAsObservable().Subscribe(a =>
			{
				_settings.volumes.se = a;
			});

			_seMuteToggle.isOn = !_settings.volumes.isMuteSE;
			_seMuteToggle.OnValueChangedAsObservable().Subscribe(a =>
			{
				_settings.volumes.isMuteSE = !a;
			});

			_chatBalloonToggleForOn.isOn = _settings.showChatBalloon;
			_chatBalloonToggleForOff.isOn = !_settings.showChatBalloon;

			_fpsRateToggleFor60.isOn = _settings.highFpsRate;
			_fpsRateToggleFor30.isOn = !_settings.highFpsRate;

			// Every option toggle, but none of the sliders, plays the shared decide sound when its
			// value changes.
			var playDecide = new Action(() => { SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.DECIDE); });

			_bgmMuteToggle.OnValueChangedAsObservable().Subscribe(_ => { playDecide(); });
			_voiceMuteToggle.OnValueChangedAsObservable().Subscribe(_ => { playDecide(); });
			_seMuteToggle.OnValueChangedAsObservable().Subscribe(_ => { playDecide(); });
			_chatBalloonToggleForOn.OnValueChangedAsObservable().Subscribe(_ => { playDecide(); });
			_chatBalloonToggleForOff.OnValueChangedAsObservable().Subscribe(_ => { playDecide(); });
			_fpsRateToggleFor60.OnValueChangedAsObservable().Subscribe(_ => { playDecide(); });
			_fpsRateToggleFor30.OnValueChangedAsObservable().Subscribe(_ => { playDecide(); });
		}
	}
}
