// Stand-in for Unity's UnityEngine.Video.VideoPlayer: video cannot be had, so a player shows a
// blank one-frame video: after Play it is on frame 0 for the rest of that frame, and from the
// next frame on it is past its end.
namespace UnityEngine.Video
{
	public sealed class VideoPlayer : Behaviour
	{
		bool _started;
		int _startFrame;

		/// The picture of the current frame; a blank video has none.
		public Texture texture { get { return null; } }
		/// The frame shown; -1 before the video plays.
		public long frame { get { return _started ? System.Math.Min(Time.frameCount - _startFrame, 1) : -1; } }
		public bool isPlaying { get { return _started && Time.frameCount == _startFrame; } }

		public void Play() {
			_started = true;
			_startFrame = Time.frameCount;
		}
	}
}
