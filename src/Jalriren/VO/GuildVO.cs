/*
 * Describes a guild with its policy, members, invitations and message. The role checks search
 * guild_member_vos for the current player's id on each read, so they follow list changes without
 * any cache.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using UniLinq;

namespace Jalriren.VO
{
    public class GuildVO
    {
        public enum POLICY
        {
            PUBLIC = 0,
            PRIVATE,
        }
        public int id;
        public string display_id;
        public string name;
        public int policy;
        public string icon_name;
        public int max_member_count;
        public int member_count;
        public bool active;
        public string message;
        public string message_updated_at_str;
        public List<GuildMemberVO> guild_member_vos = new List<GuildMemberVO>();
        public List<GuildInitationVO> guild_invitation_vos = new List<GuildInitationVO>();

        public DateTime message_updated_at
        {
            get
            {
                // Parsed on every read; a null or empty string gives DateTime.MinValue.
                return !String.IsNullOrEmpty(message_updated_at_str) ? DateTime.Parse(message_updated_at_str) :  DateTime.MinValue;
            }
        }
        /// <summary>
        /// policy holds the POLICY number, so a value other than 0 or 1 makes both is_private and
        /// is_public false.
        /// </summary>
        public bool is_private { get { return policy == (int)POLICY.PRIVATE; } }
        public bool is_public { get { return policy == (int)POLICY.PUBLIC; } }
        public bool am_i_owner
        {
            get
            {
                var playerID = App.core.playerVO.id;
                // A player not in the list gives null, which reads as not owner.
                var guildMemberVO = guild_member_vos.FirstOrDefault(a => a.player_vo.id == playerID);
                return guildMemberVO != null && guildMemberVO.role == GuildMemberVO.OWNER ;
            }
        }

        public bool am_i_admin
        {
            get
            {
                var playerID = App.core.playerVO.id;
                var guildMemberVO = guild_member_vos.FirstOrDefault(a => a.player_vo.id == playerID);
                // Owners count as admins here, so an owner is both am_i_owner and am_i_admin.
                return  guildMemberVO != null && (guildMemberVO.role == GuildMemberVO.ADMIN || guildMemberVO.role == GuildMemberVO.OWNER);
            }
        }

        public bool is_my_guild
        {
            get
            {
                var playerID = App.core.playerVO.id;
                var guildMemberVO = guild_member_vos.FirstOrDefault(a => a.player_vo.id == playerID);
                // Membership means any entry for the player, whatever its role.
                return guildMemberVO != null;
            }
        }
    }
}
