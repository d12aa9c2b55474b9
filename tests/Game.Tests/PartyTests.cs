/*
 * Exercises PartyProxy calls, the PartyPreset store and the party cost rules for the signed-in
 * player. Unit id lists are compared in their zero-filled form of four slots, where 0 marks an
 * empty slot. The cost test edits player and unit fields on the shared App.core and puts the
 * unit's grade back at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Core.PartyPreset;
using Jalriren.VO;
using Xunit;

namespace Game.Tests
{
	/// Parties (PartyProxy) and party presets (PartyPreset), and the party cost rules.
	[Collection("client")]
	public class PartyTests
	{
		readonly ClientFixture client;
		public PartyTests(ClientFixture client)
		{
			this.client = client;
			// xUnit builds a new instance for each test, so signing in here runs before every
			// test.
			client.EnsureSignedIn();
		}

		[Fact]
		public void PartiesAreSentAndRecommendedFromTheAnswerAndAPresetIsSavedAndReadBack()
		{
			var party = new PartyVO { kind = 0, index = 0 };
			party.AddUnitVO(App.core.unitVOs.Single(u => u.id == 1));
			party.AddUnitVO(App.core.unitVOs.Single(u => u.id == 3));
			var done = false;
			App.proxy.partyProxy.UpdateParty(party, () => done = true);
			Assert.True(client.RunUntil(() => done));
			// Unit ids go out as one JSON array string in the unit_ids form field.
			Assert.Equal("[1,3]", client.Sent("/api/parties/0.json").Form["unit_ids"]);

			List<PartyVO> recommended = null;
			App.proxy.partyProxy.Recommend(0, "11011", new List<int>(), parties => recommended = parties);
			Assert.True(client.RunUntil(() => recommended != null));
			// With an empty group list the groups field is left out of the form entirely.
			Assert.Null(client.Sent("/api/parties/recommend.json").Form["groups"]);
			// The recommended party puts unit 2 in slot 0 and unit 1 in slot 2.
			Assert.Equal(new List<int> { 2, 0, 1, 0 }, recommended.Single().unitIdsFillZero);

			List<int> supporters = null;
			App.proxy.partyProxy.SupportRecommend(recommended[0].unitIds, 0, "11011", new List<int>(), ids => supporters = ids);
			Assert.True(client.RunUntil(() => supporters != null));
			// The supporter list has three entries and is padded to four slots below.
			Assert.Equal(new List<int> { 3, 0, 2 }, supporters);

			var preset = new PartyData { preset_name = "Quest party" };
			preset.party_ids_list[0] = recommended[0].unitIdsFillZero;
			// Padded with 0 so that it has the four slots of the party lists.
			preset.support_party_ids_list[0] = supporters.Concat(new[] { 0 }).ToList();
			PartyPreset.Instance.preset_list.Add(preset);
			PartyPreset.Instance.Save();
			// ReadBack loads the saved preset again from storage, so these checks cover the save
			// and the load rather than the in-memory list.
			var saved = ClientFixture.ReadBack<PartyPreset>().preset_list.Last();
			Assert.Equal("Quest party", saved.preset_name);
			Assert.Equal(new List<int> { 2, 0, 1, 0 }, saved.party_ids_list[0]);
			Assert.Equal(new List<int> { 3, 0, 2, 0 }, saved.support_party_ids_list[0]);
			// Slot 2 was never set and keeps its four zero slots.
			Assert.Equal(new List<int> { 0, 0, 0, 0 }, saved.party_ids_list[2]);
		}

		[Fact]
		public void UnitsOfTheSignedInPartiesWithoutSupportUnitsHaveNoSupporter()
		{
			var party = App.core.playerVO.all_parties.First(p => p.party_units.Any());
			Assert.Empty(party.party_units.First().support_units);
			Assert.Equal(new List<int> { 0, 0, 0, 0 }, party.supporterIdsFillZero);
		}

		[Fact]
		public void APartyTheServerRefusesReachesTheErrorCallback()
		{
			var party = new PartyVO { kind = 0, index = 0 };
			bool updated = false, failed = false;
			client.Server.SetAnswer("/api/parties/0.json", "{}", 1, "Invalid party.");
			try {
				App.proxy.partyProxy.UpdateParty(party, () => updated = true, www => failed = true);
				Assert.True(client.RunUntil(() => failed));
			} finally {
				client.Server.SetAnswer("/api/parties/0.json", null);
			}
			// Checked after the answer is reset: the success callback must not have run.
			Assert.False(updated);
		}

		[Fact]
		public void ThePartyCostLimitGrowsWhileAnExpansionLastsAndAUnitCostsLessAtAHigherGrade()
		{
			var player = App.core.playerVO;
			player.rank = 1;
			player.cost_expanded_until = "2000-01-01T00:00:00+09:00";
			player.cost_expanded_until_as_date_time = DateTime.MaxValue;
			// The limit stays 30 although the DateTime field is set to its maximum, so
			// max_unit_cost follows the string field, whose date has passed.
			Assert.Equal(30, player.max_unit_cost);

			player.free_power = 100;
			player.paid_power = 0;
			var done = false;
			// The expansion takes power from 100 to 90, replaces the expiry string with the one
			// from the answer, and raises the limit from 30 to 40.
			App.proxy.partyProxy.ExpandCost(10, () => done = true);
			Assert.True(client.RunUntil(() => done));
			Assert.Equal(90, player.power);
			Assert.Equal("2099-12-31T23:59:59+09:00", player.cost_expanded_until);
			Assert.Equal(40, player.max_unit_cost);

			var unit = App.core.unitVOs.Single(u => u.id == 3);
			unit.grade = 1;
			// Grade 1 costs 5 and grade 2 costs 4.
			Assert.Equal(5, unit.cost);
			unit.grade = 2;
			Assert.Equal(4, unit.cost);
			// Restores the grade, because unit 3 lives on the shared App.core.
			unit.grade = 1;
		}
	}
}
