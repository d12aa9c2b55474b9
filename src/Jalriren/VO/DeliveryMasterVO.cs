/*
 * Describes one delivery requirement (item code, amount, quest, speaker line) and builds the
 * speaker's face asset path from speaker_code.
 */
using System;
using Jalriren.Extensions;
using Jalriren.Core.AssetBundle;
using Jalriren.Util;

namespace Jalriren.VO
{
    [Serializable]
    public class DeliveryMasterVO
    {
		public string code;
		public string required_code;
	    public int    required_amount;
		public string collecting_quest_code;
		public int    speaker_code;
		public string serif;

		public string speaker_path {
			get {
				return AssetBundlePaths.story_face_path + Utils.ZeroPadding(speaker_code, 4) + "_01";
			}
		}
    }
}
