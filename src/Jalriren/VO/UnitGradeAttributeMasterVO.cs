/*
 * Master row of power and discounted cost for one grade level of a unit grade attribute group.
 */
using System;
using UnityEngine;
using UniRx;
using Jalriren.VO;

namespace Jalriren.VO
{
    [Serializable]
    public class UnitGradeAttributeMasterVO : StatusVO
    {
        public string group_code;
        public int level;
        public int power;
        public int discounted_cost;
    }
}
