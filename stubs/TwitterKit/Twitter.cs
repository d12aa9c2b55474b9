// Stand-in for Twitter Kit for Unity (TwitterKit.Unity: Twitter, TwitterSession, TwitterAuthToken,
// ApiError): no Twitter here, so there is no session and a login answers the failure callback,
// unless a test signs in with Twitter.TestSignIn. Callbacks are called at once.
using System;

namespace TwitterKit.Unity
{
	/// A signed-in user's session.
	public class TwitterSession
	{
		public TwitterAuthToken authToken { get; private set; }

		internal TwitterSession(TwitterAuthToken authToken) {
			this.authToken = authToken;
		}
	}

	public class TwitterAuthToken
	{
		public string token { get; private set; }

		internal TwitterAuthToken(string token) {
			this.token = token;
		}
	}

	public class ApiError
	{
		public int code;
		public string message;

		public ApiError(int code, string message) {
			this.code = code;
			this.message = message;
		}
	}

	public static class Twitter
	{
		/// The signed-in user's session; null when no one is signed in.
		public static TwitterSession Session { get; private set; }

		/// Test-only: signs the device's Twitter user in with this auth token, so Session is set
		/// and a login answers success with it until LogOut. Nothing in the client calls it.
		public static void TestSignIn(string authToken) {
			Session = new TwitterSession(new TwitterAuthToken(authToken));
		}

		public static void Init() {
			// Nothing to set up: there is no Twitter app to connect to.
		}

		public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback) {
			if (Session != null) {
				if (successCallback != null) successCallback(Session);
			} else if (failureCallback != null) {
				failureCallback(new ApiError(1, "User canceled login."));
			}
		}

		public static void LogOut() {
			Session = null;
		}
	}
}
