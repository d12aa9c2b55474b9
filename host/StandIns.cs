// Starts the stand-in servers the client talks to: the real Faye server of stubs/faye (node, on a
// free loopback port) and the game's API server and CDN stand-in of stubs/GameServer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Host
{
	public sealed class StandIns : IDisposable
	{
		readonly Process faye;
		readonly List<string> subscribed = new List<string>();
		public GameServer.Server GameServer { get; private set; }
		public string FayeUrl { get; private set; }

		/// The channels the Faye server saw subscribed, in order.
		public List<string> Subscribed { get { lock (subscribed) return new List<string>(subscribed); } }

		public StandIns()
		{
			faye = Process.Start(new ProcessStartInfo("node", "server.js 0") {
				WorkingDirectory = Path.Combine(RepoRoot(), "stubs", "faye"),
				RedirectStandardOutput = true,
				UseShellExecute = false,
			});
			var listening = new ManualResetEventSlim();
			faye.OutputDataReceived += (sender, e) => {
				if (e.Data == null) return;
				if (e.Data.StartsWith("faye listening on ")) {
					FayeUrl = e.Data.Substring("faye listening on ".Length);
					listening.Set();
				} else if (e.Data.StartsWith("subscribe ")) {
					lock (subscribed) subscribed.Add(e.Data.Substring("subscribe ".Length));
				}
			};
			faye.BeginOutputReadLine();
			if (!listening.Wait(TimeSpan.FromSeconds(20))) throw new Exception("the Faye server did not start (run npm ci in stubs/faye)");
			GameServer = new GameServer.Server(0, FayeUrl);
			GameServer.Start();
		}

		public static string RepoRoot()
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
				if (File.Exists(Path.Combine(dir.FullName, "Game.sln"))) return dir.FullName;
			throw new DirectoryNotFoundException("Game.sln not found above " + AppContext.BaseDirectory);
		}

		public void Dispose()
		{
			GameServer.Dispose();
			if (!faye.HasExited) faye.Kill();
			faye.Dispose();
		}
	}
}
