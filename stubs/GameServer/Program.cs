// Stand-in for the game's API server and asset CDN: starts it from the command line,
//   dotnet run --project stubs/GameServer -- PORT FAYE_URL [DATA_DIR]
// and serves until the process is killed.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 2) {
                Console.Error.WriteLine("usage: GameServer PORT FAYE_URL [DATA_DIR]");
                Environment.Exit(2);
            }
            var server = new Server(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null);
            server.Start();
            Console.WriteLine("game server listening on " + server.Url + "/ (faye_url " + server.FayeUrl + ", data " + server.DataDir + ")");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
