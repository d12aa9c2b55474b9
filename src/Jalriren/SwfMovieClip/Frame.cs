using System;

namespace Jalriren.SwfMovieClip
{
  /// <summary>
  /// One frame of a clip: the index of the pattern it shows (-1 for an empty frame) and the
  /// pattern's anchor offset in pixels.
  /// </summary>
  [Serializable]
  public class Frame
  {
    public int pattern;
    public float anchorx;
    public float anchory;
  }
}
