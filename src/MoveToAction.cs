/*
 * Walks to a fixed point. The constructor offsets the target, Trigger paths there, and finishing
 * places the villager on that point whether it arrived or was interrupted.
 */
using UnityEngine;

public class MoveToAction : MoveRandomAction
{
    public MoveToAction(AI ai, bool once, Vector3 target)
        : base(ai, once)
    {

        name = "MoveTo";

        targetPosition = GetCorrectPosition(target);
        // This overrides the base's idle flag, so starting the action does not report the villager
        // as free.
        isIdleAction = false;
    }

    protected override void OnDone(DoneEventArgs e)
    {

        if (!isEnabled) 
            return;
        
        ai.transform.position = targetPosition;
        base.OnDone(e);
    }

    public override void Interrupt()
    {
        if (!isEnabled) 
            return;

        OnDone(new DoneEventArgs(false));
    }

    public override void Trigger()
    {
        isEnabled = true;
        ai.seeker.StartPath(ai.transform.position, targetPosition, OnPathComplete);
    }

    private Vector3 GetCorrectPosition(Vector3 target)
    {
       
        Vector3 correctTarget = target;
        // A tile at (10, 0, 4) gives (8.5, 0.1, 2.5).
        correctTarget.x += -1.5f;
        correctTarget.y += 0.1f;
        correctTarget.z += -1.5f;

        return correctTarget;
    }
}
