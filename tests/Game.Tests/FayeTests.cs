/*
 * Runs two of the client's Faye clients against the fixture's Faye server: one subscribes and the
 * other publishes. The game loop does not pump either client, so every wait goes through a local
 * runUntil that calls HandleMessage on both before testing its condition. The test covers
 * delivery, an unsubscribe that stops delivery, and a rejected publish to an invalid channel name.
 * Both clients are disconnected and disposed in finally.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Xunit;

namespace Game.Tests
{
	/// The client's Faye client (what FayeProxy opens its channels with) against the real Faye server.
	[Collection("client")]
	public class FayeTests
	{
		const string Channel = "/tests/faye";
		readonly ClientFixture client;
		public FayeTests(ClientFixture client) { this.client = client; }

		[Fact]
		public void APublishedMessageReachesASubscriberUntilItUnsubscribesAndARefusedPublishIsRejected()
		{
			var logger = new Faye.Logger(Faye.Logger.LogLevel.None);
			var listener = new Faye.Client(client.Servers.FayeUrl, null, logger);
			var sender = new Faye.Client(client.Servers.FayeUrl, null, logger);
			// FayeProxy pumps its client every frame from App.Update; these two are pumped here.
			Func<Func<bool>, bool> runUntil = done => client.RunUntil(() => {
				listener.HandleMessage();
				sender.HandleMessage();
				return done();
			});
			try
			{
				var received = new List<JsonData>();
				var subscribed = false;
				listener.Subscribe(Channel, json => received.Add(json), () => subscribed = true);
				Assert.True(runUntil(() => subscribed));
				// Also waits until the server lists the subscription, so the publish below is not
				// sent before the server knows the listener.
				Assert.True(client.RunUntil(() => client.Servers.Subscribed.Contains(Channel)));

				var accepted = 0;
				Exception refused = null;
				var message = new Faye.Message();
				message["text"] = "hello";
				sender.Publish(Channel, message).Done(() => accepted++);
				// Needs both: the listener got the message and the sender's publish was accepted.
				Assert.True(runUntil(() => received.Count == 1 && accepted == 1));
				Assert.Equal("hello", (string)received[0]["data"]["text"]);

				var unsubscribed = false;
				listener.Unsubscribe(Channel, _ => unsubscribed = true);
				Assert.True(runUntil(() => unsubscribed));
				sender.Publish(Channel, message).Done(() => accepted++);
				sender.Publish("no channel name", message).promise.Catch(e => refused = e);
				Assert.True(runUntil(() => accepted == 2 && refused != null));
				// Pumps for 200 ms more, so a late delivery after unsubscribing would still be
				// counted before the Single check.
				var until = DateTime.UtcNow.AddMilliseconds(200);
				runUntil(() => DateTime.UtcNow > until);
				Assert.Single(received);
			}
			finally
			{
				listener.Disconnect();
				sender.Disconnect();
				listener.Dispose();
				sender.Dispose();
			}
		}
	}
}
