/*
 * Feeds guardian list item data to the table view and gives every cell the same fixed size of 138
 * by 137, whatever its index.
 */
using System.Collections.Generic;
using Jalriren.UI;

namespace Scenes.Garden.GardianDeploy.UnitList
{
    public class GuardianUnitScrollView : TableViewController<GuardianUnitListItemData>
    {
        public void Init(List<GuardianUnitListItemData> vos, bool fixPos)
        {
            this.tableData = vos;
            UpdateContents(fixPos);
        }

        protected override float CellWidthAtIndex(int index)
        {
            return 138;
        }

        protected override float CellHeightAtIndex(int index)
        {
            return 137;
        }
    }
}
