/*
 * Counts timeLeft down by Time.deltaTime on each Update and calls OnTrigger once it reaches zero,
 * so time only passes while an owner calls Update every frame. The remaining time is saved, so a
 * reload continues the countdown instead of restarting it.
 */
using UnityEngine;


/// <summary>
/// Tutorial time trigger. Triggers a tutorial after a number of seconds.
/// </summary>
public class TutorialTimeTrigger : TutorialTrigger
{
	double timeLeft; // Seconds left

	public TutorialTimeTrigger()
	{
	}

	public TutorialTimeTrigger(TutorialTimeTriggerXml xml)
	{
		Load(xml);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TutorialTimeTrigger"/> class.
	/// </summary>
	/// <param name="timeLeft">Time left.</param>
	/// <param name="triggered">If set to <c>true</c> triggered.</param>
	public TutorialTimeTrigger(double timeLeft, bool triggered = false)
	{
		this.timeLeft = timeLeft;
		this.triggered = triggered;
	}

	/// <summary>
	/// Called on every Update.
	/// </summary>
	public override void Update()
	{
		if (triggered)
			return;
		
		// Example: timeLeft 1.0 with frames of 0.25 s reaches 0 on the fourth Update and fires. If
		// no listener is attached then, each later Update calls OnTrigger again with negative time
		// until one is.
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0)
		{
			OnTrigger();
		}
	}

	/// <summary>
	/// Loads the specified XML file.
	/// </summary>
	/// <param name="xml">File to load information from.</param>
	public override void Load(TutorialTriggerXml xml)
	{
		// Base first, so triggered is restored even if the xml is the wrong type.
		base.Load(xml);
		TutorialTimeTriggerXml timeXml = xml as TutorialTimeTriggerXml;
		if (timeXml == null)
		{
			Singleton<TutorialController>.Instance.DebugLogError("Loading a tutorial time trigger but XML object is not TutorialTimeTriggerXml.");
			return;
		}
		timeLeft = timeXml.timeLeft;
	}

	/// <summary>
	/// Saves the current state to XML.
	/// </summary>
	/// <param name="xml">Save file to add information to.</param>
	/// <returns>The possibly modified save file.</returns>
	public override TutorialTriggerXml Save(TutorialTriggerXml xml = null)
	{
		TutorialTimeTriggerXml timeXml = null;
		if (xml == null)
		{
			timeXml = new TutorialTimeTriggerXml();
			xml = timeXml;
		}
		else
		{
			timeXml = xml as TutorialTimeTriggerXml;
			if (timeXml == null)
			{
				Singleton<TutorialController>.Instance.DebugLogError("Saving a tutorial time trigger but XML object is not TutorialTimeTriggerXml.");
				// Wrong type: only the base class's triggered flag is written.
				return base.Save(xml);
			}
		}
		timeXml.timeLeft = timeLeft;
		return base.Save(xml);
	}
}
