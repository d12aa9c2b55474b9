/*
 * Master row for a chat stamp: name, display name, sort position, category ids and an asset path
 * built from the name.
 */
using Jalriren.Core.AssetBundle;
using System;
using System.Collections.Generic;

namespace Jalriren.VO {
	[Serializable]
	public class StampMasterVO {
		public int id, position;
		public string name;
		public string asset_path {
			get {
				// Built fresh on each read from stamp_path and name.
				return AssetBundlePaths.stamp_path + name;
			}
		}
		public string display_name;
		public List<int> categories;
	}
}
