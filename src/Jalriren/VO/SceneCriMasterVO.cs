/*
 * Serializable record that maps an index to a cuesheet name, a cue id and a loop flag.
 */
using System;

namespace Jalriren.VO
{
	[Serializable]
	public class SceneCriMasterVO
	{
		public int idx;
		public string cuesheet;
		public int cue_id;
		public bool loop_flg;
	}
}
