/*
 * Reward list scroll view whose cells are 539 wide and 82 high at every index.
 */
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Event {
    public class VoteRewardScrollView : TableViewController<VoteRewardListItemData> {

        protected override float CellWidthAtIndex(int index)
        {
            return 539f;
        }

        protected override float CellHeightAtIndex(int index)
        {
            return 82f;
        }
    }
}
