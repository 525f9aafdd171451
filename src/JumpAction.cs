/*
 * Sets the animator's Jumping bool and ends with success once layer 0 starts a transition into
 * Base Layer.testIdle, checked each frame. It is not an idle-type action, and AI's random set does
 * not include it.
 */
using UnityEngine;

public class JumpAction : AIAction
{
    private int stateIdIdle;
    public JumpAction(AI ai, bool oneTime)
        : base(ai, oneTime)
    {
        name = "Jump";
        stateIdIdle = Animator.StringToHash("Base Layer.testIdle");
    }
    
    public override void FixedUpdate() { }

    protected override void OnDone(DoneEventArgs e)
    {
        if (!isEnabled) 
            return;
        // isEnabled is cleared first, so a second call from Update or Interrupt returns early.
        isEnabled = false;
        ai.animator.SetBool("Jumping", false);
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
        ai.animator.SetBool("Jumping", true);
        Singleton<AudioManager>.Instance.VillagerAction("Jump", ai.transform);
    }
}
