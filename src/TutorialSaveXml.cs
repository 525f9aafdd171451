/*
 * Holds tutorial step data for saving: each class has public fields, a parameterless constructor
 * so it can be created empty and filled, and a Create method that builds the matching runtime
 * object. The step trigger classes share an abstract base whose Create is overridden per subclass,
 * so TutorialStep.Load can rebuild whichever trigger was saved without checking its type. Runtime
 * objects write these through their Save methods and rebuild from them through xml constructors
 * that call Load.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Tutorial info slide xml.
/// Used for serializing tutorial info slides.
/// </summary>
public class TutorialInfoSlideXml
{
	public string text;
	public string spriteFile;

	public TutorialInfoSlideXml()
	{
	}

	/// <summary>
	/// Creates a tutorial info slide from the xml representation.
	/// </summary>
	/// <returns>New tutorial info slide.</returns>
	public TutorialInfoSlide Create()
	{
		return new TutorialInfoSlide(this);
	}
}

/// <summary>
/// Tutorial step reward xml.
/// Used for serializing tutorial step rewards.
/// </summary>
public class TutorialStepRewardXml
{
	/// <summary>
	/// TutorialStepReward.Load builds a new Resource from this.
	/// </summary>
	public ResourceXml resourceXml;

	public TutorialStepRewardXml()
	{
	}

	public TutorialStepRewardXml(ResourceXml resourceXml)
	{
		this.resourceXml = resourceXml;
	}

	/// <summary>
	/// Creates a tutorial step reward from the xml representation.
	/// </summary>
	/// <returns>New tutorial step reward.</returns>
	public TutorialStepReward Create()
	{
		return new TutorialStepReward(this);
	}
}

/// <summary>
/// Tutorial step trigger xml. A base class for more specific step triggers.
/// Used for serializing tutorial step triggers.
/// </summary>
public abstract class TutorialStepTriggerXml
{
	/// <summary>
	/// Protected, so only the concrete trigger xml types can be created.
	/// </summary>
	protected TutorialStepTriggerXml()
	{
	}

	/// <summary>
	/// Creates a specific tutorial step trigger from the xml representation.
	/// </summary>
	/// <returns>New tutorial step trigger.</returns>
	public abstract TutorialStepTrigger Create();
}

/// <summary>
/// Tutorial step action trigger xml.
/// Used for serializing tutorial step action triggers.
/// </summary>
public class TutorialStepActionTriggerXml : TutorialStepTriggerXml
{
	public string actionName;
	/// <summary>
	/// Chooses whether the rebuilt trigger waits for the start, end or cancellation of the action.
	/// </summary>
	public TutorialStepActionTrigger.ActionTrigger actionTrigger;

	public TutorialStepActionTriggerXml()
	{
	}

	/// <summary>
	/// Creates a tutorial step action trigger from the xml representation.
	/// </summary>
	/// <returns>New tutorial step action trigger.</returns>
	public override TutorialStepTrigger Create()
	{
		// The trigger's constructor calls Load with this object, copying name and phase.
		return new TutorialStepActionTrigger(this);
	}
}

/// <summary>
/// Tutorial step blank trigger xml.
/// Used for serializing tutorial step blank triggers.
/// </summary>
public class TutorialStepBlankTriggerXml : TutorialStepTriggerXml
{
	public TutorialStepBlankTriggerXml()
	{
	}

	/// <summary>
	/// Creates a tutorial step blank trigger from the xml representation.
	/// </summary>
	/// <returns>New tutorial step blank trigger.</returns>
	public override TutorialStepTrigger Create()
	{
		// No fields are passed, as the blank trigger has no state.
		return new TutorialStepBlankTrigger();
	}
}

/// <summary>
/// Tutorial step cloud released trigger xml.
/// Used for serializing tutorial step cloud released triggers.
/// </summary>
public class TutorialStepCloudReleasedTriggerXml : TutorialStepTriggerXml
{
	/// <summary>
	/// Tile class names; null or empty accepts any tile.
	/// </summary>
	public List<string> validTypes;

	public TutorialStepCloudReleasedTriggerXml()
	{
	}

	/// <summary>
	/// Creates a tutorial step cloud released trigger from the xml representation.
	/// </summary>
	/// <returns>New tutorial step cloud released trigger.</returns>
	public override TutorialStepTrigger Create()
	{
		return new TutorialStepCloudReleasedTrigger(this);
	}
}

/// <summary>
/// Tutorial step resource trigger xml.
/// Used for serializing tutorial step resource triggers.
/// </summary>
public class TutorialStepResourceTriggerXml : TutorialStepTriggerXml
{
	public bool inOneHarvest;
	public ResourceXml resourceXml;
	/// <summary>
	/// Running total of the increase so far, restored so progress continues after a reload.
	/// </summary>
	public int harvested;

	public TutorialStepResourceTriggerXml()
	{
	}

	/// <summary>
	/// Creates a tutorial step resource trigger from the xml representation.
	/// </summary>
	/// <returns>New tutorial step resource trigger.</returns>
	public override TutorialStepTrigger Create()
	{
		return new TutorialStepResourceTrigger(this);
	}
}

/// <summary>
/// Tutorial step cloud selected trigger xml.
/// Used for serializing tutorial step cloud selected triggers.
/// </summary>
public class TutorialStepCloudSelectedTriggerXml : TutorialStepTriggerXml
{
	public TutorialStepCloudSelectedTriggerXml()
	{
	}

	/// <summary>
	/// Creates a tutorial step cloud selected trigger from the xml representation.
	/// </summary>
	/// <returns>New tutorial step cloud selected trigger.</returns>
	public override TutorialStepTrigger Create()
	{
		// No state, so nothing is passed.
		return new TutorialStepCloudSelectedTrigger();
	}
}

/// <summary>
/// Tutorial step cloud pressed trigger xml.
/// Used for serializing tutorial step cloud pressed triggers.
/// </summary>
public class TutorialStepCloudPressedTriggerXml : TutorialStepTriggerXml
{
	public TutorialStepCloudPressedTriggerXml()
	{
	}

	/// <summary>
	/// Creates a tutorial step cloud pressed trigger from the xml representation.
	/// </summary>
	/// <returns>New tutorial step cloud pressed trigger.</returns>
	public override TutorialStepTrigger Create()
	{
		// No state, so nothing is passed.
		return new TutorialStepCloudPressedTrigger();
	}
}
