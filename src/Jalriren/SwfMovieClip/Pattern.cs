using System;

namespace Jalriren.SwfMovieClip
{
  /// <summary>
  /// A picture cut from a clip's texture: its top-left corner (tx, ty, from the texture's top-left)
  /// and size, in pixels.
  /// </summary>
  [Serializable]
  public class Pattern
  {
    public float tx;
    public float ty;
    public float width;
    public float height;
  }
}
