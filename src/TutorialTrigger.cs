/*
 * Base for the triggers that start whole tutorials, as opposed to the step triggers. Subclasses
 * check their condition in Update or on game events and call OnTrigger, which raises Triggered at
 * most once. The triggered flag is saved and loaded here, and subclasses fill their own xml before
 * calling base.Save.
 */
using System;
using System.Linq;

/// <summary>
/// Tutorial trigger. Used to trigger things in a tutorial. When in all
/// the current tutorial steps the trigger is triggered, then the tutorial will be 
/// deactivated.
/// </summary>
public abstract class TutorialTrigger : IXmlStorable<TutorialTriggerXml>
{
	public event System.Action Triggered;
	protected bool triggered;

	/// <summary>
	/// Loads the specified XML file.
	/// </summary>
	/// <param name="xml">File to load information from.</param>
	public virtual void Load(TutorialTriggerXml xml)
	{
		triggered = xml.triggered;
	}

	/// <summary>
	/// Saves the current state to XML.
	/// </summary>
	/// <param name="xml">Save file to add information to.</param>
	/// <returns>The possibly modified save file.</returns>
	public virtual TutorialTriggerXml Save(TutorialTriggerXml xml = null)
	{
		if (xml == null)
		{
			Singleton<TutorialController>.Instance.DebugLogError("TutorialTrigger.Save: xml == null.");
			// Subclasses always pass a created xml; called with null this returns null.
			return null;
		}
		xml.triggered = triggered;
		return xml;
	}

	protected TutorialTrigger()
	{	}

	/// <summary>
	/// Called on every Monobehaviour Update.
	/// </summary>
	public virtual void Update()
	{
	}

	protected virtual void OnTrigger()
	{
		// With no listener yet, triggered stays false, so a later call can still fire.
		if (Triggered != null && !triggered)
		{
			triggered = true;
			Triggered();
		}
	}
}
