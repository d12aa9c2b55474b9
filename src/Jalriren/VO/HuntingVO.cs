/*
 * Tracks a hunt: status, supplied item count, enemy HP and barrier, messages and committed units.
 * CreateFinishedHuntingVO rebuilds one from a code and a status, filling the other values from
 * master data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;

namespace Jalriren.VO
{
    public class HuntingVO
    {
        public enum STATUS : int
        {
            SUPPLYING = 1,
            HUNTING = 2,
            HUNTED = 3
        }

        public int hunting_code;
        public int status;
        public int item_num;
        public int enemy_hp;
        public int enemy_barrier_hp;
        public List<HuntingMessageVO> messages = new List<HuntingMessageVO>();
        public List<HuntingUnitVO> units = new List<HuntingUnitVO>();
        public DateTime next_huntable_at = DateTime.MinValue;

        /// <summary>
        /// Looked up from hunting_code on every read.
        /// </summary>
        public HuntingMasterVO masterVO
        {
            get
            {
                return MasterVO.Instance.HuntingMasterDic[hunting_code];
            }
        }

        public bool inCoolTime
        {
            get
            {
                // True for any value other than DateTime.MinValue, without comparing it to the
                // current time.
                if(next_huntable_at.CompareTo(DateTime.MinValue) == 0)
                {
                    return false;
                }

                return true;
            }
        }

        public bool isIncludeUsedUnit(List<int> ids)
        {
            // True when at least one of the given ids is among the committed units; an empty ids
            // list gives false.
            return units.Where(a => ids.Contains(a.unit_id)).Count() > 0;
        }

        public bool isUsedUnit(int unit_id)
        {
            var unit = units.FirstOrDefault(a => a.unit_id == unit_id);
            return unit != null;
        }

        public static HuntingVO CreateFinishedHuntingVO(int code, int status, List<HuntingMessageVO> messages)
        {
            HuntingVO vo = new HuntingVO();
            vo.hunting_code = code;
            vo.status = status;
            // SUPPLYING takes the full item count and the enemy's max HP and barrier. HUNTING
            // keeps the item count with enemy HP at 0, and HUNTED zeroes all three. Any other
            // status value leaves them at 0.
            switch((STATUS)status)
            {
                case STATUS.SUPPLYING:
                    vo.item_num = vo.masterVO.required_item_num;
                    vo.enemy_hp = vo.masterVO.enemy_unit_master.max_hp;
                    vo.enemy_barrier_hp = vo.masterVO.enemy_unit_master.attribute_barrier_hp;
                    break;
                case STATUS.HUNTING:
                    vo.item_num = vo.masterVO.required_item_num;
                    vo.enemy_hp = 0;
                    vo.enemy_barrier_hp = 0;
                    break;
                case STATUS.HUNTED:
                    vo.item_num = 0;
                    vo.enemy_hp = 0;
                    vo.enemy_barrier_hp = 0;
                    break;
            }

            // Messages are added to the new instance's own list, so the caller's list is not
            // shared.
            foreach(var value in messages)
            {
                vo.messages.Add(value);
            }

            return vo;
        }
    }

    public class HuntingUnitVO
    {
        public int id;
        public int unit_id;
        public int player_id;

        public static HuntingUnitVO ConvertFromUnitVO(UnitVO vo)
        {
            HuntingUnitVO hunting_unit_vo = new HuntingUnitVO();

            // id is left at 0; only the unit and owner ids are carried over.
            hunting_unit_vo.unit_id = vo.id;
            hunting_unit_vo.player_id = vo.player_id;

            return hunting_unit_vo;

        }
    }
}
