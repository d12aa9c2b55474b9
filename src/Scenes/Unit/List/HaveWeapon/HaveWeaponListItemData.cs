/*
 * Row data for the owned-weapon list: click handler, the unit it is for, and highlight flag.
 */
using System;
using Jalriren.VO;
using Scenes.Shared.WeaponList;

namespace Scenes.Unit.List.HaveWeapon {
    public class HaveWeaponListItemData : WeaponListItemData {
        public Action<WeaponVO>  onClick;
        public UnitVO selectedUnitVO;
        public bool   selected;
    }
}
