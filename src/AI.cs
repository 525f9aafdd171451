/*
 * Drives one villager: it holds the running action and forwards Update and FixedUpdate to it. When
 * that action reports Done, it starts the next queued action or a weighted random idle action.
 * Sequences arrive through HijackVillager, and SetAction tells AIManager whenever an idle-type
 * action starts.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(SimpleSmoothModifier))]
[RequireComponent(typeof(Seeker))]
public class AI : BaseBehaviour
{
    [HideInInspector] public Seeker seeker;
    [HideInInspector] public CharacterController controller;
    [HideInInspector] public Animator animator;

    [SerializeField] private bool selectRandomActions;
    private Dictionary<AIAction, int> actions = new Dictionary<AIAction, int>();
    private Queue<AIAction> actionQueue = new Queue<AIAction>();

    public Dictionary<AIAction, int> Actions
    {
        get { return actions; }
    }

    public AIAction CurrentAction { get; private set; }

    /// <summary>
    /// An idle-type action, such as a random walk, a dance or idling, counts the same as having no
    /// action.
    /// </summary>
    public bool IsIdle() { return CurrentAction == null || CurrentAction.isIdleAction; }

    private void ResetAnimatorVariables()
    {
        animator.SetBool("Walking", false);
        animator.SetBool("Dancing", false);
        animator.SetBool("Jumping", false);
        animator.StopPlayback();
        
    }

    /// <summary>
    /// Reached through every action's Done event. A queued action starts first; a random action is
    /// chosen only when the queue is empty and selectRandomActions is set.
    /// </summary>
    public void OnActionDone(object sender, DoneEventArgs e)
    {
        // An action that SetAction interrupts is no longer current when its Done arrives here, and
        // the action SetAction starts takes its place.
        if (sender != CurrentAction)
            return;

        CurrentAction = null;
        ResetAnimatorVariables();

        if (actionQueue.Count > 0)
        {
            SetAction(actionQueue.Dequeue());
            return;
        }

        if(selectRandomActions)
            SetAction(GetRandomAction());
    }

    /// <summary>
    /// Nulling CurrentAction first makes SetAction skip its interrupt and queue clear, so the whole
    /// list stays queued. The list must not be empty, since Dequeue on an empty queue throws.
    /// </summary>
    public void HijackVillager(List<AIAction> actions)
    {
        CurrentAction = null;
        ResetAnimatorVariables();

        foreach (var action in actions)
            actionQueue.Enqueue(action);

        SetAction(actionQueue.Dequeue());
    }

    public void CancelAndDoRandom()
    {
        SetAction(GetRandomAction());
    }

    public void SetAction(AIAction action)
    {
        if (CurrentAction != null)
        {
            // The queue is cleared and CurrentAction nulled before the interrupt, so the
            // interrupted action's Done callback into OnActionDone starts nothing.
            AIAction interrupted = CurrentAction;
            CurrentAction = null;
            actionQueue.Clear();
            interrupted.Interrupt();

            if (interrupted.oneTime)
            {
                interrupted.Done -= OnActionDone;
            }
        }

        if (action != null)
        {
            CurrentAction = action;
            CurrentAction.Trigger();

            // Starting an idle-type action reports the villager as free, and AIManager may then
            // hand it a pending tile.
            if (action.isIdleAction)
                Singleton<AIManager>.Instance.OnAvailableVillager(gameObject);
        }
    }

    private void AddAction(AIAction action, int chance)
    {
        actions.Add(action, chance);
    }

    private AIAction GetRandomAction()
    {
        int chanceSum = 0;

        foreach (int chance in actions.Values)
            chanceSum += chance;

        // With weights 3, 2 and 2 the sum is 7 and random is 0 to 6. Running totals are 3, 5 and
        // 7, so 0 to 2 picks the first entry, 3 or 4 the second and 5 or 6 the third. With no
        // actions the sum is 0 and the result is null.
        int random = Random.Range(0, chanceSum);
        int effectiveChance = 0;

        foreach (KeyValuePair<AIAction, int> entry in actions)
        {
            effectiveChance += entry.Value;
            if (random < effectiveChance)
                return entry.Key;

        }
        return null;
    }

    protected override void Awake()
    {
        base.Awake();
        seeker = transform.GetComponentInChildren<Seeker>();
        controller = transform.GetComponentInChildren<CharacterController>();
        animator = transform.GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        AddAction(new MoveRandomAction(this, false), 3);
        AddAction(new DanceAction(this, false), 2);
        AddAction(new IdleAction(this, false), 2);

        // An action assigned before Start is kept instead of being replaced.
        if (CurrentAction == null)
            SetAction(GetRandomAction());

    }

    private void Update()
    {
        if(CurrentAction != null)
            CurrentAction.Update();
    }

    private void FixedUpdate()
    {
        if (CurrentAction != null)
            CurrentAction.FixedUpdate();

        
    }
}
