using UnityEngine;

namespace Jalriren.SwfMovieClip
{
  /// <summary>
  /// A clip as it is loaded: its texture and its motion data.
  /// </summary>
  public class MovieClipAsset : ScriptableObject
  {
    public Texture2D texture;
    public MotionData motionData;
  }
}
