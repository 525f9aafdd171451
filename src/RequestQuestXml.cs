/*
 * XML forms for request quests. One is a root list whose element names choose the record type. The
 * other is an abstract base that holds the parent tile coordinates and rebuilds the live quest
 * component in Create.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class RequestQuestsXml
{
    [XmlArray("RequestQuests")]
    [XmlArrayItem("RequestQuest", Type = typeof(RequestQuestXml))]
    [XmlArrayItem("BuildingRequestQuest", Type = typeof(BuildingRequestQuestXml))]
    [XmlArrayItem("TempleRequestQuest", Type = typeof(TempleRequestQuestXml))]
    public List<RequestQuestXml> requests = new List<RequestQuestXml>();
}

public abstract class RequestQuestXml
{
    public string parentTileCoordinates;

    protected RequestQuestXml()
    {

    }

    public abstract RequestQuest Create();
}
