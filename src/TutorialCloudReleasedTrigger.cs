/*
 * Fires once when a cloud is released on a tile whose class name is listed in validTypes, or on
 * any tile if the list is null or empty. It subscribes to CloudManager.OnCloudReleasedOnTile in
 * each constructor, so it listens from creation on, and once triggered later releases do nothing.
 * Load and Save carry the list and, through the base class, the triggered flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial cloud released trigger. Triggers when a cloud has released on a tile
/// </summary>
public class TutorialCloudReleasedTrigger : TutorialTrigger
{
	List<string> validTypes; // Valid Tile types ("Lake", "Meadow" etc...)

	public TutorialCloudReleasedTrigger()
	{
		CloudManager.Instance.OnCloudReleasedOnTile += OnCloudReleased;
	}

	public TutorialCloudReleasedTrigger(TutorialCloudReleasedTriggerXml xml)
	{
		// Load first, so validTypes and triggered are restored before any release is handled.
		Load(xml);
		CloudManager.Instance.OnCloudReleasedOnTile += OnCloudReleased;
	}

	public TutorialCloudReleasedTrigger(List<string> validTypes, bool triggered = false)
	{
		this.validTypes = validTypes;
		this.triggered = triggered;
		CloudManager.Instance.OnCloudReleasedOnTile += OnCloudReleased;
	}

	void OnCloudReleased(Transform cloudTransform, Tile tile)
	{
		if (triggered)
			return;
		
		// No types set => all Tiles fit
		if (validTypes == null || validTypes.Count <= 0 || validTypes.Contains(tile.GetType().Name))
		{
			// Matching uses the runtime class name, so a subclass of a listed type only matches if
			// its own name is listed.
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
		TutorialCloudReleasedTriggerXml releasedXml = xml as TutorialCloudReleasedTriggerXml;
		if (releasedXml == null)
		{
			Singleton<TutorialController>.Instance.DebugLogError("Loading a tutorial cloud released trigger but XML object is not TutorialCloudReleasedTriggerXml.");
			return;
		}
		validTypes = releasedXml.validTypes;
	}

	/// <summary>
	/// Saves the current state to XML.
	/// </summary>
	/// <param name="xml">Save file to add information to.</param>
	/// <returns>The possibly modified save file.</returns>
	public override TutorialTriggerXml Save(TutorialTriggerXml xml = null)
	{
		TutorialCloudReleasedTriggerXml releasedXml = null;
		if (xml == null)
		{
			releasedXml = new TutorialCloudReleasedTriggerXml();
			xml = releasedXml;
		}
		else
		{
			releasedXml = xml as TutorialCloudReleasedTriggerXml;
			if (releasedXml == null)
			{
				Singleton<TutorialController>.Instance.DebugLogError("Saving a tutorial cloud released trigger but XML object is not TutorialCloudReleasedTriggerXml.");
				return base.Save(xml);
			}
		}
		releasedXml.validTypes = validTypes;
		return base.Save(xml);;
	}
}
