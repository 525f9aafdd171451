/// <summary>
/// Tutorial step blank trigger. It is used to have one extra post slide but not
/// an action. Don't use Tutorials that do not wait for an action.
/// </summary>
/// 
public class TutorialStepBlankTrigger : TutorialStepTrigger
{
	public TutorialStepBlankTrigger()
	{
	}

	public override void Load(TutorialStepTriggerXml xml)
	{
		// Nothing really to do here
	}

	/// <summary>
	/// Has no state to write, so Save only supplies a blank xml; TutorialStep treats this type like
	/// no trigger and skips the action phase.
	/// </summary>
	public override TutorialStepTriggerXml Save(TutorialStepTriggerXml xml = null)
	{
		// Nothing really to do here
		return xml ?? new TutorialStepBlankTriggerXml();
	}
}
