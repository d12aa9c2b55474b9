/*
 * Adds no fields; it serves as the material weapon list's data type.
 */
using Scenes.Shared;
using System.Collections.Generic;

namespace Scenes.Unit.List.MaterialWeapon
{
    public class MaterialWeaponListItemData : MultiSelectWeaponListItemData
    {
    }
}
