using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// This class is mainly responsible for auto-saving the game but also handles the loading on start of the game
/// It is also responsible for the reset of the game and returning all the tiles
/// to their default state
/// </summary>
[RequireComponent(typeof(XmlPaths))]
public class PersistenceController : Singleton<PersistenceController> {
    /// <summary>
    /// Handles the event running when all the objects has been loaded into the world
    /// </summary>
    public event WorldLoadedHandler WorldLoaded;

    /// <summary>
    /// Handles the event running when the tiles are loaded and are sent to the tile controller
    /// </summary>
    public event TilesLoadedHandler TilesLoaded;

    /// <summary>
    /// Handles the event running when the tiles have been saved and is ready to be sent to the server
    /// </summary>
    public event TilesSavedHandler TilesSaved;

    /// <summary>
    /// Handles the event running when the clouds are loaded and are sent to the cloud controller
    /// </summary>
    public event CloudsLoadedHandler CloudsLoaded;

    /// <summary>
    /// Handles the event running when the clouds have been saved and is ready to be sent to the server
    /// </summary>
    public event CloudsSavedHandler CloudsSaved;

    /// <summary>
    /// Handles the event running when the villagers are loaded and are sent to the character controller
    /// </summary>
    public event VillagersLoadedHandler VillagersLoaded;

    /// <summary>
    /// Handles the event running when the villagers have been saved and is ready to be sent to the server
    /// </summary>
    public event VillagersSavedHandler VillagersSaved;

    /// <summary>
    /// Handles the event running when the resources are loaded and are sent to the resource manager
    /// </summary>
    public event ResourcesLoadedHandler ResourcesLoaded;

    /// <summary>
    /// Handles the event running when the resources have been saved and is ready to be sent to the server
    /// </summary>
    public event ResourcesSavedHandler ResourcesSaved;

    /// <summary>
    /// Handles the event running when the preferences are loaded and are ready to be sent to their controllers
    /// </summary>
    public event PreferenceLoadHandler PreferencesLoaded;

    /// <summary>
    /// Handles the event running when the preferences have been saved and is ready to be sent to the server
    /// </summary>
    public event PreferenceSaveHandler PreferencesSaved;

    /// <summary>
    /// Handles the event running when the tutorials are loaded and are ready to be sent to their controllers
    /// </summary>
    public event TutorialLoadHandler TutorialsLoaded;

    /// <summary>
    /// Handles the event running when the tutorial have been saved and is ready to be sent to the server
    /// </summary>
    public event TutorialSaveHandler TutorialsSaved;

    /// <summary>
    /// Handles the event running when the request quests are loaded and are ready to be sent to their controllers
    /// </summary>
    public event RequestQuestsLoadedHandler RequestQuestsLoaded;

    /// <summary>
    /// Handles the event running when the request quests have been saved and is ready to be sent to the server
    /// </summary>
    public event RequestQuestsSavedHandler RequestQuestsSaved;

    /// <summary>
    /// Handles the event running when the floating request quests are loaded and are ready to be sent to their controllers
    /// </summary>
    public event FloatingRequestQuestsLoadedHandler FloatingRequestQuestsLoaded;

    /// <summary>
    /// Handles the event running when the floating request quests have been saved and is ready to be sent to the server
    /// </summary>
    public event FloatingRequestQuestsSavedHandler FloatingRequestQuestsSaved;

    // Paths for the situation's save XML files
    private XmlPaths xmlPaths;

    /// <summary>
    /// Delegate method to catch the event when the whole world has been loaded
    /// </summary>
    public delegate void WorldLoadedHandler();

    /// <summary>
    /// Delegate method to catch the loadWorld event with the tiles
    /// </summary>
    /// <param name="tiles">A list of tiles that are loaded in the beginning of the game</param>
    public delegate void TilesLoadedHandler(List<Tile> tiles);

    /// <summary>
    /// Delegate method to catch the saveeWorld event with the tiles
    /// </summary>
    public delegate void TilesSavedHandler();

