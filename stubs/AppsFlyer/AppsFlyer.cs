// Stand-in for the AppsFlyer ad-tracking SDK (class AppsFlyer): sends nothing; it keeps the key,
// app id and customer id set, and the events tracked, in order.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static string appsFlyerKey { get; private set; }
	public static string appID { get; private set; }
	public static string customerUserID { get; private set; }
	public static bool initialized { get; private set; }
	/// The events tracked so far: name and a copy of the values.
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> trackedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void setAppsFlyerKey(string key) {
		appsFlyerKey = key;
	}

	public static void setAppID(string appID) {
		AppsFlyer.appID = appID;
	}

	public static void init(string devKey) {
		appsFlyerKey = devKey;
		initialized = true;
	}

	public static void setCustomerUserID(string id) {
		customerUserID = id;
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) {
		trackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
	}
}
