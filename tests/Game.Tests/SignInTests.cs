using System.Linq;
using Jalriren.Core;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// J1: the start and sign-in through App.UuidLoginStart.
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
			var subscribed = client.Servers.Subscribed;
			foreach (var channel in new[] { "/players/1", "/matching/list/general", "/chat/world", "/system" })
				Assert.Contains(channel, subscribed);
		}
	}
}
