/*
 * The start (example/): a new game saves and logs, the next start loads the save, the rain input
 * file turns a ground tile into grass, and ResetGame rebuilds the scene. Each test boots the scene
 * built by example/'s own code in a fresh data folder.
 */
using System;
using System.IO;
using Example;
using Xunit;

public class StartTests {
	static string NewDataFolder() {
		return Path.Combine(Path.GetTempPath(), "start-tests", Guid.NewGuid().ToString("N"));
	}

	/// <summary>A file of the repository, found by walking up from the test binaries.</summary>
	static string RepoFile(string relative) {
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent) {
			string path = Path.Combine(d.FullName, relative);
			if (File.Exists(path)) {
				return path;
			}
		}
		throw new FileNotFoundException(relative);
	}

	static string Log(string data) {
		using (var stream = new FileStream(Path.Combine(data, "log.html"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
			return new StreamReader(stream).ReadToEnd();
		}
	}

	[Fact]
	public void NewGameRunsAMinuteAndSaves() {
		string data = NewDataFolder();
		Game.Boot(data);
		Game.Run(60);
		Game.Quit();
		foreach (string file in new[] { "tiles.xml", "clouds.xml", "villagers.xml", "resources.xml", "tutorials.xml", "timestamp.xml", "log.html" }) {
			Assert.True(File.Exists(Path.Combine(data, file)), file + " missing");
		}
		Assert.Empty(Game.Exceptions);
		Assert.Contains("World loaded.", Log(data));
		Assert.DoesNotContain("class=\"exception\"", Log(data));
		Assert.Equal(20, Map.Instance.GetTiles().Length);
	}

	[Fact]
	public void NextStartLoadsTheSave() {
		string data = NewDataFolder();
		Game.Boot(data);
		Game.Run(2);
		int power = Game.Resource(Resource.cloudPowerName);
		Assert.True(Game.PressButton("ResourcePanel/CloudPowerPanel"));   // opens the shop's cloud power tab
		Assert.True(Game.PressButton("BuyCloudPower0"));                  // +100
		Assert.Equal(power + 100, Game.Resource(Resource.cloudPowerName));
		Game.Quit();

		Game.Boot(data);
		Game.Run(1);
		Assert.Equal(power + 100, Game.Resource(Resource.cloudPowerName));
		Assert.Equal(20, Map.Instance.GetTiles().Length);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void RainInputTurnsGroundIntoGrass() {
		string data = NewDataFolder();
		Game.Boot(data);
		Game.Run(1);
		Assert.IsType<GroundTile>(Game.Tile(1, 2));
		InputScript.Load(RepoFile("example/rain.txt")).Run(5, 0.1f);
		Assert.Equal("Grass", Game.Tile(1, 2).CurrentAction.Name);
		Game.Run(11);
		Assert.IsType<GrassTile>(Game.Tile(1, 2));
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void ResetGameRebuildsTheScene() {
		string data = NewDataFolder();
		Game.Boot(data);
		Game.Run(2);
		int power = Game.Resource(Resource.cloudPowerName);
		Game.PressButton("ResourcePanel/CloudPowerPanel");
		Game.PressButton("BuyCloudPower0");
		Game.PressButton("BackButton");
		Assert.True(Game.PressButton("OptionsButton"));
		Assert.True(Game.PressButton("ResetGame"));
		Game.Run(2);
		Assert.Equal(power, Game.Resource(Resource.cloudPowerName));
		Assert.Equal(20, Map.Instance.GetTiles().Length);
		Assert.Equal(2, Game.Clouds.Count);
		Assert.True(File.Exists(Path.Combine(data, "tiles.xml")));
	}
}
