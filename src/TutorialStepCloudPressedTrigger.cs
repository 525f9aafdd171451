/*
 * Fires on every cloud press once Activate has subscribed to CloudManager.OnCloudPressed,
 * whichever cloud it is; TutorialStep reacts only to one that arrives during Action. With no
 * state, Load does nothing and Save only supplies a press-trigger xml.
 */
using UnityEngine;

/// <summary>
/// Tutorial step cloud pressed trigger. Will listen to the first cloud press after the step has been
/// activated.
/// </summary>
public class TutorialStepCloudPressedTrigger : TutorialStepTrigger
{
	public TutorialStepCloudPressedTrigger()
	{
	}

	public override void Activate()
	{
		// Listen in to cloud presses
		CloudManager.Instance.OnCloudPressed += OnCloudPressed;
	}

	void OnCloudPressed(Transform cloudTransform)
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
		return xml ?? new TutorialStepCloudPressedTriggerXml();
	}
}
