/*
 * Builds the scene "Main" in code, as the scene file would hold it: every singleton the game finds,
 * the tagged and named objects, the UI its code looks up by name, the Inspector values that must not
 * stay default, and the Inspector-wired buttons. Creation order is Awake/Start order: the logger
 * first (everything logs through it), Map and the menus before PersistenceController (their Start
 * subscribes to what loading raises), AudioManager after it (its Start needs the temple).
 */
using System.Collections.Generic;
using Fabric;
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Build;

namespace Example {
	public static class MainScene {
		public const string Name = "Main";
		/// <summary>The camera is tilted toward the island, as the game's code expects: it looks down
		/// at 60 degrees onto the centre of the base island (x 0..16, z 0..12) from 40 units away.</summary>
		public static readonly Quaternion CameraRotation = Quaternion.Euler(60, 0, 0);
		public static readonly Vector3 IslandCentre = new Vector3(8, 0, 6), CameraPosition = IslandCentre - CameraRotation * Vector3.forward * 40;

		public static void Build() {
			Obj("HtmlLogger").Add<HtmlLogger>().Set("messageTypes", new[] { "system", "warning", "error", "exception" });

			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = CameraPosition;
			cam.transform.rotation = CameraRotation;
			Camera camera = cam.Add<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 10;
			camera.nearClipPlane = -30;   // CameraManager.DragCamera casts onto the plane at the camera's height
			cam.Add<CameraShake>();

			Obj("EventSystem").Add<EventSystem>();
			Obj("FabricManager").Add<EventManager>();
			Obj("EffectPool").Add<SpawnPool>().poolName = "EffectPool";

			Obj("GameController").Add<GameController>();
			Obj("ActionManager").Add<ActionManager>();
			Obj("ResourceManager").Add<ResourceManager>();
			Obj("TileController").Add<TileController>();
			Obj("CloudManager").Add<CloudManager>();
			Obj("CanvasScaler").Add<CanvasScaler>();
			Obj("FeedbackManager").Add<FeedbackManager>();
			Obj("CameraManager").Add<CameraManager>()
				.Set("lerpTime", 0.5f).Set("rightBorder", 100f).Set("leftBorder", 100f).Set("topBorder", 100f).Set("bottomBorder", 100f).Set("scrollSpeed", 1f);
			Obj("BaseInput").Add<BaseInput>();
			Obj("InputController").Add<InputController>();
			Obj("TimeManager").Add<TimeManager>();
			Obj("OfflineSimulator").Add<OfflineSimulator>();
			Obj("DataGathering").Add<DataGathering>();
			Obj("RequestController").Add<RequestController>();

			GameObject map = Obj("Map");
			map.tag = "Map";
			map.Add<Map>().tileSize = 4;
			GameObject mobs = Obj("Villagers");
			mobs.tag = "mobs";
			mobs.Add<IgnoreOtherVillagers>();
			Obj("Requests").tag = "requests";
			GameObject lvlUp = Obj("LVLUP_Effect");
			lvlUp.tag = "LVLUP_Effect";
			lvlUp.Add<ParticleSystem>();
			lvlUp.Add<KillParticle>();

			// The confirmation canvas (lightning, cancel, boost), shared by the cloud GUI and menus.
			Canvas confirm = Obj("ActionConfirmationCanvas").Add<Canvas>();
			ActionConfirmationCanvas confirmation = ConfirmationCanvas(confirm.gameObject);
			Obj("CloudGUI").Add<CloudGUI>().confirmActionCanvas = confirm;

			GameObject screen = ScreenGui();
			GameObject speech = Speech();
			ShopMenu shop = Shop(confirm.gameObject);
			OptionsMenu options = Options(confirm.gameObject);

			Obj("VillagerController").Add<VillagerController>().Set("villagerPrefab", Prefabs.Villager);
			Obj("AIManager").Add<AIManager>();
			TutorialController tutorials = Obj("TutorialController").Add<TutorialController>();
			Obj("TentRequest").Add<TentRequest>().Set("numberOfRequestsPerLvl", 3).Set("godLevelRequired", new List<int> { 1, 2, 3, 4, 5 });
			Obj("GodLevelPopupController").Add<GodLevelPopupController>().Set("popupPrefabs", Prefabs.GodLevelPopups);

			GameObject astar = Obj("A*");
			astar.Add<AstarPath>();
			astar.Add<PathfinderRescanner>();

			GameObject persistence = Obj("PersistenceController");
			persistence.Add<XmlPaths>()
				.Set("tilesXmlPath", "tiles.xml").Set("villagersXmlPath", "villagers.xml").Set("cloudXmlPath", "clouds.xml")
				.Set("preferenceXmlPath", "preferences.xml").Set("resourceXmlPath", "resources.xml").Set("timestampXmlPath", "timestamp.xml")
				.Set("tutorialsXmlPath", "tutorials.xml").Set("requestXmlPath", "requests.xml").Set("floatingRequestsXmlPath", "floatingRequests.xml")
				.Set("challengesXmlPath", "challenges.xml").Set("playerXmlPath", "player.xml")
				.Set("mapTag", "Map").Set("mobsTag", "mobs").Set("requestsTag", "requests");
			PersistenceController persistenceController = persistence.Add<PersistenceController>();

			AudioManager audio = Audio();

			// Inspector-wired buttons: each also plays the menu tap.
			UnityEngine.Events.UnityAction tap = audio.ButtonPress;
			Button(speech, "Canvas/Panel/Button", tutorials.OnClick, tap);
			WireShop(shop, tap);
			WireOptions(options, persistenceController, tap);
			WireConfirmation(confirmation, tap);
		}

