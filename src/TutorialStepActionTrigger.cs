/*
 * Fires when an action with the configured name reaches the configured phase. Each action hook
 * checks both the phase and the name, so a trigger set to Ended ignores starts and cancels of the
 * same action. Names are compared with string.Equals, which is exact and case-sensitive. Load and
 * Save copy the name and phase to and from TutorialStepActionTriggerXml.
 */
using System;

/// <summary>
/// Tutorial step action trigger. It will wait for a specific action to happen. It can wait for a start,
/// a cancellation or a completion of an action. Typically used for things like starting the Windmill,
/// but will not accept a start build action.
/// </summary>
public class TutorialStepActionTrigger : TutorialStepTrigger
{
	public enum ActionTrigger
	{
		Started,
		Ended,
		Cancelled
	}

	/// <summary>
	/// Compared against action.Name; must be non-null before any hook is called, since Equals is
	/// called on it.
	/// </summary>
	string actionName;
	ActionTrigger actionTrigger;

	public TutorialStepActionTrigger()
	{
	}

	public TutorialStepActionTrigger(TutorialStepActionTriggerXml xml)
	{
		Load(xml);
	}

	public TutorialStepActionTrigger(string actionName, ActionTrigger actionTrigger)
	{
		this.actionName = actionName;
		this.actionTrigger = actionTrigger;
	}

	public override void OnActionStarted(Action action, Tile tile)
	{
		// Decide what to do (could be done with a dictionary, but to make the whole thing robust)
		if (actionTrigger == ActionTrigger.Started && actionName.Equals(action.Name))
		{
			OnTrigger();
		}
	}

	public override void OnActionEnded(Action action, string coordinates)
	{
		// Decide what to do (could be done with a dictionary, but to make the whole thing robust)
		if (actionTrigger == ActionTrigger.Ended && actionName.Equals(action.Name))
		{
			OnTrigger();
		}
	}

	public override void OnActionCancelled(Action action, Tile tile)
	{
		// Decide what to do (could be done with a dictionary, but to make the whole thing robust)
		if (actionTrigger == ActionTrigger.Cancelled && actionName.Equals(action.Name))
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
		// A wrong xml type is logged and leaves the fields unchanged.
		TutorialStepActionTriggerXml actionTriggerXml = xml as TutorialStepActionTriggerXml;
		if (actionTriggerXml == null)
		{
			Singleton<TutorialController>.Instance.DebugLogError("Loading a step action time trigger but XML object is not TutorialStepActionTriggerXml.");
			return;
		}
		actionTrigger = actionTriggerXml.actionTrigger;
		actionName = actionTriggerXml.actionName;
	}

	/// <summary>
	/// Saves the current state to XML.
	/// </summary>
	/// <param name="xml">Save file to add information to.</param>
	/// <returns>The possibly modified save file.</returns>
	public override TutorialStepTriggerXml Save(TutorialStepTriggerXml xml = null)
	{
		// A null xml gets a new action-trigger xml; a non-null one of the wrong type is logged and
		// returned untouched.
		TutorialStepActionTriggerXml actionTriggerXml = null;
		if (xml == null)
		{
			actionTriggerXml = new TutorialStepActionTriggerXml();
			xml = actionTriggerXml;
		}
		else
		{
			actionTriggerXml = xml as TutorialStepActionTriggerXml;
			if (actionTriggerXml == null)
			{
				Singleton<TutorialController>.Instance.DebugLogError("Saving a tutorial step action trigger but XML object is not TutorialStepActionTriggerXml.");
				return xml;
			}
		}
		actionTriggerXml.actionName = actionName;
		actionTriggerXml.actionTrigger = actionTrigger;
		return xml;
	}
}
