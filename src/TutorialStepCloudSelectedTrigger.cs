/*
 * Fires on every cloud selection once Activate has subscribed to CloudManager.OnCloudSelected,
 * whichever cloud it is; TutorialStep reacts only to one that arrives during Action. With no
 * state, Load does nothing and Save only supplies a TutorialStepCloudSelectedTriggerXml.
 */
using UnityEngine;

/// <summary>
/// Tutorial step cloud selected trigger. Will listen to the first cloud selection after the step has been
/// activated. Used for selecting actions like the harvesting, as the harvesting action differs depending
/// on the tile that one clicks.
/// </summary>
public class TutorialStepCloudSelectedTrigger : TutorialStepTrigger
{
	public TutorialStepCloudSelectedTrigger()
	{
	}

	public override void Activate()
	{
		// Listen in to cloud selection
		CloudManager.Instance.OnCloudSelected += OnCloudSelected;
	}

	/// <summary>
	/// The selected transform is not inspected.
	/// </summary>
	void OnCloudSelected(Transform cloudTransform)
	{
		OnTrigger();
	}

	/// <summary>
	/// Loads the specified XML file.
	/// </summary>
	/// <param name="xml">File to load information from.</param>
	public override void Load(TutorialStepTriggerXml xml)
	{
		// Nothing really to do here
	}

	/// <summary>
	/// Saves the current state to XML.
	/// </summary>
	/// <param name="xml">Save file to add information to.</param>
	/// <returns>The possibly modified save file.</returns>
	public override TutorialStepTriggerXml Save(TutorialStepTriggerXml xml = null)
	{
		// Nothing really to do here
		return xml ?? new TutorialStepCloudSelectedTriggerXml();
	}
}
