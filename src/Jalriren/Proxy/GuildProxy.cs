/*
 * Sends guild requests to the server through the inherited loader, then mirrors each accepted
 * change in the shared App.core state or in the GuildVO the caller passed in. Every public method
 * builds its parameters and sends one request. Its work on the result happens only inside the
 * loader's response handler, and the caller's callback runs last there and may be null. Responses
 * that carry guild data are turned into GuildVO objects by BuildGuildVO and BuildGuildVOs. Several
 * actions edit the caller's GuildVO in place instead of reloading it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;

namespace Jalriren.Proxy
{
	public class GuildProxy : BaseProxy
	{
		public void CreateGuild(string name, int policy, string icon_name, Action<GuildVO> callback)
		{
			JsonData param = new JsonData();
			param ["name"] = name;
			param ["icon_name"] = icon_name;
			param ["policy"] = policy;

			// The player's guild id and name are updated from the built VO before the callback
			// runs, so the callback already sees the player as a member of the new guild.
			loader.PostJSON ("/api/guilds.json", param, (json) => {
				GuildVO guildVO = BuildGuildVO(json);
				App.core.playerVO.UpdateGuildInfo(guildVO.id, guildVO.name);
				if (callback != null) callback(guildVO);
			});
		}

		public void Load(int guild_id, Action<GuildVO> callback)
		{
			loader.GetJSON ("/api/guilds/" + guild_id + ".json", null, (json) => {
				GuildVO guildVO = BuildGuildVO(json);
				if (callback != null) callback(guildVO);
			});
		}

		public void PickRandom(Action<List<GuildVO>> callback)
		{
			loader.GetJSON ("/api/guilds/pick_random.json", null, (json) => {
				List<GuildVO> guildVOs = BuildGuildVOs(json);
				if (callback != null) callback(guildVOs);
			});
		}

		public void SearchPlayers(string name, string display_id, Action<List<PlayerVOBase>> callback)
		{
			Param param = new Param ();
			param ["player_name"] = name;
			param ["display_id"] = display_id;
			loader.GetJSON ("/api/guilds/search_players.json", param, (json) => {
				List<PlayerVOBase> players = new List<PlayerVOBase>();
				// The response is taken as a JSON array, and each element becomes one entry, in
				// server order.
				for (int i = 0; i < json.Count; ++i) {
					players.Add(BuildPlayerVOBase(json[i]));
				}
				if (callback != null) callback(players);
			});
		}

		public void InvitePlayer(GuildVO guildVO, int player_id, Action<GuildVO> callback)
		{
			JsonData param = new JsonData ();
			param ["recipient_id"] = player_id;
			// Nothing from the response is read. The invitation record is built here from values
			// already known, with the current player as sender, and appended to the caller's
			// guildVO.
			loader.PostJSON ("/api/guilds/" + guildVO.id + "/invite.json", param, (json) => {
				GuildInitationVO guildInitationVO = new GuildInitationVO ();
				guildInitationVO.guild_id = guildVO.id;
				guildInitationVO.recipient_id = player_id;
				guildInitationVO.sender_id = App.core.playerVO.id;
				guildVO.guild_invitation_vos.Add (guildInitationVO);
				if (callback != null) callback(guildVO);
			});
		}

		public void Join(GuildVO guildVO, Action<GuildVO> callback)
		{
			JsonData param = new JsonData ();
			// The membership is added to the local state by hand. The player's guild info,
			// member_count and member list change together so that the three stay in step.
			loader.PostJSON ("/api/guilds/" + guildVO.id + "/join.json", param, (json) => {
				GuildMemberVO memberVO = new GuildMemberVO();
				memberVO.role = 3; // new join player's role is "member"

				memberVO.player_vo = App.core.playerVO;
				App.core.playerVO.UpdateGuildInfo(guildVO.id, guildVO.name);
				guildVO.member_count++;
				guildVO.guild_member_vos.Add(memberVO);

				if (callback != null) callback(guildVO);
			});
		}

		public void SearchGuild(string name, string display_id, Action<List<GuildVO>> callback)
		{
			Param param = new Param ();
			param ["name"] = name;
			param ["display_id"] = display_id;
			loader.GetJSON ("/api/guilds/search.json", param, (json) => {
				List<GuildVO> guildVOs = BuildGuildVOs(json);
				if (callback != null) callback(guildVOs);
			});
		}

		public void GetInvitaitons(Action<List<GuildVO>> callback)
		{
			loader.GetJSON ("/api/guilds/invitations.json", null, (json) => {
				List<GuildVO> guildVOs = BuildGuildVOs(json);
				if (callback != null) callback(guildVOs);
			});
		}
		
		public void Authorize(GuildVO guildVO, int player_id, Action<GuildVO> callback)
		{
			JsonData param = new JsonData ();
			param ["player_id"] = player_id;
			loader.PostJSON ("/api/guilds/" + guildVO.id + "/authorize.json", param, (json) => {

				// Only the first member with the matching player id is promoted. If no member
				// matches, the guild is left as it was and the callback still runs.
				for(int i = 0; i < guildVO.guild_member_vos.Count; i++) {
					if(guildVO.guild_member_vos[i].player_vo.id == player_id) {
						guildVO.guild_member_vos[i].role = 2; // role : member -> officer
						break;
					}
				}

				if (callback != null) callback(guildVO);
			});
		}
		
		public void Kick(GuildVO guildVO, int player_id, Action<GuildVO> callback)
		{
			JsonData param = new JsonData ();
			param ["player_id"] = player_id;
			loader.PostJSON ("/api/guilds/" + guildVO.id + "/kick.json", param, (json) => {
				// The first member whose player id matches is removed, and member_count is lowered
				// by one in the same step.
				GuildMemberVO memberVO = guildVO.guild_member_vos.FirstOrDefault(member => (member.player_vo.id == player_id));
				guildVO.guild_member_vos.Remove(memberVO);
				guildVO.member_count--;
				if (callback != null) callback(guildVO);
			});
		}
		
		public void Deactivate(int guild_id, Action callback)
		{
			loader.PostJSON ("/api/guilds/" + guild_id + "/deactivate.json", null, (json) => {
				// Clearing the player's guild sets its id to 0 with the fixed name, and also
				// resets huntingStatus. Quit does the same after leaving.
				App.core.playerVO.UpdateGuildInfo(0, "未所属");
				App.core.huntingStatus = 0;
				if (callback != null) callback();
			});
		}

		public void Quit(int guild_id, Action callback)
		{
			loader.PostJSON ("/api/guilds/" + guild_id + "/quit.json", null, (json) => {
				App.core.playerVO.UpdateGuildInfo(0, "未所属");
				App.core.huntingStatus = 0;
				if (callback != null) callback();
			});
		}

		public void UpdateMessage(int guild_id, string message, Action callback)
		{
			JsonData param = new JsonData ();
			param ["message"] = message;
			// Only the server is updated here. The caller's GuildVO is not touched, so the caller
			// must apply the new message itself.
			loader.PostJSON ("/api/guilds/" + guild_id + "/message.json", param, (json) => {
				if (callback != null) callback();
			});
		}

		public void UpdatePolicy(int guild_id, GuildVO.POLICY policy, Action callback)
		{
			JsonData param = new JsonData ();
			// The enum is sent as its integer value.
			param ["policy"] = (int)policy;
			loader.PostJSON ("/api/guilds/" + guild_id + "/policy.json", param, (json) => {
				if (callback != null) callback();
			});
		}

		public void UpdateIconImage(int guild_id, string icon_name, Action callback)
		{
			JsonData param = new JsonData ();
			param ["icon_name"] = icon_name;
			loader.PostJSON ("/api/guilds/" + guild_id + "/icon.json", param, (json) => {
				if (callback != null) callback();
			});
		}




		private List<GuildVO> BuildGuildVOs(JsonData json)
		{
			List<GuildVO> guildVOs = new List<GuildVO>();
			for (int i = 0; i < json.Count; ++ i) {
				// Null entries in the array are skipped, so the result can be shorter than the
				// JSON array.
				if(json[i] != null) {
					GuildVO guildVO = BuildGuildVO(json[i]);
					guildVOs.Add(guildVO);
				}
			}

			return guildVOs;
		}

		private GuildVO BuildGuildVO(JsonData json)
		{
			GuildVO guildVO = new GuildVO ();
			// After json2vo runs on the top-level object, the nested arrays are handled by hand.
			// Each member's player_vo is built from its "player_info" sub-object, and json2vo then
			// runs on the member entry itself. Invitations get json2vo only.
			json2vo (guildVO, json);
			if (json.Keys.Contains ("members")) {
				for (int i = 0; i < json ["members"].Count; ++i) {
					GuildMemberVO memberVO = new GuildMemberVO ();
					memberVO.player_vo = BuildPlayerVOBase(json["members"][i]["player_info"]);
					json2vo(memberVO, json["members"][i]);

					guildVO.guild_member_vos.Add (memberVO);
				}
			}
			if (json.Keys.Contains ("invitations")) {
				for (int i = 0; i < json ["invitations"].Count; ++i) {
					GuildInitationVO initationVO = new GuildInitationVO ();
					json2vo(initationVO, json["invitations"][i]);
					
					guildVO.guild_invitation_vos.Add(initationVO);
				}
			}
			// message_updated_at is copied only when the key is present and not null. Otherwise
			// message_updated_at_str keeps the GuildVO's default.
			if (json.Keys.Contains("message_updated_at") && json["message_updated_at"] != null ) {
				guildVO.message_updated_at_str = (string)json["message_updated_at"];
			}

			return guildVO;
		}

	}
}
