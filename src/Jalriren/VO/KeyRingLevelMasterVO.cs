/*
 * Master row giving the required quantity for a key ring level at a given rarity.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jalriren.VO
{
    [Serializable]
    public class KeyRingLevelMasterVO
    {
        public int level;
        public int rarity;
        public int required_quantity;
    }
}
