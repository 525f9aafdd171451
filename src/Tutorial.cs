/*
 * Runs one tutorial through the stages Triggered, Active and Completed. Its trigger is polled
 * every frame, and when it fires, TutorialController either activates the tutorial or queues it.
 * Once active, the steps run in order: each step's Done event advances to the next step, and after
 * the last step the tutorial completes and reports back to the controller. While the tutorial is
 * enabled, start, end and cancel events from ActionManager are forwarded to the current step's
 * trigger. Initialize or Load must set the trigger and steps before the first Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Tutorial : BaseBehaviour, IXmlStorable<TutorialXml>
{

    #region Tutorial vars

    /// <summary>
    /// An index into steps. A value of -1 means no step has started, and a value of steps.Count or
    /// more means all steps are past.
    /// </summary>
    private int currentStep;
    public bool enqueued = false;
    private List<TutorialStep> steps;

    public TutorialStage Stage
    {
        get { return stage; }
        private set { stage = value; }
    }

    #endregion

    #region Random action listening

    private TutorialTrigger trigger;
    private TutorialStage stage;

    #endregion

    #region Initialization

    protected override void Awake()
    {
        base.Awake();

        debugLogging.logMessageType = "tutorials";
    }

    public void Initialize(TutorialTrigger trigger, List<TutorialStep> steps)
    {
        enqueued = false;
        this.trigger = trigger;
        this.steps = steps;

        foreach (TutorialStep step in this.steps)
        {
            // Each step gets a back-reference to this tutorial.
            step.tutorial = this;
        }
        // The events are bound before the tutorial is registered with the controller.
        BindToActions();

        TutorialController.Instance.AddTutorial(this);

    }
    #endregion

    #region Initial trigger
    // Update is called once per frame
    protected void Update()
    {
        // Unity skips Update on a disabled behaviour, so a completed tutorial stops polling its
        // trigger.
        trigger.Update();
    }

    public void OnTutorialTrigger()
    {
        DebugLog("Tutorial '" + name + "' triggered.");
        Stage = TutorialStage.Triggered;
        TutorialController.Instance.TutorialTriggered(this);
    }

    #endregion

    public void Activate()
    {
        this.enabled = true;

        Stage = TutorialStage.Active;
        // SetStep(-1) deactivates any current step without a reward, so the following Next starts
        // at step 0.
        SetStep(-1);

        Next();
    }

    public void Resume()
    {
        // The resume is skipped when there is no valid current step, for example before activation
        // or after the last step.
        if (currentStep < 0 || currentStep >= steps.Count)
        {
            return;
        }

        DebugLog("Tutorial '" + name + "': resuming step " + currentStep);
        steps[currentStep].Resume();
    }

    #region Event Handlers

    public void OnTutorialStepDone()
    {
        // Steps can report Done after the tutorial is disabled, and those reports are ignored.
        if (!this.enabled)
        {
            return;
        }

        Next();
    }
    #endregion

    void BindToActions()
    {
        ActionManager.Instance.ActionStarted += ((Action action, Tile tile) =>
        {
            if (!this.enabled)
            {
                return;
            }

            // An event is forwarded only to a valid current step that has a trigger.
            if (currentStep >= 0 && currentStep < steps.Count && steps[currentStep].GetTrigger() != null)
            {
                steps[currentStep].GetTrigger().OnActionStarted(action, tile);
            }
        });

        ActionManager.Instance.ActionEnded += ((Action action, string coordinates) =>
        {
            if (!this.enabled)
            {
                return;
            }

            if (currentStep >= 0 && currentStep < steps.Count && steps[currentStep].GetTrigger() != null)
            {
                steps[currentStep].GetTrigger().OnActionEnded(action, coordinates);
            }
        });

        ActionManager.Instance.ActionCancelled += ((Action action, Tile tile) =>
        {
            if (!this.enabled)
            {
                return;
            }

            if (currentStep >= 0 && currentStep < steps.Count && steps[currentStep].GetTrigger() != null)
            {
                steps[currentStep].GetTrigger().OnActionCancelled(action, tile);
            }
        });

        // The initial trigger and every step's Done event are routed back into this tutorial.
        trigger.Triggered += OnTutorialTrigger;

        foreach (TutorialStep step in steps)
        {
            step.Done += OnTutorialStepDone;
        }
    }

    /* Assumes that the progress bar for the tile is active.
     * */
    public void OnClick()
    {
        if (!this.enabled)
        {
            return;
        }
        // The click is forwarded to the current step.
        steps[currentStep].OnClick();
    }

    void Done()
    {
        // The stage is set before the controller is told, so the controller's completion check
        // counts this tutorial as completed.
        Stage = TutorialStage.Completed;
        TutorialController.Instance.TutorialDone(this);
        // Disabling stops trigger polling and makes every handler above ignore events.
        this.enabled = false;
    }

    public void Next(bool reward = true)
    {
        if (!this.enabled)
        {
            return;
        }

        if (currentStep >= 0)
        {
            // The current step is deactivated, with or without its reward, before the index moves
            // on. Example: with 3 steps and currentStep 2, the index becomes 3, which is at least
            // steps.Count, so the tutorial completes.
            steps[currentStep].Deactivate(reward);
        }

        DebugLog("Tutorial '" + name + "' step: " + currentStep + " -> " + (currentStep+1));
        currentStep++;

        if (currentStep >= steps.Count)
        {
            DebugLog("Tutorial '" + name + "' done!");
            Done();
        }
        else
        {
            DebugLog("Activating the next step in tutorial '" + name + "' .");
            steps[currentStep].Activate();
        }
    }

    #region Accessors

    public int GetCurrentStep()
    {
        return currentStep;
    }

    public void SetStep(int stepIndex)
    {
        // The previous step is deactivated without a reward. The new step is not activated here.
        if (currentStep >= 0)
        {
            steps[currentStep].Deactivate(false);    
        }
        currentStep = stepIndex;
    }

    public bool IsLocked()
    {
        if (!this.enabled || currentStep < 0 || currentStep >= steps.Count)
        {
            return false;
        }

        // The tutorial counts as locked while its current step is in any state other than Action.
        if (steps[currentStep].state == TutorialStep.TutorialStepState.Action)
        {
            return false;
        }

        return true;
    }

    #endregion

    #region Loading/Saving

    public virtual void Load(TutorialXml xml)
    {
        this.name = xml.name;

        currentStep = xml.currentStep;
        Stage = xml.stage;
        // A completed tutorial loads disabled, so it neither polls nor reacts to events.
        this.enabled = (Stage != TutorialStage.Completed);
        enqueued = xml.enqueued;

        // The trigger and the steps are rebuilt from their saved form, and the events are bound
        // again below.
        trigger = xml.trigger.Create();

        this.steps = new List<TutorialStep>();
        foreach (TutorialStepXml stepXml in xml.steps)
        {
            TutorialStep step = stepXml.Create();
            step.tutorial = this;
            this.steps.Add(step);
        }

        BindToActions();
    }

    public virtual TutorialXml Save(TutorialXml xml = null)
    {
        if (xml == null)
        {
            xml = new TutorialXml();
        }

        xml.currentStep = this.currentStep;
        xml.enqueued = enqueued;
        xml.name = this.name;
        xml.trigger = trigger.Save();
        xml.stage = Stage;

        // The step list is rebuilt in order, so currentStep still indexes the same step after
        // loading.
        xml.steps = new List<TutorialStepXml>(this.steps.Count);

        foreach (TutorialStep step in steps)
        {
            xml.steps.Add(step.Save());
        }

        return xml;
    }

    #endregion
}
