/*
 * A JSON object whose id property reads and writes its "id" key.
 */
using LitJson;

namespace Faye
{
	public class Message : JsonData
	{
		public Message() {}

		public string id {
			get { return (string)this["id"]; }
			set { this["id"] = value; }
		}
	}
}
