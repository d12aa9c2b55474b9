/*
 * Holds a player's tower progress as server strings and resolves them against master data. Parsed
 * dates, the current floor, the current step and per-enemy counts are computed on first use and
 * cached in this instance, so the step-dependent values stay tied to whatever current_step_code
 * was when they were first read.
 */
using Jalriren.Core;
using Jalriren.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalriren.VO
{
	[Serializable]
    public class TowerVO
    {
        public string tower_code;
		public string current_step_code;
		public int current_wall_hp;
		public string last_revived_at;
		public string next_reset_at;
		public string last_step_completed_at;
		public List<TowerUnitVO> units;
		public List<TowerChestVO> chests;

        // after
		DateTime? _lastRevivedAt;
		DateTime? _nextResetAt;

        TowerFloorMasterVO _currentTowerFloorMasterVO;
        TowerStepMasterVO _currentTowerStepMasterVO;
        Dictionary<string, int> _enemyNumDic = new Dictionary<string, int>();

		public DateTime lastRevivedAt {
			get{ return (DateTime)(this._lastRevivedAt = this._lastRevivedAt ?? last_revived_at.ToDateTime()); }
			// The setter updates only the cached DateTime. last_revived_at keeps its old string.
			set{ this._lastRevivedAt = value; }
		}

		public DateTime nextResetAt {
			get{ return (DateTime)(this._nextResetAt = this._nextResetAt ?? next_reset_at.ToDateTime()); }
		}

		public bool IsLatestThan(TowerVO towerVO)
		{
			// Step codes are compared ordinally, character by character. For example, "A10" ranks
			// below "A9" because '1' comes before '9'.
			return string.Compare(this.current_step_code, towerVO.current_step_code, StringComparison.Ordinal) > 0;
		}

		public bool isIncludeDeadUnit (List<int> ids)
		{
			// Returns true when any unit whose unit_id is in ids has HP of zero or less. Ids with
			// no matching unit are ignored.
			return this.units.Where (a => ids.Contains (a.unit_id)).Count (a => a.hp <= 0) > 0;
		}

		public bool isDeadUnit (int unit_id) {
			TowerUnitVO towerUnitVO = this.units.FirstOrDefault (a => a.unit_id == unit_id);
			// A unit that is not in the list counts as not dead.
			if (towerUnitVO == null)
				return false;
			return towerUnitVO.hp <= 0;
		}

		public TowerMasterVO masterVO {
			get{ return MasterVO.Instance.TowerMasterDic[this.tower_code]; }
		}

		public TowerFloorMasterVO currentTowerFloorMasterVO {
			// Looks for the floor that contains the current step, falls back to the first floor,
			// and caches whichever it finds.
			get{ return this._currentTowerFloorMasterVO = this._currentTowerFloorMasterVO
				?? this.masterVO.floors.FirstOrDefault(a => a.code == this.currentTowerStepMasterVO.floor_code)
				?? this.masterVO.floors.First();
			}
		}

		public TowerStepMasterVO currentTowerStepMasterVO {
			// Searches every floor's steps for current_step_code, falls back to the first step of
			// the first floor, and caches the result.
			get{ return this._currentTowerStepMasterVO = this._currentTowerStepMasterVO
				?? this.masterVO.floors.SelectMany(a => a.steps).FirstOrDefault(a => a.code == this.current_step_code)
				?? this.masterVO.floors.First().steps.First();
			}
		}

		public int GetEnemyNum(string enemyCode){
			if (!this._enemyNumDic.ContainsKey (enemyCode)) {
				// Counts every enemy unit with this code across all enemy groups of the current
				// step, and memoizes the count per code.
				this._enemyNumDic.Add (enemyCode , this.currentTowerStepMasterVO.enemyGroupMasterVOs.SelectMany (a => a.enemyUnitMasterVOs).Count (a => a.code == enemyCode));
			}
			return this._enemyNumDic[enemyCode];
		}
    }
}
