/*
 * Draws frames of a sprite-sheet motion onto a UI RawImage. For each frame it picks a pattern: the
 * pattern's texture region becomes the image's uvRect, and its pixel size becomes the
 * RectTransform size. It then places the image using pos and the frame's anchor. In reverse mode
 * the region is mirrored and the image pivots from its right edge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SwfMovieClip
{
  [RequireComponent(typeof(RawImage))]
  public class CanvasSwfMovieClip : SwfMovieClipBase
  {
    private const float reverseXOffSet = 64f;

    private RectTransform _rectTransform;
    private RawImage _rawImage;

    private Vector2 _sizeDelta = new Vector2();
    private Vector2 _pos = new Vector2();
    private Rect _rect = new Rect();

    public Vector2 pos { get; set; }

    public override void Initialize(Texture2D texture2D, MotionData motionData)
    {
      _motionData = motionData;
      _texture2D = texture2D;
      if (_rawImage == null) { _rawImage = GetComponent<RawImage>(); }
      _rawImage.texture = _texture2D;

      // The image stays hidden until the first Draw with a real pattern.
      _rawImage.enabled = false;
    }

    protected override void Start()
    {
      _rectTransform = this.GetComponent<RectTransform>();
      if (_rawImage == null) { _rawImage = this.GetComponent<RawImage>(); }
    }

    public void SetInitPos(Vector2 p)
    {
      pos = p;
    }

    public override void Clear()
    {
      _rawImage = null;
      _rectTransform = null;

      base.Clear();
    }

    protected override void Draw(Frame frame)
    {
      if (frame == null) { return; }

      if (_motionData == null) { return; }

      int patternId = frame.pattern;
      // Pattern -1 marks an empty frame and hides the image.
      if (patternId == -1)
      {
        _rawImage.enabled = false;
        return;
      }
      else { _rawImage.enabled = true; }

      Pattern pattern = _motionData.patterns[patternId];

      float tx = pattern.tx;
      float ty = pattern.ty;
      float width = pattern.width;
      float height = pattern.height;
      float anchorx = frame.anchorx;
      float anchory = frame.anchory;

      float textureWidth = _motionData.header.textureWidth;
      float textureHeight = _motionData.header.textureHeight;

      if (reverse)
      {
        // UV v counts from the bottom of the texture: with texture height 1024, ty 100 and height
        // 50, v is (1024 - 150) / 1024, about 0.854. Reverse starts at the right edge of the
        // region and uses a negative width to flip it horizontally.
        _rect.Set(
          (tx + width) / textureWidth, (textureHeight - (ty + height)) / textureHeight,
          -width / textureWidth, height / textureHeight
        );
      }
      else
      {
        _rect.Set(
          tx / textureWidth, (textureHeight - (ty + height)) / textureHeight,
          width / textureWidth, height / textureHeight
        );
      }
      _rawImage.uvRect = _rect;

      _sizeDelta.Set(width, height);
      _rectTransform.sizeDelta = _sizeDelta;

      if (reverse)
      {
        // With pos (0,0) and anchorx 10, the reversed x is 86 against a top-right pivot, while the
        // normal x is -22 against a top-left pivot.
        _pos.Set(pos.x - anchorx + reverseXOffSet + 32f, pos.y - anchory + 16f);
        _rectTransform.pivot = new Vector2(1, 1);
      }
      else
      {
        _pos.Set(pos.x + anchorx - reverseXOffSet + 32f, pos.y - anchory + 16f);
        _rectTransform.pivot = new Vector2(0, 1);
      }
      _rectTransform.anchoredPosition = _pos;
    }
  }
}
