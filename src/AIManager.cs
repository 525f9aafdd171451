/*
 * Hands out villager jobs. Grass or hut tile actions, a world load and god level changes all lead
 * to AssignVillager. AssignVillager takes a villager from VillagerController, or queues the tile
 * until AI.SetAction reports an idle villager through OnAvailableVillager. A once-a-second timer
 * starts one temple offering at a time, and a resource tile that enters Harvesting gets a
 * move-and-harvest job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Controller that manages the behavior of villagers (AIs) in the game
/// </summary>
public class AIManager : Singleton<AIManager>
{

    /// <summary>
    /// Stays true from a successful temple quest start until its TempleAction reports Done, and the
    /// quest timer is paused meanwhile.
    /// </summary>
    private bool templeQuestStarted;
    private Tile templeTile;
    private float timeSinceQuest;
    private Dictionary<int, List<Action>> randomRequests;
    private bool isTutorialFinished;
    /// <summary>
    /// Coordinates of tiles waiting for a free villager, in "x/z" form, each held at most once.
    /// </summary>
    private Queue<string> pendingTiles = new Queue<string>();

    protected override void Awake()
    {
        base.Awake();
        ActionManager.Instance.ActionEnded += OnActionEnded;
        PersistenceController.Instance.WorldLoaded += OnWorldLoaded;
        ResourceManager.Instance.ResourceChanged += OnResourceChanged;
        TutorialController.Instance.TutorialFinished += OnTutorialFinished;
    }

    private void Start()
    {
        BuildRandomRequests();
        // CheckTempleQuest is looked up by its name string, so renaming the method breaks the
        // repeating call.
        InvokeRepeating("CheckTempleQuest", 0.0f, 1.0f);

    }

    private void OnTutorialFinished()
    {
        isTutorialFinished = true;
    }

    private void CheckTempleQuest()
    {
        if (templeQuestStarted)
            return;

        // Ticks are counted before the tutorial ends as well, so once ten have passed a quest
        // starts on the first tick after TutorialFinished.
        timeSinceQuest += 1.0f;
        if (timeSinceQuest >= 10.0f && isTutorialFinished)
        {
            StartTempleQuest();
        }
    }
    private void StartTempleQuest()
    {
        // The level must be a key from 1 to 5 built by BuildRandomRequests, or the lookup throws.
        int level = ResourceManager.Instance.GetResource(Resource.levelName).Amount;

        List<Action> levelRequests = randomRequests[level];
        // Integer Random.Range excludes its upper bound, so this picks an index from 0 to Count -
        // 1.
        Action randomAction = levelRequests[UnityEngine.Random.Range(0, levelRequests.Count)];
        GameObject villager = VillagerController.Instance.HijackVillager(templeTile.transform.position);

        // Without a free villager the timer is not reset, so the next tick tries again.
        if (villager == null)
            return;

        timeSinceQuest = 0.0f;
        templeQuestStarted = true;

        AI ai = villager.GetComponent<AI>();
        List<AIAction> villagerActions = new List<AIAction>();
        villagerActions.Add(new MoveToAction(ai, true, templeTile.transform.position));
        TempleAction templeAction = new TempleAction(ai, true, templeTile, randomAction);
        // Any Done from the TempleAction clears the flag, whether it succeeded or not.
        templeAction.Done += OnTempleActionDone;
        villagerActions.Add(templeAction);

        VillagerController.Instance.CommandVillager(ai, villagerActions);
    }


    private void OnTempleActionDone(object sender, DoneEventArgs e)
    {
        templeQuestStarted = false;
    }

    /// <summary>
    /// Returns the first TempleTile found among the map's grandchildren, or null if there is none.
    /// </summary>
    private Tile GetTempleTile()
    {
        foreach (Transform column in Map.Instance.transform)
        {
            foreach (Transform tileTransform in column)
            {
                var tile = tileTransform.GetComponent<Tile>();
                if (tile is TempleTile)
                {
                    return tile;
                }   
            }
        }

        return null;
    }

    private void BuildRandomRequests()
    {

        string levelPrefix = "Lvl";
        string requestInfix = "RandomRequest";


        randomRequests = new Dictionary<int, List<Action>>();
        for (int lvl = 1; lvl <= 5; lvl++)
        {
            randomRequests.Add(lvl, new List<Action>());
            for (int i = 1; i <= 3; i++)
            {
                
                // Names follow "Lvl" + level + "RandomRequest" + index, so level 2 and index 3
                // give "Lvl2RandomRequest3". A missing name throws from the dictionary.
                randomRequests[lvl].Add(ActionManager.Instance.ActionByName[levelPrefix + lvl + requestInfix + i]);
            }
            
        }
    }

    private void OnResourceChanged(Resource oldResource, Resource newResource)
    {
        // Resource changes during world loading are ignored, because OnWorldLoaded checks all
        // tiles once at the end.
        if (!GameController.Instance.AfterWorldLoaded)
            return;

        if (newResource.Name.Equals(Resource.levelName))
        {
            OnGodLevel(newResource.Amount);
        }
    }

    /// <summary>
    /// Parses "x/z" coordinates: "3/7" gives GetTile(3, 7), and parts that are not numbers throw.
    /// </summary>
    private Tile FindTile(string coords)
    {
        string[] vals = coords.Split('/');
        int x = Convert.ToInt32(vals[0]);
        int z = Convert.ToInt32(vals[1]);

        return Map.Instance.GetTile(x, z);

    }


    
    public void OnActionEnded(Action action, string coords)
    {
        // should only care about grass tiles and buildings tiles
        Tile modifiedTile = FindTile(coords);
        // The coordinates are parsed before this filter, so they must be valid even for actions
        // that get ignored.
        if (!action.Name.Equals("Grass") &&
            !action.Name.StartsWith("BuildHut") &&
            !action.Name.Equals("TutorialGround1ToGrass")) 
        {
            
            return;
        }


        // village tiles already at the current god level need no villager
        if (action.ResultLevel >= ResourceManager.Instance.GetResource(Resource.levelName).Amount && action.ResultType.Equals("VillageTile"))
        {
            // do nothing
            return;
        }


        //check if the tile is final stage (5)
        if (modifiedTile.Level >= 5)
        {
            // do nothing
            return;
        }



        AssignVillager(modifiedTile);
    }
    /// <summary>
    /// Falls back to the pending queue when VillagerController returns no villager.
    /// </summary>
    private void AssignVillager(Tile tile)
    {
        GameObject villager = VillagerController.Instance.HijackVillager(tile.transform.position);
        if (villager == null)
        {
            TryToAdd(tile.GetCoordinates());
            
        }
        else
        {
            ActivateQuest(tile, tile.GetCoordinates(), villager);
        }
    }

    /// <summary>
    /// The scan keeps duplicates out, because CheckAllTiles can reach the same tile again on every
    /// level change.
    /// </summary>
    private void TryToAdd(string coords)
    {
        //check if already exist ... this can happen and produce many warnings
        foreach (string coor in pendingTiles)
        {
            if (coor.Equals(coords))
            {
                return;
            }
        }
        pendingTiles.Enqueue(coords);
    }
    

    /// <summary>
    /// Caches the temple tile that every temple quest uses, assigns villagers to all open tiles,
    /// then fills the random-walk destinations.
    /// </summary>
    public void OnWorldLoaded()
    {
        templeTile = GetTempleTile();
        CheckAllTiles();
        MoveRandomAction.UpdatePossibleTiles();
    }

    private void CheckAllTiles()
    {
        foreach (Transform column in Map.Instance.transform)
        {
            foreach (Transform tileTransform in column)
            {
                var tile = tileTransform.GetComponent<Tile>();

                // The candidates are every grass tile, plus village tiles below level 5 that are
                // also below the god level. At god level 3 a level 2 village tile is assigned and
                // a level 3 one is not.
                if ((tile is VillageTile && tile.Level < 5) || tile is GrassTile)
                {
                    if (tile is VillageTile && tile.Level >= ResourceManager.Instance.GetResource(Resource.levelName).Amount) 
                    {
                        //only case it skips assigning explorers to tiles with type VillageTile!
                        continue;
                    }
                    // Tiles whose action is still running are left to OnActionEnded, if that
                    // action passes its filter.
                    if (tile.currentAction != null)
                    {
                        continue;
                    }
                   
                    AssignVillager(tile);
                    
                }
            }
        }
    }

    /// <summary>
    /// CheckAllTiles reads the current level from ResourceManager itself.
    /// </summary>
    private void OnGodLevel(int newLevel) //newLevel is the new value of appeasement
    {
        CheckAllTiles();
    }


    /// <summary>
    /// Reached from AI.SetAction whenever a villager starts an idle-type action, and pending tiles
    /// are served first in, first out.
    /// </summary>
    public void OnAvailableVillager(GameObject villager)
    {
        if (pendingTiles.Count == 0)
            return;

        string coords = pendingTiles.Dequeue();
        Tile tile = FindTile(coords);
        ActivateQuest(tile, coords, villager);
    }

    public void OnTileActionFinished(Action action, Tile currentTile)
    {
    }

    /// <summary>
    /// Builds a job that walks beside the tile, runs the QuestAction, then runs a BuildAction that
    /// ends when the tile's BuildHut action finishes.
    /// </summary>
    private static void ActivateQuest(Tile currentTile, string coords, GameObject villager)
    {
        AI ai = villager.GetComponent<AI>();
        
        var actions = new List<AIAction>
                          {
                              new MoveToAction(ai, true, currentTile.transform.position),
                              new QuestAction(ai, true, coords),
                              new BuildAction(ai, true, currentTile.GetCoordinates()) 
                          };

        VillagerController.Instance.CommandVillager(ai, actions);
    }

    /// <summary>
    /// Only the change into Harvesting starts a job, and with no free villager the harvest is not
    /// queued.
    /// </summary>
    public void OnTileStageChanged(ResourceTile tile, ResourceTileStage newstage)
    {
        if (newstage != ResourceTileStage.Harvesting)
            return;

        GameObject villager = VillagerController.Instance.HijackVillager(tile.transform.position);
        if (villager == null)
            return;

        AI ai = villager.GetComponent<AI>();
        
        
        // The resource name picks the harvest animation and tool. A cancelled tile action with
        // that same name interrupts the harvest.
        var actions = new List<AIAction>
                          {
                              new MoveToAction(ai, true, tile.transform.position),
                              new HarvestAction(ai, true, tile, tile.GetGeneratedResourceName())

                              
                          };

        VillagerController.Instance.CommandVillager(ai, actions);
    }
}
