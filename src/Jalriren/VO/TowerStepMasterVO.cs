/*
 * Describes one tower step, whose kind follows the Kinds enum. It turns kind_codes into
 * enemy-group master records on first access and caches them, and it builds the background path
 * from image_name.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
	[Serializable]
	public class TowerStepMasterVO
	{
		public enum Kinds
		{
			Enemy = 1,
			Wall = 2,
		}

		public string code;
		public string floor_code;
		public int kind;
		public List<int> kind_codes;
		public int required_ap;
		public int party_num;
		public string image_name;
		public int position;
		public WallMasterVO wall_master;
		public int dropping_tower_chest_ratio;
		public string bgm_name;

		List<EnemyGroupMasterVO> _enemyGroupMasterVOs;

		public string bgPath {
			get{ return AssetBundlePaths.bg_path + this.image_name; }
		}

		public List<EnemyGroupMasterVO> enemyGroupMasterVOs {
			// The list is built once from kind_codes and cached, so later changes to kind_codes
			// are not reflected.
			get { return this._enemyGroupMasterVOs
					= this._enemyGroupMasterVOs ?? this.kind_codes.Select(a => MasterVO.Instance.EnemyGroupMasterDic[a]).ToList(); }
		}

		public TowerStepMasterVO() :
		base() {
		}
	}
}
