/*
 * Feeds a list of power-up skill book entries into the table view and lays out every cell as a
 * fixed 160 by 160 square, whatever its index.
 */
using System.Collections.Generic;
using Jalriren.UI;

namespace Scenes.Unit.List.SkillBook
{
    public class PowerUpSkillBookScrollView : TableViewController<PowerUpSkillBookListItemData>
    {
        public void Init(List<PowerUpSkillBookListItemData> vos, bool fixPos)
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
