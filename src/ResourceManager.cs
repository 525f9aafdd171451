/*
 * Keeps every resource in a Hashtable keyed by name and creates a zero entry the first time a name
 * is looked up. AddResource applies changes after checking the limits and raises ResourceChanged
 * with a copy taken before the change and the stored resource after it. When the persistence layer
 * loads resources, the table is cleared and refilled through AddResource, so listeners receive an
 * event for each loaded resource.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ResourceManager : Singleton<ResourceManager>
{
    public delegate void ResourceChangedHandler(Resource oldResource, Resource newResource);
    public event ResourceChangedHandler ResourceChanged;

    private Hashtable resources;

    protected override void Awake()
    {
        base.Awake();
        resources = new Hashtable();

        PersistenceController.Instance.ResourcesLoaded += new PersistenceController.ResourcesLoadedHandler(OnResourcesLoaded);
    }

    public bool AddResource(string name, int amount, bool allowNegative = false)
    {
        // The lookup creates a zero entry for an unknown name even if the add is then rejected.
        Resource resource = GetResource(name);
        // This snapshot lets handlers see the old amount. The second argument passed to the
        // handlers is the live stored object.
        Resource oldResource = new Resource(resource);
        int newAmount = resource.Amount + amount;

        // Level can never go above 5. Example: Level 4 plus 2 gives 6, so the add is rejected
        // without an event.
        if (name.Equals(Resource.levelName) && newAmount > 5)
        {
            return false;
        }

        DebugLog("Attempting to add " + amount + " " + name + "...");

        // Example: 3 Wood plus -5 gives -2, which is rejected unless allowNegative is true.
        if (!allowNegative && newAmount < 0)
        {
            DebugLog("... failure -- current amount: " + resource.Amount);
            return false;
        }

        resource.Amount = newAmount;
        
        if (ResourceChanged != null)
        {
            ResourceChanged(oldResource, resource);
        }

        DebugLog("... success -- new amount: " + resource.Amount);
        return true;
    }

    public bool AddResource(Resource res, bool allowNegative = false)
    {
        return AddResource(res.Name, res.Amount, allowNegative);
    }

    public Resource GetResource(string name)
    {
        if (!resources.Contains(name))
        {
            // A missing name gets a stored zero entry, so querying unknown names also adds them to
            // GetResources.
            resources.Add(name, new Resource {Amount = 0, Name = name });
        }
        return resources[name] as Resource;
    }

    public List<Resource> GetResources()
    {
        List<Resource> resourceList = new List<Resource>();
        foreach (var r in resources.Values)
        {
            Resource resource = r as Resource;
            if (resource == null)
            {
                DebugLogError("Value in resources Hashtable is not a Resource!");
                continue;
            }

            resourceList.Add(resource);
        }
        return resourceList;
    }

    public bool HasEnough(string name, int requiredAmount)
    {
        // Like AddResource, this creates a zero entry for an unknown name.
        Resource resource = GetResource(name);
        DebugLog(string.Format("{0} | Needed: {2} | Current: {1}", resource.Name, resource.Amount, requiredAmount));
        if (resource == null || resource.Amount < requiredAmount)
        {
            return false;
        }
        return true;
    }

    private void OnResourcesLoaded(List<Resource> resourceList)
    {
        if (resourceList == null || resourceList.Count <= 0)
        {
            DebugLogError("The loaded resource list is empty!");
        }
        else
        {
            // After Clear, each AddResource starts from a zero entry, so the stored amount equals
            // the loaded amount. The same checks apply, so a loaded negative amount or a Level
            // above 5 is rejected and stays 0.
            resources.Clear();
            foreach (Resource res in resourceList)
            {
                AddResource(res);
                DebugLog(string.Format("Resource: {1} {0}", res.Name, res.Amount));
            }
        }
    }

}
