/*
 * Logging, saves and the temple's requests: a DebugLog call lands in log.html;
 * a resource tile and a village saved mid-harvest load back with their timers; after a level-up a
 * tent request waits at the temple, tapping the temple opens its prayer panel and Accept starts
 * the prayer; the open request and the wait for the next one survive a save and a load. Each test
 * boots the scene built by example/'s own code in a fresh data folder.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

public class JoinTests {
	/// <summary>Saves on quit and starts again on the same data folder.</summary>
	static void Restart(string data) {
		Game.Quit();
		TestGame.Boot(data);
	}

	static Tile Temple {
		get { return Game.Tile(2, 1); }
	}

	static bool PrayerPanelOpen {
		get { return GameObject.Find("ScreenGUI/PrayerGUI/Panel") != null; }
	}

	/// <summary>Key L gives 100 XP: level 2, and the first tent request waits at the temple.</summary>
	static TempleRequestQuest RequestAppears() {
		Game.PressKey(KeyCode.L);
		Game.Run(3);
		Assert.Equal(2, Game.Resource(Resource.levelName));
		return Assert.IsType<TempleRequestQuest>(Assert.Single(TentRequest.Instance.activeQuestGivers));
	}

	[Fact]
	public void DebugLogLandsInLogHtml() {
		string data = TestGame.Boot();
		ActionManager.Instance.DebugLog("join test marker");
		Assert.Contains("join test marker", TestGame.Log(data));
	}

	[Fact]
	public void ResourceTileAndVillageSavedMidHarvestLoadWithTheirTimers() {
		string data = TestGame.Boot();
		Game.Tile(2, 2).CurrentAction = ActionManager.Instance.ActionByName["BuildHut1"];
		Game.Tile(3, 1).CurrentAction = ActionManager.Instance.ActionByName["RainField"];
		Game.Run(28);
		ResourceTile field = (ResourceTile)Game.Tile(3, 1);
		Assert.Equal(ResourceTileStage.Harvesting, field.Stage);
		float harvested = field.TimeSinceActionStart;
		float village = Game.Tile(2, 2).GetComponent<TimerBank>().GetTimer("1").Elapsed;
		Assert.True(village > 0);

		Restart(data);
		field = (ResourceTile)Game.Tile(3, 1);
		Assert.Equal(ResourceTileStage.Harvesting, field.Stage);
		Assert.Equal("HarvestField", field.CurrentAction.Name);
		Assert.InRange(field.TimeSinceActionStart, harvested, harvested + 3);
		Assert.True(field.GetComponent<TimerBank>().GetTimer("interval").Started);
		Timer generator = Assert.IsType<VillageTile>(Game.Tile(2, 2)).GetComponent<TimerBank>().GetTimer("1");
		Assert.True(generator.Started);
		Assert.InRange(generator.Elapsed, village, village + 3);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void TappingTheTempleOpensTheRequestAndAcceptStartsThePrayer() {
		TestGame.Boot();
		TempleRequestQuest quest = RequestAppears();
		Assert.False(PrayerPanelOpen);
		Game.TapTile(2, 1);
		Assert.True(PrayerPanelOpen);
		Assert.True(Game.PressButton("PrayerGUI/Panel/Accept"));
		Assert.Equal(quest.actionName, Temple.CurrentAction.Name);
		Assert.False(PrayerPanelOpen);
		Assert.NotNull(TentRequest.Instance.currentFloatingTempleQuest);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void PendingTentRequestTimeSurvivesSaveAndLoad() {
		string data = TestGame.Boot();
		RequestAppears();
		Game.TapTile(2, 1);
		Assert.True(Game.PressButton("PrayerGUI/Panel/Accept"));
		DateTime next = TentRequest.Instance.currentFloatingTempleQuest.whenToShowRequest;

		Restart(data);
		FloatingTempleRequestQuest pending = TentRequest.Instance.currentFloatingTempleQuest;
		Assert.NotNull(pending);
		Assert.Equal(next, pending.whenToShowRequest);
		Assert.Contains(pending, TentRequest.Instance.floatingRequests);
		// When the wait is over the next request comes, once: a later load brings no other.
		pending.whenToShowRequest = DateTime.Now;
		Game.Run(2);
		Assert.IsType<TempleRequestQuest>(Assert.Single(TentRequest.Instance.activeQuestGivers));
		Restart(data);
		Game.Run(2);
		Assert.Single(TentRequest.Instance.activeQuestGivers);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void OpenTentRequestIsThereAfterSaveAndLoad() {
		string data = TestGame.Boot();
		string action = RequestAppears().actionName;

		Restart(data);
		TempleRequestQuest quest = Assert.IsType<TempleRequestQuest>(Assert.Single(TentRequest.Instance.activeQuestGivers));
		Assert.Equal(action, quest.actionName);
		Assert.Same(Temple.transform, quest.transform.parent);
		Game.TapTile(2, 1);
		Assert.True(Game.PressButton("PrayerGUI/Panel/Accept"));
		Assert.Equal(action, Temple.CurrentAction.Name);
		Assert.Empty(Game.Exceptions);
	}
}
