/*
 * The world around the player's touches: time passed since the last save is simulated at load,
 * a dragged cloud ends over its tile and takes in what it passes over, a cloud over a resource tile
 * another cloud hovers over leaves it to that cloud, a cloud canvas reopened on another tile keeps
 * that tile's buttons when the first tile dries, stock is collected by a tap or a drag, XP raises the
 * god level (its popups play their effect and give back the camera's size), the HUD and the
 * stockpile show the resources (a tap elsewhere deselects it), and the camera zooms, follows a cloud
 * and lerps to the stockpile. Each test boots the scene built by example/'s own code in a fresh data
 * folder and plays through example's Game API.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests {
	static void Start(int x, int y, string action) {
		Game.Tile(x, y).CurrentAction = ActionManager.Instance.ActionByName[action];
	}

	static ResourceTile Resources(int x, int y) {
		return Assert.IsAssignableFrom<ResourceTile>(Game.Tile(x, y));
	}

	static string Text(Transform root, string path) {
		return root.Find(path).GetComponent<Text>().text;
	}

	static void AssertNear(Vector3 expected, Vector3 actual) {
		Assert.InRange(actual.x, expected.x - 0.01f, expected.x + 0.01f);
		Assert.InRange(actual.z, expected.z - 0.01f, expected.z + 0.01f);
	}

	[Fact]
	public void OfflineProgressRunsTheTimeSinceTheLastSave() {
		string data = TestGame.Boot();
		Start(0, 2, "Grass");       // 10 s
		Start(3, 1, "RainField");   // 5 s, then GrowField 20 s and HarvestField 20 s
		Game.Run(2);
		Game.Quit();
		XmlParser.Save(DateTime.UtcNow.AddSeconds(-100), "timestamp.xml");   // saved 100 s ago

		TestGame.Boot(data);
		Assert.IsType<GrassTile>(Game.Tile(0, 2));
		ResourceTile field = Resources(3, 1);
		Assert.Equal(ResourceTileStage.Mature, field.Stage);
		Assert.Equal(20, field.CurrentResources);
		Assert.False(OfflineSimulator.Instance.IsSimulating);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void DraggedCloudEndsOverItsTileAndTakesInWhatItPasses() {
		TestGame.Boot();
		Start(3, 1, "RainField");
		Game.Run(30);
		Start(4, 0, "RainForest");
		Game.Run(6);
		ResourceTile field = Resources(3, 1), forest = Resources(4, 0);
		Assert.True(field.CurrentResources > 0);
		Assert.Equal(ResourceTileStage.Growing, forest.Stage);
		int wheat = Game.Resource(Resource.wheatName);
		Transform cloud = Game.Clouds[0];

		Game.DragCloud("0", 3, 1);
		AssertNear(Game.TilePosition(3, 1), cloud.position);
		Assert.Equal(0, field.CurrentResources);
		Assert.True(Game.Resource(Resource.wheatName) > wheat);
		Game.DragCloud("0", 4, 0);
		Game.Step();
		AssertNear(Game.TilePosition(4, 0), cloud.position);
		Assert.True(cloud.Find("BoostGrowingCanvas").gameObject.activeSelf);
		// Dragged off the map, it stops two tiles beyond its edge.
		Game.Drag(Game.ToScreen(cloud.position), new Vector2(Screen.width - 1, Screen.height / 2));
		Assert.Equal(Map.Instance.maxX + 2 * Map.Instance.tileSize, cloud.position.x, 2);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void ACloudOverAnotherCloudsResourceTileLeavesItToThatCloud() {
		TestGame.Boot();
		Transform first = Game.Clouds[0];
		Game.DragCloud("0", 3, 1);
		Game.DragCloud("1", 3, 2);   // the second cloud hovers over the stone
		Game.DragCloud("1", 3, 1);   // and then over the field the first one hovers over
		for (int i = 0; i < 5; i++) {
			Game.Step();
			Assert.Equal(first, Resources(3, 1).CloudAbove);
		}
		Assert.Null(Resources(3, 2).CloudAbove);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void ACloudCanvasReopenedOnAnotherTileKeepsItsButtonsWhenTheFirstTileDries() {
		TestGame.Boot(tutorialDone: true);
		Start(4, 3, "RainDry");
		Game.Run(16);
		Start(4, 3, "Grass");
		Game.Run(11);
		Assert.IsType<GrassTile>(Game.Tile(4, 3));
		Game.DragCloud("0", 4, 3);   // the canvas shows the grass's actions
		Game.DragCloud("0", 1, 2);   // and then the ground's
		Game.Run(1000, 5);           // the grass dries to ground
		Assert.IsType<GroundTile>(Game.Tile(4, 3));
		Assert.True(Game.PressAction("Grass"));
		Assert.Equal("Grass", Game.Tile(1, 2).CurrentAction.Name);
		Assert.Null(Game.Tile(4, 3).CurrentAction);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void StockIsCollectedByATapOrADrag() {
		TestGame.Boot();
		Start(3, 1, "RainField");
		Start(3, 2, "RainStone");
		Start(4, 0, "RainForest");
		Game.Run(50);
		int wheat = Game.Resource(Resource.wheatName), stone = Game.Resource(Resource.stoneName), wood = Game.Resource(Resource.woodName);
		Assert.Equal(20, Resources(3, 1).CurrentResources);

		Game.TapTile(4, 0);
		Assert.Equal(wood + 20, Game.Resource(Resource.woodName));
		Assert.Equal(0, Resources(4, 0).CurrentResources);
		Game.Drag(Game.ToScreen(Game.TilePosition(3, 1)), Game.ToScreen(Game.TilePosition(3, 3)));
		Assert.Equal(wheat + 20, Game.Resource(Resource.wheatName));
		Assert.Equal(stone + 20, Game.Resource(Resource.stoneName));
		Assert.Equal(0, Resources(3, 2).CurrentResources);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void XpRaisesTheGodLevel() {
		TestGame.Boot();
		int miracle = Game.Resource(Resource.miraclePowerName);
		Game.PressKey(KeyCode.L);
		Game.Run(3);
		Assert.Equal(2, Game.Resource(Resource.levelName));
		Assert.Equal(0, Game.Resource(Resource.xpName));
		Assert.Equal(miracle + 5, Game.Resource(Resource.miraclePowerName));
		Assert.Equal(3, Game.Clouds.Count);
		Assert.Equal(2, Game.Tile(2, 1).Level);
		Assert.True(Game.Tile(2, 1).transform.Find("level2").gameObject.activeSelf);
		Assert.Equal("2", Text(GUIManager.Instance.transform, "LevelPanel/LevelText"));
		Assert.True(GodLevelPopupController.Instance.IsShowingPopup());
		Assert.NotNull(GameObject.Find("LevelUpText(Clone)"));
		GameObject.FindWithTag("LVLUP_Effect").transform.position = new Vector3(0, 0, 30);   // the effect's template, away from the popup
		Game.TapTile(2, 2);   // the level-up effect, played where the popup is
		Transform effect = GameObject.Find("LVLUP(Clone)").transform;
		Assert.Equal(effect.position, effect.Find("LVLUP_Effect(Clone)").position);
		Game.TapTile(2, 2);   // done
		Assert.False(GodLevelPopupController.Instance.IsShowingPopup());
		Assert.Equal(10, Camera.main.orthographicSize);
		// Up to level 5 (100, 200, 400, 800 XP a level), one level at a time, no further; each popup
		// takes the place of the one showing, and closing the last gives back the camera's size.
		ResourceManager.Instance.AddResource(Resource.xpName, 200 + 400 + 800 + 1000);
		Game.Run(12);
		Assert.Equal(5, Game.Resource(Resource.levelName));
		Assert.Equal(miracle + 20, Game.Resource(Resource.miraclePowerName));
		Assert.True(Game.Tile(2, 1).transform.Find("level5").gameObject.activeSelf);
		Game.TapTile(2, 2);
		Game.TapTile(2, 2);
		Assert.False(GodLevelPopupController.Instance.IsShowingPopup());
		Assert.Equal(10, Camera.main.orthographicSize);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void HudAndStockpileShowTheResources() {
		TestGame.Boot();
		Transform hud = ShopMenu.Instance.transform, stockpile = Game.Tile(2, 0).transform;
		ResourceManager.Instance.AddResource(Resource.cloudPowerName, 5);
		ResourceManager.Instance.AddResource(Resource.miraclePowerName, 3);
		Assert.Equal(Game.Resource(Resource.cloudPowerName).ToString(), Text(hud, "ResourcePanel/CloudPowerPanel/CloudPowerText"));
		Assert.Equal(Game.Resource(Resource.miraclePowerName).ToString(), Text(hud, "ResourcePanel/MiraclePowerPanel/MiraclePowerText"));
		Game.Run(2);
		Assert.True(stockpile.Find("Pile_grain").gameObject.activeSelf);

		Tile deselected = null;
		TileController.Instance.TileDeselected += tile => deselected = tile;
		Game.TapTile(2, 0);
		Assert.True(stockpile.Find("InfoCanvas").gameObject.activeSelf);
		Assert.Equal(Game.Resource(Resource.wheatName).ToString(), Text(stockpile, "InfoCanvas/wheat/Amount"));
		Assert.Equal(Game.Resource(Resource.obsidianName).ToString(), Text(stockpile, "InfoCanvas/obsidian/Amount"));
		Assert.NotEqual("StockpileLabelGrain", Text(stockpile, "InfoCanvas/wheat/Label"));
		Game.TapTile(0, 2);
		Assert.False(stockpile.Find("InfoCanvas").gameObject.activeSelf);
		Assert.Equal(Game.Tile(2, 0), deselected);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void CameraZoomsFollowsACloudAndLerpsToTheStockpile() {
		TestGame.Boot();
		Camera camera = Camera.main;
		Vector3 start = camera.transform.position;
		Game.Drag(new Vector2(640, 360), new Vector2(820, 360), 1f);   // a finger moved right pans left
		Assert.True(camera.transform.position.x < start.x - 1);
		start = camera.transform.position;
		Transform cloud = Game.Clouds[0];
		Game.Drag(Game.ToScreen(cloud.position), new Vector2(Screen.width - 10, Screen.height / 2));
		Assert.True(camera.transform.position.x > start.x);   // scrolled after the cloud near the edge
		Game.Run(1);   // and the lerp on release is over

		Game.TapTile(2, 0);
		Game.Run(1);
		AssertNear(Game.Tile(2, 0).transform.Find("CameraFocusPoint").position, camera.transform.position);

		Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
		Game.Pinch(center, 100, 300);   // 0.01 a pixel
		Assert.Equal(8, camera.orthographicSize, 3);
		Game.Pinch(center, 1300, 10);
		Assert.Equal(20, camera.orthographicSize);
		Game.Pinch(center, 10, 1200);
		Game.Pinch(center, 10, 1200);
		Assert.Equal(3, camera.orthographicSize);
		Assert.Empty(Game.Exceptions);
	}
}
