/*
 * Master row of power for one level within a unit level attribute group.
 */
using System;
using UnityEngine;
using UniRx;

namespace Jalriren.VO
{
    [Serializable]
    public class UnitLevelAttributeMasterVO : StatusVO
    {
        public int id;
        public string group_code;
        public int level;
        public int power;
    }
}
