/*
 * Singleton that drives villager quest givers: building requests unlocked by god level, and a
 * repeating cycle of temple prayer requests. It listens to persistence events for loaded quests
 * and for the world, and to resource changes. Reaching god level 2 in a loaded world with nothing
 * restored spawns the first temple request. When a temple request is confirmed, a floating temple
 * quest records when the next one is due. A once-per-second CheckTime then spawns a temple
 * villager with a random request once that time has passed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class TentRequest : Singleton<TentRequest>
{

    const int BUILD_HUT_NUMBER_INDEX = 8;

    private Map tileMap;
    /// <summary>
    /// God level needed for each build level, indexed by build level minus one; build level 1 reads
    /// entry 0.
    /// </summary>
    [SerializeField]
    private List<int> godLevelRequired;
    /// <summary>
    /// Minutes between confirming a temple request and the next one appearing.
    /// </summary>
    [SerializeField]
    private double timeBetweenRequestsMinutes = 1;
    /// <summary>
    /// Number of random request actions per god level; it is also the upper bound of the random
    /// pick.
    /// </summary>
    [SerializeField]
    private int numberOfRequestsPerLvl = 5;
    /// <summary>
    /// Highest god level that gets random requests. The table starts at level 2.
    /// </summary>
    [SerializeField]
    private int maxGodLvl = 5;
    /// <summary>
    /// Found in OnWorldLoaded; every temple request villager spawns on this tile.
    /// </summary>
    private string templeTileCoordinates;


    [HideInInspector]
    public List<RequestQuest> activeQuestGivers = new List<RequestQuest>();
    [HideInInspector]
    public List<FloatingRequestQuest> floatingRequests = new List<FloatingRequestQuest>();
    [HideInInspector]
    public FloatingTempleRequestQuest currentFloatingTempleQuest;

    /// <summary>
    /// Set when quests are restored from saved records. It stops the level-2 trigger from creating
    /// the first temple request again.
    /// </summary>
    [HideInInspector]
    public bool isLoaded;

    /// <summary>
    /// Maps god level to an index from 1 to numberOfRequestsPerLvl, and that index to an action.
    /// </summary>
    private Dictionary<int, Dictionary<int, Action>> randomRequests = new Dictionary<int, Dictionary<int, Action>>();
    /// <summary>
    /// Unsaved variables
    /// </summary>
    private bool isWorldLoaded;



    protected override void Awake()
    {
        base.Awake();

        Singleton<PersistenceController>.Instance.RequestQuestsLoaded += OnRequestQuestsLoaded;
        Singleton<PersistenceController>.Instance.FloatingRequestQuestsLoaded += OnFloatingRequestQuestsLoaded;
        Singleton<PersistenceController>.Instance.WorldLoaded += OnWorldLoaded;
        Singleton<ResourceManager>.Instance.ResourceChanged += OnResourceChanged;

        this.tileMap = Singleton<Map>.Instance;
    }

    protected void Start()
    {
        // Building the table throws if any expected action name is missing from ActionManager.
        GetRandomRequests();
    }


    void OnResourceChanged(Resource oldResource, Resource newResource)
    {
        // Only god-level changes matter here. The first temple request fires only when the new
        // level is exactly 2, the world is loaded and nothing was restored.
        if (oldResource.Name.Equals(Resource.levelName))
        {
            OnGodLvlChanged();
            if (newResource.Amount == 2)
            {
                if (!isLoaded && isWorldLoaded)
                {
                    FirstTempleRequest();
                }
            }
        }

    }


    private void OnGodLvlChanged()
    {
        // Flags each building quest whose build level the current god level now reaches. Nothing
        // here ever clears the flag.
        foreach (FloatingRequestQuest floatingRequest in floatingRequests)
        {
            FloatingBuildingRequestQuest buildingRequest = floatingRequest as FloatingBuildingRequestQuest;
            if (buildingRequest != null)
            {
                if (CompareToGodLvl(buildingRequest.buildLvl))
                {
                    buildingRequest.IsGodLvlReqMet = true;
                }
            }
        }
    }




    private void OnGodLvlReqMet(FloatingBuildingRequestQuest floatingQuest)
    {

        // TryGetValue overwrites this new Action, leaving null when no action is named BuildHut
        // plus the level, for example BuildHut3. In that case no quest is started.
        Action nextBuildAction = new Action();
        Singleton<ActionManager>.Instance.ActionByName.TryGetValue("BuildHut" + floatingQuest.buildLvl, out nextBuildAction);

        if (nextBuildAction != null)
        {
            StartCoroutine(SimulateVillagerWalkingBuilding(floatingQuest.parentTileCoordinates, floatingQuest.buildLvl, nextBuildAction));
        }

    }

    private void OnWorldLoaded()
    {
        isWorldLoaded = true;
        // Scans each tile's children for the temple tag. If several match, the last one found
        // wins.
        foreach (Transform t in tileMap.transform)
        {
            foreach (Transform c in t)
            {
                if (c.CompareTag("temple"))
                {
                    this.templeTileCoordinates = c.GetComponent<Tile>().GetCoordinates();
                }
            }
        }
    }

    private void OnRequestQuestsLoaded(List<RequestQuest> requests)
    {
        this.activeQuestGivers = requests;
    }

    private void OnFloatingRequestQuestsLoaded(List<FloatingRequestQuest> floatingRequests)
    {
        this.floatingRequests = floatingRequests;

        // Loading a temple record sets currentFloatingTempleQuest, so a saved timer resumes
        // polling here.
        if (currentFloatingTempleQuest != null)
        {
            this.InvokeRepeating("CheckTime", 0, 1);
        }
    }


    public GameObject ClaimVillager(string parentCoordinates)
    {
        Transform tile = this.tileMap.transform.Find(parentCoordinates);
        Vector3 pos = tile.position;
        pos.x += -1.8f;
        pos.z += -1.8f;
        // The villager is taken at a point 1.8 units back on x and z from the tile. A null result
        // is only logged and is still returned.
        GameObject villager = Singleton<VillagerController>.Instance.HijackVillager(pos);
        if (villager == null)
        {
            Debug.Log("Couldnt hijack!");
        }
        return villager;
    }

    private bool CompareToGodLvl(int nextBuildLvl)
    {
        // Example: build level 3 compares the god level against godLevelRequired[2]. A build level
        // of 0, or one past the end of the list, throws.
        return Singleton<ResourceManager>.Instance.GetResource(Resource.levelName).Amount >= this.godLevelRequired[nextBuildLvl - 1];

    }

    public IEnumerator SimulateVillagerWalkingBuilding(string coordinates, int buildingLvl, Action action)
    {
        // Waits a tenth of a second before spawning.
        yield return new WaitForSeconds(0.1f);
        GameObject villager = SpawnVillager(coordinates);
        CreateBuildRequest(villager, buildingLvl, action);
    }


    public GameObject SpawnVillager(string parentCoordinates)
    {
        // The tile is found by name among the map's children, so the coordinates string must match
        // the tile object's name.
        Transform tile = this.tileMap.transform.Find(parentCoordinates);
        Vector3 pos = tile.position;
        pos.x += -1.8f;
        pos.y += 0.1f;
        pos.z += -1.8f;
        // The villager prefab is placed at an offset of (-1.8, 0.1, -1.8) from the tile and
        // parented to it.
        GameObject villager = Instantiate(Resources.Load("Villagers/QuestVillager", typeof(GameObject)), pos, Quaternion.Euler(0, 0, 0)) as GameObject;

        villager.transform.parent = tile;


        // Example: for a tile at y 0, the head sits at y 1.3 and the body at y 1.8, both as
        // children of the villager.
        pos.y += 1.2f;
        GameObject head = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        head.transform.parent = villager.transform;
        head.transform.position = pos;
        head.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        head.renderer.material = Resources.Load("Materials/Desert 2", typeof(Material)) as Material;
        pos.y += 0.5f;
        GameObject body = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
        body.transform.parent = villager.transform;
        body.transform.position = pos;
        body.transform.localScale = new Vector3(0.2f, 0.3f, 0.2f);
        body.renderer.material = Resources.Load("Materials/Desert 2", typeof(Material)) as Material;



        return villager;
    }

    public BuildingRequestQuest CreateBuildRequest(GameObject villager, int buildingLvl, Action action)
    {
        BuildingRequestQuest quest = null;
        // With a null action the villager is destroyed and null is returned.
        if (action != null)
        {
            quest = villager.AddComponent<BuildingRequestQuest>();
            activeQuestGivers.Add(quest);
            quest.InitializeRequest(action, buildingLvl);
        }
        else
        {
            Destroy(villager);
        }
        return quest;

    }

    public TempleRequestQuest CreateTempleRequest(GameObject villager, string actionName = "")
    {
        TempleRequestQuest quest;
        Action action;
        // An empty name picks a random action for the current god level; a saved name is looked up
        // directly and throws if it is unknown.
        if (actionName.Equals(string.Empty))
        {
            action = GetRandomAction();
            actionName = action.Name;
        }
        else
        {
            action = Singleton<ActionManager>.Instance.ActionByName[actionName];
        }

        quest = villager.AddComponent<TempleRequestQuest>();


        quest.TempleRequestComplete += OnTempleRequestComplete;
        Tile templeTile = tileMap.templePosition.GetComponent<Tile>();
        // The quest opens when the temple tile is clicked. Accepting unhooks it and drops it from
        // activeQuestGivers.
        templeTile.TileClicked += quest.OnTileClicked;
        quest.RequestAccepted += delegate { templeTile.TileClicked -= quest.OnTileClicked; activeQuestGivers.Remove(quest); };

        activeQuestGivers.Add(quest);

        // Initialized last, after all listeners are in place.
        quest.InitializeRequest(action, actionName);

        return quest;
    }

    private void FirstTempleRequest()
    {
        GameObject villager = SpawnVillager(this.templeTileCoordinates);
        CreateTempleRequest(villager);
    }


    private void OnTempleRequestComplete()
    {
        // Example: with the default of 1 minute, the next temple request becomes due one minute
        // after confirmation.
        FloatingTempleRequestQuest floating = new FloatingTempleRequestQuest(templeTileCoordinates, System.DateTime.Now.AddMinutes(this.timeBetweenRequestsMinutes));
        floatingRequests.Add(floating);
        currentFloatingTempleQuest = floating;
        this.InvokeRepeating("CheckTime", 0, 1);
    }



    private Action GetRandomAction()
    {
        // Integer Random.Range excludes its upper bound, so the index falls in 1 to
        // numberOfRequestsPerLvl. A god level outside 2 to maxGodLvl has no table entry and
        // throws.
        return randomRequests[Singleton<ResourceManager>.Instance.GetResource(Resource.levelName).Amount][Random.Range(1, numberOfRequestsPerLvl + 1)];
    }

    private void GetRandomRequests()
    {
        string lvl = "Lvl";
        string randomRequest = "RandomRequest";

        for (int i = 2; i <= maxGodLvl; ++i)
        {
            randomRequests.Add(i, new Dictionary<int, Action>());
            for (int j = 1; j <= numberOfRequestsPerLvl; ++j)
            {

                // Example: level 3 with index 2 reads the action named Lvl3RandomRequest2.
                randomRequests[i].Add(j, Singleton<ActionManager>.Instance.ActionByName[lvl + (i) + randomRequest + (j)]);
            }
        }
    }

    private void CheckTime()
    {
        // Once due, polling stops, the timer is removed from the saved floating list, and a new
        // temple villager and request appear.
        if (currentFloatingTempleQuest.whenToShowRequest < DateTime.Now)
        {
            CancelInvoke("CheckTime");
            floatingRequests.Remove(currentFloatingTempleQuest);
            currentFloatingTempleQuest = null;
            GameObject villager = SpawnVillager(this.templeTileCoordinates);
            CreateTempleRequest(villager);
        }

    }


}
