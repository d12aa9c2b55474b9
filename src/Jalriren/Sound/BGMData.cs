/*
 * Music data whose loop flag is forced true, both when read and on reset.
 */
using UnityEngine;

namespace Jalriren.Sound
{
	public class BGMData : SoundData
	{
		public override bool loop {
			get {
				return true;
			}
		}

		// / \brief リセット
		private void Reset()
		{
			_loop = true;
		}
	}
}
