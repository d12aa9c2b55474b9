/*
 * Builds a MessageVO from a chat push message, adds it to App.core's personal or general message
 * list according to its message_type, then passes it to the callback. Without "data" the message
 * is only logged, and with a null callback nothing is built or stored.
 */
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using LitJson;
using UnityEngine;

namespace Jalriren.Proxy.Faye
{
	public class ChatEventHandler
	{
		public ChatEventHandler(JsonData json, System.Action<MessageVO> onReceiveChatMessage)
		{
			if (!json.Keys.Contains("data"))
			{
				Utils.Log("not contain data.", Utils.LogLevel.INFO);
				return;
			}

			var data = json["data"];

			if (onReceiveChatMessage != null)
			{
				var messageVO = App.proxy.messageProxy.BuildMessageVO(data);

				MessageVO.Kinds messageKind = (MessageVO.Kinds) messageVO.message_type;
				switch (messageKind)
				{
					case MessageVO.Kinds.Personal:
					{
						App.core.personalMessageVOList.Add(messageVO);
						break;
					}
					default:
					{
						App.core.messageVOList.Add(messageVO);
						break;
					}
				}

				onReceiveChatMessage(messageVO);
			}
		}
	}
}
