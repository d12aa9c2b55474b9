using System;
using UnityEngine;

namespace Jalriren.SwfMovieClip
{
  /// <summary>
  /// A clip on the battle field (a unit's or an effect's): Initialize hands the asset to the
  /// SwfMovieClipBase that draws it on the same object, and the clip's labels are played through
  /// it. Plays asked for before the clip is ready are ignored.
  /// </summary>
  public class UnitMovieClip : MonoBehaviour
  {
    protected SwfMovieClipBase _movieClip;
    protected bool _isReady;

    public void Initialize(MovieClipAsset asset)
    {
      _movieClip = GetComponent<SwfMovieClipBase>();
      _movieClip.Initialize(asset.texture, asset.motionData);
      _isReady = true;
    }

    public virtual void Clear()
    {
      if (_movieClip != null) { _movieClip.Clear(); }
      _isReady = false;
    }

    public virtual void Stop()
    {
      if (_movieClip != null) { _movieClip.Stop(); }
    }

    public virtual void GotoAndPlay(string label, bool loop = false, float speed = 1f, Action callback = null)
    {
      if (!_isReady) { return; }
      _movieClip.GotoAndPlay(label, loop, speed, callback);
    }
  }
}
