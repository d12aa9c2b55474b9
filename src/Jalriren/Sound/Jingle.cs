/*
 * SE subtype for JingleData with no overrides of its own, so priority, per-name limits and source
 * stealing behave exactly as in SE.
 */
namespace Jalriren.Sound
{
	public class Jingle : SE
	{
		private readonly JingleData _data;

		public Jingle(JingleData data, System.Collections.Generic.List<UnityEngine.AudioSource> audioSourceList, System.Collections.Generic.List<Sound> playingSoundList, System.Collections.Generic.List<Sound> pauseSoundList)
			: base(data, audioSourceList, playingSoundList, pauseSoundList)
		{
			_data = data;
		}

		public JingleData data
		{
			get { return _data; }
		}
	}
}
