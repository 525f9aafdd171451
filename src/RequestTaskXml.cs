/*
 * Serializable task record that holds a status; each concrete record rebuilds its task in Create.
 */
using System.Xml.Serialization;

public abstract class RequestTaskXml
{
    public RequestTask.TaskStatus Status;

    public abstract RequestTask Create();

    protected RequestTaskXml()
    {

    }
}
