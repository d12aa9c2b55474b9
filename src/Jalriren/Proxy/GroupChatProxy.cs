/*
 * Wraps the group chat endpoints and turns their JSON replies into GroupChatVO or
 * GroupChatMemberVO lists. Chat-level calls that return a list (Load, Join, RejectApplication,
 * Leave, RemoveChat) also replace App.core.currentGroupChatVOs with that list, so the cached list
 * always mirrors the latest server reply. Member-level calls return member lists without caching
 * them. Every callback is invoked without a null check, so callers must supply one.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;

namespace Jalriren.Proxy
{
	public class GroupChatProxy : BaseProxy
	{
		public GroupChatProxy ()
		{
		}

		public void Create(string group_chat_name, Action callback){
			JsonData param = new JsonData ();
			param ["name"] = group_chat_name;
			// The reply body is ignored, and the current chat list is not refreshed here, so
			// callers that need it must call Load afterwards.
			loader.PostJSON ("/api/group_chats.json", param, json => {
				callback ();
			});
		}

		public void LoadOwnerOrSubLeaderGroupChat(Action<List<GroupChatVO>> callback){
			// The result goes only to the callback; App.core.currentGroupChatVOs is not replaced.
			loader.GetJSON ("/api/group_chats/owner_or_sub_leader_group_chats.json", null, json => {
				var result = BuildGroupChatVOs (json);
				callback (result);
			});
		}

        public void Load(Action<List<GroupChatVO>> callback)
        {
            loader.GetJSON("/api/group_chats.json", null, json =>
            {
                var result = BuildGroupChatVOs(json);
                // The cached list is replaced by the server's list, not merged, so chats the
                // server omits disappear locally.
                App.core.currentGroupChatVOs = result;
                callback(result);
            });
        }

		public void Invite(int group_chat_id, int player_id, Action callback){
			JsonData param = new JsonData ();
			param ["group_chat_id"] = group_chat_id;
			param ["player_id"] = player_id;
			loader.PostJSON ("/api/group_chats/invite.json", param, json => {
				callback ();
			});
		}

		public void Join(int group_chat_id, Action<List<GroupChatVO>> callback, AppLoader.ErrorCallback error_callback = null){
			JsonData param = new JsonData ();
			param ["group_chat_id"] = group_chat_id;

			// error_callback is passed by name, so the loader's other optional arguments keep
			// their defaults. A failed join leaves the cached chat list unchanged, because it is
			// only written in the success handler.
			loader.PostJSON ("/api/group_chats/join.json", param, json => {
				var result = BuildGroupChatVOs (json);
				App.core.currentGroupChatVOs = result;
				callback (result);
			}, error_callback: error_callback);
		}

		public void RejectApplication(int group_chat_id, Action<List<GroupChatVO>> callback, AppLoader.ErrorCallback error_callback = null){
			JsonData param = new JsonData ();
			param ["group_chat_id"] = group_chat_id;

			loader.PostJSON ("/api/group_chats/reject_application.json", param, json => {
				var result = BuildGroupChatVOs (json);
				App.core.currentGroupChatVOs = result;
				callback (result);
			}, error_callback: error_callback);
		}

		public void Leave(int group_chat_id, Action<List<GroupChatVO>> callback){
			JsonData param = new JsonData ();
			param ["group_chat_id"] = group_chat_id;
			loader.PostJSON ("/api/group_chats/leave.json", param, json => {
				var result = BuildGroupChatVOs (json);
				App.core.currentGroupChatVOs = result;
				callback (result);
			});
		}

		public void RemoveChat(int group_chat_id, Action<List<GroupChatVO>> callback){
			JsonData param = new JsonData ();
			param ["group_chat_id"] = group_chat_id;
			loader.PostJSON ("/api/group_chats/remove_chat.json", param, json => {
				var result = BuildGroupChatVOs (json);
				App.core.currentGroupChatVOs = result;
				callback (result);
			});
		}

		public void Members(int group_chat_id, Action<List<GroupChatMemberVO>> callback){
			// The members list is fetched by GET with a Param query, unlike the member-changing
			// calls below, which POST a JsonData body.
			Param param = new Param ();
            param["group_chat_id"] = group_chat_id;
			loader.GetJSON ("/api/group_chats/members.json", param, json => {
				var result = BuildGroupChatMemberVOs (json);
				callback (result);
			});
		}

		public void RemoveMember(int group_chat_id, int player_id, Action<List<GroupChatMemberVO>> callback){
			JsonData param = new JsonData ();
			param ["group_chat_id"] = group_chat_id;
			param ["player_id"] = player_id;
			// Like the other member calls, this hands the callback the member list returned by the
			// server rather than editing a local copy.
			loader.PostJSON ("/api/group_chats/remove_member.json", param, json => {
				var result = BuildGroupChatMemberVOs (json);
				callback (result);
			});
		}

		public void AssignSubLeader(int group_chat_id, int player_id, Action<List<GroupChatMemberVO>> callback){
			JsonData param = new JsonData ();
			param ["group_chat_id"] = group_chat_id;
			param ["player_id"] = player_id;
			loader.PostJSON ("/api/group_chats/assign_sub_leader.json", param, json => {
				var result = BuildGroupChatMemberVOs (json);
				callback (result);
			});
		}

		public void ResingSubLeader(int group_chat_id, Action<List<GroupChatMemberVO>> callback){
			JsonData param = new JsonData ();
			param ["group_chat_id"] = group_chat_id;
			loader.PostJSON ("/api/group_chats/resign_sub_leader.json", param, json => {
				var result = BuildGroupChatMemberVOs (json);
				callback (result);
			});
		}

		public void DevolutionAuth(int group_chat_id, int player_id, Action<List<GroupChatMemberVO>> callback){
			JsonData param = new JsonData ();
			param ["group_chat_id"] = group_chat_id;
			param ["player_id"] = player_id;
			loader.PostJSON ("/api/group_chats/devolution_group_chat_auth.json", param, json => {
				var result = BuildGroupChatMemberVOs (json);
				callback (result);
			});
		}

		public void RemoveApplication(int group_chat_id, int player_id, Action<List<GroupChatMemberVO>> callback){
			JsonData param = new JsonData ();
			param ["group_chat_id"] = group_chat_id;
			param ["player_id"] = player_id;
			loader.PostJSON ("/api/group_chats/remove_application.json", param, json => {
				var result = BuildGroupChatMemberVOs (json);
				callback (result);
			});
		}

		/// <summary>
		/// Converts each array element in order. An empty array gives an empty list.
		/// </summary>
		public List<GroupChatVO> BuildGroupChatVOs(JsonData json){
			int i;
			List<GroupChatVO> result = new List<GroupChatVO> ();
			for (i = 0; i < json.Count; i++) {
				result.Add (BuildGroupChatVO (json [i]));
			}
			return result;
		}

		public GroupChatVO BuildGroupChatVO(JsonData json){
			GroupChatVO result = new GroupChatVO ();
			// json2vo fills the new GroupChatVO from the element's fields.
			json2vo (result, json);
			return result;
		}

		List<GroupChatMemberVO> BuildGroupChatMemberVOs(JsonData json){
			int i;
			List<GroupChatMemberVO> result = new List<GroupChatMemberVO> ();
			for (i = 0; i < json.Count; i++) {
				result.Add (BuildGroupChatMemberVO (json [i]));
			}
			return result;
		}

		GroupChatMemberVO BuildGroupChatMemberVO(JsonData json){
			GroupChatMemberVO result = new GroupChatMemberVO ();
			BaseProxy.json2vo (result, json);

			// The nested player is built only when the player_info key exists. Otherwise playerVO
			// keeps its default value, so readers must handle its absence.
			if (json.Keys.Contains ("player_info")) {
				result.playerVO = App.proxy.playerProxy.BuildPlayerVO (json ["player_info"]);
			}

			return result;
		}
	}
}
