/*
 * Base for the triggers that end a step's action phase. TutorialStep subscribes its OnValidAction
 * to Trigger and then calls Activate, where subclasses hook into the game events they watch; when
 * their condition holds they call OnTrigger, which raises Trigger. The action hooks do nothing
 * here, so only subclasses that react to actions override them. Each subclass saves to and loads
 * from its own subclass of TutorialStepTriggerXml.
 */
using System;

/// <summary>
/// Abstract tutorial step trigger. A trigger is prompted for one
/// step of a tutorial. Once the trigger is activated, it fires an
/// event to let the player advance from the action step of the 
/// step.
/// </summary>
public abstract class TutorialStepTrigger : IXmlStorable<TutorialStepTriggerXml>
{
	// Triggered to tell the tutorial
	// the player has succeeded in an action.
	public event System.Action Trigger;

	/// <summary>
	/// Loads the specified XML file.
	/// </summary>
	/// <param name="xml">File to load information from.</param>
	public abstract void Load(TutorialStepTriggerXml xml);

	/// <summary>
	/// Saves the current state to XML.
	/// </summary>
	/// <param name="xml">Save file to add information to.</param>
	/// <returns>The possibly modified save file.</returns>
	public abstract TutorialStepTriggerXml Save(TutorialStepTriggerXml xml = null);

	protected TutorialStepTrigger()
	{	}

	/// <summary>
	/// Called when the trigger condition fulfills. Calls Trigger to notify
	/// the tutorial.
	/// </summary>
	protected virtual void OnTrigger()
	{
		// With no subscriber yet, the call is simply lost.
		if (Trigger != null)
		{
			Trigger();
		}
	}

	/// <summary>
	/// Called to activate the trigger. Override to listen to
	/// GamePlay events.
	/// </summary>
	public virtual void Activate() {}

	/// <summary>
	/// Called when an action has just been started.
	/// </summary>
	/// <param name="action">The action.</param>
	/// <param name="tile">The Tile.</param>
	public virtual void OnActionStarted(Action action, Tile tile)
	{}

	/// <summary>
	/// Called when an action has just successfully ended.
	/// </summary>
	/// <param name="action">The action.</param>
	/// <param name="coordinates">The coordinates as a string.</param>
	public virtual void OnActionEnded(Action action, string coordinates)
	{}

	/// <summary>
	/// Called when an action has just been cancelled.
	/// </summary>
	/// <param name="action">The action.</param>
	/// <param name="tile">The tile.</param>
	public virtual void OnActionCancelled(Action action, Tile tile)
	{}
}
