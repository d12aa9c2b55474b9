/*
 * Plays voices with one AudioSource, so each new voice competes for that source through Voice's
 * polyphony and priority rules.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalriren.Sound
{
  public class VoicePlayer : SoundPlayer
  {
    protected override uint polyphony { get { return 1; } }

    protected override Sound BuildSoundInstance(SoundData data, List<AudioSource> audioSourceList)
    {
      return new Voice((VoiceData)data, audioSourceList, _playingSoundList, _pauseSoundList);
    }
  }
}
