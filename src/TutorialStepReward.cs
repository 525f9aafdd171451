/// <summary>
/// Tutorial step reward.
/// Every step can have several rewards.
/// </summary>
public class TutorialStepReward : IXmlStorable<TutorialStepRewardXml>
{
	/// <summary>
	/// May be null or hold a non-positive amount, in which case Reward gives nothing.
	/// </summary>
	Resource resource; // Resource to be rewarded

	public TutorialStepReward()
	{
	}

	public TutorialStepReward(TutorialStepRewardXml xml)
	{
		Load(xml);
	}

	public TutorialStepReward(Resource resource)
	{
		this.resource = resource;
	}

	/// <summary>
	/// Rewards the player with the rewarding resource.
	/// </summary>
	public void Reward()
	{
		// Example: a resource with Amount 5 is added to the player's resources; one with Amount 0
		// is skipped.
		if (resource != null && resource.Amount > 0)
		{
			ResourceManager.Instance.AddResource(resource, false);
		}
	}

	/// <summary>
	/// Loads the specified XML file.
	/// </summary>
	/// <param name="xml">File to load information from.</param>
	public void Load(TutorialStepRewardXml xml)
	{
		// Builds a new Resource from the xml, replacing any previous one; none if the xml has none.
		resource = xml.resourceXml != null ? new Resource(xml.resourceXml) : null;
	}

	/// <summary>
	/// Saves the current state to XML.
	/// </summary>
	/// <param name="xml">Save file to add information to.</param>
	/// <returns>The possibly modified save file.</returns>
	public TutorialStepRewardXml Save(TutorialStepRewardXml xml = null)
	{
		if (xml == null)
		{
			xml = new TutorialStepRewardXml();
		}

		xml.resourceXml = resource != null ? resource.Save() : null;

		return xml;
	}
}
