/*
 * The data files under Assets/Resources: a new game loads its tiles, clouds, villagers, resources,
 * preferences and tutorial from them with no error logged, and every action of the actions file is
 * found by the tile type and level it names. Each test boots the scene built by example/'s own code
 * in a fresh data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using SmartLocalization;
using Xunit;

public class DataTests {
	[Fact]
	public void NewGameLoadsTheDataFiles() {
		TestGame.Boot();
		Assert.Empty(Game.Exceptions);
		Assert.Empty(Game.Errors);

		int tiles = 0;
		foreach (TilesXml island in XmlParser.LoadResource<List<TilesXml>>("XML/BaseIsland/tiles")) {
			foreach (TileXml xml in island.tiles) {
				Tile tile = Game.Tile(int.Parse(xml.parentName), int.Parse(xml.name));
				Assert.Equal(xml.type, tile.GetType().Name);
				Assert.Equal(xml.level, tile.Level);
				tiles++;
			}
		}
		Assert.Equal(tiles, Map.Instance.GetTiles().Length);
		Assert.Equal(XmlParser.LoadResource<List<CloudXml>>("XML/Clouds/cloud").Count, Game.Clouds.Count);
		Assert.Equal(XmlParser.LoadResource<VillagersXml>("XML/Villagers/starting").villagers.Count, VillagerController.Instance.GetVillagerList().Count);
		foreach (ResourceXml resource in XmlParser.LoadResource<List<ResourceXml>>("XML/Resources/Starting")) {
			Assert.Equal(resource.amount, Game.Resource(resource.name));
		}
		Assert.Equal("en", GUIManager.Instance.currentLanguage);
		Assert.Single(TutorialController.Instance.Tutorials);
		Assert.True(TutorialController.Instance.HasActiveTutorial());   // its time trigger fires at once

		foreach (string language in new[] { "da", "en" }) {
			LanguageManager.Instance.ChangeLanguage(language);
			foreach (string key in new[] { "TutorialRainStart", "TutorialRainDone", "StockpileLabelGrain", "Lvl5RandomRequest3", "price2", "LevelUp5" }) {
				Assert.NotEqual(key, LanguageManager.Instance.GetTextValue(key));
			}
		}
		Assert.Empty(Game.Errors);
	}

	[Fact]
	public void EveryActionIsFoundByItsTileTypeAndLevel() {
		TestGame.Boot();
		List<ActionXml> actions = XmlParser.LoadResource<ActionsXml>("XML/actions/actions").actions;
		Assert.Equal(actions.Count, ActionManager.Instance.ActionByName.Count);
		foreach (ActionXml xml in actions) {
			Action action = ActionManager.Instance.ActionByName[xml.name];
			Assert.Contains(action, ActionManager.Instance.GetActions(xml.prerequisiteType, xml.prerequisiteLevel, xml.availableToPlayer, false, true));
			if (xml.availableToPlayer) {
				Assert.NotEmpty(action.Cost);
			}
		}
		foreach (Tile tile in Map.Instance.GetTiles()) {
			Assert.True(ActionManager.Instance.GetActions(tile.GetType().Name, tile.Level).Count <= 5, tile.GetCoordinates());
		}
		Assert.Equal("GrassTile", ActionManager.Instance.GetActions("GroundTile", 0)[0].ResultType);
	}
}
