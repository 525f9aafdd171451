/*
 * Defines a request task that completes when a finished cloud action has the same name as the
 * task's stored action name, together with its XML record. Create on the record builds a task and
 * loads it. Save on the task fills a record, creating one when none is passed, after the base has
 * written the status.
 */
using UnityEngine;
using System.Xml.Serialization;


public class ActionTaskXml : RequestTaskXml 
{
    public string actionName;

    public ActionTaskXml()
    {
    }

    public override RequestTask Create()
    {
        ActionTask task = new ActionTask();
        task.Load(this);
        return task;
    }
}


public class ActionTask : RequestTask
{
    public string actionName;


    public ActionTask()
    {

    }

    /// <summary>
    /// Only the name is compared and the coordinates are ignored. Setting Status raises the task's
    /// Change event.
    /// </summary>
    public override void OnCloudActionFinished(Action action, string coordinates)
    {
        if (action.Name.Equals(this.actionName))
        {
            Status = TaskStatus.Completed;
        }
    }

    public void Load(RequestTaskXml intermediate)
    {
        base.Load(intermediate);
        // The cast throws if a record of another task type is passed in.
        ActionTaskXml actionIntermediate = (ActionTaskXml)intermediate;
        actionName = actionIntermediate.actionName;
    }
    
    public override RequestTaskXml Save(RequestTaskXml intermediate = null)
    {
        if (intermediate == null)
        {
            intermediate = new ActionTaskXml();
        }
        base.Save(intermediate);

        ActionTaskXml actionIntermediate = (ActionTaskXml)intermediate;

        actionIntermediate.actionName = actionName;

        return actionIntermediate;

    }
}
