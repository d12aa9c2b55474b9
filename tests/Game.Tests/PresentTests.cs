/*
 * Exercises PresentBoxProxy and follows the item counts, the receivable list presentVOs and the
 * received list receivedPresentVOs on App.core. Held treats a missing item as a count of 0, and
 * LoadPresentBox waits until the max page callback reports a non-zero value. Tests that replace
 * answers reset them in finally. The last test signs in again afterwards, because its answers
 * replaced the lists held on App.core.
 */
using System.Linq;
using System.Text;
using Jalriren.Core;
using Jalriren.VO;
using Xunit;

namespace Game.Tests
{
	/// The present box: loading, receiving one, receiving all.
	[Collection("client")]
	public class PresentTests
	{
		readonly ClientFixture client;
		public PresentTests(ClientFixture client) { this.client = client; }

		static int Held(string itemCode)
		{
			var item = App.core.items.FirstOrDefault(a => a.item_code == itemCode);
			return item == null ? 0 : item.num;
		}

		int LoadPresentBox()
		{
			var maxPage = 0;
			App.proxy.presentBoxProxy.UpdatePresentBox(m => maxPage = m);
			// maxPage stays 0 until the answer arrives, so an answer reporting 0 pages would fail
			// this wait.
			Assert.True(client.RunUntil(() => maxPage != 0));
			return maxPage;
		}

		[Fact]
		public void ReceivedPresentsGoToTheInventoryAndLeaveTheList()
		{
			client.EnsureSignedIn();
			Assert.Equal(2, LoadPresentBox());
			Assert.Equal("1", client.Server.Requests.Last(r => r.Path == "/api/present_boxes.json").Query["page"]);
			Assert.Equal(new[] { 11, 12 }, App.core.presentVOs.Select(a => a.id));
			Assert.Equal(new[] { 9 }, App.core.receivedPresentVOs.Select(a => a.id));
			int coins = Held("3101"), souls = Held("2001");

			var present = App.core.presentVOs[0];
			var received = false;
			// Receiving moves the VO itself to the front of the received list and adds its 5
			// coins.
			App.proxy.presentBoxProxy.ReceivePresent(present, () => received = true);
			Assert.True(client.RunUntil(() => received));
			Assert.Equal(coins + 5, Held("3101"));
			Assert.Equal(new[] { 12 }, App.core.presentVOs.Select(a => a.id));
			Assert.Same(present, App.core.receivedPresentVOs[0]);
			Assert.False(present.CanReceive());

			int total = 0, maxPage = 0;
			// Receives everything left, starting from page 1.
			App.proxy.presentBoxProxy.ReceiveAllPresent((t, m) => { total = t; maxPage = m; }, 1);
			Assert.True(client.RunUntil(() => maxPage != 0));
			Assert.Equal(2, total);
			Assert.Empty(App.core.presentVOs);
			// The received list is newest first: 12, then 11, then the 9 that was already there.
			Assert.Equal(new[] { 12, 11, 9 }, App.core.receivedPresentVOs.Select(a => a.id));
			Assert.Equal(souls + 2, Held("2001"));
			// Ten coins in all: 5 from the single receive and 5 more from receiving all.
			Assert.Equal(coins + 10, Held("3101"));
		}

		[Fact]
		public void APresentTheServerRefusesStaysInTheListAndGivesNothing()
		{
			client.EnsureSignedIn();
			LoadPresentBox();
			// Present 11 is the first in the list, and the error code 1 answer refuses it.
			client.Server.SetAnswer("/api/present_boxes/11/receive.json", "{}", 1, "This present has expired.");
			try
			{
				var coins = Held("3101");
				var present = App.core.presentVOs[0];
				var received = false;
				App.proxy.presentBoxProxy.ReceivePresent(present, () => received = true);
				// The success callback must not run within one second.
				Assert.False(client.RunUntil(() => received, 1));
				Assert.Contains(present, App.core.presentVOs);
				Assert.True(present.CanReceive());
				Assert.Equal(coins, Held("3101"));
			}
			finally
			{
				client.Server.SetAnswer("/api/present_boxes/11/receive.json", null);
				// Closes the error dialog the refusal opened, so it does not carry into later
				// tests.
				SceneParts.CloseDialogs();
			}
		}

		[Fact]
		public void AReceivedPresentGivesItsItemUnitsAndWeaponsAndTheReceivedListKeepsTheLatestFifty()
		{
			client.EnsureSignedIn();
			var received = new StringBuilder();
			for (var i = 0; i < 50; i++)
				received.Append(i == 0 ? "" : ",").Append(@"{""id"":" + (1000 + i) + @",""attach_code"":""1002"",""received_at"":""2024-01-01T12:00:00+09:00""}");
			client.Server.SetAnswer("/api/present_boxes.json", @"{""receivable_present_boxes"":[{""id"":11,""attach_code"":""1001"",""attach_num"":300,""received_at"":null}],
				""received_present_boxes"":[" + received + @"],""reward_items"":[],""max_page"":1}");
			client.Server.SetAnswer("/api/present_boxes/11/receive.json", @"{""item"":{""item_code"":""1001"",""num"":300},
				""units"":[{""id"":9001,""player_id"":1,""name"":""Lancer"",""unit_code"":""101"",""job_level"":1,""grade"":1,""rarity"":1}],
				""weapons"":[{""id"":9001,""player_id"":1,""unit_id"":0,""weapon_code"":""1"",""level"":1}]}");
			try
			{
				LoadPresentBox();
				var money = App.core.playerVO.money;
				var present = App.core.presentVOs.Single();
				var done = false;
				App.proxy.presentBoxProxy.ReceivePresent(present, () => done = true);
				Assert.True(client.RunUntil(() => done));

				// Mana is the player's money, not an item.
				Assert.Equal(money + 300, App.core.playerVO.money);
				// Code 1001 is added to the player's money and never appears as an item.
				Assert.DoesNotContain(App.core.items, a => a.item_code == "1001");
				Assert.Contains(App.core.unitVOs, a => a.id == 9001);
				Assert.Contains(App.core.playerVO.weapons, a => a.id == 9001);
				Assert.Equal(50, App.core.receivedPresentVOs.Count);
				Assert.Same(present, App.core.receivedPresentVOs[0]);
				// The list is capped at 50: the new present goes in front, 1000 to 1048 follow,
				// and 1049 drops off.
				Assert.Equal(1048, App.core.receivedPresentVOs[49].id);
			}
			finally
			{
				client.Server.SetAnswer("/api/present_boxes.json", null);
				client.Server.SetAnswer("/api/present_boxes/11/receive.json", null);
			}
			// Signs in again so that later tests get App.core rebuilt from the usual answers.
			client.SignIn();
		}
	}
}
