/*
 * Feeds material weapon cell data into the shared table view controller as fixed 160 by 160 cells.
 * Init replaces the table data and rebuilds, passing fixPos through.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scenes.Unit.List.MaterialWeapon
{
    public class MaterialWeaponScrollView : Jalriren.UI.TableViewController<MaterialWeaponListItemData>
    {
        public void Init(List<MaterialWeaponListItemData> vos, bool fixPos)
        {
            tableData = vos;
            UpdateContents(fixPos);
        }

        protected override float CellWidthAtIndex(int index)
        {
            return 160f;
        }

        protected override float CellHeightAtIndex(int index)
        {
            return 160f;
        }
    }
}
