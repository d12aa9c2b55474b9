/*
 * Supporter entry with its power and cost contribution, resolving its UnitVO by supporter_id.
 */
using System;
using UnityEngine;
using UniRx;
using Jalriren.VO;

namespace Jalriren.VO
{
    [Serializable]
    public class SupportUnitVO
    {
        public int supporter_id;
        public string unit_code;
        public int supporter_power;
        public int supporter_cost;

        public SupportUnitVO(int supporterId)
        {
            supporter_id = supporterId;
        }

        public UnitVO UnitVO
        {
            get
            {
                // Looked up again on every read; nothing is cached.
                return UnitVO.FindBy(supporter_id);
            }
        }
    }
}
