using System;
using LitJson;

namespace Game.Tests
{
	/// Another Faye client on the stand-in Faye server (the client's own Faye.Client), publishing
	/// as the game server does; Publish returns once the server has accepted the message.
	sealed class ChannelPublisher : IDisposable
	{
		readonly ClientFixture client;
		readonly Faye.Client faye;

		public ChannelPublisher(ClientFixture client)
		{
			this.client = client;
			faye = new Faye.Client(client.Servers.FayeUrl, null, new Faye.Logger(Faye.Logger.LogLevel.ERROR));
		}

		public void Publish(string channel, string json)
		{
			var data = new Faye.Message();
			var parsed = JsonMapper.ToObject(json);
			foreach (var key in parsed.Keys) data[key] = parsed[key];
			var accepted = false;
			faye.Publish(channel, data).Done(() => accepted = true);
			if (!client.RunUntil(() => { faye.HandleMessage(); return accepted; }))
				throw new TimeoutException("the Faye server did not accept the message on " + channel);
		}

		public void Dispose()
		{
			faye.Disconnect();
			faye.Dispose();
		}
	}
}
