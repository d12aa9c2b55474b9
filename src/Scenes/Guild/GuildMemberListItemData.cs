/*
 * Per-row data for the member list: the member, whether the local player's role number is lower
 * than this member's, and three button callbacks.
 */
using System;

namespace Scenes.Guild
{
    public class GuildMemberListItemData
    {
        public Jalriren.VO.GuildMemberVO guildMemberVO;
        public bool amIAdmin;

        public Action<Jalriren.VO.PlayerVOBase> onClickListItem;
        public Action<Jalriren.VO.PlayerVOBase> onClickAuthorize;
        public Action<Jalriren.VO.PlayerVOBase> onClickKick;
    }
}
