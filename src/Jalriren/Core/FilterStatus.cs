namespace Jalriren.Core
{
    /// <summary>
    /// The saved filters of the unit, weapon, raid and market lists. A unit group or position of 0,
    /// a null unit kind and an empty market weapon kind mean no filter. The unit kind is not saved,
    /// since a saved null string reads back as an empty one.
    /// </summary>
    public class FilterStatus : SavableSingleton<FilterStatus>
    {
        public int unit_group;
        public int unit_position;
        [System.NonSerialized]
        public string unit_kind;
        public bool weapon_favorite;
        public int raid_group;
        public string bazaar_weapon_kind;
    }
}
