/*
 * Builds, in code, the prefabs the game loads by Resources path or holds in Inspector fields (the
 * project's prefab files, minus the art): clouds, villagers, one prefab per tile class, huts, desert
 * models, requests, god-level popups and effects. Each carries the components, tags, layers, named
 * children and field values the game's code looks up. Registered with Host.BuildPrefab.
 */
using System;
using System.Collections.Generic;
using Fabric;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example {
	static class Prefabs {
		public const int TileLayer = 9, CloudLayer = 10, VillagerLayer = 11, ClickLayer = 12;

		/// <summary>Prefabs the scene wires into Inspector fields.</summary>
		public static GameObject Villager, AudioTrigger;
		public static GameObject[] GodLevelPopups;

		/// <summary>Each tile class, with the child models its code finds by name.</summary>
		static readonly (Type type, string[] children)[] tiles = {
			(typeof(GroundTile), new string[0]),
			(typeof(GrassTile), new string[0]),
			(typeof(DryTile), new string[0]),
			(typeof(ObstacleTile), new[] { "Obstacle" }),
			(typeof(WaterTile), new string[0]),
			(typeof(OasisTile), new string[0]),
			(typeof(TempleTile), new[] { "level1", "level2", "level3", "level4", "level5" }),
			(typeof(StockpileTile), new[] { "CameraFocusPoint" }),
			(typeof(VillageTile), new string[0]),
			(typeof(DecorationTile), new string[0]),
			(typeof(BoostTile), new string[0]),
			(typeof(FieldTile), new[] { "FieldGrown0", "FieldGrowing0" }),
			(typeof(ForestTile), new[] { "ForestGrowing0", "ForestGrowing1", "ForestDepleted0", "ForestDepleted1" }),
			(typeof(StoneTile), new[] { "Mountain1" }),
			(typeof(LimestoneTile), new[] { "lime_stone_GEO_npe" }),
			(typeof(ObsidianTile), new string[0]),
			(typeof(TutorialGround1), new string[0]),
			(typeof(TutorialGround2), new string[0]),
			(typeof(TutorialGround3), new string[0]),
			(typeof(TutorialDry), new string[0]),
		};

		/// <summary>Resource tiles' grow and harvest actions (names in the actions data).</summary>
		static readonly Dictionary<Type, string> resourceActions = new Dictionary<Type, string> {
			{ typeof(FieldTile), "Field" }, { typeof(ForestTile), "Forest" }, { typeof(StoneTile), "Stone" },
			{ typeof(LimestoneTile), "Limestone" }, { typeof(ObsidianTile), "Obsidian" },
		};

		public static void Register() {
			GameObject cloud = Host.BuildPrefab("Clouds/Cloud", Cloud);
			Host.RegisterPrefab("Cloud/Cloud", cloud);
			Villager = Host.BuildPrefab("Villagers/Villager", BuildVillager);
			Host.BuildPrefab("Villagers/QuestVillager", () => Obj("QuestVillager"));
			GameObject resourceDisplay = Host.BuildPrefab("Effects/ResourceDisplay", ResourceDisplay);
			foreach (var (type, children) in tiles) {
				Host.BuildPrefab("Tiles/" + type.Name, () => Tile(type, children, resourceDisplay));
			}
			Host.BuildPrefab("Models/Huts/level1", () => Model(Obj("level1"), "Hut").transform.parent.gameObject);
			for (int level = 0; level <= 5; level++) {
				string name = "Desert" + level;
				Host.BuildPrefab("Models/Tiles/" + name, () => { GameObject go = Obj(name); go.Add<MeshFilter>(); go.Add<MeshRenderer>(); return go; });
			}
			Host.BuildPrefab("Requests/Request", () => { GameObject go = Obj("Request"); go.Add<Request>(); return go; });
			AudioTrigger = Host.BuildPrefab("Audio/AudioTrigger", () => { GameObject go = Obj("AudioTrigger"); go.Add<EventTrigger>(); return go; });
			Host.BuildPrefab("Effects/ResourceCollectNumber", () => {
				GameObject go = Obj("ResourceCollectNumber");
				Canvas(go, "Canvas");
				Text(go, "Canvas/Text").gameObject.Add<Animator>();
				go.Add<ResourceCollectNumber>();
				return go;
			});
			BuildPopups();
		}

		static GameObject Cloud() {
			GameObject go = Obj("Cloud");
			go.tag = "Cloud";
			go.layer = CloudLayer;
			go.Add<BoxCollider>().size = new Vector3(3, 1, 3);
			go.Add<Animator>();
			Model(go, "cloud_base_ANI_nja/cloud_baseAnimExp_RIG_nja:cloud_base_001_GEO");

			// The action buttons: an Image with a Button, its icons [1] action and [2] cost, texts
			// [0] duration and [1] cost (CloudCanvasButtons.SetButton).
			Canvas cloudCanvas = Canvas(go, "CloudCanvas", false);
			CloudCanvasButtons buttons = cloudCanvas.gameObject.Add<CloudCanvasButtons>();
			foreach (string name in new[] { "oddButton1", "oddButton2", "oddButton3", "oddButton4", "oddButton5", "evenButton1", "evenButton2", "evenButton3", "evenButton4" }) {
				GameObject b = Path(cloudCanvas.gameObject, name);
				b.SetActive(false);
				Button(b, "", new UnityEngine.Events.UnityAction[0]);
				Add<Image>(b, "ActionIcon");
				Add<Image>(b, "CostIcon");
				Text(b, "Duration");
				Text(b, "Cost");
				buttons.Set(name, b.GetComponent<Image>());
			}
			GameObject noButton = Path(cloudCanvas.gameObject, "NoButtonText");
			noButton.SetActive(false);
			buttons.Set("noButtonText", noButton.Add<Image>());
			noButton.Add<Button>();
			Text(noButton, "Text");

			Canvas cancelBoost = Canvas(go, "CancelBoostCanvas", false);
			cancelBoost.gameObject.Add<CancelBoostButtons>()
				.Set("stopButton", Button(cancelBoost.gameObject, "StopButton"))
				.Set("boostButon", Button(cancelBoost.gameObject, "BoostButton"));
			Text(cancelBoost.gameObject, "StopButton/Text");
			Text(cancelBoost.gameObject, "BoostButton/Text");

			Canvas boostGrowing = Canvas(go, "BoostGrowingCanvas", false);
			boostGrowing.gameObject.Add<BoostGrowingCanvas>().Set("boostButon", Button(boostGrowing.gameObject, "BoostButton"));
			Text(boostGrowing.gameObject, "BoostButton/Text");

			Canvas duration = Canvas(go, "ActionDurationCanvas", false);
			Slider slider = Add<Slider>(duration.gameObject, "Slider");
			Text durationText = Text(duration.gameObject, "Text");

			GameObject effect = Path(go, "CloudEffect");
			ParticleSystem rain = Add<ParticleSystem>(effect, "Rain");
			ParticleSystem lightning = Add<ParticleSystem>(effect, "Lightning");
			rain.playOnAwake = lightning.playOnAwake = false;   // CloudEffect plays them during an action
			lightning.gameObject.Add<CloudLightningCollision>();
			effect.Add<CloudEffect>().Set("rain", rain).Set("lightning", lightning);

			go.Add<Cloud>()
				.Set("cloudCanvas", cloudCanvas).Set("cancelBoostCanvas", cancelBoost).Set("boostGrowingCanvas", boostGrowing)
				.Set("actionDurationCanvas", duration).Set("ActionDurationCanvasSlider", slider).Set("ActionDurationCanvasText", durationText)
				.Set("prefabName", "Clouds/Cloud");
			go.Add<CloudPrefabWiring>();
			return go;
		}

		static GameObject BuildVillager() {
			GameObject go = Obj("Villager");
			go.layer = VillagerLayer;
			CharacterController controller = go.Add<CharacterController>();
			controller.height = 2;
			controller.center = new Vector3(0, 1, 0);   // pivot at the feet: walks on the ground
			go.Add<SimpleSmoothModifier>();
			go.Add<Seeker>();
			go.Add<AI>().Set("selectRandomActions", true);
			GameObject visuals = Path(go, "Visuals");
			// The controller's dance and jump play a clip, then go back to an idle state.
			Animator animator = visuals.Add<Animator>();
			animator.AddBoolState("Dancing", "Dance", "Idle");
			animator.AddBoolState("Jumping", "Jump", "testIdle");
			Model(visuals, "beetle_GRP");
			foreach (string tool in new[] { "scythe_GRP", "axe_GRP", "tool_GRP" }) {
				Model(visuals, tool, false);
			}
			Canvas(go, "Canvas", false);
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) {
				t.gameObject.layer = VillagerLayer;
			}
			return go;
		}

		/// <summary>The stock shown over a resource tile: tapping it collects (ClickableResource
		/// two levels under the tile).</summary>
		static GameObject ResourceDisplay() {
			GameObject go = Obj("ResourceDisplay");
			GameObject click = Model(go, "Resource");
			click.layer = ClickLayer;
			click.Add<BoxCollider>().size = new Vector3(2, 1, 2);
			click.Add<ClickableResource>();
			return go;
		}

		static GameObject Tile(Type type, string[] children, GameObject resourceDisplay) {
			GameObject go = Obj(type.Name);
			go.layer = TileLayer;
			BoxCollider box = go.Add<BoxCollider>();
			box.size = new Vector3(4, 0.5f, 4);
			box.center = new Vector3(0, -0.25f, 0);   // the top is the ground (y 0)
			Model(go, "Plane");
			foreach (string child in children) {
				Model(go, child, !child.StartsWith("level") || child == "level1");
			}
			if (typeof(ResourceTile).IsAssignableFrom(type) || type == typeof(VillageTile)) {
				go.Add<TimerBank>();
			}
			Tile tile = (Tile)Add(go, type);
			if (type == typeof(VillageTile)) {
				// The rates the village's request panel shows (BuildingReequestsUtilitiy).
				go.Add<CloudPowerGenerator>().Set("cloudPowerPerPopulation", BuildingReequestsUtilitiy.cloudPowerPerPopulation)
					.Set("generationRateFactor", BuildingReequestsUtilitiy.generationRateFactor)
					.Set("generationRateFlatModifier", BuildingReequestsUtilitiy.generationRateFlatModifier).Set("levelMultiplier", BuildingReequestsUtilitiy.levelMultiplier);
			}
			if (tile is DryingTile) {
				Canvas slider = Canvas(go, "TileDryingSliderCanvas", false);
				Add<Slider>(slider.gameObject, "Slider");
				tile.Set("tileDryingSliderCanvas", slider);
			}
			if (tile is DryTile) {
				tile.Set("stoneHolder", Model(go, "Stones", false)).Set("sticksHolder", Model(go, "Sticks", false)).Set("cactiHolder", Model(go, "Cacti", false));
			}
			if (tile is GrassTile) {
				tile.Set("construction", Model(go, "Construction", false));
			}
			if (tile is WaterTile || tile is OasisTile) {
				GameObject beds = Path(go, "WaterBedsContainer");
				WaterBedsContainer container = beds.Add<WaterBedsContainer>();
				for (int i = 1; i <= 15; i++) {
					container.Set("waterBed" + i, Model(beds, "waterBed" + i, false));
				}
				tile.Set("bedContainer", container);
			}
			if (tile is TempleTile) {
				go.tag = "temple";
				tile.Set("maxTempleLevel", 5);   // a model a god level, level5 included (RotateModel turns it)
			}
			if (tile is StockpileTile) {
				Stockpile(go, tile);
			}
			string resource;
			if (resourceActions.TryGetValue(type, out resource)) {
				tile.Set("growActionName", "Grow" + resource).Set("harvestActionName", "Harvest" + resource).Set("resourcePrefab", resourceDisplay);
			}
			return go;
		}

		static void Stockpile(GameObject go, Tile tile) {
			go.tag = "StockPile";
			// Where StockpileTile.HandleClick moves the camera: where it stands to look at the pile.
			go.transform.Find("CameraFocusPoint").localPosition = MainScene.CameraPosition - MainScene.IslandCentre;
			go.Add<Animator>();
			foreach (string pile in new[] { "grain", "wood", "stone", "limestone", "obsidian" }) {
				tile.Set(pile + "GameObject", Model(go, "Pile_" + pile, false));
			}
			Canvas info = Canvas(go, "InfoCanvas", false);
			foreach (string res in new[] { "limestone", "obsidian", "wood", "stone", "wheat" }) {
				tile.Set(res, Text(info.gameObject, res + "/Amount"))
					.Set(res + "Label", Text(info.gameObject, res + "/Label"))
					.Set(res + "Icon", Add<Image>(info.gameObject, res + "/Icon"));
			}
			tile.Set("infoCanvas", info);
		}

		/// <summary>GodLevelPopupController.popupPrefabs: one popup a god level from 2 to 5, each
		/// showing a level-up text and the level-up effect, one after the other.</summary>
		static void BuildPopups() {
			GameObject effect = Host.BuildPrefab("Effects/LVLUP", () => { GameObject go = Obj("LVLUP"); go.Add<LevelUPeffect_Instatiater>(); return go; });
			GodLevelPopups = new GameObject[4];
			for (int level = 2; level <= 5; level++) {
				int l = level;
				GameObject text = Host.BuildPrefab("Popups/LevelUpText" + l, () => {
					GameObject go = Obj("LevelUpText");
					Text(go, "Panel/FatText");
					Text(go, "Panel/SmallText");
					return go.Add<LevelUpText>().Set("FatTextKey", "LevelUpTitle").Set("SmallTextKey", "LevelUp" + l).gameObject;
				});
				GodLevelPopups[l - 2] = Host.BuildPrefab("Popups/GodLevel" + l, () => {
					GameObject go = Obj("GodLevelPopup" + l);
					return go.Add<GodLevelPopup>().Set("prefabs", new[] { text, effect }).gameObject;
				});
			}
		}
	}

	/// <summary>The cloud prefab's Inspector-wired listener (the "no actions" text hides itself
	/// when tapped), which Unity keeps on every copy: added here when a copy wakes, since listeners
	/// added in code are not copied.</summary>
	public class CloudPrefabWiring : MonoBehaviour {
		void Awake() {
			transform.Find("CloudCanvas/NoButtonText").GetComponent<Button>().onClick
				.AddListener(GetComponentInChildren<CloudCanvasButtons>(true).HideText);
		}
	}
}
