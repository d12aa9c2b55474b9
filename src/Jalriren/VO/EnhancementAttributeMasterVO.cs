/*
 * Master row of power per level within an enhancement attribute group, extending StatusVO.
 */
using System;
using UniRx;
using UnityEngine;
using Jalriren.VO;

namespace Jalriren.VO
{
    [Serializable]
    public class EnhancementAttributeMasterVO : StatusVO
    {
        public string group_code;
        public int level;
        public int power;
    }
}
