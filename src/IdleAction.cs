/*
 * Plays one of three idle animations at random and ends with success after five seconds of frame
 * time, counted in Update. It is an idle-type action, and Trigger resets the counter so a reused
 * instance waits the full time again.
 */
using UnityEngine;

public class IdleAction : AIAction
{
    private float counter = 0;
    private float idleTime = 5f;
    public IdleAction(AI ai, bool once)
        : base(ai, once)
    {
        isIdleAction = true;
        name = "Idle";
    }

    public override void FixedUpdate()
    { }

    protected override void OnDone(DoneEventArgs e)
    {
        if (!isEnabled) 
            return;

        isEnabled = false;
        // The beetle object is hidden on every finish, whichever animation ran, because only Idle1
        // shows it.
        ai.transform.Find("Visuals/beetle_GRP").gameObject.SetActive(false);
        base.OnDone(e);
    }

    public override void Update()
    {

        counter += Time.deltaTime;

        if (counter >= idleTime)
        {
            OnDone(new DoneEventArgs(true));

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
        counter = 0;

        PlayRandomIdleAnimation();
        Singleton<AudioManager>.Instance.VillagerAction("Idle", ai.transform);
                
    }


    /// <summary>
    /// Animator.Play jumps straight to the named state rather than going through a bool parameter.
    /// </summary>
    private void PlayRandomIdleAnimation()
    {
        // Integer Random.Range excludes 4, so the result is 1, 2 or 3.
        int action = Random.Range(1, 4);

        switch (action)
        {
            case 1:
                PlayIdle1();
                break;
            case 2:
                PlayIdle2();
                break;
            case 3:
                PlayLookAround();
                break;
            default:
                PlayLookAround();
                break;
        }
    }

    private void PlayLookAround()
    {
        ai.animator.Play("LookAround");
    }

    private void PlayIdle2()
    {
        ai.animator.Play("Idle2");
    }

    private void PlayIdle1()
    {
        ai.transform.Find("Visuals/beetle_GRP").gameObject.SetActive(true);
        ai.animator.Play("Idle1");

    }
    
}
