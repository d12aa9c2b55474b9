/*
 * Links a guild with the ids of an invitation's sender and recipient.
 */
using Jalriren.Core;

namespace Jalriren.VO
{
    public class GuildInitationVO
    {
        public int guild_id;
        public int recipient_id;
        public int sender_id;
    }
}
