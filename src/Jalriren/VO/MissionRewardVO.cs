/*
 * Serializable mission reward that pairs an item record with a weapon record.
 */
using System;

namespace Jalriren.VO
{
    [Serializable]
    public class MissionRewardVO
    {
        public ItemVO item;
        public WeaponVO weapon;
    }
}
