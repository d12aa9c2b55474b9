/*
 * Voice settings that add a 1–256 AudioSource priority, a 1–4 per-voice polyphony limit, and
 * whether the earliest voice keeps playing when that limit is reached.
 */
using UnityEngine;

namespace Jalriren.Sound
{
  public class VoiceData : SoundData
  {
    [SerializeField, Range(1, 256)] private int _priority;
    [SerializeField, Range(1, 4)] private int _polyphony;
    [SerializeField] private bool _firstNotePriority;

    public int priority {
      get { return _priority; }
    }

    public int polyphony {
      get { return _polyphony; }
    }

    public bool firstNotePriority {
      get { return _firstNotePriority; }
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, which restores these
    /// defaults.
    /// </summary>
    protected void Reset()
    {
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
