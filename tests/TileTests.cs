/*
 * The tile family: an action runs to its result (cost paid, reward given, tile replaced and
 * relinked), a cancelled action has no result, a saved island loads back with its running action,
 * a turned field loads with each of its models turned once, water keeps a neighbour from drying,
 * and a village's stored cloud power is collected. Each test boots the scene built by example/'s
 * own code in a fresh data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using Xunit;

public class TileTests {
	/// <summary>
	/// Looks an action up by its name in the action manager, so tests use the same Action objects
	/// the game itself assigns to tiles.
	/// </summary>
	static Action Named(string name) {
		return ActionManager.Instance.ActionByName[name];
	}

	/// <summary>
	/// Records each tile's coordinates with its type name and level, so two snapshots are equal
	/// only when every coordinate holds the same kind of tile at the same level.
	/// </summary>
	static Dictionary<string, string> Island() {
		Dictionary<string, string> tiles = new Dictionary<string, string>();
		foreach (Tile tile in Map.Instance.GetTiles()) {
			tiles[tile.GetCoordinates()] = tile.GetType().Name + " " + tile.Level;
		}
		return tiles;
	}

	[Fact]
	public void ActionRunsToItsResultType() {
		TestGame.Boot();
		Tile ground = Game.Tile(0, 2), water = Game.Tile(0, 1);
		Action grass = Named("Grass");
		int power = Game.Resource(Resource.cloudPowerName), xp = Game.Resource(Resource.xpName);
		string ended = null;
		// Subscribed before the action starts, so the end is not missed; it keeps the last ended
		// action, such as "Grass 0/2".
		ActionManager.Instance.ActionEnded += (action, coordinates) => ended = action.Name + " " + coordinates;
		// Assigning CurrentAction starts the action and takes its cost at once, as the next
		// assertion checks before any frame runs.
		ground.CurrentAction = grass;
		Assert.Equal(power - grass.Cost[0].Amount, Game.Resource(Resource.cloudPowerName));
		Game.Run(grass.Duration + 0.5f);

		// Fetched again because the finished action puts a new tile object at 0/2; ground still
		// refers to the replaced one.
		Tile result = Game.Tile(0, 2);
		Assert.IsType<GrassTile>(result);
		Assert.Equal(1, result.Level);
		Assert.Null(result.CurrentAction);
		Assert.Equal(xp + grass.Reward[0].Amount, Game.Resource(Resource.xpName));
		Assert.Equal("Grass 0/2", ended);
		Assert.Equal(20, Map.Instance.GetTiles().Length);
		// The new tile is linked with its neighbours both ways, the old one is gone from them.
		Assert.Contains(water, result.Neighbours);
		Assert.Contains(result, water.Neighbours);
		Assert.DoesNotContain(ground, water.Neighbours);
		Assert.True(result.IsOrthogonalNeighbour(water));
		// 1/1 differs from 0/2 in both coordinates, so it is not an orthogonal neighbour.
		Assert.False(result.IsOrthogonalNeighbour(Game.Tile(1, 1)));
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void TempleConnectionKeepsActionsThatNeedIt() {
		TestGame.Boot();
		// The action asks for a temple connection; since every tile is connected, FilterActions
		// keeps both actions for 0/2 and the count is 2.
		ActionXml xml = new ActionXml { name = "NeedsTemple", requireConnection = true, prerequisiteType = "GroundTile", resultType = "GrassTile" };
		List<Action> actions = new List<Action> { new Action(xml), Named("Grass") };
		foreach (Tile tile in Map.Instance.GetTiles()) {
			Assert.True(tile.IsConnectedToTemple, tile.GetCoordinates() + " not connected");
		}
		Assert.Equal(2, Utilities.FilterActions(actions, Game.Tile(0, 2)).Count);
	}

	[Fact]
	public void CancelledActionGivesNoResult() {
		TestGame.Boot();
		Tile ground = Game.Tile(0, 2);
		Action grass = Named("Grass");
		int xp = Game.Resource(Resource.xpName);
		Action canceled = null;
		ground.ActionCanceled += action => canceled = action;
		ground.CurrentAction = grass;
		Game.Run(3);
		ground.CancelAction();
		// Running a whole duration after the cancel means an action that had gone on would have
		// finished and replaced the tile by now.
		Game.Run(grass.Duration);

		Assert.Same(grass, canceled);
		// Same instance: the tile was never replaced.
		Assert.Same(ground, Game.Tile(0, 2));
		Assert.IsType<GroundTile>(ground);
		Assert.Null(ground.CurrentAction);
		Assert.Equal(xp, Game.Resource(Resource.xpName));
	}

	[Fact]
	public void SavedIslandLoadsBackWithItsRunningAction() {
		string data = TestGame.Boot();
		Action grass = Named("Grass");
		Game.Tile(0, 2).CurrentAction = grass;
		// After 3 s the action is partly done, so the reload must bring back its progress as well
		// as its name.
		Game.Run(3);
		Dictionary<string, string> before = Island();
		Game.Quit();

		Game.Boot(data);
		// One frame after booting, so the loaded tiles and their actions are in place.
		Game.Step();
		Assert.Equal(before, Island());
		Tile ground = Game.Tile(0, 2);
		Assert.Equal("Grass", ground.CurrentAction.Name);
		// The 3 s before quitting count, so the time since the action started is at least 2.5 s
		// and not over the duration.
		Assert.InRange(ground.TimeSinceActionStart, 2.5f, grass.Duration);
		// With at least 2.5 s already passed, another Duration - 2 s takes the action past its
		// end.
		Game.Run(grass.Duration - 2);
		Assert.IsType<GrassTile>(Game.Tile(0, 2));
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void TurnedFieldLoadsWithEachModelTurnedOnce() {
		string data = TestGame.NewFolder();
		string island = File.ReadAllText(Path.Combine(Host.ResourcesFolder, "XML/BaseIsland/tiles.xml"));
		// Only level-1 FieldTile entries get rotation 1 instead of 0; ${1} puts the matched prefix
		// back unchanged.
		File.WriteAllText(Path.Combine(data, "tiles.xml"), Regex.Replace(island, @"(<type>FieldTile</type>\s*<level>1</level>\s*<rotation>)0", "${1}1"));
		TestGame.Boot(data);
		Transform field = Assert.IsType<FieldTile>(Game.Tile(3, 1)).transform;
		// One turn is 90 degrees; a model turned twice would show 180.
		Assert.Equal(90, field.Find("FieldGrown0").localRotation.eulerAngles.y, 0.01f);
		Assert.Equal(90, field.Find("FieldGrowing0").localRotation.eulerAngles.y, 0.01f);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void TileNextToWaterDoesNotDry() {
		TestGame.Boot();
		Game.Tile(0, 2).CurrentAction = Named("Grass");   // next to water and desert
		// 4/3 is dried first so that the grass later grown on it has dry neighbours and no water.
		Game.Tile(4, 3).CurrentAction = Named("RainDry"); // desert around, no water
		Game.Run(Named("RainDry").Duration + 0.5f);
		Game.Tile(4, 3).CurrentAction = Named("Grass");
		// The extra 5 s after the grass finishes give the dry tile time to gather dryness.
		Game.Run(Named("Grass").Duration + 5);

		GrassTile watered = Assert.IsType<GrassTile>(Game.Tile(0, 2));
		GrassTile dry = Assert.IsType<GrassTile>(Game.Tile(4, 3));
		Assert.True(watered.HasDryNeighbour && watered.IsWatered);
		Assert.False(watered.ShouldDry());
		Assert.Equal(0, watered.Dryness);
		Assert.True(dry.HasDryNeighbour && !dry.IsWatered);
		Assert.True(dry.ShouldDry());
		Assert.True(dry.Dryness > 0);
	}

	[Fact]
	public void VillageStoresCloudPowerUntilCollected() {
		string data = TestGame.Boot();
		Action hut = Named("BuildHut1");
		int population = Game.Resource(Resource.populationName);
		Game.Tile(2, 2).CurrentAction = hut;
		Game.Run(hut.Duration + 0.5f);
		VillageTile village = Assert.IsType<VillageTile>(Game.Tile(2, 2));
		Assert.Equal(1, village.Level);
		Assert.Equal(population + village.Population, Game.Resource(Resource.populationName));
		// After 31 s the stored power must equal exactly one level-1 interval's amount.
		Game.Run(31);
		int stored = village.StoredCloudPower;
		Assert.Equal(BuildingReequestsUtilitiy.GetAmountPerInterval(1), stored);   // what the request panel shows
		Game.Quit();

		Game.Boot(data);
		Game.Step();
		village = Assert.IsType<VillageTile>(Game.Tile(2, 2));
		Assert.Equal(stored, village.StoredCloudPower);
		// Population after the reload matches the value before it, so loading the village does not
		// add its people a second time.
		Assert.Equal(population + village.Population, Game.Resource(Resource.populationName));
		int power = Game.Resource(Resource.cloudPowerName);
		// Collecting moves all of the stored power into the cloud power resource and leaves the
		// village with none.
		TileController.Instance.CollectResources(village);
		Assert.Equal(power + stored, Game.Resource(Resource.cloudPowerName));
		Assert.Equal(0, village.StoredCloudPower);
		Assert.Empty(Game.Exceptions);
	}
}
