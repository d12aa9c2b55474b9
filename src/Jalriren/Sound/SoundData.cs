/*
 * Holds the inspector settings for one playable clip: the clip, its mixer group, a 0–1 base volume
 * and optional loop points in samples, which players read to wrap looping audio.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Jalriren.Sound 
{
  public class SoundData : MonoBehaviour
  {
    [SerializeField] private AudioClip _audioClip;
    [SerializeField] private AudioMixerGroup _audioMixerGroup;
    [SerializeField] protected bool _loop = false;
    [SerializeField] protected int _loopStartSamplePoint;
    [SerializeField] protected int _loopEndSamplePoint;
    [SerializeField, Range(0,1)] protected float _originalVolume = 1f;


    public AudioClip audioClip {
      get { return _audioClip; }
      protected set { _audioClip = value; }
    }

    public AudioMixerGroup audioMixerGroup {
      get { return _audioMixerGroup; }
      protected set { _audioMixerGroup = value; }
    }

    public float originalVolume
    {
      get { return _originalVolume; }
      protected set { _originalVolume = value; }
    }

    public virtual bool loop
    {
      get { return _loop; }
      protected set { _loop = value; }
    }

    public int loopStartSamplePoint {
      // Loop points read as -1 whenever loop is false, including through an override of loop, so
      // callers see no loop region for one-shot sounds.
      get { return !loop ? -1 : _loopStartSamplePoint; }
    }

    public int loopEndSamplePoint {
      get { return !loop ? -1 : _loopEndSamplePoint; }
    }

    /// <summary>
    /// These lifecycle hooks are empty and virtual, so subclasses can override them and still call
    /// base.
    /// </summary>
    protected virtual void Awake() { }

    protected virtual void Start() { }

    protected virtual void Update () { }

    public void SetAudioClip(AudioClip clip){
      _audioClip = clip;
    }

    public void SetAudioMixer(AudioMixerGroup mixer){
      _audioMixerGroup = mixer;
    }

  }


}
