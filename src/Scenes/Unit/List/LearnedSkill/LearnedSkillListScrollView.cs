/*
 * Feeds learned-skill cell data into the shared table view controller as fixed 160 by 160 cells.
 * Init replaces the table data and rebuilds, passing fixPos through.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scenes.Unit.List.LearnedSkill
{
    public class LearnedSkillListScrollView : Jalriren.UI.TableViewController<LearnedSkillListItemData>
    {
        public void Init(List<LearnedSkillListItemData> vos, bool fixPos)
        {
            base.tableData = vos;
            base.UpdateContents(fixPos);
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
