/*
 * Fires when the player releases a cloud on a tile whose class name is in validTypes. Listening
 * starts only in Activate, when TutorialStep starts this trigger, by subscribing to
 * CloudManager.OnCloudReleasedOnTile. Load and Save hand the list to and from
 * TutorialStepCloudReleasedTriggerXml, and a wrong xml type is logged and leaves the list
 * unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial step cloud released trigger. Will wait for player to release a cloud on some specific tile type.
/// Mostly useful for constructing Concrete Trails.
/// </summary>
public class TutorialStepCloudReleasedTrigger : TutorialStepTrigger
{
	List<string> validTypes;

	public TutorialStepCloudReleasedTrigger()
	{
	}

	public TutorialStepCloudReleasedTrigger(TutorialStepCloudReleasedTriggerXml xml)
	{
		Load(xml);
	}

	public TutorialStepCloudReleasedTrigger(List<string> validTypes)
	{
		this.validTypes = validTypes;
	}

	public override void Activate()
	{
		// Listen to events
		CloudManager.Instance.OnCloudReleasedOnTile += OnCloudReleased;
	}

	/// <summary>
	/// Matching uses tile.GetType().Name, the runtime class name, so a subclass only matches if its
	/// own name is listed; a null or empty list accepts every tile.
	/// </summary>
	void OnCloudReleased(Transform cloudTransform, Tile tile)
	{
		// No types set => all Tiles fit
		if (validTypes == null || validTypes.Count <= 0 || validTypes.Contains(tile.GetType().Name))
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
		TutorialStepCloudReleasedTriggerXml releasedXml = xml as TutorialStepCloudReleasedTriggerXml;
		if (releasedXml == null)
		{
			Singleton<TutorialController>.Instance.DebugLogError("Loading a tutorial step cloud released trigger but XML object is not TutorialStepCloudReleasedTriggerXml.");
			return;
		}
		validTypes = releasedXml.validTypes;
	}

	/// <summary>
	/// Saves the current state to XML.
	/// </summary>
	/// <param name="xml">Save file to add information to.</param>
	/// <returns>The possibly modified save file.</returns>
	public override TutorialStepTriggerXml Save(TutorialStepTriggerXml xml = null)
	{
		TutorialStepCloudReleasedTriggerXml releasedXml = null;
		if (xml == null)
		{
			releasedXml = new TutorialStepCloudReleasedTriggerXml();
			xml = releasedXml;
		}
		else
		{
			releasedXml = xml as TutorialStepCloudReleasedTriggerXml;
			if (releasedXml == null)
			{
				Singleton<TutorialController>.Instance.DebugLogError("Saving a tutorial step cloud released trigger but XML object is not TutorialStepCloudReleasedTriggerXml.");
				return xml;
			}
		}
		releasedXml.validTypes = validTypes;
		return xml;
	}
}
