/*
 * Tests BaseProxy.json2vo, which copies the values of an answer's JSON onto a VO's fields, and the
 * reading of party unit entries through a small BaseProxy subclass.
 */
using System.Collections.Generic;
using Jalriren.Proxy;
using Jalriren.VO;
using LitJson;
using Xunit;

namespace Game.Tests
{
	/// BaseProxy.json2vo, which the proxies build their VOs from answers with, and the party unit
	/// entries BaseProxy reads from answers.
	[Collection("client")]
	public class BaseProxyTests
	{
		[Fact]
		public void Json2voSetsScalarsByFieldTypeAndSkipsNullsArraysObjectsAndUnknownKeys()
		{
			// name is preset, so the test can show that a JSON null leaves the field as it was.
			var vo = new UnitVO { name = "kept" };
			BaseProxy.json2vo(vo, JsonMapper.ToObject(
				"{\"id\": 7, \"unit_code\": \"101\", \"favorited\": true, \"unixTime\": 3, \"name\": null," +
				" \"effect_paths\": [\"a\"], \"active_abilities\": {\"id\": 1}, \"no_such_field\": 1}"));

			Assert.Equal(7, vo.id);
			Assert.Equal("101", vo.unit_code);
			Assert.True(vo.favorited);
			// The integer 3 arrives as the double 3.0, so the value is converted to the field's
			// type.
			Assert.Equal(3.0, vo.unixTime);
			Assert.Equal("kept", vo.name);
			Assert.Null(vo.effect_paths);
			// An object given for active_abilities is skipped, so the field keeps the empty value
			// the new VO already had.
			Assert.Empty(vo.active_abilities);

			// A second call on the same VO shows that a fractional number is taken as it is.
			BaseProxy.json2vo(vo, JsonMapper.ToObject("{\"unixTime\": 2.5}"));
			Assert.Equal(2.5, vo.unixTime);
		}

		class PartyUnitReader : BaseProxy
		{
			/// <summary>
			/// This subclass gives the test a way to call buildParyUnitsVOs.
			/// </summary>
			public List<Dictionary<string, int>> Read(JsonData json) { return buildParyUnitsVOs(json); }
		}

		[Fact]
		public void APartyUnitEntryWithoutAUnitIdGivesOnlyItsIndex()
		{
			// The first entry has no unit_id, so its dictionary is expected to hold only
			// unit_index.
			var units = new PartyUnitReader().Read(JsonMapper.ToObject("[{\"unit_index\": 0}, {\"unit_id\": 3, \"unit_index\": 1}]"));

			Assert.Equal(new Dictionary<string, int> { { "unit_index", 0 } }, units[0]);
			Assert.Equal(new Dictionary<string, int> { { "unit_id", 3 }, { "unit_index", 1 } }, units[1]);
		}
	}
}
