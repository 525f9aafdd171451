/*
 * Base for request tasks. The status starts as InProgress, and every protected set raises Change,
 * which Request listens to through its TaskStatusChange event. Subclasses set the status from
 * OnCloudActionFinished.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

public abstract class RequestTask : IXmlStorable<RequestTaskXml> {

	public enum TaskStatus
	{
		Failed,
		Completed,
		InProgress
	}

	private TaskStatus status = TaskStatus.InProgress;
	public event System.Action Change;
	
	public TaskStatus Status {
		get {
			return status;
		}
		protected set {
			// Change fires even when the value does not change, including when Load restores the
			// status.
			status = value;
			if (Change != null) Change();
		}
	}
	public bool IsComplete() {
		return Status == TaskStatus.Completed;
	}
	public bool IsFailed() {
		return Status == TaskStatus.Failed;
	}
	public abstract void OnCloudActionFinished (Action action, string coordinates);
	
	
	protected RequestTask () {
	}

    public virtual void Load(RequestTaskXml intermediate)
    {
        this.Status = intermediate.Status;
    }

    public virtual RequestTaskXml Save(RequestTaskXml intermediate = null)
    {
        // The status is written only into a record supplied by a subclass; with none, null is
        // returned.
        if (intermediate != null)
        {
            intermediate.Status = this.Status;
        }

        return intermediate;
    }
	
}
