/*
 * Pairs a weapon with the weapon sort type its cell displays.
 */
using Jalriren.VO;

namespace Scenes.Shared.WeaponList
{
    public class WeaponListItemData
    {
        public WeaponVO weaponVO;

        public int sortType;
    }
}
