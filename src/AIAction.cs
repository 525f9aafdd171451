/*
 * Base for villager actions. The owning AI calls Trigger to start an action, forwards Update and
 * FixedUpdate while it runs, and calls Interrupt to stop it. Each action reports its end through
 * Done, which the constructor links to the AI's OnActionDone.
 */
using System;
using UnityEngine;

public abstract class AIAction
{
    public string name;
    protected AI ai;
    protected Transform visual;
    public bool isEnabled;
    public bool isIdleAction;
    public bool oneTime = true;

    public abstract void FixedUpdate();
    public abstract void Update();
    public abstract void Interrupt();
    public abstract void Trigger();

    public AIAction(AI ai, bool oneTime)
    {
        this.ai = ai;
        visual = ai.transform.FindChild("Visuals");
        Done += ai.OnActionDone;
        this.oneTime = oneTime;
    }

    public event EventHandler<DoneEventArgs> Done;

    protected virtual void OnDone(DoneEventArgs e)
    {
        EventHandler<DoneEventArgs> handler = Done;
        if (handler != null)
            handler(this, e);

        // One-time actions drop their AI and every Done subscriber after firing once.
        if (oneTime)
        {
            ai = null;
            Done = null;
        }
    }
}
