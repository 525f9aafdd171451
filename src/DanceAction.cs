/*
 * Sets the animator's Dancing bool, then ends when layer 0 starts a transition into the Base
 * Layer.Idle state, which Update checks every frame. It is an idle-type action, so starting it
 * reports the villager as free, and an interrupt ends it with a false result.
 */
using UnityEngine;

public class DanceAction : AIAction
{
    private readonly int stateIdIdle;

    public DanceAction(AI ai, bool oneTime)
        : base(ai, oneTime)
    {
        isIdleAction = true;
        name = "Dance";
        // Hashed once, so each frame's check against the full-path nameHash is an integer
        // comparison.
        stateIdIdle = Animator.StringToHash("Base Layer.Idle");
    }

    public bool IsIdleAction
    {
        get { return true; }
    }

    public override void FixedUpdate() { }


    protected override void OnDone(DoneEventArgs e)
    {
        if (!isEnabled) 
            return;

        isEnabled = false;
        ai.animator.SetBool("Dancing", false);
        base.OnDone(e);
    }

    public override void Update()
    {
        //if animation is in transition---- wait until leaves state
        if (ai.animator.IsInTransition(0))
        {
            //next animation state
            int stateID = ai.animator.GetNextAnimatorStateInfo(0).nameHash;

            //check if it is the idle state
            if (stateID == stateIdIdle)
            {
                OnDone(new DoneEventArgs(true));
            }
        }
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
        ai.animator.SetBool("Dancing", true); 
        Singleton<AudioManager>.Instance.VillagerAction("Dance", ai.transform);
    }
}
