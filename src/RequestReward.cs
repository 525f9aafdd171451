/*
 * Rewards attached to requests, with the amount and resource name kept on the base. When awarded,
 * ResourceReward adds the amount to the named resource through ResourceManager. It also copies
 * both fields to and from a ResourceRewardXml record. The base Load does nothing, and the base
 * Save just returns whatever record it is given.
 */
using UnityEngine;
using System.Xml.Serialization;

public abstract class RequestReward : IXmlStorable<RequestRewardXml>
{
    public int amount;
    public string resourceName;

    public abstract void Award();

    protected RequestReward()
    {
    }

    public virtual void Load(RequestRewardXml intermediate)
    {
    }

    public virtual RequestRewardXml Save(RequestRewardXml intermediate = null)
    {
        return intermediate;
    }
}


public class ResourceReward : RequestReward
{

    public ResourceReward()
    {
    }

    public override void Award()
    {
        Debug.Log(string.Format("Awarding {0} of {1}", amount, resourceName));
        Singleton<ResourceManager>.Instance.AddResource(resourceName, amount, false);
    }



    public override void Load(RequestRewardXml intermediate)
    {
        base.Load(intermediate);

        ResourceRewardXml resourceIntermediate = (ResourceRewardXml)intermediate;
        amount = resourceIntermediate.amount;
        resourceName = resourceIntermediate.resourceName;
    }

    public override RequestRewardXml Save(RequestRewardXml intermediate = null)
    {
        if (intermediate == null)
        {
            // Creates the record when called with none, which is how Request.Save calls it.
            intermediate = new ResourceRewardXml();
        }
        base.Save(intermediate);


        ResourceRewardXml resourceIntermediate = (ResourceRewardXml)intermediate;

        resourceIntermediate.amount = this.amount;
        resourceIntermediate.resourceName = this.resourceName;

        return resourceIntermediate;
    }
}
