/*
 * Where a tutorial stands: not yet triggered, triggered and waiting in the queue, running, or
 * completed. Tutorial sets it and TutorialController reads it.
 */

public enum TutorialStage {
	Inactive,
	Triggered,
	Active,
	Completed
}