    /// <summary>
    /// Delegate method to catch the loadWorld event with the clouds
    /// </summary>
    /// <param name="clouds">A list of clouds that are loaded in the beginning of the game</param>

    public delegate void CloudsLoadedHandler(List<Cloud> clouds);

    /// <summary>
    /// Delegate method to catch the saveWorld event with the clouds
    /// </summary>
    public delegate void CloudsSavedHandler();

    /// <summary>
    /// Delegate method to catch the loadWorld event with the villagers/mobs
    /// </summary>
    /// <param name="villagers">A list of villagers that are loaded in the beginning of the game</param>
    public delegate void VillagersLoadedHandler(List<GameObject> villagers);

    /// <summary>
    /// Delegate method to catch the saveWorld event with the villagers/mobs
    /// </summary>
    public delegate void VillagersSavedHandler();

    /// <summary>
    /// Delegate method to catch the loadWorld event with the resources
    /// </summary>
    /// <param name="resources">A list of resources that are loaded in the beginning of the game</param>
    public delegate void ResourcesLoadedHandler(List<Resource> resources);

    /// <summary>
    /// Delegate method to catch the saveWorld event with the resources
    /// </summary>
    public delegate void ResourcesSavedHandler();

    /// <summary>
    /// Delegate method to catch the loadPreferences event with the preferences
    /// </summary>
    /// <param name="preferences" > A list of preferences loaded ar the beginning of the game</param>
    public delegate void PreferenceLoadHandler(List<Preference> preferences);

    /// <summary>
    /// Delegate method to catch savePreferences event with the preferences
    /// </summary>
    public delegate void PreferenceSaveHandler();

    /// <summary>
    /// Delegate method to catch the loadTutorials event with the tutorials
    /// </summary>
    /// <param name="tutorials" > A list of tutorials loaded ar the beginning of the game</param>
    public delegate void TutorialLoadHandler(List<Tutorial> tutorials);

    /// <summary>
    /// Delegate method to catch saveTutorials event with the tutorials
    /// </summary>
    public delegate void TutorialSaveHandler();

    /// <summary>
    /// Delegate method to catch the loadWorld event with the request quests
    /// </summary>
    /// <param name="requests">A list of request quests that are loaded in the beginning of the game</param>
    public delegate void RequestQuestsLoadedHandler(List<RequestQuest> requests);

    /// <summary>
    /// Delegate method to catch the saveWorld event with the request quests
    /// </summary>
    public delegate void RequestQuestsSavedHandler();

    /// <summary>
    /// Delegate method to catch the loadWorld event with the floating request quests
    /// </summary>
    /// <param name="floatingRequests">A list of floating request quests that are loaded in the beginning of the game</param>
    public delegate void FloatingRequestQuestsLoadedHandler(List<FloatingRequestQuest> floatingRequests);

    /// <summary>
    /// Delegate method to catch the saveWorld event with the floating request quests
    /// </summary>
    public delegate void FloatingRequestQuestsSavedHandler();

    /// <summary>
    /// Gets the paths for all the save XML files
    /// </summary>
    public XmlPaths XmlPaths{ get {
			if (xmlPaths == null) {
				xmlPaths = GetComponent<XmlPaths>();
			}
			return xmlPaths;			
			}}

    // Helps sync data between each separate save file
    public DateTime? LastSaveTime { get; private set; }

    // Time between the last save and now
    public TimeSpan? TimeSinceLastSave {
        get {
            if (LastSaveTime == null)
            {
                return null;
            }
            else if (LastSaveTime != null)
            {
                return DateTime.UtcNow - (DateTime)LastSaveTime;
            }
            else {
                return null;
            }
        }
    }

    // Controls all the different persistence categories
    private VillagerPersistence villagerPersistence;
    private CloudPersistence cloudPersistence;
    private ResourcePersistence resourcePersistence;
    private TilePersistence tilePersistence;
    private PreferencesPersistence preferencePersistence;
    private TutorialPersistence tutorialPersistence;
    private RequestQuestPersistence requestQuestPersistence;
    private FloatingRequestQuestPersistence floatingRequestQuestPersistence;

