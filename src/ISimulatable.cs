/*
 * Something the OfflineSimulator can fast-forward: it tells how long until its next game event,
 * so the simulation can step straight to the nearest one without skipping past it.
 */

/// <summary>
/// An object whose state moves on with time and that the offline simulation steps through.
/// </summary>
public interface ISimulatable {
	/// <summary>
	/// Seconds until the next event that changes this object's state (an action finishing, a
	/// tile drying up); +Infinity when nothing is pending.
	/// </summary>
	float GetTimeToNextGameEvent();
}
