using System;
using UnityEngine;

namespace Jalriren.SwfMovieClip
{
  /// <summary>
  /// Plays a clip frame by frame from its motion data. GotoAndPlay runs the frames of a label at
  /// the data's frame rate times speed, looping or, at the label's last frame, stopping and calling
  /// back; each frame that comes up is handed to Draw, which the subclass does for its renderer.
  /// </summary>
  public abstract class SwfMovieClipBase : MonoBehaviour
  {
    protected MotionData _motionData;
    protected Texture2D _texture2D;

    /// <summary>
    /// Draws the clip mirrored left to right.
    /// </summary>
    public bool reverse { get; set; }

    private MotionData.Label _label;
    private bool _loop;
    private float _speed;
    private float _time;
    private int _drawnFrame = -1;
    private Action _onEnd;

    public virtual void Initialize(Texture2D texture2D, MotionData motionData)
    {
      _motionData = motionData;
      _texture2D = texture2D;
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// A label the motion data lacks throws. The first frame is drawn on the next Update.
    /// </summary>
    public void GotoAndPlay(string label, bool loop = false, float speed = 1f, Action callback = null)
    {
      _label = _motionData.labels.Find(a => a.name == label);
      if (_label == null) { throw new ArgumentException("no label in the motion data: " + label); }
      _loop = loop;
      _speed = speed;
      _onEnd = callback;
      _time = 0f;
      _drawnFrame = -1;
    }

    /// <summary>
    /// Stops on the frame shown; the callback of the play is not called.
    /// </summary>
    public virtual void Stop()
    {
      _label = null;
      _onEnd = null;
    }

    public virtual void Clear()
    {
      Stop();
      _motionData = null;
      _texture2D = null;
    }

    protected virtual void Update()
    {
      if (_label == null) { return; }

      int length = _label.end - _label.start + 1;
      int offset = (int)(_time * _motionData.header.frameRate);
      if (offset >= length)
      {
        if (!_loop)
        {
          DrawFrame(_label.end);
          var onEnd = _onEnd;
          Stop();
          if (onEnd != null) { onEnd(); }
          return;
        }
        _time %= length / _motionData.header.frameRate;
        offset %= length;
      }
      DrawFrame(_label.start + offset);
      _time += Time.deltaTime * _speed;
    }

    private void DrawFrame(int index)
    {
      if (index == _drawnFrame) { return; }
      _drawnFrame = index;
      Draw(_motionData.frames[index]);
    }

    protected abstract void Draw(Frame frame);
  }
}
