/*
 * Tests the garden and guardian proxies against the fixture's game server, checking the JSON the
 * client posts and how answers update gardens, inventory and the player. LoadGardens signs in and
 * loads the gardens first, because the other calls act on the loaded GardenVO. Sent parses a
 * JSON-valued form field of the last request on a path. The last test works on a hand-built garden
 * and checks limits, cost, positions and footprints without calling the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.VO;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// Gardens (GardenProxy) and their guardians (GuardianProxy).
	[Collection("client")]
	public class GardenTests
	{
		/// <summary>
		/// Sofa and Floor are item codes of garden objects; Coin is the currency the buys below are
		/// paid in.
		/// </summary>
		const string Sofa = "17001", Floor = "17002", Coin = "3101";

		readonly ClientFixture client;
		public GardenTests(ClientFixture client) { this.client = client; }

		void Run(Action<Action> call)
		{
			var done = false;
			call(() => done = true);
			Assert.True(client.RunUntil(() => done), "the call did not finish");
		}

		GardenVO LoadGardens()
		{
			client.EnsureSignedIn();
			var ap = -1;
			App.proxy.gardenProxy.Load(a => ap = a);
			// ap stays -1 until the callback runs, so a non-negative value means the load
			// answered.
			Assert.True(client.RunUntil(() => ap >= 0), "the gardens did not load");
			Assert.Equal(7, ap);
			return App.core.gardenVOs.Single(g => g.id == 1);
		}

		JsonData Sent(string path, string field)
		{
			return JsonMapper.ToObject(client.Server.Requests.Last(r => r.Path == path).Form[field]);
		}

		[Fact]
		public void GardenObjectsArePlacedAndSavedAndGuardianUnitsSet()
		{
			var garden = LoadGardens();
			Assert.Equal(2, App.core.gardenVOs.Count);
			Assert.Equal(new[] { 1, 2 }, garden.objects.Select(o => o.index));
			Assert.Equal(new[] { 1 }, App.core.gardenVOs.Single(g => g.id == 2).objects.Select(o => o.index));

			// As the garden screen buys a building from its shop and puts it down.
			var coins = InventoryProxy.GetItemTotalNum(Coin);
			var sofas = InventoryProxy.GetItemTotalNum(Sofa);
			// The new object takes the next index, one above the highest in the garden.
			var sofa = new GardenObjectVO(MasterVO.Instance.ItemMasterDic[Sofa], garden.objects.Max(o => o.index) + 1);
			// Positions are sent in tenths: 3 and 4 become 30 and 40 below.
			sofa.pos3d = new Vector3(3f, 4f, 0f);
			garden.objects.Add(sofa);
			Run(cb => App.proxy.gardenProxy.BuyAndPut(garden, sofa, cb));
			var put = Sent("/api/gardens/buy_and_put.json", "garden_object");
			Assert.Equal(("17101", 30, 40), ((string)put["garden_object_code"], (int)put["position_x"], (int)put["position_y"]));
			// One existing object at 1, one at 3, plus the new sofa at 3.
			Assert.Equal(1 + 3 + 3, garden.cost);
			// Buying and placing is expected to take 50 coins and add one sofa to the inventory
			// count.
			Assert.Equal(coins - 50, InventoryProxy.GetItemTotalNum(Coin));
			Assert.Equal(sofas + 1, InventoryProxy.GetItemTotalNum(Sofa));

			Run(cb => App.proxy.gardenProxy.Save(garden, cb));
			var saved = Sent("/api/gardens.json", "garden_objects");
			// Objects are saved with their codes in garden order; the second entry is inversed.
			Assert.Equal(new[] { "17102", "17101", "17101" }, Enumerable.Range(0, saved.Count).Select(i => (string)saved[i]["garden_object_code"]));
			Assert.True((bool)saved[1]["inversed"]);
			var units = Sent("/api/gardens.json", "garden_units");
			Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, units.Count).Select(i => (int)units[i]["unit_id"]));

			var guardians = App.core.playerVO.guardian_base.Clone();
			guardians.offense_unit_id = 1;
			guardians.hp_unit_ids = new List<int> { 2, 3 };
			Run(cb => App.proxy.guardianProxy.SetUnits(guardians, cb));
			var set = client.Server.Requests.Last(r => r.Path == "/api/guardians/set_units.json").Form;
			// hp_unit_ids goes as a JSON array string, and offense_unit_id as a plain number.
			Assert.Equal(("1", "[2,3]"), (set["offense_unit_id"], set["hp_unit_ids"]));
			// SetUnits keeps the passed instance as the player's guardian base.
			Assert.Same(guardians, App.core.playerVO.guardian_base);
		}

		[Fact]
		public void BuyingExpandingCollectingApVisitingAndRecommendedGuardians()
		{
			var garden = LoadGardens();
			var floor = MasterVO.Instance.ItemMasterDic[Floor].gardenObjectMaster;
			// Tops up coins so three floors at 20 each (60) are affordable.
			App.proxy.inventoryProxy.AddItemVO(Coin, 60);
			var coins = InventoryProxy.GetItemTotalNum(Coin);
			var floors = InventoryProxy.GetItemTotalNum(Floor);
			Run(cb => App.proxy.gardenProxy.Buy(floor, 3, cb));
			Assert.Equal(coins - 3 * 20, InventoryProxy.GetItemTotalNum(Coin));
			Assert.Equal(floors + 3, InventoryProxy.GetItemTotalNum(Floor));

			// Any stone plate item from the masters serves; two are added so the expansion can
			// spend two.
			var stone = MasterVO.Instance.item_masters.First(i => i.kind == (int)ItemMasterVO.ITEM_KIND.ROOM_STONE_PLATE);
			App.proxy.inventoryProxy.AddItemVO(stone.code, 2);
			var stones = stone.have_num;
			var maxCost = garden.max_cost;
			Run(cb => App.proxy.gardenProxy.ExpandCost(garden, 2, cb));
			// Each plate spent raises max cost by one: 2 plates, +2.
			Assert.Equal(maxCost + 2, garden.max_cost);
			Assert.Equal(stones - 2, stone.have_num);

			Run(cb => App.proxy.gardenProxy.ReceiveGardenAp(cb));
			Assert.Equal(57, App.core.playerVO.ap);

			List<GardenObjectVO> objects = null;
			List<UnitVO> units = null;
			PlayerVOBase owner = null;
			App.proxy.gardenProxy.LoadOtherGardenInfo(2, (o, u, p) => { objects = o; units = u; owner = p; });
			Assert.True(client.RunUntil(() => owner != null), "the other garden did not load");
			Assert.Equal("2", client.Server.Requests.Last(r => r.Path == "/api/gardens/other_garden_info.json").Query["player_id"]);
			Assert.Equal(("Neighbour", 3), (owner.name, owner.rank));
			Assert.Equal((201, "101"), (units.Single().id, units.Single().unit_code));
			Assert.Equal(("17101", true, 10), (objects.Single().garden_object_code, objects.Single().inversed, objects.Single().position_x));

			GuardianBaseVO recommended = null;
			App.proxy.guardianProxy.SetRecommendedUnits(g => recommended = g);
			Assert.True(client.RunUntil(() => recommended != null), "no guardians were recommended");
			Assert.Same(recommended, App.core.playerVO.guardian_base);
			Assert.Equal((1, 2), (recommended.offense_unit_id, recommended.defense_unit_id));
			Assert.Equal(new[] { 1, 2 }, recommended.hp_unit_ids);
		}

		/// A kind holds up to its kind master's limit (sofas 2), floors and wallpapers have none; a
		/// garden's cost is the sum of its objects' master costs; positions are kept in tenths,
		/// truncated; an inversed object's footprint (from its image name) is turned.
		[Fact]
		public void PlacementLimitsCostPositionAndFootprint()
		{
			client.EnsureSignedIn();
			Func<string, bool, GardenObjectVO> make = (code, inversed) => new GardenObjectVO { garden_object_code = code, inversed = inversed };
			// One sofa (17101) and two floors (17102): with one sofa another may still be set, and
			// adding a second reaches the sofa limit.
			var garden = new GardenVO { objects = new List<GardenObjectVO> { make("17101", false), make("17102", false), make("17102", false) }, units = new List<GardenUnitVO>() };
			Assert.True(garden.NotOverSetNum((int)GardenObjectMasterVO.KIND.SOFA));
			Assert.True(garden.NotOverSetNum((int)GardenObjectMasterVO.KIND.FLOOR));
			garden.objects.Add(make("17101", true));
			Assert.False(garden.NotOverSetNum((int)GardenObjectMasterVO.KIND.SOFA));

			// Recomputes cost from the objects: 3 + 1 + 1 + 3 = 8 for two sofas and two floors.
			garden.OnObjectChanged();
			Assert.Equal(3 + 1 + 1 + 3, garden.cost);

			var sofa = garden.objects[3];
			// 1.27 and -0.55 scale to 12.7 and -5.5, which truncate toward zero to 12 and -5.
			sofa.pos3d = new Vector3(1.27f, -0.55f, 0f);
			Assert.Equal((12, -5), (sofa.position_x, sofa.position_y));
			Assert.Equal(new Vector2(1, 2), garden.objects[0].collision);
			// The inversed sofa's footprint is turned from 1 × 2 to 2 × 1.
			Assert.Equal(new Vector2(2, 1), sofa.collision);
		}
	}
}
