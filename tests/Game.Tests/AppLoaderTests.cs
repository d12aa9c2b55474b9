/*
 * Tests how AppLoader.GetJSON treats answers: a non-zero App-Status, a failed request, the session
 * cookie and App-Time. Each test sets a canned answer for a path and removes it in finally, and
 * any dialog the loader opens is read and closed through SceneParts. Get sends one request and
 * pumps the client until its success callback runs.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// The rules every answer goes through in AppLoader: App-Status, network errors, App-Message,
	/// the session cookie and App-Time.
	[Collection("client")]
	public class AppLoaderTests
	{
		/// <summary>
		/// The path given canned answers; Message is the App-Message the server sends and the text
		/// expected back in dialogs.
		/// </summary>
		const string Path = "/api/tests/answer";
		const string Message = "メンテナンス中です。\nしばらくお待ちください。";
		readonly ClientFixture client;

		public AppLoaderTests(ClientFixture client)
		{
			this.client = client;
			// Closes dialogs an earlier test may have left open, because the tests count open
			// dialogs.
			SceneParts.CloseDialogs();
		}

		void Get(string host = null)
		{
			var done = false;
			// Only a success callback is given, so a failed answer leaves done false and the
			// assertion fails with the path in its message.
			App.loader.GetJSON(Path, null, _ => done = true, null, host);
			Assert.True(client.RunUntil(() => done), "no answer to " + Path);
		}

		/// <summary>
		/// Status 1 with an error callback reaches that callback and opens no dialog; 2 and 102
		/// without one show the server's message under the confirm title; the unknown 999 shows a
		/// fixed error text.
		/// </summary>
		[Theory]
		[InlineData(1, true, null, null)]
		[InlineData(2, false, "確認", Message)]
		[InlineData(102, false, "確認", Message)]
		[InlineData(999, false, "エラー", "不明なステータスを受け取りました。")]
		public void AnAppStatusOtherThanZeroGoesToTheErrorCallbackOrADialogWithTheDecodedAppMessage(int status, bool withErrorCallback, string title, string text)
		{
			client.Server.SetAnswer(Path, "{\"ok\": true}", status, Message);
			try
			{
				var answered = false;
				WWW failed = null;
				// The cast gives the conditional expression a type, since a lambda paired with
				// null has none.
				App.loader.GetJSON(Path, null, _ => answered = true, withErrorCallback ? www => failed = www : (AppLoader.ErrorCallback)null);
				// Waits for either outcome, then checks which one happened and that the success
				// callback never ran.
				Assert.True(client.RunUntil(() => failed != null || SceneParts.OpenDialogs().Count > 0));
				Assert.False(answered);
				if (withErrorCallback)
				{
					Assert.Equal(status.ToString(), failed.responseHeaders["App-Status"]);
					Assert.Empty(SceneParts.OpenDialogs());
				}
				else
				{
					var dialog = SceneParts.OpenDialogs().Single();
					Assert.Equal(title, SceneParts.Title(dialog));
					Assert.Equal(text, SceneParts.Text(dialog));
				}
			}
			finally
			{
				client.Server.SetAnswer(Path, null);
				SceneParts.CloseDialogs();
			}
		}

		[Theory]
		[InlineData(false, "通信エラーが発生しました。\n通信状況の良い所でお試し下さい。")]
		[InlineData(true, "ネットワークエラーが発生しました。\n通信状況の良い所でお試し下さい。")]
		public void ANetworkErrorOpensAnErrorDialogWhoseConfirmCallsTheErrorCallback(bool noServer, string text)
		{
			// The stand-in answers a path it has no data for with HTTP 404 and no App-Status; with no
			// server at all, no answer comes.
			string host = null;
			if (noServer)
			{
				// Binding to port 0 gets a free port from the OS; stopping the listener leaves an
				// address where nothing listens, so the request cannot connect.
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				host = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			var answered = false;
			WWW failed = null;
			App.loader.GetJSON("/api/tests/nothing_here", null, _ => answered = true, www => failed = www, host);
			try
			{
				Assert.True(client.RunUntil(() => SceneParts.OpenDialogs().Count > 0));
				var dialog = SceneParts.OpenDialogs().Single();
				Assert.Equal("エラー", SceneParts.Title(dialog));
				Assert.Equal(text, SceneParts.Text(dialog));
				// The error callback has not run while the dialog is up; the test waits for the
				// dialog to be Opened, then confirms it, and only then is failed set.
				Assert.Null(failed);
				Assert.True(client.RunUntil(() => dialog.mode == DialogBase.Mode.Opened));
				SceneParts.Confirm(dialog);
				Assert.NotNull(failed);
				Assert.False(answered);
			}
			finally
			{
				SceneParts.CloseDialogs();
			}
		}

		[Fact]
		public void TheSessionCookieOfSetCookieIsSentBackWithoutItsAttributes()
		{
			client.Server.SetAnswer(Path, "{}");
			try
			{
				Get();
				// The first request receives the cookie through Set-Cookie and the second must
				// send it back, so only the last request to Path is inspected.
				Get();
			}
			finally
			{
				client.Server.SetAnswer(Path, null);
			}
			var sent = client.Server.Requests.Last(r => r.Path == Path);
			Assert.Equal(new[] { "_game_session" }, sent.Cookies.Keys);
			// Only the cookie's name and a 32-hex-digit value come back; no attribute such as path
			// appears as a key.
			Assert.Matches("^[0-9a-f]{32}$", sent.Cookies["_game_session"]);
		}

		[Fact]
		public void AppNowIsTheServerTimeOfAppTimeAdvancedByTheRealTimeSinceItCame()
		{
			const string serverTime = "2030-01-02T03:04:05+09:00";
			ServerConfig.Instance.SetServerTime(serverTime);
			var until = DateTime.UtcNow.AddMilliseconds(500);
			client.RunUntil(() => DateTime.UtcNow > until);
			// About 0.5 s of real time has passed, so App.Now must be at least 0.45 s past the set
			// time, with up to 5 s allowed for slow pumping.
			Assert.InRange((App.Now - DateTime.Parse(serverTime)).TotalSeconds, 0.45, 5);

			client.Server.SetAnswer(Path, "{}");
			try
			{
				Get();
			}
			finally
			{
				client.Server.SetAnswer(Path, null);
			}
			// The stand-in's App-Time is its clock, this machine's.
			Assert.InRange((DateTime.Parse(ServerConfig.Instance.time) - DateTime.Now).TotalSeconds, -5, 5);
			Assert.InRange((App.Now - DateTime.Now).TotalSeconds, -5, 5);
		}
	}
}
