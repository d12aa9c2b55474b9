/*
 * Serializable record holding one unit id placed in a garden, set through its constructor.
 */
using System;

namespace Jalriren.VO
{
    [Serializable]
    public class GardenUnitVO
    {
        public int unit_id;

        public GardenUnitVO(int unitID)
        {
            unit_id = unitID;
        }
    }
}
