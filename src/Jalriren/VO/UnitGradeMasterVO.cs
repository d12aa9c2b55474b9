/*
 * Master row of the experience required for a unit grade level.
 */
using System;
using UnityEngine;
using UniRx;
using Jalriren.VO;

namespace Jalriren.VO
{
    [Serializable]
    public class UnitGradeMasterVO
    {
        public int level;
        public int required_exp;
    }
}
