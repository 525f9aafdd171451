/*
 * The start (example/): a new game saves and logs, the next start loads the save, the rain input
 * file turns a ground tile into grass, ResetGame rebuilds the scene, an exception in a pressed
 * handler is logged and the game goes on, and a pause runs no frame until the resume simulates its
 * time. Each test boots the scene built by example/'s own code in a fresh data folder.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.UI;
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

	[Fact]
	public void AHandlerExceptionIsLoggedAndTheGameGoesOn() {
		TestGame.Boot();
		GameObject.Find("OptionsMenu/OptionsButton").GetComponent<Button>().onClick.AddListener(() => throw new InvalidOperationException("handler fault"));
		InputScript.Parse(new[] { "1 button OptionsButton", "2 button CloseOptions" }).Run(4, 0.1f);
		Assert.Contains("handler fault", Assert.Single(Game.Exceptions));
		Assert.Null(GameObject.Find("OptionsMenu/Options"));   // the next press still ran
		Assert.Equal(4, Game.Elapsed, 1);
	}

	[Fact]
	public void PauseRunsNoFrameAndTheResumeSimulatesItsTime() {
		string data = TestGame.Boot();
		InputScript.Parse(new[] { "2.0 drag-cloud 0 1/2 0.5", "3.5 action Rain", "5 pause", "7 resume" }).Run(8, 0.1f);
		Assert.Contains("Starting simulation with duration: 2.", TestGame.Log(data));
		Assert.InRange(Game.Tile(1, 2).TimeSinceActionStart, 4.4f, 4.7f);   // 1.5 s before the pause, 2 s simulated, 1 s after
		Assert.Empty(Game.Exceptions);
	}
}
