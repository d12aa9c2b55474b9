/*
 * A base player that owns a fixed pool of AudioSources, a registry of SoundData keyed by clip
 * name, and lists of playing and paused Sound objects. Subclasses build each Sound, and Voice
 * shows the pool and both lists being handed to it. Each physics step refreshes play state,
 * applies volumes and wraps looping clips back to their loop start, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jalriren.Sound
{
  public abstract class SoundPlayer : MonoBehaviour
  {
    protected List<AudioSource> _audioSourceList = new List<AudioSource>();
    protected Dictionary<string, SoundData> _nameToSoundData = new Dictionary<string, SoundData>();
    protected List<Sound> _playingSoundList = new List<Sound>();
    protected List<Sound> _pauseSoundList = new List<Sound>();

    /// <summary>
    /// Sets how many AudioSources Awake creates. VoicePlayer lowers it to 1.
    /// </summary>
    protected virtual uint polyphony { get { return 2; } }

    protected abstract Sound BuildSoundInstance(SoundData data, List<AudioSource> audioSourceList);

    protected virtual void Awake()
    {
      for (int i = 0; i < polyphony; i++)
      {
        var source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        _audioSourceList.Add(source);
      }
    }

    public virtual void AddSoundData(SoundData data)
    {
      // The first data registered for a clip name is kept, and later data with the same name is
      // ignored.
      if ((_nameToSoundData.Keys.Contains(data.audioClip.name)) == false)
      {
        _nameToSoundData.Add(data.audioClip.name, data);
      }
    }

    public virtual bool IsPlaying(string name)
    {
      return _playingSoundList.Any(sound => sound.name == name);
    }

    public virtual bool IsPlayingNotFadeOut(string name)
    {
      return _playingSoundList.Any(sound => sound.name == name && sound.Outfading == false);
    }

    public virtual bool IsPause(string name)
    {
      return _pauseSoundList.Any(sound => sound.name == name);
    }

    public virtual Sound Play(string name)
    {
      return InternalPlay(name: name, fadeDuration: 0f);
    }

    public virtual Sound FadeIn(string name, float fadeDuration = 2f)
    {
      return InternalPlay(name: name, fadeDuration: fadeDuration);
    }

    public virtual Sound FadeOut(string a_name, float fadeDuration = 2f)
    {
      var playingSound = _playingSoundList.FirstOrDefault(s => s.name == a_name);
      if (playingSound != null) { playingSound.FadeOut(fadeDuration); }

      return playingSound;
    }

    public virtual void FadeOutAll(float fadeDuration = 2f)
    {
      _playingSoundList.ForEach(sound => sound.FadeOut(fadeDuration));
    }

    /// <summary>
    /// Only sounds playing now get the ratio; sounds started later keep their own multiplier.
    /// </summary>
    public void SetVolumeMultiplier(float ratio)
    {
      _playingSoundList.ForEach(sound => sound.volumeMultiplier = ratio);
    }

    protected virtual Sound InternalPlay(string name, float fadeDuration = 0f)
    {
      // Throws KeyNotFoundException if name was never registered, for example when a Load callback
      // has not run yet.
      SoundData data = _nameToSoundData[name];
      Sound sound = BuildSoundInstance(data, _audioSourceList);

      // A zero or negative duration, such as PlayVoice's default of -1, plays at once from the
      // start.
      if (fadeDuration <= 0)
      {
        sound.Play(fromSec: 0);
      }
      else
      {
        sound.FadeIn(duration: fadeDuration, fromSec: 0);
      }
      return sound;
    }

    public virtual void Stop(string name)
    {
      var sound = _playingSoundList.FirstOrDefault(_sound => _sound.name == name);

      // Falls back to the paused list, so a paused sound can also be stopped.
      if(sound == null) { sound = _pauseSoundList.FirstOrDefault(_sound => _sound.name == name); }
      if(sound != null) { sound.Stop(); }
    }

    public void UnPause(string name)
    {
      var sound = _pauseSoundList.FirstOrDefault(_sound => _sound.name == name);
      if(sound != null) sound.UnPause();
    }

    public void Pause(string name)
    {
      var sound = _playingSoundList.FirstOrDefault(_sound => _sound.name == name);
      if(sound != null) sound.Pause();
    }

    public virtual void UnPauseAll()
    {
      // Iterates a copy, so the loop stays valid if UnPause changes _pauseSoundList.
      _pauseSoundList.ToList().ForEach(sound => sound.UnPause());
    }

    public virtual void PauseAll()
    {
      _playingSoundList.ForEach(sound => sound.Pause());
    }

    public virtual void StopAll()
    {
      // The loop ends only if Sound.Stop removes the sound from this list.
      while (_playingSoundList.Count > 0)
      {
        var sound = _playingSoundList.First();
        sound.Stop();
      }

      while (_pauseSoundList.Count > 0)
      {
        var sound = _pauseSoundList.First();
        sound.Stop();
      }
    }

    protected virtual void FixedUpdate()
    {
      // Iterates a snapshot, so the loop stays valid if UpdateIsPlaying changes the list.
      var playingSoundList = _playingSoundList.ToList();
      foreach (var playingSound in playingSoundList) { playingSound.UpdateIsPlaying(); }

      ApplyVolumes();
      LoopSoundIfPossible();
    }

    protected virtual void ApplyVolumes()
    {
      foreach (var playingSound in _playingSoundList)
      {
        playingSound.ApplyVolume();
      }
    }

    private void LoopSoundIfPossible()
    {
      var playingSources = _audioSourceList.Where(source => source.isPlaying);
      foreach (var source in playingSources)
      {
        // Maps the source back to its data by clip name; a playing clip that was never registered
        // throws here.
        SoundData playignSoundData = _nameToSoundData[source.clip.name];
        if (playignSoundData.loop == false) { continue; }

        // Wraps by the overshoot. With end 100000, start 20000 and position 100250, the overshoot
        // is 250 and the new position is 20250. The check runs once per fixed step, so playback
        // can pass the end briefly before it jumps.
        int overEndSampleCount = source.timeSamples - playignSoundData.loopEndSamplePoint;
        if (overEndSampleCount > 0) { source.timeSamples = playignSoundData.loopStartSamplePoint + overEndSampleCount; }
      }
    }


    /// <summary>
    /// Stops everything, removes the clips from the pooled sources and empties the registry and
    /// both lists. The sources themselves stay on the object for reuse.
    /// </summary>
    public void Dispose() {
      this.StopAll();
      for (var i = 0; i < _audioSourceList.Count; i++){
        _audioSourceList[i].clip = null;
      }
      _nameToSoundData.Clear();
      _playingSoundList.Clear();
      _pauseSoundList.Clear();
    }

  }
}
