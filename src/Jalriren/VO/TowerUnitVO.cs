/*
 * Tracks one unit's current HP and MP inside a tower, measured against that unit's no-equipment
 * stats. It resolves the UnitVO lazily from App.core.unitVOs.
 */
using System;
using UnityEngine;
using Jalriren.Core;

namespace Jalriren.VO
{
	[Serializable]
	public class TowerUnitVO
	{
		public int id;
		public int unit_id;
		public int hp;
		public int mp;

		/// <summary>
		/// Marked NonSerialized so the cached UnitVO is never written out; only unit_id is
		/// persisted.
		/// </summary>
		[NonSerialized]
		UnitVO _unitVO;

		public UnitVO unitVO {
			// When no unit matches, the null result is not cached and the search runs again on the
			// next read.
			get{ return this._unitVO = this._unitVO ?? App.core.unitVOs.Find(a => a.id == this.unit_id); }
		}

		public bool IsDead {
			get{ return this.hp <= 0; }
		}

		public bool CanRevive{
			// The unit can be revived while either HP or MP is below its no-equipment maximum.
			get { return this.hp < this.unitVO.noEquipstatusVO.hp || this.mp < this.unitVO.noEquipstatusVO.mp; }
		}

		/// <summary>
		/// Creates a record with full no-equipment HP and MP. id is left at 0.
		/// </summary>
		public static TowerUnitVO ConvertFromUnitVO(UnitVO vo)
		{
			TowerUnitVO towerUnitVO = new TowerUnitVO();
			towerUnitVO.unit_id = vo.id;
			towerUnitVO.hp = vo.noEquipstatusVO.hp;
			towerUnitVO.mp = vo.noEquipstatusVO.mp;

			return towerUnitVO;
		}

		public void Revive () {
			this.hp = this.unitVO.noEquipstatusVO.hp;
			this.mp = this.unitVO.noEquipstatusVO.mp;
		}

		public TowerUnitVO() :
		base() {
		}
	}
}
