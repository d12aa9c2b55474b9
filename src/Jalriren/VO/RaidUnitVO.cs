/*
 * A unit prepared for a raid, whose power and cost include those of its attached supporters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Jalriren.VO;
using System.Linq;

namespace Jalriren.VO
{
    [Serializable]
    public class RaidUnitVO : UnitVO
    {
        public List<WeaponVO> weapons_info = new List<WeaponVO>();
        public List<SupportUnitVO> supporters = new List<SupportUnitVO>();

        /// <summary>
        /// Gives the base class this class's own serialized weapon list.
        /// </summary>
        protected override List<WeaponVO> weaponsInfo
        {
            get
            {
                return weapons_info;
            }
        }

        /*
         * Extension properties
         */
        public int raidPower
        {
            get
            {
                // An empty supporter list adds 0; e.g. power 100 with supporters of 20 and 30
                // gives 150.
                return power + supporters.Sum(a => a.supporter_power);
            }
        }

        public int raidCost
        {
            get
            {
                return cost + supporters.Sum(a => a.supporter_cost);
            }
        }
    }
}
