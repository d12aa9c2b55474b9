/*
 * Describes one tower floor, with its ordered steps and a floor image path built from image_name.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using UnityEngine;

namespace Jalriren.VO
{
	[Serializable]
	public class TowerFloorMasterVO
	{
		public string code;
		public string tower_code;
		public string name;
		public string image_name;
		public List<TowerStepMasterVO> steps;

		public string imagePath {
			get { return AssetBundlePaths.tower_image_path + this.image_name; }
		}

		public TowerFloorMasterVO() :
		base() {
		}
	}
}