    /// <summary>
    /// Initializes the different classes for handling data outputting to the XML files,
    /// loads the world and starts the auto-save
    /// </summary>
    protected void Start() {
        SetupPersistenceProviders();
        LoadWorld();

        // saves the world progress every 20 seconds
        InvokeRepeating("SaveWorld", 20, 20);
    }

    /// <summary>
    /// Initializes all the different providers (classes) with their respective paths for persistence
    /// </summary>
    private void SetupPersistenceProviders() {
        tilePersistence = new TilePersistence(XmlPaths.tilesXmlPath, XmlPaths.mapTag);
        cloudPersistence = new CloudPersistence(XmlPaths.cloudXmlPath);
        villagerPersistence = new VillagerPersistence(XmlPaths.villagersXmlPath, XmlPaths.mobsTag);
        resourcePersistence = new ResourcePersistence(XmlPaths.resourceXmlPath);
        preferencePersistence = new PreferencesPersistence(XmlPaths.preferenceXmlPath);
        tutorialPersistence = new TutorialPersistence(XmlPaths.tutorialsXmlPath);
        requestQuestPersistence = new RequestQuestPersistence(xmlPaths.requestXmlPath);
        floatingRequestQuestPersistence = new FloatingRequestQuestPersistence(XmlPaths.floatingRequestsXmlPath);
    }

    /// <summary>
    /// Purges the save files and the timestamp file.
    /// </summary>
    public void ClearSaves() {
        tilePersistence.Clear();
        cloudPersistence.Clear();
        villagerPersistence.Clear();
        resourcePersistence.Clear();
        tutorialPersistence.Clear();
        requestQuestPersistence.Clear();
        floatingRequestQuestPersistence.Clear();

        if (File.Exists(Application.persistentDataPath + "/" + XmlPaths.timestampXmlPath)) {
            File.Delete(Application.persistentDataPath + "/" + XmlPaths.timestampXmlPath);
        }
    }

