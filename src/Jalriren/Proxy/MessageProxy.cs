/*
 * Loads, sends and parses chat messages. Load and LoadPersonalMessage replace their App.core lists
 * with freshly built MessageVO lists, and LoadPersonalChatMemberList passes ConversationVOs
 * straight to its callback. The Build methods map each JSON object with the inherited json2vo and
 * attach a PlayerVOBase when a player object is present. Create posts a message and ignores the
 * response.
 */
using System.Collections.Generic;
using LitJson;
using Jalriren.VO;
using Jalriren.Core;

namespace Jalriren.Proxy
{
    public class MessageProxy : BaseProxy
    {
        /// <summary>
        /// Kind codes are public static fields rather than const, so any code can reassign them at
        /// run time. The numbering has gaps at 4, 6 and 9.
        /// </summary>
        public static int TYPE_WORLD = 1;
        public static int TYPE_FIELD = 2;
        public static int TYPE_GUILD = 3;
        public static int TYPE_RECRUIT = 5;
        public static int TYPE_LEGION = 7;
        public static int TYPE_GROUP_CHAT = 8;
        public static int TYPE_SYSTEM = 10;
        public static int TYPE_PRIVATE = 11;
        public static int TYPE_ADMIN = 12;

        public MessageProxy()
        { }

        public void Load(System.Action callback, AppLoader.ErrorCallback errorCallback = null)
        {
            loader.GetJSON(url: "/api/messages.json", data: null, callback: (JsonData json) =>
            {
                // The world array becomes a new list object and the other sections are appended
                // after it, so the result is grouped by section in this fixed order. All five keys
                // must exist in the response.
                App.core.messageVOList = BuildMessageVOList(json["world"]);
                App.core.messageVOList.AddRange(BuildMessageVOList(json["guild"]));
                App.core.messageVOList.AddRange(BuildMessageVOList(json["group"]));
                App.core.messageVOList.AddRange(BuildMessageVOList(json["clan"]));
                App.core.messageVOList.AddRange(BuildMessageVOList(json["beginner"]));

                if (callback != null)
                {
                    callback();
                }
            }, error_callback: errorCallback);
        }

        /// <summary>
        /// 個人トーク用メッセージ
        /// </summary>
        public void LoadPersonalMessage(int other_player_id, System.Action callback)
        {
            // Uses POST with the other player's id and replaces App.core.personalMessageVOList
            // with the personal array instead of merging it. No error callback is passed.
            JsonData postData = new JsonData();

            postData["other_player_id"] = other_player_id;

            loader.PostJSON(url: "/api/messages/personal_messages.json", data: postData,  callback: (JsonData json) =>
            {
                List<MessageVO> messageVOList = BuildMessageVOList(json["personal"]);

                App.core.personalMessageVOList = messageVOList;


                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// 自分の持っている個人のチャットルーム一覧
        /// </summary>
        public void LoadPersonalChatMemberList(System.Action<List<ConversationVO>> callback)
        {
            loader.GetJSON(url: "/api/messages/personal_chat_member_list.json", data: null, callback: (JsonData json) =>
            {
                // The built list goes only to the callback; nothing is stored in App.core.
                List<ConversationVO> conversationVOList = BuildConversationVOs(json);

                if (callback != null)
                {
                    callback(conversationVOList);
                }
            });
        }

        /// <summary>
        /// Optional targets are sent only when set. Ids of 0, an empty clan code and a null stamp
        /// name all count as absent, so an id of 0 can never be sent. For example, Create("hi",
        /// kind, group: 3) posts content, kind and group 3 only.
        /// </summary>
        public void Create(string content, MessageVO.Kinds kind, int guildID = 0, int group = 0, string clan_code = "", int receiverID = 0, string stampName = null)
        {
            JsonData postData = new JsonData(); ;
            postData["message"] = new JsonData();
            postData["message"]["content"] = content;
            postData["message"]["kind"] = (int)kind;

            if (guildID != 0)
            {
                postData["message"]["guild_id"] = guildID;
            }
            if (group != 0)
            {
                postData["message"]["group"] = group;
            }
            if (receiverID != 0)
            {
                postData["message"]["receiver_id"] = receiverID;
            }
            if (!string.IsNullOrEmpty(clan_code))
            {
                postData["message"]["clan_code"] = clan_code;
            }
            if(stampName != null)
            {
                postData["message"]["stamp_name"] = stampName;
            }

            // The success callback is empty and no error callback is given, so callers get no
            // completion or failure signal.
            loader.PostJSON(url: "/api/messages.json", data: postData, callback: (JsonData json) =>
            {
            });
        }

        /// <summary>
        /// Expects a JSON array and walks it by index, which keeps the server's order.
        /// </summary>
        private List<MessageVO> BuildMessageVOList(JsonData json)
        {
            List<MessageVO> messageVOList = new List<MessageVO>();

            for (int i = 0; i < json.Count; i++)
            {
                MessageVO messageVO = BuildMessageVO(json[i]);
                messageVOList.Add(messageVO);
            }

            return messageVOList;
        }

        public MessageVO BuildMessageVO(JsonData json)
        {
            MessageVO messageVO = new MessageVO();

            json2vo(messageVO, json);

            // The player object is optional; without it playerVOBase is not set here.
            if (json.Keys.Contains("player"))
            {
                PlayerVOBase playerVOBase = new PlayerVOBase();
                playerVOBase = BuildPlayerVOBase(json["player"]);
                messageVO.playerVOBase = playerVOBase;
            }

            return messageVO;
        }

        public List<ConversationVO> BuildConversationVOs(JsonData json)
        {
            List<ConversationVO> conversationVOs = new List<ConversationVO>();

            for (int i = 0; i < json.Count; i++)
            {
                ConversationVO conversationVO = BuildConversationVO(json[i]);
                conversationVOs.Add(conversationVO);
            }

            return conversationVOs;
        }

        public ConversationVO BuildConversationVO(JsonData json)
        {
            ConversationVO conversationVO = new ConversationVO();

            json2vo(conversationVO, json);

            // receive_player is optional in the same way, and it fills the conversation's
            // playerVOBase when present.
            if (json.Keys.Contains("receive_player"))
            {
                PlayerVOBase playerVOBase = new PlayerVOBase();
                playerVOBase = BuildPlayerVOBase(json["receive_player"]);
                conversationVO.playerVOBase = playerVOBase;
            }

            return conversationVO;
        }
    }
}
