// The start: does Unity's part for the client. It starts the stand-in servers, points the client
// at them through the client's own setting, builds the Initialize scene, then runs frames until
// the client's sign-in chain (App.UuidLoginStart, what the title screen's tap calls) has finished,
// and prints the signed-in player. Exit code 1 if the chain did not finish.
using System;
using System.Threading;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		const int MaxFrames = 3000;

		public static int Main(string[] args)
		{
			using (var standIns = new StandIns())
			{
				ServerConfig.Instance.SetConfigFromDebugInput(standIns.GameServer.Url);
				Boot.BuildInitializeScene();
				EngineLoop.RunFrame();

				var finished = false;
				App.Instance.UuidLoginStart(() => finished = true);
				var frames = 0;
				while (!finished && frames++ < MaxFrames)
				{
					EngineLoop.RunFrame();
					Thread.Sleep(10);
				}
				if (!finished)
				{
					Console.Error.WriteLine("sign-in did not finish in " + MaxFrames + " frames");
					foreach (var r in standIns.GameServer.Requests) Console.Error.WriteLine("  sent " + r.Method + " " + r.Path);
					return 1;
				}

				var player = App.core.playerVO;
				Console.WriteLine("signed in");
				Console.WriteLine("  uuid       " + SavableSingleton<LoginID>.Instance.uuid);
				Console.WriteLine("  client id  " + App.loader.client_id);
				Console.WriteLine("  player     " + player.name + ", rank " + player.rank + ", " + App.core.unitVOs.Count + " units");
				Console.WriteLine("  masters    " + MasterVO.Instance.QuestMasterDic.Count + " quests, " + MasterVO.Instance.UnitMasterDic.Count + " units");
				Console.WriteLine("  faye       " + string.Join(", ", standIns.Subscribed));
				Application.Quit();
				return 0;
			}
		}
	}
}
