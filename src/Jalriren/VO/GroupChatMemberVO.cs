/*
 * One player's entry in a group chat, with owner and sub-leader flags; status is
 * STATUS_APPLICATION (1) or STATUS_MEMBER (2).
 */
using Jalriren.Core;

namespace Jalriren.VO
{
    public class GroupChatMemberVO
    {
        public static int STATUS_APPLICATION = 1;
        public static int STATUS_MEMBER = 2;

        public int group_chat_id;
        public bool owner_flg;
        public bool sub_leader_flg;
        public PlayerVO playerVO;
        public bool player_login;

        public int status;
    }
}
