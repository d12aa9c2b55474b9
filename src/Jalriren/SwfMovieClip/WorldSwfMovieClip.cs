using UnityEngine;

namespace Jalriren.SwfMovieClip
{
  /// <summary>
  /// Draws a clip in the world rather than on a canvas. The renderer does the drawing; this holds
  /// what the current frame shows: the part of the texture (UV rect, mirrored when reverse), its
  /// size, and where its top-left corner sits from the clip's origin moved by the offset, in
  /// pixels with y up.
  /// </summary>
  public class WorldSwfMovieClip : SwfMovieClipBase
  {
    private Vector2 _offset;

    public bool visible { get; private set; }
    public Rect uvRect { get; private set; }
    public Vector2 size { get; private set; }
    public Vector2 position { get; private set; }

    public void OffSet(float x, float y)
    {
      _offset = new Vector2(x, y);
    }

    protected override void Draw(Frame frame)
    {
      // Pattern -1 marks an empty frame.
      visible = frame.pattern != -1;
      if (!visible) { return; }

      Pattern pattern = _motionData.patterns[frame.pattern];
      float textureWidth = _motionData.header.textureWidth;
      float textureHeight = _motionData.header.textureHeight;
      float v = (textureHeight - (pattern.ty + pattern.height)) / textureHeight;

      if (reverse)
      {
        // A negative width samples the pattern from its right edge; the anchor is measured from
        // the other side.
        uvRect = new Rect((pattern.tx + pattern.width) / textureWidth, v, -pattern.width / textureWidth, pattern.height / textureHeight);
        position = new Vector2(_offset.x - frame.anchorx - pattern.width, _offset.y - frame.anchory);
      }
      else
      {
        uvRect = new Rect(pattern.tx / textureWidth, v, pattern.width / textureWidth, pattern.height / textureHeight);
        position = new Vector2(_offset.x + frame.anchorx, _offset.y - frame.anchory);
      }
      size = new Vector2(pattern.width, pattern.height);
    }
  }
}
