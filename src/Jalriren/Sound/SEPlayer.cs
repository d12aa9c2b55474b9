/*
 * Player reporting a polyphony of 16 that builds a new SE per request over its shared playing and
 * paused lists, and exposes a static table of clip names.
 */
namespace Jalriren.Sound
{
	public class SEPlayer : SoundPlayer
	{
		protected override uint polyphony { get { return 16; } }

		protected override Sound BuildSoundInstance(SoundData data, System.Collections.Generic.List<UnityEngine.AudioSource> audioSourceList)
		{
			return new SE((SEData) data, audioSourceList, _playingSoundList, _pauseSoundList);
		}

        public static readonly string[] audioClipNames = new string[]
        {
            "se_00_enemystance"
        };
	}
}
