namespace Jalriren.Core
{
    /// <summary>
    /// The saved sort order of the unit, weapon and market lists. A sort type of 0 means none was
    /// chosen yet.
    /// </summary>
    public class SortStatus : SavableSingleton<SortStatus>
    {
        public int unit_sort_type;
        public bool unit_sort_is_ascending;
        public bool unit_favorite;

        public int weapon_sort_type;
        public bool weapon_sort_is_ascending;

        public int bazaar_sort_type;
        public bool bazaar_sort_is_ascending;
        public int bazaar_weapon_sort_type;
        public bool bazaar_weapon_sort_is_ascending;

        public int bazaar_index_sort_type;
        public bool bazaar_index_sort_is_ascending;
        public int bazaar_weapon_index_sort_type;
        public bool bazaar_weapon_index_sort_is_ascending;
    }
}
