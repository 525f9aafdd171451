/*
 * Root object for serializing a list of requests, each written as a "Request" element inside
 * "Requests".
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class RequestsXml
{

    [XmlArray("Requests"), XmlArrayItem("Request", typeof(RequestXml))]
    public List<RequestXml> requests = new List<RequestXml>();

    public RequestsXml()
    {

    }
}
