/*
 * Tests the weapon proxy against the test server. It covers equipping and unequipping with the
 * unit's status following, selling for the market coin and a refused sale. It also covers
 * composing, favoriting and buying more weapon room. Each test puts the weapons it needs straight
 * into the player's list with Owned. The constructor signs in before every test, since xUnit
 * builds a new instance for each one.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using Xunit;

namespace Game.Tests
{
	/// Weapons and the blacksmith (WeaponProxy).
	[Collection("client")]
	public class WeaponTests
	{
		readonly ClientFixture client;
		public WeaponTests(ClientFixture client)
		{
			this.client = client;
			client.EnsureSignedIn();
		}

		/// <summary>
		/// Looks up a unit by id; the test fails if there is none, or more than one.
		/// </summary>
		static UnitVO Unit(int id) { return App.core.unitVOs.Single(u => u.id == id); }

		/// The held count of the item weapons sell for (the market coin).
		static int Coins() { return MasterVO.Instance.ItemMasterDic[WeaponVO.SELL_CURRENCY_CODE].have_num; }

		/// A weapon the player owns, on the unit given (0 for none).
		static WeaponVO Owned(int id, string code, int unitId, int level = 1)
		{
			// A weapon left with this id by an earlier test is dropped first, so the id stays
			// unique in the list.
			App.core.playerVO.weapons.RemoveAll(w => w.id == id);
			// An equipped weapon sits at position 1, and a loose one at position 0.
			var weapon = new WeaponVO { id = id, player_id = 1, unit_id = unitId, weapon_code = code, level = level, position = unitId == 0 ? 0 : 1 };
			App.core.playerVO.weapons.Add(weapon);
			return weapon;
		}

		[Fact]
		public void EquippingMovesAWeaponBetweenUnitsAndSellingRemovesItForCoins()
		{
			var unit = Unit(1);
			var moved = Owned(401, "4", 2);                  // attribute group 1, level 1: physical offence 10
			var replaced = Owned(402, "1", 1, level: 2);     // attribute group 1, level 2: physical offence 20
			var offence = unit.statusVO.physical_offence;

			var done = false;
			// Weapon 401, on unit 2, goes into unit 1's position 1 where 402 sat; the post names
			// unit 1 and position 1.
			App.proxy.weaponProxy.Equip(moved, replaced, unit, 1, () => done = true);
			Assert.True(client.RunUntil(() => done));
			var sent = client.Server.Requests.Last(r => r.Path == "/api/weapons/401/equip.json");
			Assert.Equal("1", sent.Form["unit_id"]);
			Assert.Equal("1", sent.Form["position"]);
			Assert.Equal(1, moved.unit_id);
			Assert.Equal(0, replaced.unit_id);
			// Offence falls by 10: the level-2 weapon's 20 goes out and the level-1 weapon's 10
			// comes in.
			Assert.Equal(offence - 10, unit.statusVO.physical_offence);

			done = false;
			App.proxy.weaponProxy.UnEquip(moved, unit, 1, () => done = true);
			Assert.True(client.RunUntil(() => done));
			Assert.Equal(0, moved.unit_id);
			// With 401 taken off too, the unit has lost the full 20 it started with.
			Assert.Equal(offence - 20, unit.statusVO.physical_offence);

			var coins = Coins();
			done = false;
			App.proxy.weaponProxy.SellWeapons(new List<int> { 401, 402 }, () => done = true);
			Assert.True(client.RunUntil(() => done));
			// The ids are posted as one JSON array in a single form field.
			Assert.Equal("[401,402]", client.Server.Requests.Last(r => r.Path == "/api/weapons/sell.json").Form["ids"]);
			Assert.DoesNotContain(App.core.playerVO.weapons, w => w.id == 401 || w.id == 402);
			// The two sales add 250 coins in all.
			Assert.Equal(coins + 150 + 100, Coins());
		}

		[Fact]
		public void ASaleTheServerRefusesKeepsTheWeaponAndTheCoins()
		{
			Owned(403, "1", 0);
			var coins = Coins();
			bool sold = false, failed = false;
			client.Server.SetAnswer("/api/weapons/sell.json", "{}", 1, "Cannot sell.");
			try {
				// The third argument is the error callback, called on the refusal instead of the
				// success callback.
				App.proxy.weaponProxy.SellWeapons(new List<int> { 403 }, () => sold = true, www => failed = true);
				Assert.True(client.RunUntil(() => failed));
			} finally {
				client.Server.SetAnswer("/api/weapons/sell.json", null);
			}
			Assert.False(sold);
			Assert.Contains(App.core.playerVO.weapons, w => w.id == 403);
			Assert.Equal(coins, Coins());
			// The refused sale left the weapon in the shared list, so it is removed here.
			App.core.playerVO.weapons.RemoveAll(w => w.id == 403);
		}

		[Fact]
		public void ComposingReplacesTheBaseAndMaterialsWithTheAnswersWeaponAndExpandingBuysRoom()
		{
			var baseWeapon = Owned(411, "1", 0);
			var materials = new List<WeaponVO> { Owned(412, "1", 0), Owned(413, "2", 0) };
			WeaponVO composed = null;
			App.proxy.weaponProxy.Compose(baseWeapon, materials, w => composed = w);
			Assert.True(client.RunUntil(() => composed != null));
			Assert.Equal("[412,413]", client.Server.Requests.Last(r => r.Path == "/api/weapons/411/compose.json").Form["weapon_ids"]);
			// The answer's weapon takes the base's place under id 411 at level 2, and the
			// materials are gone.
			Assert.Same(composed, App.core.playerVO.weapons.Single(w => w.id == 411));
			Assert.Equal(2, composed.level);
			Assert.DoesNotContain(App.core.playerVO.weapons, w => w.id == 412 || w.id == 413);

			var done = false;
			App.proxy.weaponProxy.Favorite(composed, () => done = true);
			Assert.True(client.RunUntil(() => done));
			Assert.True(composed.favorited);
			// Removed so later tests do not see the composed weapon.
			App.core.playerVO.weapons.Remove(composed);

			// With 100 free and no paid power, the cost shows as power falling to 90 for 10 more
			// slots.
			App.core.playerVO.free_power = 100;
			App.core.playerVO.paid_power = 0;
			var room = App.core.playerVO.max_weapon_count;
			done = false;
			App.proxy.weaponProxy.Expand(() => done = true);
			Assert.True(client.RunUntil(() => done));
			Assert.Equal(room + 10, App.core.playerVO.max_weapon_count);
			Assert.Equal(90, App.core.playerVO.power);
		}
	}
}
