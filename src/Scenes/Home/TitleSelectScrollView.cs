/*
 * Fills the title list with a no-title entry first, then each owned title, and routes clicks back
 * to TitleSelectScreen.
 */
using System;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;

namespace Scenes.Home
{
    public class TitleSelectScrollView : TableViewController<ProfileTitleItemData>
    {
        private Action<ProfileTitleItemData> _onClickItem;

        public void Initialize(TitleMasterVO currentTitle, Action<ProfileTitleItemData> onClickItem)
        {
            var unSetTitleData = new ProfileTitleItemData();
            // The no-title entry has a null title and counts as selected when no current title was
            // passed in.
            unSetTitleData.isSelected = () => currentTitle == null;
            unSetTitleData.title = null;
            unSetTitleData.onClick = () => onClickItem(unSetTitleData);

            tableData.Add(unSetTitleData);

            // The col0 value of each owned medal item is matched against title master codes to
            // find the owned titles.
            var hasTitleItemCodes = App.core.items.FindAll(i => i.master.kind == ItemType.MEDAL)
                .ConvertAll(i => i.master.col0);
            var hasTitles = MasterVO.Instance.title_masters.FindAll(a => hasTitleItemCodes.Contains(a.code));
            // Owned titles sort by rarity descending and then by ID ascending, all after the
            // no-title row.
            hasTitles.Sort(TitleMasterVO.SortByRareDescThenIdAsc);

            for (int i = 0; i < hasTitles.Count; i++)
            {
                var title = hasTitles[i];

                var unitListItemData = new ProfileTitleItemData();
                unitListItemData.isSelected = () => currentTitle != null && title.code == currentTitle.code;
                unitListItemData.title = title;
                unitListItemData.onClick = () => onClickItem(unitListItemData);

                tableData.Add(unitListItemData);
            }

            _onClickItem = onClickItem;
        }
    }
}
