/*
 * A guild list row that shows the guild's icon, name, display ID, public or private state, and
 * member count against the maximum, and forwards a detail press with that guild's data to the
 * callback in its row data.
 */
using Jalriren.UI;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;

namespace Scenes.Guild
{
    public class GuildListItem : TableViewCell<GuildListItemData>
    {
        #region SerializeField

        [SerializeField]
        private Shared.GuildIcon _guildIcon;

        [SerializeField]
        private Text _displayIdText;

        [SerializeField]
        private Text _policyText;

        [SerializeField]
        private Text _guildNameText;

        [SerializeField]
        private Text _memberText;

        #endregion

        private GuildListItemData _data;

        public override void UpdateContent(GuildListItemData data)
        {
            _data = data;

            _guildIcon.SetGuildIcon(data.guildVO.icon_name);
            _guildNameText.text = data.guildVO.name;
            _displayIdText.text = "ID：" + data.guildVO.display_id;
            _policyText.text = "状態：" + (data.guildVO.is_private ? "非公開" : "公開");
            // For example, 12 of 30 members shows 人数：12／30.
            _memberText.text = "人数：" + data.guildVO.member_count + "／" + data.guildVO.max_member_count;
        }

        public void OnClickDetailButton()
        {
            if (_data.onClickDetailButton != null)
            {
                _data.onClickDetailButton(_data.guildVO);
            }
        }
    }
}
