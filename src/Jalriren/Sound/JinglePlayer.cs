/*
 * Player reporting a polyphony of 1 that wraps every requested data as a new Jingle over the
 * player's shared lists.
 */
namespace Jalriren.Sound
{
	public class JinglePlayer : SoundPlayer
	{
		protected override uint polyphony { get { return 1; } }
		
		protected override Sound BuildSoundInstance(SoundData data, System.Collections.Generic.List<UnityEngine.AudioSource> audioSourceList)
		{
			return new Jingle((JingleData) data, audioSourceList, _playingSoundList, _pauseSoundList);
		}
	}
}
