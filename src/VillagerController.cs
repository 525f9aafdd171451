using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class VillagerController : Singleton<VillagerController> {

    [SerializeField]
    private GameObject villagerPrefab;
    private List<GameObject> villagerList;
    [SerializeField]
    private float effectRadius = 6.0f; // the effect radius. Smaller values should increase the player interaction with this game mechanic

    protected override void Awake() {
        base.Awake();        
        Singleton<PersistenceController>.Instance.VillagersLoaded += OnVillagersLoaded;
        Singleton<ActionManager>.Instance.ActionStarted += OnCloudAction;
        Singleton<ResourceManager>.Instance.ResourceChanged += ControlVillagerPopulation;
    }

    public void OnVillagersLoaded(List<GameObject> villagersLoaded)
    {
        this.villagerList = villagersLoaded;
    }


    public void AddVillager(GameObject villager)
    {
        this.villagerList.Add(villager);
    }

    public void RemoveVillager()
    {
        
    }
    public List<GameObject> GetVillagerList()
    {
        return villagerList;
    }

    /// <summary>
    /// Finds the closest idle villager (not busy). 
    /// Will return null at worst, meaning no villagers are idle
    /// </summary>
    /// <param name="targetPosition"></param>
    /// <returns></returns>
    private GameObject FindClosestIdleVillager(Vector3 targetPosition) {
        float minDistance = Mathf.Infinity; 
        GameObject closestVillager = null;
        foreach (GameObject villager in this.villagerList) {
            float distanceToVillager = Vector3.Distance(targetPosition, villager.transform.position);
            if (distanceToVillager < minDistance && villager.GetComponent<AI>().IsIdle()) { 
                minDistance = distanceToVillager;
                closestVillager = villager;
            }
        }
        return closestVillager;
    }

    public GameObject HijackVillager(Vector3 hijackerPosition) {
        return FindClosestIdleVillager(hijackerPosition);
    }
    
    // Commands a villager to go and do something
    public void CommandVillager(AI victim, List<AIAction> actions) {       
        victim.HijackVillager(actions);
    }

    public List<GameObject> FindVillagersInRange(Vector3 centerOfActionPosition) {
        List<GameObject> candidates = new List<GameObject>();

        // based on minimum range get all villagers and return a list of candidates that can be commanded.
        foreach (GameObject villager in this.villagerList) {
            float villagerDistance = Vector3.Distance(centerOfActionPosition, villager.transform.position);
            if (villagerDistance <= effectRadius && villager.GetComponent<AI>().IsIdle()) {
                candidates.Add(villager);
            }
        }

        return candidates;
    }

    public void OnCloudAction(Action action, Tile tile)
    {
        if (!action.Name.Equals("LightningField") && !action.Name.Equals("LightningVillage") && !action.Name.Equals("LightningGrass") && !action.Name.Equals("LightningForest") && !action.Name.Equals("LightningWater") && action.Name.Equals("LightningDecoration")) {
        }
    }

    // This should control the population growth and spawning the villagers as showcased in the game
    private void ControlVillagerPopulation(Resource oldResource, Resource newResource) {
        if (newResource.Name == Resource.populationName) {
            // Population has decreased and we remove a villager
            if (oldResource.Amount > newResource.Amount) {
                RemoveVillager();
            }
            else {
                // find how many villages should be present after the growth in population
                int totalVillagers = Mathf.FloorToInt(((newResource.Amount) / 4f));

                // spawn villagers
                if (totalVillagers > villagerList.Count) {
                    for (int i = villagerList.Count; i < totalVillagers; i++) {
                        SpawnVillager();
                    }                    
                }

            }
        }
    }

    public void SpawnVillager() {
        GameObject villager = Instantiate(villagerPrefab);
        villager.transform.parent = GameObject.FindGameObjectWithTag("mobs").transform;
        Transform templeTransform = GameObject.FindGameObjectWithTag("temple").transform;

        // Based on the height of the villager (usually 2 / 2 = 1 height) we offset the villagers position by its height / 2 on the Y-axis (upwards). 
        // This is based on the fact that the pivot point of the villager is in the center of the character control (capsule according to Unity).
        // This will ensure that the villager never spawns in the ground if the pivot point is in the center.
        // If the villager is really large this does wreck the position of the spawned villager and force them to spawn above the temple.
        Vector3 villagerPosition = templeTransform.position;
        villagerPosition.y = villager.GetComponent<CharacterController>().height / 2;
        villager.transform.position = villagerPosition;
        villagerList.Add(villager);
    }


}
