/*
 * The tutorial, the menus and the scene's parts: the rain tutorial, a tutorial step with no trigger and a reward with no
 * resource saved and loaded again, the options menu (also over saved preferences that have no
 * language), the shop's cloud, the Fabric events (and the sounds a stop leaves playing), the
 * components a scene attaches and the tile editor's Clear. Each test boots the scene built by
 * example/'s own code in a fresh data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The helpers below find scene objects by their hierarchy paths, so renaming a GUI object breaks
/// every test that reads it through them.
/// </summary>
public class MenuTests {
	static string SpeechText {
		get {
			GameObject canvas = GameObject.Find("SpeechGUI/Canvas");
			// A missing speech canvas gives null, which the tests take to mean the bubble is
			// closed. If the canvas exists but has no Panel/Text child, this line throws instead.
			return canvas != null ? canvas.transform.Find("Panel/Text").GetComponent<Text>().text : null;
		}
	}

	/// <summary>
	/// GameObject.Find gives null when no OptionsMenu is in the scene, so this throws unless the
	/// options menu has been built.
	/// </summary>
	static T Option<T>(string name) {
		return GameObject.Find("OptionsMenu").transform.Find("Options/OptionsCanvas/" + name).GetComponent<T>();
	}

	/// <summary>
	/// This is the live list of events Fabric has posted, as strings like "PlaySound Name".
	/// Clearing it before a phase leaves only that phase's events for the asserts.
	/// </summary>
	static List<string> Posted {
		get { return Fabric.EventManager.Instance.postedEvents; }
	}

	[Fact]
	public void RainTutorialRewardsOnceAndFinishes() {
		TestGame.Boot();
		Tutorial tutorial = Assert.Single(TutorialController.Instance.Tutorials);
		int finished = 0;
		// The handler is added after boot, so it counts only finishes from here on. Expecting 1 at
		// the end shows the event fires exactly once.
		TutorialController.Instance.TutorialFinished += () => finished++;
		Assert.Equal("Drag a cloud onto bare ground and press the rain button.", SpeechText);
		// Cloud power is read before the rain so the end check can net the cost against the
		// reward. If it starts at 20, it must end at 20 - 5 + 10 = 25.
		int power = Game.Resource(Resource.cloudPowerName);

		Game.DragCloud("0", 1, 2);
		Assert.True(Game.PressAction("Rain"));
		// Eleven seconds covers the rain. The tile is replaced by a new object, so it is looked up
		// again rather than kept from before.
		Game.Run(11);
		Assert.IsType<GrassTile>(Game.Tile(1, 2));
		Assert.Equal("Well done! The rain turned the ground into grass.", SpeechText);

		Assert.True(Game.PressSpeech());
		// Two seconds lets the reward and the stage change land before they are checked.
		Game.Run(2);
		Assert.Null(SpeechText);
		Assert.Equal(power - 5 + 10, Game.Resource(Resource.cloudPowerName));   // rain costs 5, the step gives 10 once
		Assert.Equal(TutorialStage.Completed, tutorial.Stage);
		Assert.Equal(1, finished);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void AStepWithoutTriggerAndARewardWithoutResourceAreSavedAndLoaded() {
		// With the starting tutorial marked done, the one built below is the only tutorial.
		string data = TestGame.Boot(tutorialDone: true);
		Game.DragCloud("0", 1, 2);
		Assert.True(Game.PressAction("Rain"));
		Tutorial built = new GameObject("Built").AddComponent<Tutorial>();
		// The first reward is built with no resource, so it must add nothing. Only the second
		// reward's 10 cloud power should show.
		List<TutorialStepReward> rewards = new List<TutorialStepReward> { new TutorialStepReward(), new TutorialStepReward(new Resource { Name = Resource.cloudPowerName, Amount = 10 }) };
		List<TutorialInfoSlide> slides = new List<TutorialInfoSlide> { new TutorialInfoSlide("TutorialRainStart", "UI_04/Cloud") };
		// The step gets null for its last two arguments, so there is no trigger to wait for. The
		// time trigger of 0 starts the tutorial at once.
		built.Initialize(new TutorialTimeTrigger(0), new List<TutorialStep> { new TutorialStep(slides, new List<TutorialInfoSlide>(), rewards, null, null) });
		Game.Run(11);   // the rain ends while the step shows its slide
		Assert.IsType<GrassTile>(Game.Tile(1, 2));
		Assert.Equal("Drag a cloud onto bare ground and press the rain button.", SpeechText);
		// Quitting saves while the step's slide is still showing. The boot below loads that save
		// from the same folder.
		Game.Quit();
		Assert.Empty(Game.Exceptions);

		Game.Boot(data);
		Game.Run(1);
		Assert.Equal("Drag a cloud onto bare ground and press the rain button.", SpeechText);
		// Cloud power is read after the load, so the check below sees only this step's reward:
		// power + 10.
		int power = Game.Resource(Resource.cloudPowerName);
		Assert.True(Game.PressSpeech());   // no trigger: straight past the step
		Game.Run(1);
		Assert.Null(SpeechText);
		Assert.Equal(power + 10, Game.Resource(Resource.cloudPowerName));
		Assert.Equal(TutorialStage.Completed, Assert.Single(TutorialController.Instance.Tutorials).Stage);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void OptionsChangeVolumeAndLanguageAndSaveThem() {
		string data = TestGame.Boot();
		Game.DragCloud("0", 1, 2);   // its action canvas listens for the language too
		Assert.True(Game.PressButton("OptionsButton"));
		Assert.True(Game.MoveSlider("SoundSlider", 0.25f));
		// The sliders' values reach the preferences file as 0.25 and 0.5. Both are checked there
		// and again after the reload.
		Assert.True(Game.MoveSlider("MusicSlider", 0.5f));
		Assert.True(Game.PressButton("OptionsCanvas/en"));   // shows English: pressing it switches to Danish
		// The title in Danish shows that the switch applies at once, before the menu closes.
		Assert.Equal("INDSTILLINGER", Option<Text>("OptionsTitle").text);
		Assert.True(Game.PressButton("CreditsButton"));
		// Opening the credits hides the options panel, so the Options child is not found.
		Assert.Null(GameObject.Find("OptionsMenu/Options"));
		Assert.True(Game.PressButton("CloseCredits"));
		Assert.True(Game.PressButton("CloseOptions"));
		// One step lets the closed menu's settings reach the music group before its volume is
		// read. The file check below shows that closing already wrote the preferences.
		Game.Step();
		Assert.Equal(0.5f, GameObject.Find("AudioManager/Audio/MusicManager").GetComponent<Fabric.GroupComponent>().Volume);
		Assert.Contains("<volume>0.25</volume>", File.ReadAllText(Path.Combine(data, "preferences.xml")));

		Game.Quit();
		// Booting again on the same folder must bring back both volumes and the Danish choice,
		// with labels already in Danish.
		TestGame.Boot(data);
		Assert.Equal(0.25f, GUIManager.Instance.effectVolume);
		Assert.Equal(0.5f, GUIManager.Instance.musicVolume);
		Assert.Equal("da", GUIManager.Instance.currentLanguage);
		Assert.Equal("RULLETEKSTER", Option<Text>("CreditsButton/Text").text);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void OptionsSaveTheLanguageShownWhenTheSavedPreferencesHaveNone() {
		string data = TestGame.NewFolder();
		// These hand-written preferences hold two volume entries and no currentLanguage entry, so
		// loading must cope with a missing language.
		File.WriteAllText(Path.Combine(data, "preferences.xml"), "<ArrayOfPreferenceXml>"
			+ "<PreferenceXml><name>soundVolume</name><active>true</active><volume>0.25</volume></PreferenceXml>"
			+ "<PreferenceXml><name>musicVolume</name><active>true</active><volume>1</volume></PreferenceXml></ArrayOfPreferenceXml>");
		TestGame.Boot(data);
		Assert.True(Game.PressButton("OptionsButton"));
		// Just opening and closing the menu rewrites the file. The new file keeps the loaded sound
		// volume and adds the language now shown.
		Assert.True(Game.PressButton("CloseOptions"));
		string saved = File.ReadAllText(Path.Combine(data, "preferences.xml"));
		Assert.Contains("<volume>0.25</volume>", saved);
		Assert.Contains("<name>currentLanguage</name>", saved);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void ShopSellsACloudOnlyBelowTheGodLevel() {
		string data = Path.Combine(Path.GetTempPath(), "menu-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		string resources = File.ReadAllText(Path.Combine(Host.ResourcesFolder, "XML/Resources/Starting.xml"));
		// The starting resources are copied with Level raised from 1 to 3. If the text did not
		// match exactly, Replace would change nothing and the level assert below would fail.
		File.WriteAllText(Path.Combine(data, "resources.xml"), resources.Replace("<name>Level</name><amount>1</amount>", "<name>Level</name><amount>3</amount>"));
		TestGame.Boot(data);
		Assert.Equal(3, GUIManager.Instance.CurrentLevel);
		int miracle = Game.Resource(Resource.miraclePowerName), clouds = Game.Clouds.Count;   // 2

		Assert.True(Game.PressButton("ShopButton"));
		Assert.True(Game.PressButton("CloudsTab/BuyCloud"));
		Game.Run(1);
		Assert.Equal(clouds + 1, Game.Clouds.Count);
		// One cloud costs 10 miracle power.
		Assert.Equal(miracle - 10, Game.Resource(Resource.miraclePowerName));
		// A press that does nothing returns false, so buying is refused at three clouds.
		Assert.False(Game.PressButton("CloudsTab/BuyCloud"));   // 3 clouds at god level 3
		Assert.True(Game.PressButton("MiraclePowerButton"));
		Assert.True(Game.PressButton("BuyMiraclePower1"));
		Assert.True(Game.PressButton("BackButton"));
		// The shop's 10 is paid and the pack adds 50: starting from 100, this expects 140.
		Assert.Equal(miracle - 10 + 50, Game.Resource(Resource.miraclePowerName));
		Assert.Null(GameObject.Find("ShopMenu/Shop"));
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void AudioEventsArePostedForMusicAmbienceCloudsRewardsAndButtons() {
		TestGame.Boot();
		Game.Run(1);   // the ambience follows the population from 1 s on
		Assert.Contains("PlaySound MusicManager", Posted);
		Assert.Contains("PlaySound Ambience", Posted);
		// Population 12: a big city.
		Assert.Equal("ambience_more_birds", GameObject.Find("AudioManager/Audio/FBXManager/3DSounds/Ambience").GetComponent<Fabric.SwitchComponent>()._selectedComponent.name);
		// Only the drag's events are kept for the check below.
		Posted.Clear();
		Game.DragCloud("0", 1, 2);
		Assert.Equal(new[] { "PlaySound CloudDraggingIntroLoopOutro", "StopSound CloudDraggingIntroLoopOutro" }, Posted.FindAll(e => e.Contains("CloudDragging")));
		Assert.True(Game.PressAction("Rain"));
		Game.Run(11);
		// Subset is used because other events may be posted alongside the rain loop.
		Assert.Subset(new HashSet<string>(Posted), new HashSet<string> { "PlaySound LightRainLoop", "StopSound LightRainLoop" });
		Posted.Clear();
		Assert.True(Game.PressSpeech());
		// Villager sounds are filtered out. What remains must be the reward sound first, then the
		// tap.
		Assert.Equal(new[] { "PlaySound RewardCloudpower", "PlaySound MenuTap" }, Posted.FindAll(e => !e.Contains("Villager")));

		Game.DragCloud("1", 2, 2);
		Assert.True(Game.PressAction("LightningGrass"));
		Assert.True(Game.PressButton("ActionConfirmationCanvas/Panel/Confirm"));
		// The lightning music stops every ambience trigger on the island (one from the start, one from the stage switch).
		Assert.DoesNotContain(GameObject.FindWithTag("temple").transform.root.GetComponentsInChildren<Fabric.EventTrigger>(), t => t._eventName == "Ambience");
		Game.Run(6);
		// Six seconds runs through the lightning. The music is paused while the thunder loop plays
		// and unpaused after it.
		Assert.Subset(new HashSet<string>(Posted), new HashSet<string> { "PlaySound ThunderLoop", "PauseSound MusicManager", "StopSound ThunderLoop", "UnpauseSound MusicManager" });
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void StoppingAVillagersBuildingSoundLeavesItsOtherSounds() {
		TestGame.Boot();
		// The first child of the object tagged "mobs" is used as the villager.
		Transform villager = GameObject.FindWithTag("mobs").transform.GetChild(0);
		Posted.Clear();
		AudioManager.Instance.VillagerAction("Jump", villager);   // cheering, once
		AudioManager.Instance.VillagerAction("Idle", villager);   // stops a building loop only
		Assert.Contains("PlaySound VillagerCheering", Posted);
		Assert.DoesNotContain("StopSound VillagerCheering", Posted);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void PoolingScriptsAndVisualHelpersRunOnTheStandIns() {
		TestGame.Boot();
		List<string> logged = new List<string>();
		// Log messages are collected here. The handler is removed before the asserts so later logs
		// do not reach this list.
		Application.LogCallback log = (message, trace, type) => logged.Add(message);
		Application.logMessageReceived += log;
		// Pooling: a delegate waits for the pool "Audio"; spawners fill their pools on their timers.
		new GameObject("Delegate").AddComponent<OnCreatedDelegateExample>();
		// This name, "Audio", is the pool the delegate above waits for.
		GameObject audioPool = new GameObject("Audio");
		audioPool.AddComponent<SpawnPool>();
		GameObject sound = Host.BuildPrefab(null, () => new GameObject("Sound"));
		sound.AddComponent<OnSpawnedExample>();
		audioPool.AddComponent<ReallySimpleAudioSpawner>().prefab = sound.AddComponent<AudioSource>();
		ParticleSystem sparks = Host.BuildPrefab(null, () => new GameObject("Sparks")).AddComponent<ParticleSystem>();
		ReallySimpleParticleSpawner spawner = new GameObject("Spawner").AddComponent<ReallySimpleParticleSpawner>();
		spawner.prefab = sparks;
		// The pool names set here are the keys looked up in PoolManager.Pools at the end.
		spawner.poolName = "Particles";
		ParticleWaitTest wait = new GameObject("Wait").AddComponent<ParticleWaitTest>();
		wait.particlesPoolName = "Waiting";
		wait.particleSystemPrefab = sparks;
		// Visual helpers.
		Image image = new GameObject("Pulse").AddComponent<Image>();
		// Both keys of the curve are 2, so the image's scale is 2 whatever the curve's time when
		// it is read.
		image.gameObject.AddComponent<ImagePulsing>().ac = new AnimationCurve(new Keyframe(0, 2), new Keyframe(1, 2));
		MeshRenderer atlas = new GameObject("Atlas").AddComponent<MeshRenderer>();
		Assert.NotNull(atlas.material);   // the renderer's own material, shared from now on
		atlas.gameObject.AddComponent<tileChange_atlasAnimation>();
		MeshFilter painted = new GameObject("Painted").AddComponent<MeshFilter>();
		// Three vertices mean the painted mesh ends with three colours, all grey.
		painted.sharedMesh = new Mesh { vertices = new Vector3[3] };
		painted.gameObject.AddComponent<renderTest>();
		GameObject number = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Effects/ResourceCollectNumber"));
		// The number 7 is expected back as the text "7" once shown.
		number.GetComponent<ResourceCollectNumber>().Initialize(7);
		ParticleSystem killed = new GameObject("Killed").AddComponent<ParticleSystem>(), dead = new GameObject("Dead").AddComponent<ParticleSystem>();
		foreach (ParticleSystem p in new[] { sparks, killed, dead }) {
			p.loop = false;
			// With no loop and a 0.5 s life, the particles end early. The two objects with the
			// killing scripts are then gone by the final check.
			p.duration = p.startLifetime = 0.5f;
		}
		killed.gameObject.AddComponent<KillParticle>();
		dead.gameObject.AddComponent<DestroyParticleAfterDeath>();
		// A lightning particle on a cloud (the stand-in emits none) strikes.
		Game.Clouds[0].Find("CloudEffect/Lightning").GetComponent<ParticleSystem>().SetParticles(new[] { new ParticleSystem.Particle { lifetime = 1 } }, 1);
		Posted.Clear();
		// One step lets the cloud see the particle, and Thunder must be posted exactly once.
		Game.Step();
		Assert.Equal(new[] { "PlaySound Thunder" }, Posted.FindAll(e => e.Contains("Thunder")));
		Game.Run(0.8f);
		Assert.Equal("7", number.GetComponentInChildren<Text>().text);   // shown from 0.5 s

		// With 0.8 s earlier, the run covers spawns at 0, 2 and 4 s for sounds, and six one-second
		// particle spawns.
		Game.Run(4.5f);
		Application.logMessageReceived -= log;
		Assert.Contains("Delegate ran for pool Audio", logged);
		Assert.Contains(logged, m => m.StartsWith("OnSpawnedExample | OnSpawned running for 'Sound"));
		AudioSource[] sounds = audioPool.GetComponentsInChildren<AudioSource>();
		Assert.Equal(3, sounds.Length);   // at 0, 2 and 4 s
		Assert.All(sounds, s => Assert.InRange(s.pitch, 0.7f, 1.4f));
		Assert.Equal(6, PoolManager.Pools["Particles"].GetComponentsInChildren<ParticleSystem>().Length);   // one a second
		// Inactive children are counted too, since a waiting particle may have been despawned.
		Assert.True(PoolManager.Pools["Waiting"].GetComponentsInChildren<ParticleSystem>(true).Length >= 2);
		Assert.Equal(2f, image.transform.localScale.x);
		Assert.Equal(new Vector2(0.5f, 0.5f), atlas.sharedMaterial.GetTextureScale("_MainTex"));
		Assert.Equal(new[] { Color.grey, Color.grey, Color.grey }, painted.sharedMesh.colors);
		Assert.False(number.transform.Find("Canvas").gameObject.activeSelf);
		// Unity's overloaded == reports destroyed objects as null.
		Assert.True(killed == null && dead == null);
		Assert.Empty(Game.Exceptions);
	}

	[Fact]
	public void TileEditorMapClearRemovesItsRows() {
		TestGame.Boot();
		GameObject editor = new GameObject("Editor");
		foreach (string row in new[] { "0", "1", "2" }) {
			new GameObject(row).transform.SetParent(editor.transform);
		}
		TileEditorMap map = editor.AddComponent<TileEditorMap>();
		// The size is set before the step because Start reads it then. Two rows of three make 6
		// tiles, and children "0" and "1" go while "2" stays.
		map.rows = 2;
		map.columns = 3;
		Game.Step();   // Start clears the map
		Assert.Null(editor.transform.Find("0"));
		Assert.Null(editor.transform.Find("1"));
		Assert.NotNull(editor.transform.Find("2"));
		Assert.Equal(6, map.tiles.Length);
		Assert.Empty(Game.Exceptions);
	}
}