		/// <summary>HUD: XP bar and level (GUIManager), and the request and prayer panels quests
		/// fill in (CanvasUIElements, found by name under "ScreenGUI").</summary>
		static GameObject ScreenGui() {
			GameObject screen = Obj("ScreenGUI");
			screen.Add<Canvas>();
			screen.Add<CanvasGroup>();
			Add<Slider>(screen, "XPBarBackground/XPBar");
			Text(screen, "XPBarBackground/XPBar/CurrentXpText");
			Text(screen, "XPBarBackground/XPBar/XpToLevelUpText");
			Text(screen, "LevelPanel/LevelText");
			screen.Add<GUIManager>().Set("XPPerLevel", new float[] { 100, 200, 400, 800, 1600 });
			RequestPanel(screen, "RequestGUI");
			RequestPanel(screen, "PrayerGUI");
			return screen;
		}

		static void RequestPanel(GameObject screen, string name) {
			GameObject root = Path(screen, name);
			GameObject panel = Path(root, "Panel");
			panel.SetActive(false);
			CanvasUIElements ui = root.Add<CanvasUIElements>();
			ui.requestGUI = panel.transform;
			ui.canvasLabel = Text(panel, "Label");
			ui.requirementsLabel = Text(panel, "RequirementsLabel");
			ui.rewardsLabel = Text(panel, "RewardsLabel");
			ui.canvasRequirements = new List<Text>();
			ui.canvasRequirementIcons = new List<Image>();
			ui.canvasRewards = new List<Text>();
			ui.canvasRewardIcons = new List<Image>();
			for (int i = 0; i < 3; i++) {
				ui.canvasRequirements.Add(Text(panel, "Requirement" + i + "/Amount"));
				ui.canvasRequirementIcons.Add(Add<Image>(panel, "Requirement" + i + "/Icon"));
				ui.canvasRewards.Add(Text(panel, "Reward" + i + "/Amount"));
				ui.canvasRewardIcons.Add(Add<Image>(panel, "Reward" + i + "/Icon"));
			}
			ui.buildingImages = new List<Sprite>(new Sprite[5]);
			ui.Set("resourceIcons", new List<Sprite>(new Sprite[8]));
			ui.prayerText = Path(panel, "PrayerText");
			Text(ui.prayerText, "Text");
			ui.buildingName = Text(panel, "BuildingName");
			ui.buildinglvl = Text(panel, "BuildingLevel");
			ui.canvasImage = Add<Image>(panel, "Image");
			ui.acceptButton = Button(panel, "Accept");
			Text(panel, "Accept/Text");
		}

