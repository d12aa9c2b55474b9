using System;
using System.Collections.Generic;

namespace Jalriren.SwfMovieClip
{
  /// <summary>
  /// The motion of a clip converted from a Flash (swf) movie: the patterns cut from its texture,
  /// every frame in order (which pattern it shows and where), and the labels that name runs of
  /// frames.
  /// </summary>
  [Serializable]
  public class MotionData
  {
    [Serializable]
    public class Header
    {
      public float textureWidth;
      public float textureHeight;
      /// <summary>
      /// Frames a second at speed 1.
      /// </summary>
      public float frameRate;
    }

    /// <summary>
    /// A named run of frames, from start to end inclusive (indices into frames).
    /// </summary>
    [Serializable]
    public class Label
    {
      public string name;
      public int start;
      public int end;
    }

    public Header header;
    public List<Pattern> patterns = new List<Pattern>();
    public List<Frame> frames = new List<Frame>();
    public List<Label> labels = new List<Label>();
  }
}
