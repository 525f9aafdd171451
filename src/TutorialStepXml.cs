/*
 * Holds the saved state of one tutorial step in a form XmlSerializer can read and write: its slide
 * position, its state, an optional action prefab name, one trigger, its slide lists, rewards and
 * restricted actions. Create passes the whole object to the TutorialStep constructor, which builds
 * the runtime step from these fields.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

public class TutorialStepXml
{
	
	public int currentSlide; // Which slide in the tutorial that is currently active
	
	public TutorialStep.TutorialStepState state; // Current state of this step
	
	public string actionPrefabName; // If set this step will instantiate an action prefab and use it as/in the action mask

	public bool showPreslideDuringAction; // Instead of showing the preslide info in the tutorial info popup, show this slide overlayed on the action mask
	
	/// <summary>
	/// The trigger field is declared as the base type, so each subclass it may hold is listed here.
	/// The serializer then writes and reads each subclass under its own element name and restores
	/// the right type when loading.
	/// </summary>
	[XmlElement(typeof(TutorialStepResourceTriggerXml))]
	[XmlElement(typeof(TutorialStepCloudPressedTriggerXml))]
	[XmlElement(typeof(TutorialStepBlankTriggerXml))]
	[XmlElement(typeof(TutorialStepTriggerXml))]
	[XmlElement(typeof(TutorialStepActionTriggerXml))]
	[XmlElement(typeof(TutorialStepCloudReleasedTriggerXml))]
	[XmlElement(typeof(TutorialStepCloudSelectedTriggerXml))]
	public TutorialStepTriggerXml trigger; // A trigger connected to this tutorial step. A step can only have one trigger.
	
	public List<TutorialInfoSlideXml> preSlides; // Slides displayed before the action section (mask)
	
	public List<TutorialInfoSlideXml> postSlides; // Slides displayed after the action section (mask), usually not used
	
	public List<TutorialStepRewardXml> rewards; // Rewards given to the user during this task.

	public List<string> restrictedActions; // What builds this step will allow to be moved, collecting resources etc // not changeable during tutorial
	
	#region Constructors
	
	// Needed by XML-serializer
	public TutorialStepXml()
	{	
	}
	
	#endregion

	#region Public methods

	/// <summary>
	/// Passes this object itself to the runtime step, so any field changed before this call shapes
	/// the new TutorialStep.
	/// </summary>
	public TutorialStep Create()
	{
		return new TutorialStep(this);
	}
	
	#endregion
}
