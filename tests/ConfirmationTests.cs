/*
 * The confirmation canvas. A lightning action starts on its tile only once the player
 * confirms it; a confirmed boost finishes the running action at once and takes the MiraclePower
 * its time left costs, and is refused when the player has less. Each test boots the scene built
 * by example/'s own code in a fresh data folder and plays through the cloud's own buttons.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

public class ConfirmationTests {
	const string Confirm = "ActionConfirmationCanvas/Panel/Confirm", Cancel = "ActionConfirmationCanvas/Panel/Cancel";

	static bool ConfirmationOpen {
		get { return GameObject.Find("ActionConfirmationCanvas") != null; }
	}

	/// <summary>Drags the first cloud onto tile x/y and starts the action named name on it.</summary>
	static Tile StartAction(int x, int y, string name) {
		Game.DragCloud("0", x, y);
		Assert.True(Game.PressAction(name));
		return Game.Tile(x, y);
	}

	[Fact]
	public void LightningStartsOnlyAfterConfirmation() {
		TestGame.Boot();
		int power = Game.Resource(Resource.cloudPowerName);
		Tile grass = StartAction(2, 2, "LightningGrass");
		Assert.True(ConfirmationOpen);
		Assert.Null(grass.CurrentAction);
		Assert.True(Game.PressButton(Cancel));
		Game.Run(1);
		Assert.False(ConfirmationOpen);
		Assert.Null(grass.CurrentAction);
		Assert.Equal(power, Game.Resource(Resource.cloudPowerName));

		Assert.True(Game.PressAction("LightningGrass"));
		Game.Run(1);
		Assert.Null(grass.CurrentAction);
		Assert.True(Game.PressButton(Confirm));
		Assert.False(ConfirmationOpen);
		Assert.Equal("LightningGrass", grass.CurrentAction.Name);
		Assert.Equal(power - 20, Game.Resource(Resource.cloudPowerName));
		Assert.True(Game.Clouds[0].GetComponent<Cloud>().IsBusy);
		Game.Run(6);
		Assert.IsType<GroundTile>(Game.Tile(2, 2));
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void BoostFinishesTheActionForItsMiraclePower() {
		TestGame.Boot();
		int miracle = Game.Resource(Resource.miraclePowerName);
		Tile ground = StartAction(0, 2, "Grass");
		Game.Run(1);
		Assert.Equal("Grass", ground.CurrentAction.Name);
		int cost = Utilities.FindMiraclePointsNeeded(ground.CurrentAction.Duration - ground.TimeSinceActionStart);
		Assert.True(Game.PressButton("CancelBoostCanvas/BoostButton"));
		Assert.True(ConfirmationOpen);
		Assert.NotNull(ground.CurrentAction);
		Assert.True(Game.PressButton(Confirm));
		Game.Step();
		Assert.IsType<GrassTile>(Game.Tile(0, 2));
		Assert.Equal(miracle - cost, Game.Resource(Resource.miraclePowerName));
		Assert.False(Game.Clouds[0].GetComponent<Cloud>().IsBusy);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void BoostIsRefusedWithoutEnoughMiraclePower() {
		TestGame.Boot();
		ResourceManager.Instance.AddResource(Resource.miraclePowerName, -Game.Resource(Resource.miraclePowerName));
		Tile ground = StartAction(0, 2, "Grass");
		Game.Run(1);
		Assert.True(Game.PressButton("CancelBoostCanvas/BoostButton"));
		Assert.True(Game.PressButton(Confirm));
		Game.Step();
		Assert.Same(ground, Game.Tile(0, 2));
		Assert.Equal("Grass", ground.CurrentAction.Name);
		Assert.Equal(0, Game.Resource(Resource.miraclePowerName));
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void ACancelConfirmedAfterItsActionEndedOnlyCloses() {
		TestGame.Boot();
		ResourceTile field = (ResourceTile)StartAction(3, 1, "RainField");
		Assert.True(Game.PressButton("CancelBoostCanvas/StopButton"));
		Game.Run(30);
		Assert.True(ConfirmationOpen);
		Assert.Equal("HarvestField", field.CurrentAction.Name);   // the rain has ended
		Assert.True(Game.PressButton(Confirm));
		Assert.False(ConfirmationOpen);
		Assert.Equal("HarvestField", field.CurrentAction.Name);
		Game.Run(20);
		Assert.Equal(ResourceTileStage.Mature, field.Stage);
		Assert.Empty(Game.Exceptions);
	}
}
