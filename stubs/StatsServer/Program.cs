/*
 * Stand-in for the game's statistics web server (not that server): the command line that runs
 * StatsServer.Server until Ctrl+C or SIGTERM.
 *   dotnet run --project stubs/StatsServer -- --port 8080 --dir <folder>
 * Then run the game with http_proxy=http://127.0.0.1:8080 so its upload comes here.
 */
using System;
using System.Threading;

namespace StatsServer {
	static class Program {
		static int Main(string[] args) {
			int port = 8080;
			string dir = "stats-uploads";
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port)) {
					i++;
				} else if (args[i] == "--dir" && i + 1 < args.Length) {
					dir = args[++i];
				} else {
					Console.Error.WriteLine("usage: StatsServer [--port 8080] [--dir <folder>]");
					return 2;
				}
			}
			Server server = new Server(Console.Out);
			server.Start(port, dir);
			Console.WriteLine("StatsServer: listening on http://127.0.0.1:" + server.Port + "/uploadHeatmap.php, storing in " + server.Folder);
			Console.WriteLine("Run the game with http_proxy=http://127.0.0.1:" + server.Port + " to upload here; Ctrl+C stops.");
			ManualResetEventSlim stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
			stop.Wait();
			server.Stop();
			return 0;
		}
	}
}
