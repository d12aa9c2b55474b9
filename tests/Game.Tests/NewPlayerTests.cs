using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// A login that finds no player stops the sign-in for player creation; the created player then signs in.
	[Collection("client")]
	public class NewPlayerTests
	{
		const string LoginPath = "/api/users/login";
		readonly ClientFixture client;
		public NewPlayerTests(ClientFixture client) { this.client = client; }

		/// The stand-in's login answer without its client_id, or for a player of this name with unit 2 alone in its party.
		string Login(string createdName = null)
		{
			var login = JsonNode.Parse(File.ReadAllText(Path.Combine(client.Server.DataDir, "api/users/login.json")));
			if (createdName == null)
			{
				login["client_id"] = null;
			}
			else
			{
				login["player"]["name"] = createdName;
				login["player"]["all_parties"] = JsonNode.Parse(@"[{""kind"":0,""index"":0,""party_units"":[{""unit_id"":2,""unit_index"":0,""support_units"":[]}]}]");
			}
			return login.ToJsonString();
		}

		[Fact]
		public void ALoginWithNoClientIdStopsTheSignInAndTheCreatedPlayerThenSignsIn()
		{
			// The title is up, and the loader is fresh as on a first start: no client_id yet.
			Assert.True(client.RunUntil(() => SceneLoader.Instance.currentSceneName != "Initialize"));
			AppLoader.Dispose();
			try
			{
				client.Server.SetAnswer(LoginPath, Login());
				var player = App.core.playerVO;
				var systemSubscribed = client.Servers.Subscribed.Count(c => c == "/system");
				bool finished = false, recovering = false;
				App.Instance.UuidLoginStart(() => finished = true, () => recovering = true);
				Assert.True(client.RunUntil(() => !ReferenceEquals(App.core.playerVO, player)), "the login was not answered");
				Assert.False(client.RunUntil(() => finished || recovering || client.Servers.Subscribed.Count(c => c == "/system") > systemSubscribed, 1),
					"the sign-in went on past a login with no client_id");
				Assert.True(string.IsNullOrEmpty(App.loader.client_id));

				// What the PlayerCreate scene does with the name entered: create, check, sign in again.
				var created = false;
				App.proxy.playerProxy.Create("Newcomer", json => created = true);
				Assert.True(client.RunUntil(() => created));
				var create = client.Server.Requests.Last(r => r.Path == "/api/players.json");
				Assert.Equal("Newcomer", create.Form["name"]);
				Assert.Equal(((int)PlayerVO.osType).ToString(), create.Form["os_type"]);

				bool? isCreated = null;
				App.proxy.playerProxy.CheckPlayerCreated(b => isCreated = b);
				Assert.True(client.RunUntil(() => isCreated != null));
				Assert.True(isCreated.Value);
				Assert.Equal("5f2b8c0e9a4d4e1b8f3c6a7d2e1f0a9b", App.loader.client_id);

				client.Server.SetAnswer(LoginPath, Login("Newcomer"));
				App.Instance.UuidLoginStart(() => finished = true);
				Assert.True(client.RunUntil(() => finished), "the sign-in of the created player did not finish");
				Assert.Equal("Newcomer", App.core.playerVO.name);
				Assert.Equal(new[] { 2 }, App.core.partyVOs.Single().unitIds);
			}
			finally
			{
				client.Server.SetAnswer(LoginPath, null);
			}
			client.SignIn();
		}

		[Fact]
		public void ANameTheServerRefusesGoesToTheErrorCallbackOnly()
		{
			client.EnsureSignedIn();
			client.Server.SetAnswer("/api/players.json", "{}", 1, "This name cannot be used.");
			try
			{
				var created = false;
				WWW refused = null;
				App.proxy.playerProxy.Create("", json => created = true, www => refused = www);
				Assert.True(client.RunUntil(() => refused != null));
				Assert.False(created);
			}
			finally
			{
				client.Server.SetAnswer("/api/players.json", null);
			}
		}
	}
}
