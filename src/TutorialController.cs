/*
 * Coordinates all tutorials. It keeps every tutorial, at most one active tutorial, and a first-in
 * first-out queue of triggered tutorials waiting their turn. A triggered tutorial is activated if
 * none is active and queued otherwise, and when the active one finishes, the next queued tutorial
 * is activated. After a load, it rebuilds the active tutorial and the queue from each tutorial's
 * saved stage and resumes the active one. TutorialFinished is raised once every tutorial is
 * completed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TutorialController : Singleton<TutorialController>
{
    public delegate void TutorialFinishedHandler();
    public event TutorialFinishedHandler TutorialFinished;

    private Tutorial activeTutorial;
    private List<Tutorial> tutorials = new List<Tutorial>();

    private Queue<Tutorial> waitingTutorials = new Queue<Tutorial>();

    public List<Tutorial> Tutorials
    {
        get { return tutorials; }
    }

    #region Init

    protected override void Awake()
    {
        base.Awake();
        PersistenceController.Instance.TutorialsLoaded += new PersistenceController.TutorialLoadHandler(OnTutorialsLoaded);
    }

    public void OnClick()
    {
        if (activeTutorial != null)
        {
            activeTutorial.OnClick();
        }
    }

    private void OnTutorialsLoaded(List<Tutorial> loaded)
    {
        foreach (Tutorial tut in loaded)
        {
            // If several loaded tutorials are marked Active, an error is logged and the last one
            // in the list becomes active.
            if (tut.Stage == TutorialStage.Active)
            {
                if (activeTutorial != null)
                {
                    DebugLogError("Loaded more than one tutorial marked as active!");
                }
                DebugLog("Active tutorial: " + tut.name);
                activeTutorial = tut;
            }
            else if (tut.Stage == TutorialStage.Triggered && tut.enqueued)
            {
                // Only triggered tutorials that were waiting in the queue are queued again, in
                // list order.
                DebugLog("Adding tutorial '" + tut.name + "' to the queue.");
                waitingTutorials.Enqueue(tut);
            }
            tutorials.Add(tut);
        }
        CheckIfTutorialIsFinished();
        DebugLog("Loaded " + tutorials.Count + " tutorial(s).");
        if (activeTutorial != null)
        {
            DebugLog("Resuming active tutorial: " + activeTutorial.name);
            // The active tutorial picks up its saved step instead of restarting.
            activeTutorial.Resume();
        } else
        {
            // The default error message key is reset when no tutorial is active.
            Utilities.DefaultErrorMessageKey = "NoActionsOnTile";
        }
    }
    #endregion

    public void AddTutorial(Tutorial tut)
    {
        tutorials.Add(tut);
    }

    /* This should be called when a Tutorial is done, so that
     * the next tutorial can be started if it is queued up.
     * */
    public void TutorialDone(Tutorial tut)
    {
        // This runs before the active tutorial is cleared. The finished tutorial has already set
        // its stage to Completed.
        CheckIfTutorialIsFinished();
        DebugLog("Tutorial '" + tut.name + "' done! (from controller)");
        activeTutorial = null;

        if (waitingTutorials.Count > 0)
        {
            // The next tutorial comes from the queue in trigger order.
            activeTutorial = waitingTutorials.Dequeue();
            DebugLog("Activating queued up tutorial '" + activeTutorial.name + "'.");
            activeTutorial.Activate();
        } else
        {
            Utilities.DefaultErrorMessageKey = "NoActionsOnTile";
        }
    }

    private void CheckIfTutorialIsFinished()
    {
        // check if all the tutorials are done
        foreach (Tutorial tut in tutorials)
        {
            // Any tutorial that is not completed ends the check, and an empty list counts as all
            // completed.
            if (tut.Stage != TutorialStage.Completed) {
                return;
            }
        }
        TutorialFinished();
    }

    public void TutorialTriggered(Tutorial tutorial)
    {
        if (activeTutorial != null)
        {
            // A repeated trigger from the active tutorial is ignored.
            if (tutorial == activeTutorial)
            {
                DebugLog("Active tutorial re-triggered: " + activeTutorial.name);
                return;
            }
            DebugLog("Tutorial activated with already-active tutorial.. Queue'ing it up!");
            waitingTutorials.Enqueue(tutorial);
            // The enqueued flag is saved, so this tutorial is queued again after a load.
            tutorial.enqueued = true;
        } else
        {
            activeTutorial = tutorial;
            activeTutorial.Activate();
        }
    }

    public bool HasActiveTutorial()
    {
        return activeTutorial != null;
    }

    public bool HasLockedTutorial()
    {
        if (activeTutorial != null)
        {
            // Locking depends on the active tutorial's current step. No active tutorial means not
            // locked.
            return activeTutorial.IsLocked();
        }
        return false;
    }
}
