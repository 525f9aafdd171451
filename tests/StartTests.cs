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
	[Fact]
	public void NewGameRunsAMinuteAndSaves() {
		string data = TestGame.NewFolder();
		Game.Boot(data);
		Game.Run(60);
		Game.Quit();
		foreach (string file in new[] { "tiles.xml", "clouds.xml", "villagers.xml", "resources.xml", "tutorials.xml", "timestamp.xml", "log.html" }) {
			Assert.True(File.Exists(Path.Combine(data, file)), file + " missing");
		}
		Assert.Empty(Game.Exceptions);
		Assert.Contains("World loaded.", TestGame.Log(data));
		Assert.DoesNotContain("class=\"exception\"", TestGame.Log(data));
		Assert.Equal(20, Map.Instance.GetTiles().Length);
	}

	[Fact]
	public void NextStartLoadsTheSave() {
		string data = TestGame.Boot();
		Game.Run(1);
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
		TestGame.Boot();
		Assert.IsType<GroundTile>(Game.Tile(1, 2));
		InputScript.Load(TestGame.RepoFile("example/rain.txt")).Run(5, 0.1f);
		Assert.Equal("Grass", Game.Tile(1, 2).CurrentAction.Name);
		Game.Run(11);
		Assert.IsType<GrassTile>(Game.Tile(1, 2));
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void ResetGameRebuildsTheScene() {
		string data = TestGame.Boot();
		Game.Run(1);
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
