/*
 * Tests how the LoginID singleton keeps Twitter, Facebook and portal tokens, which requests carry
 * them, and how links are reset. The tests share one signed-in client through the xunit "client"
 * collection. Tests that change link state start and end with Unlinked, so tokens, flags and SDK
 * sign-ins do not carry over between tests. Count and client.Sent read the test server's request
 * log to check what was posted. Run turns a proxy call that takes a completion callback into a
 * blocking step by pumping the client until the callback fires.
 */
using System.Linq;
using Facebook.Unity;
using Jalriren.Core;
using TwitterKit.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// Twitter, Facebook and portal links: the tokens kept in LoginID, sent to the server, and cleared.
	[Collection("client")]
	public class AccountLinkTests
	{
		/// <summary>
		/// Fixture shared by every test in the "client" collection; its server, request log and
		/// signed-in state last across tests, hence the cleanup in each finally.
		/// </summary>
		readonly ClientFixture client;
		public AccountLinkTests(ClientFixture client) { this.client = client; }

		/// <summary>
		/// Every access reaches the one saved instance the app itself reads, whose Save puts the
		/// tokens into the PlayerPrefs string "LoginID", as the checks below show.
		/// </summary>
		static LoginID LoginId { get { return SavableSingleton<LoginID>.Instance; } }

		/// The device as its player left it: no link, tokens not in use, no recovery under way, signed out of both SDKs.
		static void Unlinked()
		{
			Twitter.LogOut();
			FB.LogOut();
			LoginId.ClearTwitterToken();
			LoginId.ClearFacebookToken();
			LoginId.ClearPortalToken();
			// These two flags decide whether a login sends SNS tokens and whether it resets links,
			// as the tests below show, so both are set back to false.
			LoginId.SetUseTokenFlag(false);
			LoginId.SetAccountRecover(false);
		}

		/// <summary>
		/// Counts the logged requests for an exact path; tests read it before and after an action,
		/// so requests from earlier tests do not affect the +1 checks.
		/// </summary>
		int Count(string path) { return client.Server.Requests.Count(r => r.Path == path); }

		/// <summary>
		/// Hands the call a callback that sets done, then pumps the client until done is set; the
		/// test fails if RunUntil returns false first.
		/// </summary>
		void Run(System.Action<System.Action> call)
		{
			var done = false;
			call(() => done = true);
			Assert.True(client.RunUntil(() => done));
		}

		[Fact]
		public void LinkedSnsTokensAreKeptSentWithTheLoginAndClearedByAnAccountRecovery()
		{
			client.EnsureSignedIn();
			Unlinked();
			try
			{
				// As the link dialog does: tokens in use, then the SDK sign-in, then the link.
				LoginId.SetUseTokenFlag(true);
				// Tokens are in use but neither SDK is signed in yet, so neither SNS login is
				// possible.
				Assert.False(LoginId.CanLoginTwitter());
				Assert.False(LoginId.CanLoginFacebook());
				Twitter.TestSignIn("tw-3f9a");
				FB.TestSignIn("fb-77c1");
				// The tokens passed here are read from LoginId after the SDK sign-ins, and the
				// form checks below confirm they came from those sign-ins.
				Run(done => App.proxy.userProxy.SetTwitterLink(LoginId.twitterToken, done));
				Run(done => App.proxy.userProxy.SetFacebookLink(LoginId.facebookToken, done));
				Assert.Equal("tw-3f9a", client.Sent("/api/users/twitter_cooperation.json").Form["twitter_token"]);
				Assert.Equal("fb-77c1", client.Sent("/api/users/facebook_cooperation.json").Form["facebook_token"]);
				LoginId.Save();
				Assert.Contains("tw-3f9a", PlayerPrefs.GetString("LoginID", ""));
				Assert.Contains("fb-77c1", PlayerPrefs.GetString("LoginID", ""));

				// A login after an account recovery sends the linked tokens, then resets both links.
				LoginId.SetAccountRecover(true);
				// Taken before the login, so the +1 checks below count only the resets this login
				// makes.
				int twitterResets = Count("/api/users/reset_twitter_cooperation"), facebookResets = Count("/api/users/reset_facebook_cooperation");
				var finished = false;
				App.Instance.UuidLoginStart(() => finished = true);
				// The wait covers the login callback and also the cleared SNS logins, so the
				// assertions that follow do not race the resets.
				Assert.True(client.RunUntil(() => finished && !LoginId.CanLoginTwitter() && !LoginId.CanLoginFacebook()));
				var login = client.Sent("/api/users/login");
				Assert.Equal("tw-3f9a", login.Form["twitter_token"]);
				Assert.Equal("fb-77c1", login.Form["facebook_token"]);
				Assert.Equal(twitterResets + 1, Count("/api/users/reset_twitter_cooperation"));
				Assert.Equal(facebookResets + 1, Count("/api/users/reset_facebook_cooperation"));
				Assert.Null(Twitter.Session);
				Assert.False(FB.IsLoggedIn);
				// After the resets the saved LoginID string no longer holds either token, not just
				// the in-memory fields.
				Assert.DoesNotContain("tw-3f9a", PlayerPrefs.GetString("LoginID", ""));
				Assert.DoesNotContain("fb-77c1", PlayerPrefs.GetString("LoginID", ""));
			}
			finally
			{
				Unlinked();
			}
		}

		[Fact]
		public void ALinkTheServerRefusesGoesToTheErrorCallbackOnly()
		{
			client.EnsureSignedIn();
			// Gives the link an App-Status of 1 with a message; the finally removes this answer so
			// later tests get the normal one.
			client.Server.SetAnswer("/api/users/twitter_cooperation.json", "{}", 1, "This account is linked to another player.");
			try
			{
				bool linked = false, refused = false;
				// With an error callback given, the refusal reaches that callback and the success
				// callback never runs.
				App.proxy.userProxy.SetTwitterLink("tw-0000", () => linked = true, () => refused = true);
				Assert.True(client.RunUntil(() => refused));
				Assert.False(linked);
			}
			finally
			{
				client.Server.SetAnswer("/api/users/twitter_cooperation.json", null);
			}
		}

		[Fact]
		public void ThePortalTokenFromTheAnswerIsSentWithEveryLoginUntilItsLinkIsReset()
		{
			client.EnsureSignedIn();
			Unlinked();
			try
			{
				// As the portal dialog does with the token answered; then as the link dialog does on a reset.
				string token = null;
				// The success callback stores and saves the answered token as the dialog would;
				// token becoming non-null is what the wait watches.
				App.proxy.userProxy.SetPortalLink("rook@example.com", "s3cret", t => { LoginId.portalToken = t; LoginId.Save(); token = t; });
				Assert.True(client.RunUntil(() => token != null));
				var link = client.Sent("/api/users/portal_cooperation.json");
				Assert.Equal("rook@example.com", link.Form["email"]);
				Assert.Equal("s3cret", link.Form["password"]);
				Assert.Equal("9c1e4b7a2d5f4e8a", LoginId.portalToken);
				Assert.Contains("9c1e4b7a2d5f4e8a", PlayerPrefs.GetString("LoginID", ""));

				// Unlike the SNS tokens, it goes with a login while tokens are not in use.
				client.SignIn();
				// Unlinked left tokens not in use, yet the portal token is still sent, so that
				// flag does not govern it.
				Assert.Equal("9c1e4b7a2d5f4e8a", client.Sent("/api/users/login").Form["portal_token"]);

				var resets = Count("/api/users/reset_portal_cooperation");
				// The callback clears the token, so the next login is checked against a LoginID
				// without it.
				Run(done => App.proxy.userProxy.ResetPortalLink(() => { LoginId.ClearPortalToken(); done(); }));
				Assert.Equal(resets + 1, Count("/api/users/reset_portal_cooperation"));
				client.SignIn();
				// With the token cleared, the login form has no portal_token field at all.
				Assert.Null(client.Sent("/api/users/login").Form["portal_token"]);
			}
			finally
			{
				Unlinked();
			}
		}

		[Fact]
		public void WhileTokensAreNotInUseALoginSendsNoSnsTokenAndResetsTheLinksOfTheSignedInSdks()
		{
			client.EnsureSignedIn();
			Unlinked();
			try
			{
				Twitter.TestSignIn("tw-51d0");
				// The SDK is signed in, but with tokens not in use LoginId picks up no Twitter
				// token.
				Assert.Null(LoginId.twitterToken);

				var resets = Count("/api/users/reset_twitter_cooperation");
				client.SignIn();
				var login = client.Sent("/api/users/login");
				Assert.Null(login.Form["twitter_token"]);
				Assert.Null(login.Form["facebook_token"]);
				// The reset finishes after the login, so the test waits for the SDK session to be
				// gone before counting resets.
				Assert.True(client.RunUntil(() => Twitter.Session == null), "the Twitter link was not reset");
				Assert.Equal(resets + 1, Count("/api/users/reset_twitter_cooperation"));
				Assert.False(LoginId.isUseToken);
				// Turning tokens on after the reset does not bring the Twitter token back.
				LoginId.SetUseTokenFlag(true);
				Assert.Null(LoginId.twitterToken);
			}
			finally
			{
				Unlinked();
			}
		}
	}
}
