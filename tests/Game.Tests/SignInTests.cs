using System.Linq;
using Jalriren.Core;
using Jalriren.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// The start and sign-in through App.UuidLoginStart.
	[Collection("client")]
	public class SignInTests
	{
		readonly ClientFixture client;
		public SignInTests(ClientFixture client) { this.client = client; }

		[Fact]
		public void SignInSavesANewUuidTakesThePlayerFromTheAnswerAndOpensTheFourChannels()
		{
			client.SignIn();

			var uuid = SavableSingleton<LoginID>.Instance.uuid;
			Assert.False(string.IsNullOrEmpty(uuid));
			Assert.Contains(uuid, PlayerPrefs.GetString(typeof(LoginID).Name, ""));
			var login = client.Server.Requests.Last(r => r.Path == "/api/users/login");
			Assert.Equal(uuid, login.Form["uuid"]);
			Assert.Equal("5f2b8c0e9a4d4e1b8f3c6a7d2e1f0a9b", App.loader.client_id);
			Assert.Equal(client.Servers.FayeUrl, ServerConfig.Instance.fayeHost);
			Assert.Equal("Player", App.core.playerVO.name);
			Assert.Equal(3, App.core.unitVOs.Count);
			Assert.Contains("11011", Jalriren.VO.MasterVO.Instance.QuestMasterDic.Keys);
			var channels = new[] { "/players/1", "/matching/list/general", "/chat/world", "/system" };
			Assert.True(client.RunUntil(() => channels.All(client.Servers.Subscribed.Contains)),
				string.Join(", ", client.Servers.Subscribed));
		}

		/// A refused login opens its dialog, whose confirm sends the player back to the title with the
		/// sign-in's touch blocker hidden: the login's own failure dialog (status 1), or maintenance's,
		/// which goes through App.ReturnToTitle (status 102).
		[Theory]
		[InlineData(1, "ログイン失敗")]
		[InlineData(102, "確認")]
		public void ARefusedLoginReturnsToTheTitleWithTheTouchBlockerHidden(int status, string title)
		{
			SceneParts.CloseDialogs();
			var blocker = App.Instance.FindDeep("CanvasModal").GetComponent<InvisibleGraphic>();
			var blackOut = SceneLoader.Instance.blackOutInLayer;
			client.Server.SetAnswer("/api/users/login", "{}", status, "Under maintenance.");
			try
			{
				App.Instance.UuidLoginStart(() => { });
				Assert.True(client.RunUntil(SceneParts.ConfirmDialogOpen), "the refusal was not shown");
				Assert.Equal(title, SceneParts.Title(SceneParts.OpenDialogs().Last()));
				Assert.True(blocker.enabled);
				Assert.True(SceneParts.ConfirmOpenDialog());
				Assert.False(blocker.enabled);
			}
			finally
			{
				client.Server.SetAnswer("/api/users/login", null);
				// The title scene is not written, so its reload stops after the black-out; the
				// screen is faded back in as the reloaded title does.
				client.RunUntil(() => blackOut.GetComponent<CanvasGroup>().alpha == 1);
				blackOut.BlackIn();
				client.RunUntil(() => !blackOut.gameObject.activeSelf);
				client.SignIn();
			}
		}

		/// The version and maintenance gate the title's tap runs before sign-in.
		[Fact]
		public void TheAccessPointAppliesTheHostsItGivesAndAMaintenanceStatusOnlyShowsItsMessage()
		{
			SceneParts.CloseDialogs();
			var url = client.Server.Url;
			ServerConfig.Instance.SetConfigFromDebugInput("");
			try
			{
				Assert.Equal(url, client.Call<string>(done => App.proxy.gameProxy.GetAccessPoint(url, "1.0.0", "1", done)));
				Assert.Equal(url, ServerConfig.Instance.apiHost);
				Assert.Equal(url, ServerConfig.Instance.assetBundleHost);
				Assert.Equal("1.0.0", client.Sent("/api/access_points").Query["version"]);

				client.Server.SetAnswer("/api/access_points", @"{""status"": 501, ""message"": ""Under maintenance.""}");
				var called = false;
				App.proxy.gameProxy.GetAccessPoint(url, "1.0.0", "1", _ => called = true);
				Assert.True(client.RunUntil(SceneParts.ConfirmDialogOpen));
				Assert.Equal("Under maintenance.", SceneParts.ConfirmDialogText());
				// Unlike a message with status 0, confirming it does not go on either.
				Assert.True(SceneParts.ConfirmOpenDialog());
				Assert.False(called);
			}
			finally
			{
				client.Server.SetAnswer("/api/access_points", null);
				SceneParts.CloseDialogs();
				ServerConfig.Instance.SetConfigFromDebugInput(url);
			}
		}
	}
}
