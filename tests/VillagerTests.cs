/*
 * The villagers: they live (walk to random tiles and arrive there on the ground, dance and idle, each
 * action ending in the next), one walks to new grass and builds a hut when the player accepts its
 * request and comes again to raise the village after a god level, one whose grass is changed leaves
 * it and walks to grass that waits for a free villager, one harvests a field that is ready, and a
 * larger population brings a new villager from the temple. Each test boots the scene built by
 * example/'s own code in a fresh data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

public class VillagerTests {
	/// <summary>tutorialDone: without the tutorial, whose speech panel takes the taps while it shows.</summary>
	static void Boot(bool tutorialDone = false) {
		Game.Boot(TestGame.NewFolder(tutorialDone));
		UnityEngine.Random.InitState(11);
		Game.Run(1);
	}

	static List<AI> Villagers {
		get { return VillagerController.Instance.GetVillagerList().ConvertAll(v => v.GetComponent<AI>()); }
	}

	/// <summary>Steps frames until done holds (at most seconds).</summary>
	static bool Until(Func<bool> done, float seconds) {
		for (float end = Game.Elapsed + seconds; !done(); Game.Step()) {
			if (Game.Elapsed >= end) {
				return false;
			}
		}
		return true;
	}

	static bool QuestOn(AI villager, int x, int y) {
		QuestAction quest = villager.CurrentAction as QuestAction;
		return quest != null && quest.Tile == Game.Tile(x, y);
	}

	/// <summary>Where MoveToAction puts a villager who works on tile x/y.</summary>
	static Vector3 Beside(int x, int y) {
		return Game.TilePosition(x, y) + new Vector3(-1.5f, 0.1f, -1.5f);
	}

	static bool RequestPanelOpen {
		get { return GameObject.Find("ScreenGUI/RequestGUI/Panel") != null; }
	}

	[Fact]
	public void VillagersLive() {
		Boot();
		Dictionary<string, int> succeeded = new Dictionary<string, int> { { "MoveRandom", 0 }, { "Dance", 0 }, { "Idle", 0 } };
		float worstArrival = 0;
		Dictionary<AI, Vector3> targets = new Dictionary<AI, Vector3>();
		foreach (AI ai in Villagers) {
			foreach (AIAction action in ai.Actions.Keys) {
				AI owner = ai;
				action.Done += (sender, e) => {
					AIAction done = (AIAction)sender;
					if (e.Success) {
						succeeded[done.name]++;
					}
					if (e.Success && done is MoveRandomAction) {
						worstArrival = Math.Max(worstArrival, Vector3.Distance(owner.transform.position, targets[owner]));
					}
				};
			}
		}
		// A walk picked again at its end has its next target by the time Done reaches the test.
		for (float end = Game.Elapsed + 90; Game.Elapsed < end; Game.Step()) {
			foreach (AI ai in Villagers) {
				if (ai.CurrentAction is MoveRandomAction) {
					targets[ai] = ((MoveRandomAction)ai.CurrentAction).targetPosition;
				}
			}
		}

		// Each kind of idle action ran to its end: walks at their tile, on the ground; dances left
		// for the idle state; idles after their time.
		Assert.All(succeeded, kind => Assert.True(kind.Value > 0, kind.Key + " never ended"));
		Assert.InRange(worstArrival, 0, 0.25f);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void VillagersBuildHuts() {
		Boot(true);
		Game.Tile(0, 2).CurrentAction = ActionManager.Instance.ActionByName["Grass"];
		AI builder = null;
		Assert.True(Until(() => (builder = Villagers.Find(v => QuestOn(v, 0, 2))) != null, 30));
		Assert.IsType<GrassTile>(Game.Tile(0, 2));
		Assert.True(Vector3.Distance(Beside(0, 2), builder.transform.position) < 0.01f);
		Assert.True(builder.transform.Find("Canvas").gameObject.activeSelf);

		Assert.False(RequestPanelOpen);
		Game.TapTile(0, 2);
		Assert.True(RequestPanelOpen);
		Assert.True(Game.PressButton("RequestGUI/Panel/Accept"));
		Assert.False(RequestPanelOpen);
		Assert.Equal("BuildHut1", Game.Tile(0, 2).CurrentAction.Name);
		Assert.IsType<BuildAction>(builder.CurrentAction);
		Game.Run(Game.Tile(0, 2).CurrentAction.Duration + 0.5f);
		Assert.Equal(1, Assert.IsType<VillageTile>(Game.Tile(0, 2)).Level);
		Assert.False(builder.CurrentAction is BuildAction);

		// At god level 2 a villager comes to raise the village.
		Game.PressKey(KeyCode.L);
		AI raiser = null;
		Assert.True(Until(() => (raiser = Villagers.Find(v => QuestOn(v, 0, 2))) != null, 30));
		Game.TapTile(0, 2);
		Assert.True(Game.PressButton("RequestGUI/Panel/Accept"));
		Assert.Equal("BuildHut2", Game.Tile(0, 2).CurrentAction.Name);
		Game.Run(Game.Tile(0, 2).CurrentAction.Duration + 0.5f);
		Assert.Equal(2, Assert.IsType<VillageTile>(Game.Tile(0, 2)).Level);
		Assert.False(raiser.CurrentAction is BuildAction);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void AQuestVillagerLeavesGrassThatBecameAField() {
		Boot(true);
		Action grass = ActionManager.Instance.ActionByName["Grass"], toField = ActionManager.Instance.ActionByName["GrassToField"];
		// Waiting at the base grass 2/2.
		AI waiter = null;
		Assert.True(Until(() => (waiter = Villagers.Find(v => QuestOn(v, 2, 2))) != null, 30));
		Game.Tile(2, 2).CurrentAction = toField;
		Game.Tile(2, 2).BoostAction();
		Game.Step();
		Assert.IsType<FieldTile>(Game.Tile(2, 2));
		Assert.False(waiter.CurrentAction is QuestAction);
		// On the way to new grass 0/2.
		Game.Tile(0, 2).CurrentAction = grass;
		Game.Tile(0, 2).BoostAction();
		Assert.True(Until(() => Villagers.Exists(v => v.CurrentAction is MoveToAction && Vector3.Distance(((MoveToAction)v.CurrentAction).targetPosition, Beside(0, 2)) < 0.01f), 10));
		Game.Tile(0, 2).CurrentAction = toField;
		Game.Tile(0, 2).BoostAction();
		Game.Run(20);
		Assert.True(Villagers.TrueForAll(v => !(v.CurrentAction is QuestAction)));
		Game.TapTile(2, 2);
		Game.TapTile(0, 2);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void AQuestVillagerSentAwayWalksToTheGrassThatWaitsForOne() {
		Boot(true);
		Action grass = ActionManager.Instance.ActionByName["Grass"];
		AI waiter = null;
		Assert.True(Until(() => (waiter = Villagers.Find(v => QuestOn(v, 2, 2))) != null, 30));
		// The other two villagers go to new grass 0/2 and 1/2; grass 3/0 then waits for a villager.
		foreach (int x in new[] { 0, 1 }) {
			Game.Tile(x, 2).CurrentAction = grass;
			Game.Tile(x, 2).BoostAction();
		}
		Game.Tile(3, 0).CurrentAction = grass;
		Game.Tile(3, 0).BoostAction();
		Game.Step();
		Assert.True(Villagers.TrueForAll(v => !v.IsIdle()));
		// The waiter's grass becomes a field: it leaves 2/2 and walks to 3/0.
		Game.Tile(2, 2).CurrentAction = ActionManager.Instance.ActionByName["GrassToField"];
		Game.Tile(2, 2).BoostAction();
		Assert.IsType<MoveToAction>(waiter.CurrentAction);
		Assert.True(Until(() => QuestOn(waiter, 3, 0), 30));
		Assert.True(Vector3.Distance(Beside(3, 0), waiter.transform.position) < 0.01f);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void VillagersHarvest() {
		Boot();
		Game.DragCloud("0", 3, 1);
		Assert.True(Game.PressAction("RainField"));
		ResourceTile field = (ResourceTile)Game.Tile(3, 1);
		AI harvester = null;
		Assert.True(Until(() => (harvester = Villagers.Find(v => v.CurrentAction is HarvestAction)) != null, 40));
		Assert.Equal(ResourceTileStage.Harvesting, field.Stage);
		Game.Run(5);
		Assert.True(Vector3.Distance(Beside(3, 1), harvester.transform.position) < 0.01f);
		Assert.True(harvester.transform.Find("Visuals/scythe_GRP").gameObject.activeSelf);
		Assert.True(harvester.animator.GetBool("Harvesting Grain"));

		// The harvest ends with the tile's Harvesting stage.
		Assert.True(Until(() => field.Stage != ResourceTileStage.Harvesting, 30));
		Assert.Equal(ResourceTileStage.Mature, field.Stage);
		Assert.False(harvester.CurrentAction is HarvestAction);
		Assert.False(harvester.transform.Find("Visuals/scythe_GRP").gameObject.activeSelf);
		Assert.False(harvester.animator.GetBool("Harvesting Grain"));
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void PopulationSpawnsVillagers() {
		Boot();
		List<AI> before = Villagers;
		Assert.Equal(Game.Resource(Resource.populationName) / 4, before.Count);
		Game.Tile(2, 2).CurrentAction = ActionManager.Instance.ActionByName["BuildHut1"];
		Game.Run(10.5f);
		Assert.Equal(before.Count, Villagers.Count);
		Game.Tile(2, 2).CurrentAction = ActionManager.Instance.ActionByName["BuildHut2"];
		Assert.True(Until(() => Villagers.Count > before.Count, 11));

		// Four more people (hut level 2): a villager more, at the temple, who lives as the others do.
		Assert.Equal(2, Game.Tile(2, 2).Level);
		Assert.Equal(before.Count * 4 + 4, Game.Resource(Resource.populationName));
		AI born = Assert.Single(Villagers.FindAll(v => !before.Contains(v)));
		Assert.Equal("mobs", born.transform.parent.tag);
		Vector3 temple = Game.TilePosition(2, 1);
		Assert.Equal(new Vector2(temple.x, temple.z), new Vector2(born.transform.position.x, born.transform.position.z));
		// It stands a half height up (VillagerController), and its first walk brings it down.
		Assert.True(Until(() => born.CurrentAction is MoveRandomAction && Math.Abs(born.transform.position.y) < 0.001f, 60));
		Assert.Empty(Game.Exceptions);
	}
}
