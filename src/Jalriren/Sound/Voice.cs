/*
 * A voice Sound whose volume follows the saved voice settings. It picks an AudioSource by
 * per-voice polyphony and by priority, and stops an older voice when it needs that voice's source.
 */
using Jalriren.Core;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jalriren.Sound
{
  public class Voice : Sound
  {
    private readonly VoiceData _data;
    public VoiceData data { get { return _data; } }

    public Voice(VoiceData data, List<AudioSource> audioSourceList, List<Sound> playingSoundList, List<Sound> pauseSoundList) : base(data, audioSourceList, playingSoundList, pauseSoundList)
    {
      _data = data;
    }

    public override float volume
    {
      get {
        var volumes = SavableSingleton<Settings>.Instance.volumes;
        // Mute forces 0. Otherwise the base volume is scaled: 0.8 with a voice setting of 0.5
        // gives 0.4.
        return volumes.isMuteVoice ? 0 : base.volume * volumes.voice;
      }
    }

    protected override void FindSourceAndPlay(float fromSec = 0)
    {
      // If this voice is already playing, it restarts on its current source instead of taking
      // another.
      if(this.isPlaying) { PlayOnAudioSource(source, fromSec: fromSec); }
      else {
        // Counts the playing voices whose data has the same name, to compare against the polyphony
        // limit.
        var playingVoices = playingSoundList.Cast<Voice>().Where(se => se.data.name == data.name).ToList();

        // 多重度の上限に達している場合
        if(data.polyphony <= playingVoices.Count){
          // 先に再生したボイスを優先する設定 = このボイスは再生できない
          if(data.firstNotePriority) { return; }

          // 多重度の上限に達しているので、古いボイスを止めて再生する
          var interruptVoice = playingVoices.First();
          if (interruptVoice != null)
          {
            var interruptSource = interruptVoice.source;
            interruptVoice.Stop();
            PlayOnAudioSource(interruptSource, fromSec);
            return;
          }
        }

        // このボイスを再生するための空きの AudioSource を取ってくる
        AudioSource audioSource = audioSourceList.Where(source => source.isPlaying == false).FirstOrDefault();
        // VoicePlayer has a single source, so this finds at most one free source.
        if (audioSource != null)
        {
          PlayOnAudioSource(audioSource, fromSec);
          return;
        }

        // With no free source, takes over the first voice whose priority value is at or above this
        // one's; if none qualifies, nothing plays.
        var interruptableVoice = playingSoundList.Cast<Voice>().FirstOrDefault(se => se.data.priority >= data.priority);
        if(interruptableVoice != null){
          var interruptableSource = interruptableVoice.source;
          interruptableVoice.Stop();
          PlayOnAudioSource(interruptableSource, fromSec);
          return;
        }
      }
    }

    protected override void PlayOnAudioSource(AudioSource source, float fromSec = 0f)
    {
      // Unity treats a lower AudioSource.priority value as more important, so the >= test above
      // lets a voice take over only voices of equal or lower importance.
      source.priority = data.priority;
      base.PlayOnAudioSource(source, fromSec);
    }
  }
}
