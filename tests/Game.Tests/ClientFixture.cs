using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Host;
using Jalriren.Core;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// One client for all tests, as on a device: the stand-in servers, the Initialize scene that
	/// the start builds, pointed at the game server stand-in through the client's own setting.
	public sealed class ClientFixture : IDisposable
	{
		readonly string prefsDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		bool signedIn;

		public StandIns Servers { get; private set; }
		public GameServer.Server Server { get { return Servers.GameServer; } }

		public ClientFixture()
		{
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", prefsDir);
			Servers = new StandIns();
			ServerConfig.Instance.SetConfigFromDebugInput(Server.Url);
			Boot.BuildInitializeScene();
			// The Initialize scene moves on to the title (TapStart) after its black-out; that load
			// destroys the scene's objects, so it must be over before a test builds any.
			Assert.True(RunUntil(() => SceneLoader.Instance.currentSceneName == "TapStart"), "the start did not reach the title");
		}

		/// Runs frames until done() holds; false if it still does not after the given time.
		public bool RunUntil(Func<bool> done, double seconds = 20)
		{
			var until = DateTime.UtcNow.AddSeconds(seconds);
			while (!done())
			{
				if (DateTime.UtcNow > until) return false;
				EngineLoop.RunFrame();
				Thread.Sleep(2);
			}
			return true;
		}

		/// Runs a client call that reports its end through a callback, until it has.
		public void Call(Action<Action> call)
		{
			var done = false;
			call(() => done = true);
			Assert.True(RunUntil(() => done), "the call did not finish");
		}

		/// Runs a client call until its callback has given a result, and returns it.
		public T Call<T>(Action<Action<T>> call) where T : class
		{
			T result = null;
			call(r => result = r);
			Assert.True(RunUntil(() => result != null), "the call gave no result");
			return result;
		}

		/// The last request the client sent to the game server on this path.
		public GameServer.Request Sent(string path)
		{
			return Server.Requests.Last(r => r.Path == path);
		}

		/// Runs the client's own sign-in chain (App.UuidLoginStart, what the title's tap calls) to its end.
		public void SignIn()
		{
			var finished = false;
			App.Instance.UuidLoginStart(() => finished = true);
			Assert.True(RunUntil(() => finished), "the sign-in chain did not finish");
			signedIn = true;
		}

		/// The saved T as the client reads it at its next start.
		public static T ReadBack<T>() where T : SavableSingleton<T>, new()
		{
			typeof(SavableSingleton<T>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			return SavableSingleton<T>.Instance;
		}

		public void EnsureSignedIn()
		{
			if (!signedIn) SignIn();
		}

		public void Dispose()
		{
			Servers.Dispose();
			if (Directory.Exists(prefsDir)) Directory.Delete(prefsDir, true);
		}
	}

	[CollectionDefinition("client")]
	public class ClientCollection : ICollectionFixture<ClientFixture> { }
}
