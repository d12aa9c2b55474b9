/*
 * Master row of the experience required for a unit level.
 */
using System;
using UnityEngine;
using UniRx;

namespace Jalriren.VO
{
    [Serializable]
    public class UnitLevelMasterVO
    {
        public int level;
        public int required_exp;
    }
}
