/*
 * Fires once a named resource has gone up by a set amount after the trigger is activated. Activate
 * subscribes to ResourceManager.ResourceChanged; each change to the matching resource becomes a
 * difference, which is either added to a running total or, in one-harvest mode, taken alone, and
 * then compared with the target. The running total is saved and loaded, so progress survives a
 * reload.
 */
using System;

/// <summary>
/// Tutorial step resource trigger. Waits for a player to harvest a resource either in
/// one harvest or a sufficient amount of times.
/// </summary>
public class TutorialStepResourceTrigger : TutorialStepTrigger
{
	bool inOneHarvest;	// True if the resource must be attained in one click, false for many
	Resource resource;	// The resource to be obtained
	int harvested;		// The amount harvested already

	public TutorialStepResourceTrigger()
	{
	}

	public TutorialStepResourceTrigger(TutorialStepResourceTriggerXml xml)
	{
		Load(xml);
	}

	public TutorialStepResourceTrigger(string resourceName, int minAmountDifference, bool inOneHarvest)
	{
		// Amount here holds the required increase, not an amount the player owns.
		resource = new Resource
		{
			Name = resourceName,
			Amount = minAmountDifference
		};
		this.inOneHarvest = inOneHarvest;
		harvested = 0;
	}

	public override void Activate()
	{
		// Listen to resource changes, once however often the trigger is activated
		ResourceManager.Instance.ResourceChanged -= OnResourceChanged;
		ResourceManager.Instance.ResourceChanged += OnResourceChanged;
	}

	/// <summary>
	/// Called when a resource amount changes.
	/// </summary>
	/// <param name="oldResource">Old resource.</param>
	/// <param name="newResource">New resource.</param>
	void OnResourceChanged(Resource oldResource, Resource newResource)
	{
		// Changes while AfterWorldLoaded is false, and changes to other resources, are not
		// counted.
		if (!Singleton<GameController>.Instance.AfterWorldLoaded || !newResource.Name.Equals(resource.Name))
			return;

		int diff = newResource.Amount - oldResource.Amount;

		// Example with a target of 5: accumulating, changes of +2, +2 and +1 reach 5 and fire; in
		// one-harvest mode +2 then +4 never fire, as only the latest 4 is compared. A decrease
		// lowers the accumulated total.
		if (!inOneHarvest)
		{	// Accumulates over all harvests
			harvested += diff;
		}
		else
		{	// Only the latest harvest counts
			harvested = diff;
		}
		// Every further qualifying change fires again; TutorialStep ignores these once it has left
		// Action.
		if (harvested >= resource.Amount)
		{
			OnTrigger();
		}
	}

	/// <summary>
	/// Loads the specified XML file.
	/// </summary>
	/// <param name="xml">File to load information from.</param>
	public override void Load(TutorialStepTriggerXml xml)
	{
		TutorialStepResourceTriggerXml resourceXml = xml as TutorialStepResourceTriggerXml;
		if (resourceXml == null)
		{
			Singleton<TutorialController>.Instance.DebugLogError("Loading a tutorial step resource trigger but XML object is not TutorialStepResourceTriggerXml.");
			return;
		}
		inOneHarvest = resourceXml.inOneHarvest;
		// Replace old resource with new one
		resource = new Resource(resourceXml.resourceXml);
		harvested = resourceXml.harvested;
	}

	/// <summary>
	/// Saves the current state to XML.
	/// </summary>
	/// <param name="xml">Save file to add information to.</param>
	/// <returns>The possibly modified save file.</returns>
	public override TutorialStepTriggerXml Save(TutorialStepTriggerXml xml = null)
	{
		TutorialStepResourceTriggerXml resourceXml = null;
		if (xml == null)
		{
			resourceXml = new TutorialStepResourceTriggerXml();
			xml = resourceXml;
		}
		else
		{
			resourceXml = xml as TutorialStepResourceTriggerXml;
			if (resourceXml == null)
			{
				Singleton<TutorialController>.Instance.DebugLogError("Saving a tutorial step resource trigger but XML object is not TutorialStepResourceTriggerXml.");
				return xml;
			}
		}
		resourceXml.inOneHarvest = inOneHarvest;
		resourceXml.resourceXml = resource.Save();
		resourceXml.harvested = harvested;
		return xml;
	}
}