    /// <summary>
    /// Clears the current saves and reloads the current level.
    /// </summary>
    public void ResetGame() {
        ClearSaves();
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Saves all the different categories to their respective XML file. Next time the application is opened,
    /// the same information will be loaded up again from these files
    /// </summary>
    public void SaveWorld() {
        LastSaveTime = DateTime.UtcNow;
        SaveTimestamp();
        SaveTiles();
        SaveClouds();
        SaveVillagers();
        SaveResources();
        SaveTutorials();
        SaveRequestQuests();
        SaveFloatingRequestQuests();
    }

    /// <summary>
    /// Loads all the different categories from their respective XML file.
    /// The categories gets spawned throughout the game
    /// </summary>
    public void LoadWorld() {
        // Load time first to gather time difference
        LastSaveTime = LoadTimestamp();

        DebugLog("Loading world.");
        DebugLog("[UTC+0] Save date: " + LastSaveTime + " | Now: " + DateTime.UtcNow + " | Elapsed: " + TimeSinceLastSave);

        LoadTiles();
        LoadClouds();
        LoadVillagers();
        LoadResources();
        LoadPreferences();
        LoadTutorials();
        LoadRequestQuests();
        LoadFloatingRequestQuests();

        DebugLog("World loaded.");

        if (WorldLoaded != null) {
            WorldLoaded();
        }
    }

    /// <summary>
    /// Saves the tutorial choices and sends it to the correct places
    /// </summary>
    public void SaveTutorials() {
        tutorialPersistence.Save();
        if (TutorialsSaved != null) {
            TutorialsSaved();
        }
    }

    /// <summary>
    /// Loads the tutorial choices and sends it to the correct places
    /// </summary>
    public void LoadTutorials() {
        List<Tutorial> tutorials = tutorialPersistence.Load();
        if (TutorialsLoaded != null) {
            TutorialsLoaded(tutorials);
        }
    }

    /// <summary>
    /// Loads the various resources and send it to the correct places
    /// </summary>
    public void LoadResources() {
        List<Resource> resources = resourcePersistence.Load();
        if (ResourcesLoaded != null) {
            ResourcesLoaded(resources);
        }
    }

    /// <summary>
    /// Saves the resources
    /// </summary>
    public void SaveResources() {
        var success = resourcePersistence.Save();

        if (success && ResourcesSaved != null) {
            ResourcesSaved();
        }
        else if(!success)
        {
            DebugLogWarning("Could not save resources!");
        }
    }


    /// <summary>
    /// Loads the tiles
    /// </summary>
    public void LoadTiles() {
        List<Tile> tiles = tilePersistence.Load();
        if (TilesLoaded != null) {
            TilesLoaded(tiles);
        }
    }

    /// <summary>
    /// Save all the tiles to their XML file
    /// </summary>
    private void SaveTiles() {
        var success = tilePersistence.Save();

        if (success && TilesSaved != null) {
            TilesSaved();
        }
        else if (!success)
        {
            DebugLogWarning("Could not save tiles!");
        }
    }

    /// <summary>
    /// Loads the clouds
    /// </summary>
    public void LoadClouds() {
        List<Cloud> clouds = cloudPersistence.Load();
        if (CloudsLoaded != null) {
            CloudsLoaded(clouds);
        }

    }

    /// <summary>
    /// Saves all the clouds to their XML file
    /// </summary>
    public void SaveClouds() {
        var success = cloudPersistence.Save();

        if (success && CloudsSaved != null) {
            CloudsSaved();
        }
        else if (!success)
        {
            DebugLogWarning("Could not save clouds!");
        }
    }

    /// <summary>
    /// Load villagers and sends it to the correct place
    /// </summary>
    public void LoadVillagers() {
        List<GameObject> villagers = villagerPersistence.Load();

        if (VillagersLoaded != null) {
            VillagersLoaded(villagers);
        }
    }

    /// <summary>
    /// Saves villagers to their XML file
    /// </summary>
    public void SaveVillagers() {
        var success = villagerPersistence.Save();

        if (success && VillagersSaved != null) {
            VillagersSaved();
        }
    }

    // Saves the last timestamp of the game
    private void SaveTimestamp()
    {
        XmlParser.Save(DateTime.UtcNow, XmlPaths.timestampXmlPath);
    }

    // Gets the last timestamp of the game
    private DateTime? LoadTimestamp()
    {
        try {
            return XmlParser.Load<DateTime>(XmlPaths.timestampXmlPath);
        } catch {
            return null;
        }
    }

    // Loads all the preferences and sends it to the correct places
    public void LoadPreferences() {
        List<Preference> preferences = preferencePersistence.Load();
        if (PreferencesLoaded != null) {
            PreferencesLoaded(preferences);
        }
    }

    // Saves the preferences
    public void SavePreferences() {
        var success = preferencePersistence.Save();

        if (success && PreferencesSaved != null) {
            PreferencesSaved();
        }
    }


    /// <summary>
    /// Saves all the request quest to their XML file
    /// </summary>
    public void SaveRequestQuests() {
        var success = requestQuestPersistence.Save();

        if (success && RequestQuestsSaved != null)
        {
            RequestQuestsSaved();
        }
    }


    /// <summary>
    /// Loads the request quests and send it to the correct place
    /// </summary>
    public void LoadRequestQuests() {
        var requestQuests = requestQuestPersistence.Load();

        if (RequestQuestsLoaded != null)
        {
            RequestQuestsLoaded(requestQuests);
        }
    }

    /// <summary>
    /// Saves all the floating request quests to their XML file
    /// </summary>
    public void SaveFloatingRequestQuests() {
        var success = floatingRequestQuestPersistence.Save();

        if (success && FloatingRequestQuestsSaved != null)
        {
            FloatingRequestQuestsSaved();
        }
    }

    /// <summary>
    /// Loads the floating request quests and send it to the correct place
    /// </summary>
    public void LoadFloatingRequestQuests() {
        var floatingRequestQuests = floatingRequestQuestPersistence.Load();

        if (FloatingRequestQuestsLoaded != null)
        {
            FloatingRequestQuestsLoaded(floatingRequestQuests);
        }
    }

}
