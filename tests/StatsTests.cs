/*
 * Play statistics: a game started with http_proxy pointing at the stand-in stats server
 * (stubs/StatsServer) uploads DataGathering's CSV there after the rain input (example/rain.txt)
 * finished its action, and empties its list of the rows it sent, keeping a row gathered while the
 * request was on its way; with the server stopped the game goes on and keeps its rows. WWW reads
 * http_proxy at each request, so the test sets it in its own process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Example;
using Xunit;

public class StatsTests {
	const string Row = "OnTileActionFinished, Tile Position, (4; 0; 8), ";   // tile 1/2 sits at (4, 0, 8)

	static string proxy;

	static List<CSVStructure> Rows {
		get { return (List<CSVStructure>)typeof(DataGathering).GetField("csv", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
	}

	static string Temp(string name) {
		return Path.Combine(Path.GetTempPath(), "stats-tests", Guid.NewGuid().ToString("N"), name);
	}

	/// <summary>Boots a fresh game with http_proxy set to the server's port and plays the rain input
	/// until its action has finished (at about 13.5 s), then to just after the upload began (20.1 s).</summary>
	static string PlayRain(StatsServer.Server server) {
		proxy = Environment.GetEnvironmentVariable("http_proxy");
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
		Rows.Clear();   // the list is static: start as a new process would
		string data = Temp("save");
		Game.Boot(data);
		InputScript.Load(TestGame.RepoFile("example/rain.txt")).Run(15, 0.1f);
		Assert.IsType<GrassTile>(Game.Tile(1, 2));
		Assert.Contains(Rows, r => r.ToString().StartsWith(Row));
		Game.Run(5.5f);
		return data;
	}

	[Fact]
	public void RainIsUploadedToTheServer() {
		StatsServer.Server server = new StatsServer.Server();
		server.Start(0, Temp("uploads"));
		try {
			PlayRain(server);
			for (int i = 0; Rows.Count > 0 && i < 1000; i++) {   // the request takes real time: up to 10 s of it
				Thread.Sleep(10);
				Game.Step(0.01f);
			}
			Assert.Empty(Rows);
			string[] files = Directory.GetFiles(server.Folder, "*.csv", SearchOption.AllDirectories);
			string[] lines = File.ReadAllLines(Assert.Single(files));
			Assert.Equal("Event Name, Type, Value, Time stamp", lines[0]);
			Assert.StartsWith(Row, Assert.Single(lines.Skip(1)));
			Assert.Empty(Game.Exceptions);
		} finally {
			server.Stop();
			Environment.SetEnvironmentVariable("http_proxy", proxy);
		}
	}

	[Fact]
	public void ARowGatheredDuringTheUploadIsKeptForTheNext() {
		StatsServer.Server server = new StatsServer.Server();
		server.Start(0, Temp("uploads"));
		try {
			string data = PlayRain(server);
			DataGathering.Instance.GatherData("OnTileActionFinished", "Tile Position", "(8; 0; 4)");
			for (int i = 0; !TestGame.Log(data).Contains("Uploading Complete") && i < 1000; i++) {
				Thread.Sleep(10);
				Game.Step(0.01f);
			}
			Assert.StartsWith("OnTileActionFinished, Tile Position, (8; 0; 4), ", Assert.Single(Rows).ToString());
			string[] files = Directory.GetFiles(server.Folder, "*.csv", SearchOption.AllDirectories);
			Assert.StartsWith(Row, Assert.Single(File.ReadAllLines(Assert.Single(files)).Skip(1)));
			Assert.Empty(Game.Exceptions);
		} finally {
			server.Stop();
			Environment.SetEnvironmentVariable("http_proxy", proxy);
		}
	}

	[Fact]
	public void WithTheServerStoppedTheGameKeepsItsRows() {
		StatsServer.Server server = new StatsServer.Server();
		server.Start(0, Temp("uploads"));
		server.Stop();
		try {
			string data = PlayRain(server);
			Thread.Sleep(1000);   // the refused request fails meanwhile
			Game.Run(10);
			Assert.Contains(Rows, r => r.ToString().StartsWith(Row));
			Assert.Contains("csv.count: 1", TestGame.Log(data));   // it did try
			Assert.IsType<GrassTile>(Game.Tile(1, 2));
			Assert.DoesNotContain("Uploading Complete", TestGame.Log(data));
			Assert.Empty(Game.Exceptions);
			Assert.Empty(Directory.GetFiles(server.Folder, "*", SearchOption.AllDirectories));
		} finally {
			Environment.SetEnvironmentVariable("http_proxy", proxy);
		}
	}
}
