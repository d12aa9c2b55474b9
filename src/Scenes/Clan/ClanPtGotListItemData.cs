/*
 * Row data for the earned-achievement list: the achievement, plus a delegate the row polls for its
 * animation state.
 */
using Jalriren.VO;
using System;

namespace Scenes.Clan
{
    /// <summary>
    /// [2] クランポイント獲得:リストアイテムデータ
    /// </summary>
    public class ClanPtGotListItemData
    {
        //--------------------------------------------------
        // フィールド
        //--------------------------------------------------
        public Jalriren.VO.ClanAchievement clanAchievement;
        /// <summary>
        /// Returns a ClanPtGotList.STATE value cast to int.
        /// </summary>
        public Func<int> checkState;
    }
}