		/// <summary>The tutorial's speech panel; its button advances the slides.</summary>
		static GameObject Speech() {
			GameObject speech = Obj("SpeechGUI");
			Canvas(speech, "Canvas", false);
			Add<Image>(speech, "Canvas/Background");
			Text(speech, "Canvas/Panel/Text");
			Add<Image>(speech, "Canvas/Panel/Image");
			Path(speech, "Canvas/Panel/Button");
			speech.Add<SpeechGUI>();
			return speech;
		}

		static ShopMenu Shop(GameObject boostMenu) {
			GameObject root = Obj("ShopMenu");
			root.Add<Canvas>();
			Text(root, "ResourcePanel/MiraclePowerPanel/MiraclePowerText");
			Text(root, "ResourcePanel/CloudPowerPanel/CloudPowerText");
			GameObject shop = Path(root, "Shop");
			shop.SetActive(false);
			foreach (string tab in new[] { "CloudsButton", "CloudPowerButton", "MiraclePowerButton" }) {
				Button(shop, tab);
				Text(shop, tab + "/Text");
			}
			Button(shop, "BackButton");
			GameObject clouds = Path(shop, "CloudsTab");
			foreach (string text in new[] { "CloudsText", "CloudsLimitText", "CloudsNumber", "CloudsLimitNumber" }) {
				Text(clouds, "Panel/" + text);
			}
			Button(clouds, "BuyCloud");
			List<Text> cloudPrices = new List<Text>(), miraclePrices = new List<Text>();
			for (int i = 0; i < 3; i++) {
				Button(shop, "CloudPowerTab/BuyCloudPower" + i);
				cloudPrices.Add(Text(shop, "CloudPowerTab/BuyCloudPower" + i + "/Price"));
				Button(shop, "MiraclePowerTab/BuyMiraclePower" + i);
				miraclePrices.Add(Text(shop, "MiraclePowerTab/BuyMiraclePower" + i + "/Price"));
			}
			return root.Add<ShopMenu>()
				.Set("shopMenu", shop).Set("boostMenu", boostMenu).Set("warning", Text(shop, "Warning"))
				.Set("cloudsButton", Path(shop, "CloudsButton")).Set("cloudPowerButton", Path(shop, "CloudPowerButton")).Set("miracleButton", Path(shop, "MiraclePowerButton"))
				.Set("cloudsTab", clouds).Set("cloudPowerTab", Path(shop, "CloudPowerTab")).Set("miracleTab", Path(shop, "MiraclePowerTab"))
				.Set("maxResources", 9999).Set("costOfCloud", 10)
				.Set("cloudPowerPriceList", cloudPrices).Set("miraclePriceList", miraclePrices);
		}

		static readonly int[] cloudPowerPacks = { 100, 500, 1000 }, miraclePacks = { 10, 50, 100 };

		static void WireShop(ShopMenu shop, UnityEngine.Events.UnityAction tap) {
			Transform root = shop.transform, tabs = root.Find("Shop");
			// The HUD's resource panels open the shop on their tab; the tabs switch; Back closes.
			Wire(root, "ResourcePanel/MiraclePowerPanel", () => shop.ToggleMenu(tabs.Find("MiraclePowerButton").gameObject), tap);
			Wire(root, "ResourcePanel/CloudPowerPanel", () => shop.ToggleMenu(tabs.Find("CloudPowerButton").gameObject), tap);
			Wire(root, "ShopButton", () => shop.ToggleMenu(tabs.Find("CloudsButton").gameObject), tap);
			foreach (string tab in new[] { "CloudsButton", "CloudPowerButton", "MiraclePowerButton", "BackButton" }) {
				GameObject t = tabs.Find(tab).gameObject;
				Wire(tabs, tab, () => shop.ToggleMenu(t), tap);
			}
			int cost = (int)Get(shop, "costOfCloud");
			Wire(tabs, "CloudsTab/BuyCloud", () => shop.SpawnCloud(cost), tap);
			for (int i = 0; i < 3; i++) {
				int power = cloudPowerPacks[i], miracle = miraclePacks[i];
				Wire(tabs, "CloudPowerTab/BuyCloudPower" + i, () => shop.AddCloudPower(power), tap);
				Wire(tabs, "MiraclePowerTab/BuyMiraclePower" + i, () => shop.AddMiracle(miracle), tap);
			}
		}

