using Jalriren.Proxy;
using Jalriren.VO;
using LitJson;
using Xunit;

namespace Game.Tests
{
	/// BaseProxy.json2vo, which the proxies build their VOs from answers with.
	[Collection("client")]
	public class BaseProxyTests
	{
		[Fact]
		public void Json2voSetsScalarsByFieldTypeAndSkipsNullsArraysObjectsAndUnknownKeys()
		{
			// name starts as "kept" so the null in the JSON can be seen to leave the field alone.
			var vo = new UnitVO { name = "kept" };
			BaseProxy.json2vo(vo, JsonMapper.ToObject(
				"{\"id\": 7, \"unit_code\": \"101\", \"favorited\": true, \"unixTime\": 3, \"name\": null," +
				" \"effect_paths\": [\"a\"], \"active_abilities\": {\"id\": 1}, \"no_such_field\": 1}"));

			Assert.Equal(7, vo.id);
			Assert.Equal("101", vo.unit_code);
			Assert.True(vo.favorited);
			Assert.Equal(3.0, vo.unixTime);
			Assert.Equal("kept", vo.name);
			Assert.Null(vo.effect_paths);
			// An object value is skipped, so the list stays as the VO built it, empty.
			Assert.Empty(vo.active_abilities);

			// The integer 3 was widened to the double field above; a real number fills it
			// directly.
			BaseProxy.json2vo(vo, JsonMapper.ToObject("{\"unixTime\": 2.5}"));
			Assert.Equal(2.5, vo.unixTime);
		}
	}
}
