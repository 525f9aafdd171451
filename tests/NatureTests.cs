/*
 * Nature and the temple: a resource tile rained on grows, is harvested and ends Mature with stock
 * that a tap collects; a grass tile away from water dries and degenerates to ground while the water
 * by the oasis stays full; a tile that dries into its own type starts drying anew; water with water
 * all around shows the full bed; a rained bed joins the water around it in one formation, and rain
 * on beds blocks drying until it ends, through a load, a merge and a rebuild of formations (saved
 * islands with water tiles); lightning confirmed on one obstacle clears its whole group while the
 * cloud shows it is busy; after the tutorial a villager walks to the temple with a prayer request
 * that the player accepts for its reward. Each test boots the scene built by example/'s own code in
 * a fresh data folder and plays through the cloud's and the GUI's own buttons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NatureTests {
	/// <summary>Drags the first cloud onto tile x/y and presses the action named name there.</summary>
	static void CloudAction(int x, int y, string name) {
		Game.DragCloud("0", x, y);
		Assert.True(Game.PressAction(name));
	}

	/// <summary>A data folder (tutorial done) whose saved island is the starting one with drying
	/// tiles, "x/y Type level" or "x/y Type level action seconds" (a running action), in place of
	/// the tiles there or on islands added beside it.</summary>
	static string IslandWith(params string[] tiles) {
		string data = TestGame.NewFolder(tutorialDone: true);
		XDocument save = XDocument.Load(Path.Combine(Host.ResourcesFolder, "XML/BaseIsland/tiles.xml"));
		foreach (string[] t in tiles.Select(spec => spec.Split('/', ' '))) {
			XElement tile = new XElement("DryingTile", new XElement("parentName", t[0]), new XElement("name", t[1]),
				new XElement("type", t[2]), new XElement("level", t[3]), new XElement("rotation", 0),
				new XElement("position", new XElement("x", 4 * int.Parse(t[0])), new XElement("y", 0), new XElement("z", 4 * int.Parse(t[1]))),
				t.Length > 4 ? new XElement("currentAction", t[4]) : null,
				new XElement("timeSinceActionStart", t.Length > 4 ? t[5] : "0"), new XElement("dryness", 0));
			XElement old = save.Descendants("Tiles").Elements().FirstOrDefault(e => (string)e.Element("parentName") == t[0] && (string)e.Element("name") == t[1]);
			XElement island = save.Descendants("Tiles").FirstOrDefault(e => (string)e.Elements().First().Element("parentName") == t[0]);
			if (old != null) {
				old.ReplaceWith(tile);
			} else if (island != null) {
				island.Add(tile);
			} else {
				save.Root.Add(new XElement("TilesXml", new XElement("Tiles", tile)));
			}
		}
		save.Save(Path.Combine(data, "tiles.xml"));
		return data;
	}

	static string[] Coordinates(WaterTileFormation formation) {
		return formation.tiles.Select(t => t.GetCoordinates()).OrderBy(c => c).ToArray();
	}

	[Fact]
	public void ResourceTileGrowsIsHarvestedAndGivesItsStock() {
		TestGame.Boot();
		int wheat = Game.Resource(Resource.wheatName);
		CloudAction(3, 1, "RainField");
		FieldTile field = Assert.IsType<FieldTile>(Game.Tile(3, 1));
		Assert.Equal(ResourceTileStage.Mature, field.Stage);
		Game.Run(5.5f);
		Assert.Equal(ResourceTileStage.Growing, field.Stage);
		Assert.Equal("GrowField", field.CurrentAction.Name);
		Game.Run(20);
		Assert.Equal(ResourceTileStage.Harvesting, field.Stage);
		Assert.Equal("HarvestField", field.CurrentAction.Name);
		Game.Run(10);
		Assert.InRange(field.CurrentResources, 8, 12);   // the interval timer adds one a second
		Game.Run(10);
		Assert.Equal(ResourceTileStage.Mature, field.Stage);
		Assert.Null(field.CurrentAction);
		Assert.Equal(20, field.CurrentResources);
		Assert.Equal(wheat, Game.Resource(Resource.wheatName));
		Assert.NotNull(field.GetComponentInChildren<ClickableResource>());   // the stock shows over it

		Game.TapTile(3, 1);
		Assert.Equal(wheat + 20, Game.Resource(Resource.wheatName));
		Assert.Equal(0, field.CurrentResources);
		Assert.Null(field.GetComponentInChildren<ClickableResource>());
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void GrassAwayFromWaterDriesToGroundWhileTheOasisKeepsWaterFull() {
		TestGame.Boot(tutorialDone: true);   // its slides would hold the input
		CloudAction(4, 3, "RainDry");
		Game.Run(16);
		Assert.IsType<GroundTile>(Game.Tile(4, 3));
		Assert.True(Game.PressAction("Grass"));   // the cloud reopened its canvas on the new tile
		Game.Run(11);
		GrassTile grass = Assert.IsType<GrassTile>(Game.Tile(4, 3));
		Game.Run(500, 5);
		Assert.InRange(grass.Dryness, 40, 60);   // 0.1 a second, no water near, desert next to it
		Game.DragCloud("0", 3, 0);                // out of the way of the tap
		Game.TapTile(4, 3);                       // its drying slider shows what is left
		Slider slider = grass.transform.Find("TileDryingSliderCanvas/Slider").GetComponent<Slider>();
		Assert.True(slider.gameObject.activeInHierarchy);
		Assert.Equal(grass.DrynessThreshold - grass.Dryness, slider.value, 0.01f);
		Game.Run(500, 5);
		Assert.IsType<GroundTile>(Game.Tile(4, 3));

		// The water by the oasis is one formation, linked to the oasis and full. Each of the three
		// and the oasis show the bed of a corner with water inside: waterBed9.
		WaterTile water = Assert.IsType<WaterTile>(Game.Tile(0, 0));
		Assert.True(water.Formation.IsConnectedToOasis);
		Assert.Equal(3, water.Formation.tiles.Count);
		foreach (Tile tile in water.Formation.tiles.Append<Tile>(Game.Tile(1, 1))) {
			Assert.Equal(1, tile.Level);
			Transform bed = Assert.Single(tile.transform.Find("WaterBedsContainer").Cast<Transform>(), b => b.gameObject.activeSelf);
			Assert.Equal("waterBed9", bed.name);
		}
		// The grass next to the oasis stayed watered, and the desert shows its decorations.
		Assert.Equal(0, Assert.IsType<GrassTile>(Game.Tile(2, 2)).Dryness);
		Assert.True(Game.Tile(0, 3).transform.Find("Stones").gameObject.activeSelf);
		Assert.True(Game.Tile(3, 3).transform.Find("Cacti").gameObject.activeSelf);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void TileThatDriesIntoItsOwnTypeStartsDryingAnew() {
		TestGame.Boot(IslandWith("4/3 GrassTile 1"));   // desert next to it, no water
		GrassTile grass = Assert.IsType<GrassTile>(Game.Tile(4, 3));
		// A prefab that degenerates into its own type and level (no prefab of the start does).
		typeof(DryingTile).GetField("degenerateTileType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(grass, "GrassTile");
		typeof(DryingTile).GetField("degenerateTileLevel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(grass, 1);
		int finished = 0;
		grass.DryingFinished += tile => finished++;
		Game.Run(1020, 5);
		Assert.Same(grass, Game.Tile(4, 3));
		Assert.Equal(1, finished);
		Assert.InRange(grass.Dryness, 0, 10);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void WaterWithWaterAllAroundShowsTheFullBed() {
		// A lake of nine on islands beside the starting one: its middle, 6/1, has water on all sides.
		TestGame.Boot(IslandWith(Enumerable.Range(0, 9).Select(i => (5 + i / 3) + "/" + (i % 3) + " WaterTile 1").ToArray()));
		Transform bed = Assert.Single(Game.Tile(6, 1).transform.Find("WaterBedsContainer").Cast<Transform>(), b => b.gameObject.activeSelf);
		Assert.Equal("waterBed12", bed.name);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void RainedBedJoinsTheWaterAroundItInOneFormation() {
		// 3/3 and 4/3 hold water over the dry beds 3/2 and 4/2; rain fills 4/2.
		TestGame.Boot(IslandWith("3/2 WaterTile 0", "3/3 WaterTile 1", "4/2 WaterTile 0", "4/3 WaterTile 1"));
		CloudAction(4, 2, "RainWater");
		Game.Run(11);
		WaterTile rained = Assert.IsType<WaterTile>(Game.Tile(4, 2));
		Assert.Equal(1, rained.Level);
		Assert.Equal(new[] { "3/3", "4/2", "4/3" }, Coordinates(rained.Formation));
		Assert.Equal(new[] { "3/2" }, Coordinates(((WaterTile)Game.Tile(3, 2)).Formation));
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void RainOnBedsBlocksDryingUntilItEndsAcrossLoadAndRebuild() {
		// Saved while rain fell on the dry beds 3/2 (5 s left) and 4/2 (9.5 s left).
		TestGame.Boot(IslandWith("3/2 WaterTile 0 RainWater 5", "3/3 WaterTile 1", "4/2 WaterTile 0 RainWater 0.5", "4/3 WaterTile 1"));
		WaterTile first = (WaterTile)Game.Tile(3, 2), second = (WaterTile)Game.Tile(4, 2);
		Assert.Equal(4, first.Formation.tiles.Count);   // loaded and merged into one formation
		Assert.Equal(2, first.Formation.TilesBeingWatered);
		Game.Run(5);
		Assert.Equal(1, first.Level);                  // rebuilt: the bed still rained on is apart
		Assert.Equal(new[] { "4/2" }, Coordinates(second.Formation));
		Assert.Equal(1, second.Formation.TilesBeingWatered);
		Assert.Equal(0, first.Formation.TilesBeingWatered);
		Game.Run(5);
		Assert.Equal(1, second.Level);
		Assert.Same(first.Formation, second.Formation);
		Assert.Equal(0, second.Formation.TilesBeingWatered);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void ConfirmedLightningClearsTheObstacleGroupWhileTheCloudIsBusy() {
		const string Confirm = "ActionConfirmationCanvas/Panel/Confirm";
		TestGame.Boot();
		List<string> effects = new List<string>();
		FeedbackManager.Instance.IsCloudEffectStart += (c, type) => effects.Add("start " + type);
		FeedbackManager.Instance.IsCloudEffectStop += (c, type) => effects.Add("stop " + type);
		int strikes = 0;
		FeedbackManager.Instance.IsCloudEffectLightning += go => strikes++;
		Cloud cloud = Game.Clouds[0].GetComponent<Cloud>();
		ParticleSystem lightning = cloud.GetComponentInChildren<CloudEffect>().transform.Find("Lightning").GetComponent<ParticleSystem>();
		Tile first = Game.Tile(1, 3), second = Game.Tile(2, 3);
		Assert.False(lightning.isPlaying);
		CloudAction(1, 3, "LightningObstacle");
		Assert.True(Game.PressButton(Confirm));
		Assert.Equal("LightningObstacle", first.CurrentAction.Name);
		Assert.Same(first.CurrentAction, second.CurrentAction);   // the group shares the action...
		Game.Run(2);
		Assert.True(Game.PressButton("CancelBoostCanvas/StopButton"));
		Assert.True(Game.PressButton(Confirm));
		Assert.Null(first.CurrentAction);                         // ...and its cancel
		Assert.Null(second.CurrentAction);
		Assert.False(cloud.IsBusy);

		Assert.True(Game.PressAction("LightningObstacle"));       // the cloud's actions are back
		Assert.True(Game.PressButton(Confirm));
		Game.Run(4);
		Assert.True(cloud.IsBusy);
		Assert.True(cloud.actionDurationCanvas.gameObject.activeSelf);
		Assert.Equal(10, cloud.ActionDurationCanvasSlider.maxValue);
		Assert.InRange(cloud.ActionDurationCanvasSlider.value, 3.5f, 4.5f);
		Assert.True(cloud.cancelBoostCanvas.gameObject.activeSelf);
		Assert.True(lightning.isPlaying);
		Assert.Equal(new[] { "start Lightning", "stop Lightning", "start Lightning" }, effects);
		Assert.True(strikes > 0);   // its particles strike: thunder and camera shake

		Game.Run(6.5f);
		Assert.IsType<GroundTile>(Game.Tile(1, 3));
		Assert.IsType<GroundTile>(Game.Tile(2, 3));
		Assert.False(cloud.IsBusy);
		Assert.False(cloud.actionDurationCanvas.gameObject.activeSelf);
		Assert.False(cloud.cancelBoostCanvas.gameObject.activeSelf);
		Assert.False(lightning.isPlaying);
		Assert.Equal("stop Lightning", effects.Last());
		Assert.True(cloud.cloudCanvas.gameObject.activeSelf);   // the actions of the new ground tile
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void VillagerBringsATemplePrayerThatAcceptGrantsForItsReward() {
		TestGame.Boot(tutorialDone: true);
		Tile temple = Game.Tile(2, 1);
		TempleRequestQuest quest = null;
		for (int i = 0; i < 600 && quest == null; i++) {   // a quest starts 10 s in; the villager walks there
			Game.Step();
			quest = (TempleRequestQuest)UnityEngine.Object.FindObjectOfType(typeof(TempleRequestQuest));
		}
		Assert.NotNull(quest);
		Assert.InRange(Vector3.Distance(quest.transform.position, temple.transform.position), 0, 3);
		GameObject bubble = quest.transform.Find("Canvas").gameObject;
		Assert.True(bubble.activeSelf);
		Assert.StartsWith("Lvl1RandomRequest", quest.actionName);
		Action prayer = ActionManager.Instance.ActionByName[quest.actionName];

		Game.TapTile(2, 1);
		Assert.NotNull(GameObject.Find("ScreenGUI/PrayerGUI/Panel"));
		string text = GameObject.Find("ScreenGUI/PrayerGUI/Panel/PrayerText/Text").GetComponent<Text>().text;
		Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue(quest.actionName), text);
		Assert.NotEqual(quest.actionName, text);
		Dictionary<string, int> before = prayer.Cost.Concat(prayer.Reward).Select(r => r.Name).Distinct().ToDictionary(n => n, Game.Resource);
		Assert.True(Game.PressButton("PrayerGUI/Panel/Accept"));
		Assert.Null(GameObject.Find("ScreenGUI/PrayerGUI/Panel"));
		Assert.Same(prayer, temple.CurrentAction);
		Assert.False(bubble.activeSelf);
		Game.Run(prayer.Duration + 0.5f);
		Assert.Null(temple.CurrentAction);
		foreach (string name in before.Keys) {
			int change = prayer.Reward.Where(r => r.Name == name).Sum(r => r.Amount) - prayer.Cost.Where(r => r.Name == name).Sum(r => r.Amount);
			Assert.Equal(before[name] + change, Game.Resource(name));
		}
		Assert.Empty(Game.Exceptions);
	}
}
