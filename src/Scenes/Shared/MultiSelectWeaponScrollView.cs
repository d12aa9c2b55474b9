/*
 * Table view of multi-select weapon items where every cell is 160 by 160. Init replaces the data
 * and redraws, passing fixPos through to UpdateContents.
 */
using System.Collections.Generic;
using Jalriren.UI;

namespace Scenes.Shared {
  public class MultiSelectWeaponScrollView : TableViewController<MultiSelectWeaponListItemData> {
    public void Init(List<MultiSelectWeaponListItemData> vos, bool fixPos) {
      tableData = vos;

      UpdateContents(fixPos);
    }

    protected override float CellWidthAtIndex(int index) {
      return 160;
    }

    protected override float CellHeightAtIndex(int index) {
      return 160;
    }
  }
}
