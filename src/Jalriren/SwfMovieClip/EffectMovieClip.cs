/*
 * A unit movie clip for effects that accepts only the "default" motion, scales itself to 1.2 and
 * ties a named sound effect to playback.
 */
using UnityEngine;

namespace Jalriren.SwfMovieClip 
{
  public class EffectMovieClip : UnitMovieClip
  {
    public static readonly string MotionLabel = "default";

    protected string _se;
    protected Jalriren.Sound.Sound _sound;

    public void Initialize(MovieClipAsset asset, string se, int a_party_index)
    {
      this.Initialize(asset);

      _se = se;

      WorldSwfMovieClip swf = this.GetComponent<WorldSwfMovieClip>();
      if (swf != null)
      {
        swf.OffSet(0, 0);
      }

      transform.localScale = new Vector3(1.2f, 1.2f, 1f);
      // Set last, once the asset, the sound name, the offset and the scale are all in place.
      _isReady = true;
    }

    public override void Clear()
    {
      base.Clear();
      _se = null;
    }

    public override void Stop()
    {
      base.Stop();
      if (_se != null) { Core.SoundManager.Instance.StopSE(_se); }
    }

    public override void GotoAndPlay(string label, bool loop = false, float speed = 1f, System.Action callback = null)
    {
      // Only the "default" label is allowed; any other label throws before playback or sound
      // starts.
      if (label != EffectMovieClip.MotionLabel)
      {
        throw new System.Exception("invalid effect label:" + label);
      }

      base.GotoAndPlay(label, loop, speed, () => {
        if(callback != null) { callback(); }
      });
      // The SE loads asynchronously, so it may start after the motion does. Stop ends it by the
      // same name.
      Core.SoundManager.Instance.LoadAndPlaySE(_se);
    }

    public void SetSEName(string seName)
    {
      _se = seName;
    }
  }
}
