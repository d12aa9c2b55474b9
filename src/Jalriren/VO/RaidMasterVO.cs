/*
 * Raid master data: the raid's kind, difficulty, required rank and item, and the enemy group it
 * fights. The enemy group and its first enemy unit are resolved from MasterVO the first time they
 * are read, then cached on the instance.
 */
using Jalriren.Extensions;
using System;
using UniLinq;

namespace Jalriren.VO {
	[Serializable]
	public class RaidMasterVO:TerminableVO {
		public enum KIND {
			TODAY = 1,
			NORMAL = 2,
			EVENT = 3
		}

        public enum Difficulty {
            EASY = 1,
            NORMAL,
            HARD,
            VERY_HARD,
            SUPER_HARD,
            EXTREME_HARD
        }

		public int code, kind, job_kind, difficulty,
				   enemy_group_code, required_rank;
		public string required_item_code;
		public int required_item_num;
		public string description;
		public string member_required_item_code;
		public int member_required_item_num;
        public bool able_to_use_item{
            get{
                // The key check runs first so that the indexer is never hit for an item code that
                // is missing from ItemMasterDic. A missing code gives false.
                return MasterVO.Instance.ItemMasterDic.Keys.Contains(required_item_code) && required_item_num <= MasterVO.Instance.ItemMasterDic[required_item_code].have_num;
            }
        }

        private EnemyGroupMasterVO _enemyGroupMaster;
		public EnemyGroupMasterVO enemyGroupMaster {
			get{
				if(_enemyGroupMaster == null){
					_enemyGroupMaster = MasterVO.Instance.EnemyGroupMasterDic[enemy_group_code];
				}
				return _enemyGroupMaster;
			}
		}

		private EnemyUnitMasterVO _enemyUnitMaster;
		public EnemyUnitMasterVO enemyUnitMaster {
			get {
				if (_enemyUnitMaster == null) {
                    // Reads enemyGroupMaster, which resolves and caches the group if needed. Only
                    // the group's first unit code is used.
                    _enemyUnitMaster = MasterVO.Instance.EnemyUnitMasterDic[enemyGroupMaster.enemy_unit_codes[0]];
				}
				return _enemyUnitMaster;
			}
		}
	}
}
