/*
 * An XML-serializable request made of a deadline, a task duration, tasks and rewards. Create
 * instantiates the request prefab from Resources and loads this data into the prefab's Request
 * component.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class RequestXml
{
    public static string prefabName = "Requests/Request";

    public System.DateTime deadline;

    public float TaskDuration;

    /// <summary>
    /// Each XmlArrayItem maps an element name to a type, so one list can hold both base tasks and
    /// action tasks. The same pattern is used for rewards below.
    /// </summary>
    [XmlArray("Tasks"), XmlArrayItem("Task", typeof(RequestTaskXml))]
    [XmlArrayItem("ActionTask", typeof(ActionTaskXml)) ]
    public List<RequestTaskXml> tasks = new List<RequestTaskXml>();

    [XmlArray("Rewards"), XmlArrayItem("Reward", typeof(RequestRewardXml))]
    [XmlArrayItem("ResourceReward", typeof(ResourceRewardXml))]
    public List<RequestRewardXml> rewards = new List<RequestRewardXml>();

    /// <summary>
    /// Parameterless constructor so the XML serializer can create instances.
    /// </summary>
    public RequestXml()
    {

    }

    public GameObject Create(Transform parent)
    {

        GameObject instance = Object.Instantiate(Resources.Load(prefabName),
                    Vector3.zero, Quaternion.identity) as GameObject;
        if (parent != null)
        {
            instance.transform.SetParent(parent);
        }

        // The data is loaded only if the prefab has a Request component. The instance is returned
        // either way.
        Request request = instance.GetComponent<Request>();
        if (request != null)
        {
            request.Load(this);
        }
        return instance;
    }
}
