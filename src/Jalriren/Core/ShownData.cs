using System.Collections.Generic;
using Jalriren.VO;

namespace Jalriren.Core
{
    /// <summary>
    /// What this device has already shown the player, so that each is shown (or marked new) only
    /// once: login stories, titles, gachas, clan periods, unlocked bounty categories, garden shop
    /// items and guardian slots.
    /// </summary>
    public class ShownData : SavableSingleton<ShownData>
    {
        public List<string> login_story_codes = new List<string>();
        public List<string> title_codes = new List<string>();
        public List<int> gacha_codes = new List<int>();
        public List<string> period_codes = new List<string>();
        public List<int> lock_break_bounty_categories = new List<int>();
        public List<string> building_item_codes_in_shop = new List<string>();
        public List<int> hp_guardian_indexes = new List<int>();

        /// <summary>
        /// True when the player holds a title that is available now and has not been shown yet.
        /// </summary>
        public static bool HasNotShownTitle()
        {
            var now = App.Now;
            return App.core.items.Exists(a =>
                a.master.kind == (int)ItemMasterVO.ITEM_KIND.PLAYER_TITLE &&
                MasterVO.Instance.TitleMasterDic[a.master.kind_code].IsAvailable(now) &&
                !Instance.title_codes.Contains(a.master.kind_code));
        }
    }
}
