/*
 * A request component that holds tasks and rewards, decides whether it is complete or failed, and
 * tracks an optional deadline. Activate subscribes OnTaskChange to every task's Change event and
 * starts a once-per-second UpdateTime poll that sets the past-deadline flag. Each task status
 * change then raises RequestComplete or RequestFailed. Cloud action results reach the tasks
 * through OnCloudActionFinished. Load and Save copy the deadline, duration, tasks and rewards to
 * and from a RequestXml record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class Request : BaseBehaviour, IXmlStorable<RequestXml>
{

    public delegate void RequestExpiredHandler(Request request);

    public event RequestExpiredHandler RequestExpired;

    public delegate void RequestCompleteHandler(Request request);

    public event RequestCompleteHandler RequestComplete;

    public delegate void RequestFailedHandler(Request request);

    public event RequestFailedHandler RequestFailed;

    public List<RequestReward> Rewards { get; private set; }

    public List<RequestTask> Tasks { get; private set; }

    public float TaskDuration{get; private set;}

    /// <summary>
    /// Set by UpdateTime. While true, IsComplete reports false and IsFailed reports true, whatever
    /// the tasks say.
    /// </summary>
    private bool pastDeadline;

    private DateTime deadline;


    /// <summary>
    /// Subscribing hooks the handler onto the tasks present at that moment; tasks added later are
    /// not hooked.
    /// </summary>
    public event System.Action TaskStatusChange
    {
        add
        {
            foreach (RequestTask task in Tasks)
            {
                task.Change += value;
            }
        }
        remove
        {
            foreach (RequestTask task in Tasks)
            {
                task.Change -= value;
            }
        }
    }


    /// <summary>
    /// Creates the lists that Load appends to.
    /// </summary>
    protected override void Awake()
    {
        Tasks = new List<RequestTask>();
        Rewards = new List<RequestReward>();
    }


    /// <summary>
    /// Spawns the request prefab under the object tagged "requests" and gives it one action task
    /// and a reward of 50 xp.
    /// </summary>
    public static Request CreateDummyRequest()
    {
        GameObject go = (GameObject)Instantiate(Resources.Load(RequestXml.prefabName), Vector3.zero, Quaternion.identity);
        Transform requestHolder = GameObject.FindGameObjectWithTag("requests").transform;
        go.transform.SetParent(requestHolder);

        Request req = go.GetComponent<Request>();

        req.Tasks = new List<RequestTask>();
        req.Rewards = new List<RequestReward>();
        ActionTask task = new ActionTask();
        task.actionName = "Dry1ToGround";

        ResourceReward xp = new ResourceReward();
        xp.amount = 50;
        xp.resourceName = Resource.xpName;

        req.Tasks.Add(task);
        req.Rewards.Add(xp);

        return req;
    }

    public void GiveRewards()
    {
        foreach (RequestReward reward in Rewards)
        {
            reward.Award();
        }
    }

    public void OnTaskChange ()
    {
		// Completion is checked before failure. Reaching the deadline alone raises nothing here;
		// failure is reported only when some task next changes.
		if (IsComplete())
        {
			DebugLog("Request completed.");
			if (RequestComplete != null) {
				RequestComplete(this);
			}
		}
		else if (IsFailed())
        {
			DebugLog("Request failed.");
			if (RequestFailed != null) {
				RequestFailed(this);
			}
		} 
    }

    /// <summary>
    /// With no tasks this returns true unless the deadline has passed.
    /// </summary>
    public bool IsComplete()
    {
		if( pastDeadline ) return false;
		
        foreach (RequestTask task in Tasks)
        {
            if (!task.IsComplete())
            {
                return false;
            }
        }
        return true;
    }

    public bool IsFailed()
    {
		if( pastDeadline ) return true;
		
        foreach (RequestTask task in Tasks)
        {
            if (task.IsFailed())
            {
                return true;
            }
        }
        return false;
    }

    public void Activate()
    {
        // Cancelling first avoids running a second repeating poll if Activate is called again.
        CancelInvoke("UpdateTime");
        TaskStatusChange += OnTaskChange;
        // A loaded request keeps the deadline it was saved with.
        if (TaskDuration > 0 && deadline == default(DateTime))
        {
            // Example: a TaskDuration of 90.7 gives a deadline 90 seconds from now, because the
            // int cast drops the fraction.
            DateTime now = DateTime.Now;
            now = now.Add(new TimeSpan(0,0,(int)TaskDuration));
            deadline = now;
            
        }
        // Polls right away and then once every second.
        this.InvokeRepeating("UpdateTime", 0, 1);
    }

    private void UpdateTime()
    {
        // A zero duration means there is no deadline, so the flag is never set.
        if (!enabled || TaskDuration == 0) return;
        if (DateTime.Compare(DateTime.Now , deadline) > 0)
        {
            // RequestExpired fires only on the first tick past the deadline. pastDeadline is set
            // whether or not anyone is listening.
            if (!pastDeadline && RequestExpired != null)
            {
                RequestExpired.Invoke(this);
            }
            pastDeadline = true;
        }
        else
        {
            // Clears the flag if the clock is moved back before the deadline.
            pastDeadline = false;
        }

    }

    public void OnCloudActionFinished(Action action, string coordinates)
    {
        // A disabled request ignores cloud results.
        if (!enabled)
        {
            return;
        }

        foreach (RequestTask task in Tasks)
        {

            task.OnCloudActionFinished(action, coordinates);

        }
    }



    /// <summary>
    /// Tasks and rewards are appended to the existing lists, so this relies on the empty lists
    /// created in Awake.
    /// </summary>
    public void Load(RequestXml intermediate)
    {
        this.deadline = intermediate.deadline;
        this.TaskDuration = intermediate.TaskDuration;

        foreach (RequestTaskXml taskXml in intermediate.tasks)
        {
            Tasks.Add(taskXml.Create());
        }
        foreach (RequestRewardXml rewardXml in intermediate.rewards)
        {
            Rewards.Add(rewardXml.Create());
        }
    }

    /// <summary>
    /// A record passed in keeps whatever entries it already has, and the new ones are appended
    /// after them.
    /// </summary>
    public RequestXml Save(RequestXml intermediate = null)
    {
        if (intermediate == null)
        {
            intermediate = new RequestXml();
        }

        intermediate.deadline = this.deadline;
        intermediate.TaskDuration = this.TaskDuration;

        foreach (RequestReward reward in Rewards)
        {
            intermediate.rewards.Add(reward.Save());
        }

        foreach (RequestTask task in Tasks)
        {
            intermediate.tasks.Add(task.Save());
        }

        return intermediate;
    }
}
