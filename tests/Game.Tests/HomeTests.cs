/*
 * Checks three things the home screen reads from App.core: the login bonuses after
 * UserProxy.LoginBonus, the badge counts pushed on the player's Faye channel, and the banners
 * pushed on /system. Each ChannelPublisher sits in a using block so that it is disposed inside its
 * test. The banner test puts back the previous onHomeBannerChange handler in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using Xunit;

namespace Game.Tests
{
	/// The login bonus, the badge counts and the home banners.
	[Collection("client")]
	public class HomeTests
	{
		readonly ClientFixture client;
		public HomeTests(ClientFixture client) { this.client = client; }

		[Fact]
		public void TheLoginBonusGivesTheDayAndTheItemsOfItsBonus()
		{
			client.EnsureSignedIn();
			var done = false;
			App.proxy.userProxy.LoginBonus(() => done = true);
			Assert.True(client.RunUntil(() => done));

			// Code 1 is the common daily bonus; the player is on day 3 of it.
			var daily = App.core.loginBonusVOs.Single(a => a.login_bonus_code == 1);
			Assert.Equal(3, daily.day);
			Assert.True(daily.master.isCommon);
			// The item shown for today is the master item whose day equals the player's current
			// day.
			var today = daily.master.items.Single(a => a.day == daily.day);
			Assert.Equal("Gold coin", today.item_master.name);
			Assert.Equal(5, today.amount);
			// The new year bonus of 2020 is over: only the daily one is still to be shown.
			var special = App.core.loginBonusVOs.Single(a => a.login_bonus_code == 2);
			Assert.False(special.master.isCommon);
			// IsAvailable is checked against the client clock App.Now, so the bonus's ended period
			// keeps it hidden.
			Assert.False(special.master.IsAvailable(App.Now));
		}

		[Fact]
		public void ABadgeUpdateOnThePlayerChannelSetsTheCountsItCarriesAndKeepsTheOthers()
		{
			client.EnsureSignedIn();
			var badge = App.core.badgeVO;
			using (var server = new ChannelPublisher(client))
			{
				server.Publish(App.core.playerVO.player_ch, @"{""command"":""update_badge"",""info"":{""present"":4,""guild_invitation"":2}}");
				Assert.True(client.RunUntil(() => badge.present == 4));
				Assert.Equal(4, badge.presentProperty.Value);
				Assert.Equal(2, badge.guild_invitation);

				// A null count leaves the present count as it was, while an explicit 0 still sets
				// guild_invitation to 0.
				server.Publish(App.core.playerVO.player_ch, @"{""command"":""update_badge"",""info"":{""present"":null,""guild_invitation"":0}}");
				// Waits on guild_invitation because the present count does not change with this
				// message.
				Assert.True(client.RunUntil(() => badge.guild_invitation == 0));
				Assert.Equal(4, badge.present);
				Assert.Equal(4, badge.presentProperty.Value);
			}
		}

		[Fact]
		public void BannersSentOnTheSystemChannelAreKeptAndOnlyThoseInTheirPeriodAreShown()
		{
			client.EnsureSignedIn();
			// Saved so that the handler the client installed can be restored in finally.
			var previous = App.proxy.fayeProxy.onHomeBannerChange;
			List<HomeBannerVO> shown = null;
			App.proxy.fayeProxy.onHomeBannerChange = banners => shown = banners;
			try
			{
				using (var server = new ChannelPublisher(client))
				{
					server.Publish("/system", @"{""command"":""update_home_banner"",""banners"":[
						{""name"":""Summer gacha"",""image_name"":""banner_summer.png"",""position"":1,""function"":4,""beginning_at"":""2020-01-01T00:00:00+09:00"",""end_at"":""2099-12-31T23:59:59+09:00""},
						{""name"":""New year event"",""image_name"":""banner_newyear.png"",""position"":2,""function"":3,""beginning_at"":""2020-01-01T00:00:00+09:00"",""end_at"":""2020-01-07T23:59:59+09:00""}]}");
					Assert.True(client.RunUntil(() => shown != null));
				}
				// Every banner sent is stored, in the order sent, whatever its period.
				Assert.Equal(new[] { "Summer gacha", "New year event" }, App.core.homeBannerVOs.Select(a => a.name));
				// Only the banner whose period includes now is handed to the callback.
				Assert.Equal("Summer gacha", shown.Single().name);
				// bannerURL is the CDN host joined to image_name with a slash.
				Assert.Equal(ServerConfig.Instance.cdnHost + "/banner_summer.png", shown.Single().bannerURL);
			}
			finally
			{
				App.proxy.fayeProxy.onHomeBannerChange = previous;
			}
		}
	}
}
