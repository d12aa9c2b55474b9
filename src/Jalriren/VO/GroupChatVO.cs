/*
 * Summary of a group chat: name, owner name, member count and the player's status.
 */
namespace Jalriren.VO
{
    public class GroupChatVO
    {
        public int id;

        public string name;

        public string owner_name;

        public int members_count;

        public int my_status;
    }
}
