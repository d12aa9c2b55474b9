/*
 * Sends analytics events through AppsFlyer.trackRichEvent. Each public method sends one event,
 * with a dictionary of af_ parameters built from its arguments or from App.core and LoginID state.
 * The class is reached through the lazily created Instance singleton and keeps no other state.
 * Registering a new player also reports a login, so it produces both events.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;

public class AppsFlyerManager
{
	static AppsFlyerManager _instance;
	public static AppsFlyerManager Instance
	{
		get
		{
			return _instance ?? (_instance = new AppsFlyerManager());
		}
	}

	public void trackPurchase(List<PaymentShopVO> vos, string productId)
	{
		PaymentShopVO searchedVO = null;
		// Only the Android product id is matched, and an unknown productId sends nothing. The
		// price is sent as both price and revenue, in JPY.
		searchedVO = vos.FirstOrDefault((PaymentShopVO a) =>  a.android_product_id == productId);
		if (searchedVO == null) 
		{
			return;
		}
		var eventValues = new Dictionary<string, string>
		{
			{ "af_content_id", productId },
			{ "af_content_type", "power" },
			{ "af_price", searchedVO.price.ToString() },
			{ "af_revenue", searchedVO.price.ToString() },
			{ "af_quantity", "1" },
			{ "af_currency", "JPY" },
		};
		AppsFlyer.trackRichEvent("af_purchase", eventValues);
	}

	public void trackRankUp()
	{
		var playerVO = App.core.playerVO;
		var players = App.core.unitVOs;
		// af_param_1 carries the number of unit VOs in App.core, and af_param_2 the player's
		// current area code.
		var eventValues = new Dictionary<string, string>
		{
			{ "af_level", playerVO.rank.ToString() },
		    { "af_param_1", players.Count.ToString() },
			{ "af_param_2", playerVO.current_area_code.ToString() },
		};
		AppsFlyer.trackRichEvent("af_level_achieved", eventValues);
	}

	public void trackCreatedPlayer()
	{
		var method = "none";
		if (LoginID.Instance.facebookToken != null)
		{
			method = "facebook";
		}
		// This check runs after the Facebook one, so Twitter is reported when both tokens are
		// present.
		if (LoginID.Instance.twitterToken != null)
		{
			method = "twitter";
		}
		var eventValues = new Dictionary<string, string>
		{
			{ "af_registration_method", method }
		};
		AppsFlyer.trackRichEvent("af_complete_registration", eventValues);

		trackLogin();
	}

	public void trackLogin()
	{
		var eventValues = new Dictionary<string, string>
		{
		};
		AppsFlyer.trackRichEvent("af_login", eventValues);
	}

	public void trackTutorialCompletion()
	{
		var eventValues = new Dictionary<string, string>
		{
			{ "af_success", "1" }
		};
		AppsFlyer.trackRichEvent("af_tutorial_completion", eventValues);
	}

	public enum SpentPowerType
	{
		Ap,
		Gacha,
		Shop,
		ExpandKeyRing
	}

	public void trackSpentingPower(SpentPowerType type, int amount)
	{
		var eventValues = new Dictionary<string, string>
		{
			{"af_price",amount.ToString() },
			{ "af_content_type", "power" },
			{ "af_content_id", type.ToString() },
		};
		AppsFlyer.trackRichEvent("af_spent_credits", eventValues);
	}
}
