/*
 * Master row pairing a unit code with one item code; UnitMasterVO collects these rows per unit.
 */
using System;
using UniRx;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
    [Serializable]
    public class UnitPresentMasterVO
    {
        public string unit_code;
        public string item_code;
    }
}
