// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, AccessToken, ILoginResult,
// IGraphResult, HttpMethod): no Facebook here, so no one is signed in, there is no access token
// and a login answers cancelled, unless a test signs in with FB.TestSignIn. Callbacks are called
// at once.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public enum HttpMethod
	{
		DELETE,
	}

	public interface ILoginResult
	{
		bool Cancelled { get; }
		string Error { get; }
	}

	public interface IGraphResult
	{
		string Error { get; }
	}

	/// The signed-in user's access token.
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }

		internal AccessToken(string tokenString) {
			TokenString = tokenString;
		}
	}

	public static class FB
	{
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// Test-only: signs the device's Facebook user in with this access token, so IsLoggedIn
		/// is true and a login answers success until LogOut. Nothing in the client calls it.
		public static void TestSignIn(string accessToken) {
			AccessToken.CurrentAccessToken = new AccessToken(accessToken);
		}

		public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse) {
			if (onInitComplete != null) onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback) {
			if (callback != null) callback(new Result(!IsLoggedIn, null));
		}

		public static void LogOut() {
			AccessToken.CurrentAccessToken = null;
		}

		/// A Graph API call: answers an error when no one is signed in; otherwise it succeeds with
		/// nothing to return (the only call made is the DELETE of the app's permissions).
		public static void API(string query, HttpMethod method, Action<IGraphResult> callback) {
			var error = IsLoggedIn ? null : "An active access token must be used to query information about the current user.";
			if (callback != null) callback(new Result(false, error));
		}

		class Result : ILoginResult, IGraphResult
		{
			public bool Cancelled { get; private set; }
			public string Error { get; private set; }

			public Result(bool cancelled, string error) {
				Cancelled = cancelled;
				Error = error;
			}
		}
	}
}
