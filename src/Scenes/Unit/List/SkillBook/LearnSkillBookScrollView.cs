/*
 * Feeds learnable skill-book cell data into the shared table view controller as fixed 160 by 160
 * cells. Init replaces the table data and rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scenes.Unit.List.SkillBook
{
    public class LearnSkillBookScrollView : Jalriren.UI.TableViewController<LearnSkillBookListItemData>
    {
        public void Init(List<LearnSkillBookListItemData> vos, bool fixPos)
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
