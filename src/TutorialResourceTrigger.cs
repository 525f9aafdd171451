/*
 * Fires once when a named resource has increased by a set amount, counted across changes or within
 * a single change. Unlike the step resource trigger it subscribes to
 * ResourceManager.ResourceChanged in every constructor, so counting starts as soon as the object
 * exists, and it stops reacting once triggered is set. The running total and the triggered flag
 * are saved, so progress survives a reload.
 */
using System;
using UnityEngine;

/// <summary>
/// Tutorial resource trigger. Triggers either when a player
/// has converted a resource (one time or accumulatively), or
/// has an specified amount of resources.
/// </summary>
public class TutorialResourceTrigger : TutorialTrigger
{
	bool inOneHarvest; // True if the resource must be attained in one click, false for many
	Resource resource; // The resource to be obtained
	int harvested; // The amount harvested already

	public TutorialResourceTrigger()
	{
		ResourceManager.Instance.ResourceChanged += OnResourceChanged;
	}

	public TutorialResourceTrigger(TutorialResourceTriggerXml xml)
	{
		// Load runs before subscribing, so the restored total and flag are in place before the
		// first change arrives.
		Load(xml);
		ResourceManager.Instance.ResourceChanged += OnResourceChanged;
	}

	public TutorialResourceTrigger(string resourceName, int minAmountDifference, bool inOneHarvest, bool triggered = false)
	{
		resource = new Resource
		{
			Name = resourceName,
			Amount = minAmountDifference
		};
		harvested = 0;
		this.inOneHarvest = inOneHarvest;
		this.triggered = triggered;
		ResourceManager.Instance.ResourceChanged += OnResourceChanged;
	}

	void OnResourceChanged(Resource oldResource, Resource newResource)
	{
		// Also ignores every change after firing.
		if (!Singleton<GameController>.Instance.AfterWorldLoaded || triggered || !newResource.Name.Equals(resource.Name))
			return;

		// Example with a target of 10: accumulating, changes of +6 and +4 reach 10 and fire; in
		// one-harvest mode only a single change of at least 10 fires.
		int diff = newResource.Amount - oldResource.Amount;

		if (!inOneHarvest)
		{
			harvested += diff;
		}
		else
		{
			harvested = diff;
		}
		if (harvested >= resource.Amount)
		{
			OnTrigger();
		}
	}

	/// <summary>
	/// Loads the specified XML file.
	/// </summary>
	/// <param name="xml">File to load information from.</param>
	public override void Load(TutorialTriggerXml xml)
	{
		base.Load(xml);
		TutorialResourceTriggerXml resourceXml = xml as TutorialResourceTriggerXml;
		if (resourceXml == null)
		{
			Singleton<TutorialController>.Instance.DebugLogError("Loading a tutorial resource trigger but XML object is not TutorialResourceTriggerXml.");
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
	public override TutorialTriggerXml Save(TutorialTriggerXml xml = null)
	{
		TutorialResourceTriggerXml resourceXml = null;
		if (xml == null)
		{
			resourceXml = new TutorialResourceTriggerXml();
			xml = resourceXml;
		}
		else
		{
			resourceXml = xml as TutorialResourceTriggerXml;
			if (resourceXml == null)
			{
				Singleton<TutorialController>.Instance.DebugLogError("Saving a tutorial resource trigger but XML object is not TutorialResourceTriggerXml.");
				return base.Save(xml);
			}
		}
		resourceXml.inOneHarvest = inOneHarvest;
		resourceXml.resourceXml = resource.Save();
		resourceXml.harvested = harvested;
		return base.Save(xml);;
	}
}
