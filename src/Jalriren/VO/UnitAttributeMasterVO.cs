/*
 * Master row giving a unit attribute's power, keyed by id and code, extending StatusVO.
 */
using System;
using UnityEngine;
using UniRx;
using Jalriren.VO;

namespace Jalriren.VO
{
    [Serializable]
    public class UnitAttributeMasterVO : StatusVO
    {
        public int id;
        public string code;
        public int power;
    }
}
