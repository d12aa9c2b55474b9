using LitJson;

namespace Faye
{
	/// <summary>
	/// One item of Client.notifier: a reply or delivered message from the server, or a transport
	/// event name. Both arrive on the socket's thread and are handled on the main thread by
	/// Client.HandleMessage.
	/// </summary>
	public class NotificationMessage
	{
		public JsonData reply;
		public string   eventName;

		public NotificationMessage(JsonData reply)
		{
			this.reply = reply;
		}

		public NotificationMessage(string eventName)
		{
			this.eventName = eventName;
		}
	}
}
