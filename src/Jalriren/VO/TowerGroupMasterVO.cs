/*
 * Maps a rotation day number to the list of group ids for one tower.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalriren.VO
{
	[Serializable]
	public class TowerGroupMasterVO
	{
		public string tower_code;
		public List<int> groups;
		public int day;

		public TowerGroupMasterVO() :
			base() {
		}
	}
}
