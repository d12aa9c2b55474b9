/*
 * Weapon list item data plus a click handler and a 1-based selection index, where 0 means
 * unselected.
 */
using System;
using Scenes.Shared.WeaponList;
using Jalriren.VO;

namespace Scenes.Shared {
  public class MultiSelectWeaponListItemData : WeaponListItemData {
    public Action<WeaponVO> onClick = null;
    public int selectedIndex = 0;
  }
}