		static OptionsMenu Options(GameObject boostMenu) {
			GameObject root = Obj("OptionsMenu");
			root.Add<Canvas>();
			GameObject options = Path(root, "Options");
			options.SetActive(false);
			GameObject menu = Path(options, "OptionsCanvas");
			Add<Slider>(menu, "SoundSlider");
			Add<Slider>(menu, "MusicSlider");
			foreach (string text in new[] { "OptionsTitle", "LanguageText", "SoundVolume", "MusicVolume", "CreditsButton/Text" }) {
				Text(menu, text);
			}
			GameObject en = Path(menu, "en"), da = Path(menu, "da");
			da.SetActive(false);
			en.Add<SliderOnOff>();
			da.Add<SliderOnOff>();
			GameObject credits = Path(root, "Credits");
			credits.SetActive(false);
			return root.Add<OptionsMenu>().Set("options", options).Set("credits", credits)
				.Set("enLanguageActive", en).Set("daLanguageActive", da).Set("boostMenu", boostMenu);
		}

		static void WireOptions(OptionsMenu options, PersistenceController persistence, UnityEngine.Events.UnityAction tap) {
			Transform root = options.transform, menu = root.Find("Options/OptionsCanvas");
			GameObject en = menu.Find("en").gameObject, da = menu.Find("da").gameObject;
			Wire(root, "OptionsButton", options.ToggleMenu, tap);
			Wire(menu, "CloseOptions", options.ToggleMenu, tap);
			Wire(menu, "CreditsButton", options.BeginCredits, tap);
			Wire(root, "Credits/CloseCredits", options.BeginCredits, tap);
			// The language toggle shows the current language; pressing it switches to the other.
			Wire(menu, "en", () => en.GetComponent<SliderOnOff>().ToggleSlider(da), tap);
			Wire(menu, "da", () => da.GetComponent<SliderOnOff>().ToggleSlider(en), tap);
			Wire(menu, "ResetGame", persistence.ResetGame, tap);
		}

		static ActionConfirmationCanvas ConfirmationCanvas(GameObject root) {
			root.SetActive(false);
			Text(root, "Panel/Text");
			Button(root, "Panel/Confirm");
			Button(root, "Panel/Cancel");
			return root.Add<ActionConfirmationCanvas>();
		}

		static void WireConfirmation(ActionConfirmationCanvas confirmation, UnityEngine.Events.UnityAction tap) {
			Transform panel = confirmation.transform.Find("Panel");
			Wire(panel, "Confirm", confirmation.Confirm, tap);
			Wire(panel, "Cancel", confirmation.Cancel, tap);
		}

		static AudioManager Audio() {
			GameObject root = Obj("AudioManager");
			GroupComponent music = Add<GroupComponent>(root, "Audio/MusicManager");
			Add<SequenceComponent>(root, "Audio/MusicManager/MusicSequenceComponent");
			Add<AudioComponent>(root, "Audio/MusicManager/MusicMaya");
			GroupComponent fbx = Add<GroupComponent>(root, "Audio/FBXManager");
			Add<GroupComponent>(root, "Audio/FBXManager/3DSounds");
			Add<SwitchComponent>(root, "Audio/FBXManager/3DSounds/Ambience");
			foreach (string ambience in new[] { "ambience_desert", "ambience_few_birds", "ambience_more_birds" }) {
				Add<AudioComponent>(root, "Audio/FBXManager/3DSounds/Ambience/" + ambience);
			}
			root.Add<AudioPlayer>().Set("audioTrigger", Prefabs.AudioTrigger);
			return root.Add<AudioManager>().Set("musicManager", music).Set("fbxManager", fbx);
		}

		/// <summary>Gives the object at path (made, with a Button, where missing) its onClick
		/// listeners.</summary>
		static void Wire(Transform root, string path, params UnityEngine.Events.UnityAction[] handlers) {
			Transform t = root.Find(path);
			Button button = t != null ? t.GetComponent<Button>() : null;
			if (button == null) {
				button = Button(root.gameObject, path);
			}
			foreach (UnityEngine.Events.UnityAction handler in handlers) {
				button.onClick.AddListener(handler);
			}
		}
	}
}
