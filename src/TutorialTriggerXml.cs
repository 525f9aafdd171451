/*
 * Defines saved trigger settings as an abstract base with subclasses for a timer, a harvested
 * resource and a released cloud. Each subclass turns itself into its runtime trigger by passing
 * itself to that trigger's constructor.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// Main class for triggers, has the basic properties that all
/// trigger types have in common. Also contains an abstract
/// creation method that all specific types need to implement.
/// </summary>
public abstract class TutorialTriggerXml
{
    /// <summary>
    /// This flag is on the base class, so every trigger type saves it in the same way.
    /// </summary>
    public bool triggered;
	/// <summary>
	/// Each subclass returns the runtime trigger that matches its own type, built from its own
	/// fields.
	/// </summary>
	public abstract TutorialTrigger Create();
}

/// <summary>
/// Timer trigger, triggers when the specified time has
/// passed.
/// </summary>
public class TutorialTimeTriggerXml : TutorialTriggerXml
{
	public double timeLeft; // Time until this trigger is triggered, when this time is 0 or lower the trigger triggers

    public TutorialTimeTriggerXml()
    {

    }

    public override TutorialTrigger Create()
	{
		return new TutorialTimeTrigger(this);
	}
}

/// <summary>
/// Trigger that checks if a certain amount of a certain resource
/// has been harvested.
/// </summary>
public class TutorialResourceTriggerXml : TutorialTriggerXml
{
	public bool inOneHarvest;
	public ResourceXml resourceXml;
	public int harvested; // How much more of the resource is needed until this trigger is triggered

    public TutorialResourceTriggerXml()
    {

    }

    public override TutorialTrigger Create()
	{
		return new TutorialResourceTrigger(this);
	}
}

/// <summary>
/// This class declares no constructor, so its default parameterless one is the one the XML
/// serializer uses.
/// </summary>
public class TutorialCloudReleasedTriggerXml : TutorialTriggerXml
{
	public List<string> validTypes;
	
	public override TutorialTrigger Create()
	{
		return new TutorialCloudReleasedTrigger(this);
	}
}
