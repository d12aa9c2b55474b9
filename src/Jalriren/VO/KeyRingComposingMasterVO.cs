/*
 * Master row pairing a key ring with a passive ability and its weight.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jalriren.VO
{
    [Serializable]
    public class KeyRingComposingMasterVO
    {
        public int key_ring_code;
        public int passive_ability_code;
        public int weight;
    }
}
