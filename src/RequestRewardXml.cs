/*
 * Serializable reward records. Each concrete record's Create builds the matching reward and loads
 * its fields back from the record.
 */
using System.Xml.Serialization;

public abstract class RequestRewardXml
{
    public abstract RequestReward Create();

    protected RequestRewardXml()
    {
    }
}

public class ResourceRewardXml : RequestRewardXml
{
    public int amount;
    public string resourceName;

    public ResourceRewardXml()
    {

    }

    public override RequestReward Create()
    {
        RequestReward reward = new ResourceReward();
        reward.Load(this);
        return reward;
    }
}
